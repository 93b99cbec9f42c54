/*
 * Picks quality level 0 for aspects below 1.4 and level 1 above 1.4; at exactly 1.4 the current
 * level is kept.
 */
using UnityEngine;

public class changeQuality : MonoBehaviour {
	
	public int qualityLevel;
	public Camera camera;
	
	public string[] names;
	
	void Start () {

		names = QualitySettings.names;
		
		qualityLevel= QualitySettings.GetQualityLevel();
		
		
		if(camera.aspect < 1.4f){
			QualitySettings.SetQualityLevel(0,true);
			qualityLevel = QualitySettings.GetQualityLevel();
		}
		else if(camera.aspect > 1.4f){
			QualitySettings.SetQualityLevel(1,true);
			qualityLevel = QualitySettings.GetQualityLevel();
		}
		
		Debug.Log("QUALITY LEVEL  " + qualityLevel + names[qualityLevel]);
	}
	
	void Update () {
		
	}
}
