/*
 * Keeps level unlocks, awards and Partyr unlocks in PlayerPrefs under the keys "level"+n,
 * "levelAward"+n and "Partyr"+n, and mirrors them onto the level buttons. Start restores the last
 * level number, writes the starting unlocks and waits 0.1 s before finding the camera. It then
 * loads Partyr unlocks and pushes them to mainMenuConfig. After another 1 s it reads each level's
 * unlock and award to set the button sprites, and finally totals the stars. LoadNextLevel maps the
 * current level number to the next destination and hands it to cameraMovement coroutines.
 */
using UnityEngine;
using System.Collections;

public class levelProgress : MonoBehaviour
{
	public int[] levelUnlocked;
	public int[] partyrsUnlocked = new int[32];
	public int[] levelAward;
	cameraMovement cameraMovement;
	public int stars;
	public TextMesh starsText;
	public GameObject[] levelButtons;
	public Material completedMat;
	public Material notcompletedMat;
	public Sprite goldAward;
	public Sprite silverAward;
	public Sprite bronzeAward;
	public Sprite noAward;
	public Sprite locked;
	public int CurrentLevelNr;
	public GameObject firstTimeText;
	
	private mainMenuConfig mainMenuConfig;
	
	IEnumerator Start ()
	{
		// Without the key, CurrentLevelNr keeps its inspector value.
		if(PlayerPrefs.HasKey ("lastLevel")) {
			CurrentLevelNr = PlayerPrefs.GetInt ("lastLevel");
		}
		if(PlayerPrefs.HasKey("playedTheTutorial") && PlayerPrefs.GetInt ("playedTheTutorial") == 1) {
			Destroy (firstTimeText);
		}
		setStartingLevels ();
		yield return new WaitForSeconds(0.1f);
		// The Load methods start coroutines on cameraMovement, so calling them before this lookup
		// dereferences null.
		cameraMovement = GameObject.FindWithTag ("MainCamera").GetComponent<cameraMovement> ();
		
		checkUnlockedPartyrs ();
		
		yield return new WaitForSeconds(1.0f);
		// Levels below 3 are never read or drawn here. Indices 3, 21, 41 and 63 always read 1
		// because setStartingLevels writes them, and 63 must be below levelUnlocked.Length.
		for (int i = 3; i < levelUnlocked.Length; i++) {
			levelUnlocked [i] = PlayerPrefs.GetInt ("level" + i);
			CheckLevels (i);
		}
		countStars ();
	}
	
	public void setStartingLevels ()
	{
		// needed starting level unlocks
		PlayerPrefs.SetInt ("level" + 1, 1);
		// These are written on every Start, so they come back even after ClearProgress deletes all
		// keys.
		PlayerPrefs.SetInt ("level" + 2, 1);
		PlayerPrefs.SetInt ("level" + 3, 1);
		PlayerPrefs.SetInt ("level" + 21, 1);
		PlayerPrefs.SetInt ("level" + 41, 1);
		PlayerPrefs.SetInt ("level" + 63, 1);
	}
	
	/// <summary>
	/// The button for this level is refreshed first, and then all pending PlayerPrefs writes are
	/// flushed to disk.
	/// </summary>
	public void SaveProgress (int levelNumber)
	{
		CheckLevels (levelNumber);
		PlayerPrefs.Save ();
	}

	public void CheckLevels (int i)
	{
		// A missing key reads as 0. Values 3, 2 and 1 map to gold, silver and bronze.
		levelAward [i] = PlayerPrefs.GetInt ("levelAward" + i);
		if (levelUnlocked [i] == 1) {
			if (levelAward [i] == 3) {
				levelButtons [i].GetComponent<levelScript> ().Award.sprite = goldAward;
			} else if (levelAward [i] == 2) {
				levelButtons [i].GetComponent<levelScript> ().Award.sprite = silverAward;
			} else if (levelAward [i] == 1) {
				levelButtons [i].GetComponent<levelScript> ().Award.sprite = bronzeAward;
			} else if (levelAward [i] == 0 && levelButtons [i].GetComponent<levelScript> ().Award != null) {
				levelButtons [i].GetComponent<levelScript> ().Award.sprite = noAward;
			}
		} else if (levelUnlocked [i] == 0) {
			levelButtons [i].GetComponent<levelScript> ().Award.sprite = locked;
		}
	}

