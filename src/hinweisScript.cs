/*
 * Waits 3 s, slides the hint 1000 units left over 2 s, and destroys it when the slide ends.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class hinweisScript : MonoBehaviour {
	
	// Use this for initialization
	IEnumerator Start () {
		
		yield return new WaitForSeconds(3f);
		
		
		TweenParms moveHinweis = new TweenParms()
			.Prop("localPosition",new Vector3(-1000,0,0),true)
			.Ease(EaseType.EaseInOutSine)
			.Loops(1);
		
		
		Tweener hinweisAnim = HOTween.To(gameObject.transform, 2f, moveHinweis);
		
		
		hinweisAnim.Play();
		
		
		yield return new WaitForSeconds(2f);
		
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
