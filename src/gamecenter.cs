/*
 * Ignores button presses for 2.1 s after each accepted one; the named coroutine only waits and
 * clears busy.
 */
using UnityEngine;
using System.Collections;




public class gamecenter : buttonClass {
	
	public bool busy;
	public levelProgress levelProgress;
	// Use this for initialization
	void Start () {
		

	}
	
	public override void DoButton () {
		
		if(!busy){
			busy = true;
			StartCoroutine("openGameCenter");
		}
	}
	
	public IEnumerator openGameCenter(){
		Debug.Log("show1");		
		yield return new WaitForSeconds(2.1f);
		
		busy = false;
		Debug.Log("show2");
	}
	
}