	public void ClearProgress ()
	{
		for (int i = 3; i < levelUnlocked.Length; i++) {
			CheckLevels(i);
		}
		// Buttons are redrawn from the current data before the delete, and the in-memory arrays
		// are not cleared.
		PlayerPrefs.DeleteAll ();
	}
	
	public void LoadNextLevel ()
	{
		// The loop ends on the first branch taken. For example, CurrentLevelNr 3 gives 4, which
		// marks the tutorial played and switches to 101. CurrentLevelNr 10 gives 11, which uses
		// switchToNextLevel(11).
		int nextLevel = CurrentLevelNr;
		int k = 0;
		while (k < 1) {
			nextLevel++;
			if (nextLevel == 4) {
				PlayerPrefs.SetInt ("playedTheTutorial", 1);
				Destroy (firstTimeText);
				nextLevel = 101;
				StartCoroutine (cameraMovement.switchToLevel (nextLevel));
				k++;
			} else if (nextLevel == 9) {
				nextLevel = 102;
				StartCoroutine (cameraMovement.switchToLevel (nextLevel));
				k++;
			} else if (nextLevel == 12) {
				nextLevel = 201;
				StartCoroutine (cameraMovement.switchToLevel (nextLevel));
				k++;
			} else if (nextLevel == 24) {
				nextLevel = 202;
				StartCoroutine (cameraMovement.switchToLevel (nextLevel));
				k++;
			} else if (nextLevel == 32) {
				nextLevel = 301;
				StartCoroutine (cameraMovement.switchToLevel (nextLevel));
				k++;
			} else if (nextLevel == 48) {
				nextLevel = 302;
				StartCoroutine (cameraMovement.switchToLevel (nextLevel));
				k++;
			} else if (nextLevel == 63) {
				nextLevel = 401;
				StartCoroutine (cameraMovement.switchToLevel (nextLevel));
				k++;
			} else if (nextLevel == 81) {
				nextLevel = 399;
				StartCoroutine (cameraMovement.switchToLevel (nextLevel));
				k++;
			} else if (nextLevel > 80) {
				StartCoroutine (cameraMovement.switchToMenu ());
				k++;
			} else if (nextLevel <= 80 && levelButtons [nextLevel].gameObject != null) {
				StartCoroutine (cameraMovement.switchToNextLevel (nextLevel));
				k++;
			}
		}
	}
	
	public void LoadSameLevel ()
	{
		// A restart after losing goes through switchToSameLevelFromLose, while a restart from
		// pause uses switchToLevel.
		StartCoroutine (cameraMovement.switchToSameLevelFromLose (CurrentLevelNr));
	}
	
	public void LoadSameLevelFromPause ()
	{
		StartCoroutine (cameraMovement.switchToLevel (CurrentLevelNr));
	}

	public void saveUnlockedPartyrs (int partyrNr)
	{
		PlayerPrefs.SetInt ("Partyr" + partyrNr, 1);
	}
	
	public void checkUnlockedPartyrs ()
	{
		// Only indices with an existing key overwrite partyrsUnlocked, and the others keep their
		// current value.
		for (int i = 0; i < 39; i++) {
			if (PlayerPrefs.HasKey ("Partyr" + i)) {
				partyrsUnlocked [i] = PlayerPrefs.GetInt ("Partyr" + i);
			}
		}
		// This runs after the refresh, so the menu shows or hides Partyrs from the loaded unlock
		// values.
		mainMenuConfig = GameObject.FindWithTag ("levelMenuConfig").GetComponent<mainMenuConfig> ();
		mainMenuConfig.checkPartyrs ();
	}
	
	public void countStars ()
	{
		stars = 0;
		// Each level contributes its award value of 0 to 3, starting from index 3.
		for (int i = 3; i < levelAward.Length; i++) {
			stars += levelAward [i];
		}
		starsText.text = stars.ToString ();
	}
}
