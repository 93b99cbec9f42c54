/*
 * Button that restores time scale and loads the following level through levelProgress; isbusy
 * ignores further presses for one second and is cleared again whenever the button is re-enabled.
 */
using UnityEngine;
using System.Collections;

public class nextLevel : buttonClass{

    public levelProgress levelProgressObj;
    private cameraMovement cameraMovement;
    private levelConfig levelConfig;
    public bool isbusy;
    public AudioClip buttonSound;

	void Start () {
        levelProgressObj = GameObject.FindWithTag("levelProgress").GetComponent<levelProgress>();
        cameraMovement = GameObject.FindWithTag("MainCamera").GetComponent<cameraMovement>();
        isbusy = false;
	}
    public override void DoButton() {
        if (!isbusy) {
            isbusy = true;
            StartCoroutine(next());
        }
    }
    IEnumerator next() {
        Time.timeScale = 1;
        levelProgressObj.LoadNextLevel();
        yield return new WaitForSeconds(1);
        isbusy = false;
    }
    void OnEnable() {
        isbusy = false;
    }
}
