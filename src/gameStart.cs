/*
 * Holds the camera busy for 2.4 s at startup. SmoothFollow is turned on with a slow smoothTime of
 * 1 after 2 s, then set to 0.38 once input is allowed.
 */
using UnityEngine;
using System.Collections;

public class gameStart : MonoBehaviour {

	public GameObject cam;
	
	public AnimationCurve curve;
	
	public GameObject vig;
	
	void Awake(){
	}

	IEnumerator Start () {
		
		vig = GameObject.FindWithTag("oldVig");
		
		if(vig != null){
			vig.transform.parent = cam.transform;	
		}

		cam.GetComponent<cameraMovement>().busy = true;
		
		yield return new WaitForSeconds(2);
		
		cam.GetComponent<SmoothFollow>().smoothTime = 1f;
		cam.GetComponent<SmoothFollow>().active = true;	
		
		yield return new WaitForSeconds(.4f);
		
		cam.GetComponent<SmoothFollow>().smoothTime = .38f;
		cam.GetComponent<cameraMovement>().busy = false;
	}
}
