/*
 * Places this object at one of the configured local positions, chosen by the main camera's aspect
 * ratio: below 1.4, below 1.59, below 1.71 and below 1.8. At 1.8 or wider it stays where it is. In
 * the lowest band it can also grow slightly.
 */
using UnityEngine;

public class changePosition : MonoBehaviour {
	
	public GameObject cameraObj;
	
	public Vector3 newPositionIPAD;
	public Vector3 newPositionIPHONE1;
	public Vector3 newPositionIPHONE2;
	public Vector3 newPosition1610;
	
	public bool alsoScale = true;

	// Use this for initialization
	void Awake () {
		
		cameraObj = GameObject.FindWithTag("MainCamera");
	
		if(cameraObj.camera.aspect < 1.4f){
			//4:3
			Debug.Log("4/3");
			
			gameObject.transform.localPosition = newPositionIPAD;
			
			if(alsoScale){
				// Adds 0.1 to the x and y scale once per Awake.
				gameObject.transform.localScale += new Vector3(.1f,.1f,0);
			}
		}
		else if(cameraObj.camera.aspect < 1.59f){
			//3:2
			Debug.Log("3/2");
	
			gameObject.transform.localPosition = newPositionIPHONE1;
		}
		else if(cameraObj.camera.aspect < 1.71f){
			//16:10
			Debug.Log("16/10");
			
			// A zero vector means newPosition1610 is not set, so the 3:2 position is used instead.
			if(newPosition1610 != new Vector3(0,0,0)){
				gameObject.transform.localPosition = newPosition1610;
			}
			else{
				gameObject.transform.localPosition = newPositionIPHONE1;	
			}
			
		}
		else if(cameraObj.camera.aspect < 1.8f){
			//16:9
			Debug.Log("16/9");
			
			gameObject.transform.localPosition = newPositionIPHONE2;
		}

	}
	
}
