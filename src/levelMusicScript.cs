using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// Plays the menu's or the current level's music through this object's AudioSource, fading it in
/// and out.
/// </summary>
public class levelMusicScript : MonoBehaviour
{
	public levelConfig currentLevel;
	public GameObject[] musicButtons = new GameObject[2];
	float volume = .7f;

	public void levelStart ()
	{
		startMusic (currentLevel.hasMusic, currentLevel.levelVolume);
	}

	public void levelStartOnMainMenu ()
	{
		mainMenuConfig mainMenuConfig = GameObject.FindWithTag ("levelMenuConfig").GetComponent<mainMenuConfig> ();
		startMusic (mainMenuConfig.hasMusic, mainMenuConfig.levelVolume);
	}

	void startMusic (bool hasMusic, float levelVolume)
	{
		volume = levelVolume;
		if (hasMusic) {
			enableMusic (1, 0);
		} else {
			StartCoroutine (disableMusic (1, 0));
		}
	}

	/// <summary>
	/// Starts playback if stopped and fades up to the volume in force over time, after delay.
	/// </summary>
	public void enableMusic (float time, float delay)
	{
		if (!audio.isPlaying) {
			audio.volume = 0;
			audio.Play ();
		}
		showButtons (true);
		HOTween.To (audio, time, new TweenParms ().Prop ("volume", volume).Delay (delay)).Play ();
	}

	/// <summary>
	/// Fades to 0 over time after delay, then stops playback.
	/// </summary>
	public IEnumerator disableMusic (float time, float delay)
	{
		showButtons (false);
		HOTween.To (audio, time, new TweenParms ().Prop ("volume", 0f).Delay (delay)).Play ();
		yield return new WaitForSeconds (time + delay);
		audio.Stop ();
	}

	// The first button shows while music plays, the second while it does not.
	void showButtons (bool playing)
	{
		if (musicButtons [0] != null && musicButtons [1] != null) {
			musicButtons [0].SetActive (playing);
			musicButtons [1].SetActive (!playing);
		}
	}
}
