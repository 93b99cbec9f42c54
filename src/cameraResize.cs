/*
 * Sets the orthographic size from the aspect ratio: 1550 below 1.4 and 1330 below 1.8 (a 16:9
 * aspect of 1.78 gives 1330); at 1.8 or wider the size is left as it is.
 */
using UnityEngine;

public class cameraResize : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		if(camera.aspect < 1.4f){
			Debug.Log("4/3");
			
			SetCameraSize(1550);
		}
		else if(camera.aspect < 1.68f){
			//16:10
			Debug.Log("16/10");
				
			
			SetCameraSize(1330);
		}
		else if(camera.aspect < 1.8f){
			//16:9
			Debug.Log("16/9");
			SetCameraSize(1330);
		}

		
	}
	
	void SetCameraSize(float newSize){
		gameObject.camera.orthographicSize = newSize;
	}
		
}
