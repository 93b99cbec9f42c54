using UnityEngine;

/// <summary>
/// A level's intro text: while it shows, the level keeps input blocked and its music off; tapping it
/// away lets the level go on.
/// </summary>
public class vorspan : MonoBehaviour
{
	public bool isActive;

	void OnEnable ()
	{
		isActive = true;
	}

	void OnMouseDown ()
	{
		if (isActive) {
			levelConfig levelConfig = GameObject.FindWithTag ("levelConfig").GetComponent<levelConfig> ();
			vorspanDisable ();
			levelConfig.AllowAction ();
			levelConfig.StartCoroutine (levelConfig.activateMusic ());
		}
	}

	public void vorspanDisable ()
	{
		isActive = false;
		gameObject.SetActive (false);
	}
}
