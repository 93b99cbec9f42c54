/*
 * A level-select button. DoButton starts the camera switch to SceneNrToAdd only when the level is
 * unlocked and the camera is not busy. Story buttons check the unlock of checkNumberOnStory
 * instead. unlockNext marks the listed levels unlocked in memory and in PlayerPrefs. bounce plays
 * a rise-and-drop tween.
 */
using UnityEngine;
using Holoville.HOTween;

public class levelScript : buttonClass
{
	public int SceneNrToAdd;
	public cameraMovement cameraMovement;
	public SpriteRenderer Award;
	levelProgress levelProgress;
	public int[] levelsToUnlock;
	public bool noAward;
	public bool story;
	public int checkNumberOnStory;
	
	void Awake ()
	{
	}
	
	void Start ()
	{
		levelProgress = GameObject.FindWithTag ("levelProgress").GetComponent<levelProgress> ();
		if (transform.childCount > 0 && !noAward) {
			foreach (Transform child in transform) {
				// The loop keeps the SpriteRenderer of the last child, which is null if that child
				// has none.
				Award = child.GetComponent<SpriteRenderer> ();
			}
		}
	}

	public override void DoButton ()
	{
		switchToNext ();
	}

	void switchToNext ()
	{
		if (!story) {
			// SceneNrToAdd is both the unlock index and the switch target here.
			if (levelProgress.levelUnlocked [SceneNrToAdd] == 1 && !cameraMovement.busy) {
				StartCoroutine (cameraMovement.switchToLevel (SceneNrToAdd));
			}
		} else {
			if (levelProgress.levelUnlocked [checkNumberOnStory] == 1 && !cameraMovement.busy) {
				StartCoroutine (cameraMovement.switchToLevel (SceneNrToAdd));
			}
		}
	}
	
	public void unlockNext ()
	{
		foreach (int unlockableLevel in levelsToUnlock) {
			levelProgress.levelUnlocked [unlockableLevel] = 1;
			PlayerPrefs.SetInt ("level" + unlockableLevel, 1);
			if (levelProgress.levelButtons [unlockableLevel].GetComponent<levelScript> ().noAward == false 
				&& levelProgress.levelButtons [unlockableLevel].GetComponent<levelScript> ().Award.sprite == levelProgress.locked) {
				levelProgress.levelButtons [unlockableLevel].GetComponent<levelScript> ().Award.sprite = levelProgress.noAward;
			}
		}
	}
	
	public void bounce (float delay)
	{
		// The button rises 35 units over 2 s after the delay, then drops 35 over 1 s starting at
		// the delay plus 2.01 s, so it ends where it began.
		var moveUp = new TweenParms ().Prop ("localPosition", new Vector3 (0, 35, 0), true).Ease (EaseType.EaseInOutBack).Delay (delay);
		var moveDown = new TweenParms ().Prop ("localPosition", new Vector3 (0, -35, 0), true).Ease (EaseType.EaseOutBounce).Delay (2.01f + delay);
		HOTween.To (gameObject.transform, 2, moveUp).Play ();
		HOTween.To (gameObject.transform, 1, moveDown).Play ();
	}
}
