using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class menuNavigation : MonoBehaviour
{
	public GameObject[] dots;
	public GameObject[] shadows;
	public int curDot;
	public Color activeDot;
	public Color activeShadow;
	public Color inactiveDot;
	public Color inactiveShadow;
	Vector3[] restScales;

	void Start ()
	{
		restScales = System.Array.ConvertAll (dots, dot => dot.transform.localScale);
	}

	/// <summary>
	/// Setting the dot that is already active does nothing, so the bump does not restart.
	/// </summary>
	public void changeDot (int newDot)
	{
		if (newDot != curDot) {
			dots [curDot].GetComponent<SpriteRenderer> ().color = inactiveDot;
			shadows [curDot].GetComponent<SpriteRenderer> ().color = inactiveShadow;
			curDot = newDot;
			dots [curDot].GetComponent<SpriteRenderer> ().color = activeDot;
			shadows [curDot].GetComponent<SpriteRenderer> ().color = activeShadow;
			StartCoroutine (DotBump ());
		}
	}

	/// <summary>
	/// The scale grows by 1 on each axis, then returns to the dot's scale saved at Start.
	/// </summary>
	IEnumerator DotBump ()
	{
		int dot = curDot;
		Vector3 orgScale = restScales [dot];
		// Relative tween; a second bump starting mid-animation still ends at the saved scale.
		var scaleUp = new TweenParms ().Prop ("localScale", new Vector3 (1, 1, 1), true).Ease (EaseType.EaseOutBack);
		HOTween.To (dots [dot].transform, 0.2f, scaleUp).Play ();
		yield return new WaitForSeconds (0.2f);
		var scaleDown = new TweenParms ().Prop ("localScale", orgScale, false).Ease (EaseType.EaseOutBack);
		HOTween.To (dots [dot].transform, 0.3f, scaleDown).Play ();
	}
}
