/*
 * Awake caches the camera, music and progress components by tag. Start positions every Partyr in
 * allPartyrs. OnEnable shows or hides Partyrs by unlock state and, after 0.1 s, hands the two
 * music buttons to the music script and starts menu music. The music methods forward to
 * levelMusicScript.
 */
using UnityEngine;
using System.Collections;

public class mainMenuConfig : MonoBehaviour
{ 
	public GameObject[] allPartyrs;
	cameraMovement cameraMovement;
	levelMusicScript levelMusicSource;
	levelProgress levelProgress;
	float wait = 0.7f;
	public float levelVolume = 0.7f;
	public bool hasMusic = true;
	public GameObject[] musicButtons = new GameObject[2];

	void Awake ()
	{
		cameraMovement = GameObject.FindWithTag ("MainCamera").GetComponent<cameraMovement> ();
		levelMusicSource = GameObject.FindWithTag ("levelMusicScript").GetComponent<levelMusicScript> ();
		levelProgress = GameObject.FindWithTag ("levelProgress").GetComponent<levelProgress> ();
	}


	void Start ()
	{
		foreach (GameObject partyrObj in allPartyrs) {
			doCheckPosition (partyrObj);
		}
	}
	
	void OnEnable ()
	{
		// levelProgress fills partyrsUnlocked later and calls checkPartyrs again, so this first
		// pass may use the unloaded values.
		checkPartyrs ();
		StartCoroutine (activateMusic ());
	}
	
	public void checkPartyrs ()
	{
		Debug.Log ("checking unlocks");
		for (int i = 0; i < 31; i++) {
			// Only indices 0 to 30 are checked, and Partyrs 4, 24 and 25 are never hidden by this
			// method.
			if (levelProgress.partyrsUnlocked [i] == 1) {
				allPartyrs [i].gameObject.SetActive (true);
			} else {
				if (levelProgress.partyrsUnlocked [i] == 0 && i != 24 && i != 25 && i != 4) {
					allPartyrs [i].gameObject.SetActive (false);
				}
			}
		}
	}
	
	public void doCheckPosition (GameObject PartyrObj)
	{
		PartyrObj.GetComponent<PartyrMovement> ().setPosition ();
	}
	
	public void minusMove ()
	{
	}
	
	public void checkHappy ()
	{
		foreach (GameObject partyrObj in allPartyrs) {
			// This sets every Partyr happy without checking its neighbours.
			partyrObj.GetComponent<Partyr> ().setToHappy ();
		}
	}
	
	public IEnumerator activateMusic ()
	{
		yield return new WaitForSeconds(0.1f);
		levelMusicSource.musicButtons[0] = musicButtons[0];
		levelMusicSource.musicButtons[1] = musicButtons[1];
		levelMusicSource.levelStartOnMainMenu();
	}
	
	public void activateLevelMusic (float time, float delay)
	{
		levelMusicSource.gameObject.GetComponent<levelMusicScript> ().enableMusic (time, delay);
	}
	
	public void disableLevelMusic (float time, float delay)
	{
		StartCoroutine (levelMusicSource.gameObject.GetComponent<levelMusicScript> ().disableMusic (time, delay));
	}
}
