/*
 * Awake shifts every dot 400 units left. On the splash screen, Start waits 0.5 s and then slides
 * the dots back with staggered relative tweens.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class vorhangLoad : MonoBehaviour
{
	public GameObject[] dots;
	public bool splash;

	void Awake (){
		resetDots();
	}

	IEnumerator Start ()
	{
		if (splash) {
			yield return new WaitForSeconds (0.5f);
			StartCoroutine (dotsAnimation ());
		}
	}

	void Update ()
	{
	}

	public void resetDots ()
	{
		Debug.Log ("reseting dots");
		foreach (GameObject dot in dots) {
			// The shift is relative, so each call moves the dots another 400 units left.
			dot.transform.localPosition -= new Vector3 (400, 0, 0);
		}
	}

	public IEnumerator dotsAnimation ()
	{
		foreach (GameObject dot in dots) {
			// The relative +400 returns each dot to its scene position. The 0.2 s stagger is
			// shorter than the 0.4 s tween, so neighbouring dots move at the same time.
			var moveDot = new TweenParms ().Prop ("localPosition", new Vector3 (400, 0, 0), true).Ease (EaseType.EaseOutSine);
			HOTween.To (dot.transform, 0.4f, moveDot).Play ();
			yield return new WaitForSeconds (0.2f);
		}
	}
}
