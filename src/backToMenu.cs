/*
 * Menu button that leaves a level: raises the curtain, switches the camera to the menu, shifts
 * camera and curtain, lowers the curtain, hides all menus and destroys the current level object.
 */
using UnityEngine;
using System.Collections;

public class backToMenu : buttonClass{

    public cameraMovement cameraMovement;
    private levelConfig levelConfig;
    /// <summary>
    /// Ignores presses until back finishes; OnEnable clears it so a button hidden mid-sequence
    /// responds again.
    /// </summary>
    public bool isbusy;
    public AudioClip buttonSound;
	// Use this for initialization
	void Start () {
        cameraMovement = GameObject.FindWithTag("MainCamera").GetComponent<cameraMovement>();
        isbusy = false;
	}

    public override void DoButton() {
        if (!isbusy) {
            isbusy = true;
            StartCoroutine("back");
        }
    }
   
    IEnumerator back(){
        // WaitForSeconds uses scaled time, so the waits below would never finish with time scale
        // at zero.
        Time.timeScale = 1;
        Debug.Log("doing back to menu");
        cameraMovement.vorhangUp();
        yield return new WaitForSeconds(1.2f);
        StartCoroutine(cameraMovement.switchToMenu());
        yield return new WaitForSeconds(.4f);
        cameraMovement.gameObject.transform.position += new Vector3(6000,0,0);
        cameraMovement.moveStuffRight(cameraMovement.vorhang.gameObject);
        cameraMovement.moveStuffLeft(cameraMovement.gameObject);
        yield return StartCoroutine(cameraMovement.vorhangDownInstant(1.5f));
        cameraMovement.disableAllMenus();
        isbusy = false;
        
        Destroy(cameraMovement.currentLevelObj);
    }
    void OnEnable(){
        isbusy = false;
    }
}
