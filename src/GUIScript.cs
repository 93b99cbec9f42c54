/*
 * Switches the pause menu and its plus/minus buttons on and off, and recolours the meter sprites
 * red. Awake finds the levelConfig by tag first. In time levels it also points MinusObj and
 * PlusObj at their time variants, so both pause methods then toggle those objects. In time levels,
 * pausing also stops counting, blocks actions and slows time to 0.3 instead of stopping it.
 */
using UnityEngine;

public class GUIScript : MonoBehaviour
{
	
	public GameObject Counter;
	public GameObject PauseMenu;
	public GameObject MinusObj;
	public GameObject PlusObj;
	public GameObject MinusObjTime;
	public GameObject PlusObjTime;
	public Sprite red;
	public GameObject meter;

	public void Awake ()
	{
		// The object tagged levelConfig must exist before this runs, because both pause methods
		// read levelConfig.
		levelConfig = GameObject.FindWithTag ("levelConfig").gameObject.GetComponent<levelConfig> ();
		if (levelConfig.timeLevel) {
			// After this swap the originally assigned MinusObj is no longer touched by the pause
			// methods, and PlusObj is hidden here so that only PlusObjTime shows.
			MinusObj = MinusObjTime;
			PlusObj.SetActive (false);
			PlusObjTime.SetActive (true);
			PlusObj = PlusObjTime;
		}
	}

	public void changeMeterColor ()
	{
		meter.GetComponent<SpriteRenderer> ().sprite = red;
		// GetComponentsInChildren also returns the meter's own SpriteRenderer, so the root sprite
		// is set a second time in the loop.
		SpriteRenderer[] sprites = meter.GetComponentsInChildren<SpriteRenderer> ();
		foreach (SpriteRenderer sprite in sprites) {
			sprite.sprite = red;
		}
	}

	public AudioClip bleep1;
	public AudioClip bleep2;

	public GameObject clock;
	public bool pauseButtonActive;
	public levelConfig levelConfig;

	public GameObject pauseScreen;

	public void pauseMenuUp ()
	{
		if (!pauseButtonActive) {
			pauseButtonActive = true;
			PlusObj.SetActive (false);
			MinusObj.SetActive (true);
			PauseMenu.SetActive (true);
		}
		// This runs even when the menu was already up, so a repeated call blocks actions and sets
		// the 0.3 time scale again.
		if (levelConfig.timeLevel) {
			levelConfig.counting = false;
			levelConfig.BlockAction ();
			pauseScreen.SetActive (true);
			Time.timeScale = 0.3f;
		}
	}

	public void pauseMenuDown ()
	{
		if (pauseButtonActive) {
			PlusObj.SetActive (true);
			MinusObj.SetActive (false);
			PauseMenu.SetActive (false);
			pauseButtonActive = false;
		}
		if (levelConfig.timeLevel) {
			pauseScreen.SetActive (false);
			// While the vorspan component is still active, resuming leaves actions blocked and
			// counting off.
			if (!levelConfig.textVorspan.GetComponent<vorspan> ().isActive) {
				levelConfig.AllowAction ();
				levelConfig.counting = true;
			}
		}
		// The time scale is reset to normal for every level type, including after the 0.3 slowdown
		// in time levels.
		Time.timeScale = 1.0f;
	}
}
