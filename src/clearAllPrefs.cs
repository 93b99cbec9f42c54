/*
 * When clicked, optionally resets progress and all 31 Partyr flags, or marks levels from 3 on and
 * every Partyr as unlocked. It then reloads those flags from PlayerPrefs into levelProgress and
 * refreshes the menu.
 */
using UnityEngine;

public class clearAllPrefs : MonoBehaviour {
	
	public bool clear;
	public bool unlock;
	
	void OnMouseDown () {
		levelProgress lP = GameObject.FindWithTag("levelProgress").GetComponent<levelProgress>();
		if(clear){
			lP.ClearProgress();
			for(int i = 0; i < 31; i++){
				PlayerPrefs.SetInt("Partyr" + i, 0);
			}	
		}
				
		if(unlock){
			for(int i = 3; i < lP.levelUnlocked.Length; i++){
				PlayerPrefs.SetInt("level" + i, 1);
			}
			for(int i = 0; i < 31; i++){
				PlayerPrefs.SetInt("Partyr" + i, 1);
				lP.partyrsUnlocked[i] = PlayerPrefs.GetInt("Partyr" + i);
			}			
		}
		
		// Both branches only write PlayerPrefs; this loop copies the level flags back into
		// levelProgress.
		for(int i = 3; i < lP.levelUnlocked.Length; i++){
			lP.levelUnlocked[i] = PlayerPrefs.GetInt("level" + i);
			lP.CheckLevels(i);
		}
		
		
		
		for(int i = 0; i < 31; i++){
			lP.partyrsUnlocked[i] = PlayerPrefs.GetInt("Partyr" + i);
		}

		mainMenuConfig mMC = GameObject.FindWithTag("levelMenuConfig").GetComponent<mainMenuConfig>();
		mMC.checkPartyrs();
		
	}
}
