/*
 * Button that restores time scale and reloads the current level through levelProgress; isbusy
 * ignores further presses for two seconds and is reset in OnEnable so a re-shown button responds.
 */
using UnityEngine;
using System.Collections;

public class retryButton : buttonClass{

    public levelProgress levelProgressObj;
    private cameraMovement cameraMovement;
    private levelConfig levelConfig;
    public bool isbusy;
    public AudioClip buttonSound;

	// Use this for initialization
	void Start () {
        levelProgressObj = GameObject.FindWithTag("levelProgress").GetComponent<levelProgress>();
        cameraMovement = GameObject.FindWithTag("MainCamera").GetComponent<cameraMovement>();
        isbusy = false;
	}

    public override void DoButton() {
        if (!isbusy) {
            isbusy = true;
            StartCoroutine(retryLevel());
        }
    }

    IEnumerator retryLevel() {
        Time.timeScale = 1;
        levelProgressObj.LoadSameLevel();
        yield return new WaitForSeconds(2);
        isbusy = false;
    }
    void OnEnable() {
        isbusy = false;
    }
}
