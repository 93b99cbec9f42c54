/*
 * While enabled, bounces level buttons every 7.5 s after a first 4 s wait. Only unlocked buttons
 * with no award bounce, each with its own random 1–4 s delay.
 */
using UnityEngine;

public class levelMenu : MonoBehaviour {

	private levelProgress levelProgress;
	
	bool clicked;

	Vector3 screenPoint;
	Vector3 lastScreenPoint;
	Vector3 difference;
	
	float lastDifference;
	
	float i;
	
	
	void Start () {
		levelProgress = GameObject.FindWithTag("levelProgress").GetComponent<levelProgress>();
	}
	
	void OnEnable(){
		CancelInvoke("bounceButtons");
		InvokeRepeating("bounceButtons", 4f, 7.5f);	
	}
	
	void OnDisable(){
		CancelInvoke("bounceButtons");
	}
	
	void bounceButtons(){
		// Starts at 1, so the button at index 0 never bounces.
		for(int i = 1; i < levelProgress.levelButtons.Length; i++){
			if(levelProgress.levelUnlocked[i] == 1 && levelProgress.levelAward[i] == 0){
				float randomDelay = Random.Range(1f, 4f);
				levelProgress.levelButtons[i].GetComponent<levelScript>().bounce(randomDelay);
			}
		}
	}
}
