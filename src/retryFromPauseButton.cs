/*
 * Pause-menu button that restores time scale and reloads the current level through
 * LoadSameLevelFromPause; isbusy ignores further presses for one second.
 */
using UnityEngine;
using System.Collections;

public class retryFromPauseButton : buttonClass{

    public levelProgress levelProgressObj;
    public bool isbusy;
    public AudioClip buttonSound;

    // Use this for initialization
    void Start () {
        levelProgressObj = GameObject.FindWithTag("levelProgress").GetComponent<levelProgress>();
    }
    
    
    public override void DoButton() {
        if (!isbusy) {
            isbusy = true;
            StartCoroutine(retryLevel());
        }
    }

    IEnumerator retryLevel() {
        Time.timeScale = 1;
        levelProgressObj.LoadSameLevelFromPause();
        yield return new WaitForSeconds(1);
        isbusy = false;
    }
}
