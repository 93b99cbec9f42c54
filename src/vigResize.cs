/*
 * Scales this object to fixed sizes for three aspect-ratio bands of the camera.
 */
using UnityEngine;

public class vigResize : MonoBehaviour
{ 
	public Camera camera;
	
	void Awake ()
	{
		if (camera.aspect < 1.4f) {
			Debug.Log ("4/3");
			SetSize (new Vector3 (50, 65, 32));
		} else {
			if (camera.aspect < 1.68f) {
				Debug.Log ("3/2");
				SetSize (new Vector3 (50, 60, 28));
			} else {
				// At an aspect of 1.8 or above, the scale set in the scene is kept.
				if (camera.aspect < 1.8f) {
					Debug.Log ("16/9");
					SetSize (new Vector3 (60, 60, 28));
				}
			}
		}
	}
 
	void SetSize (Vector3 newSize)
	{
		gameObject.transform.localScale = newSize;
	}
}
