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
	/// The scale grows by 1 on each axis, then returns to the absolute scale saved before the
	/// tween.
	/// </summary>
	IEnumerator DotBump ()
	{
		Vector3 orgScale = dots [curDot].transform.localScale;
		// Relative tween, so a second bump starting mid-animation saves an enlarged scale as the
		// original.
		var scaleUp = new TweenParms ().Prop ("localScale", new Vector3 (1, 1, 1), true).Ease (EaseType.EaseOutBack);
		HOTween.To (dots [curDot].transform, 0.2f, scaleUp).Play ();
		yield return new WaitForSeconds (0.2f);
		var scaleDown = new TweenParms ().Prop ("localScale", orgScale, false).Ease (EaseType.EaseOutBack);
		HOTween.To (dots [curDot].transform, 0.3f, scaleDown).Play ();
	}
}
