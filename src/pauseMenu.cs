/*
 * Toggles pause when a click's ray hits either pause button. Pausing blocks input on the current
 * level unless the camera reports a menu as active, and then active stays false. Resuming allows
 * input again and restarts the clock on time levels. active decides which of the two the next
 * click does.
 */
using UnityEngine;

public class pauseMenu : MonoBehaviour {
    public GameObject pauseButtonIngame;
    public GameObject pauseButtonMenu;
    private levelConfig levelConfig;
    private cameraMovement cameraMovement;
    public bool active;
    public AudioClip buttonSound;

	// Use this for initialization
	void Start () {
        cameraMovement = GameObject.FindWithTag("MainCamera").GetComponent<cameraMovement>();
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0)) {
            RaycastHit hit;
            Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(mouseRay, out hit)) {
                if(hit.collider.gameObject == pauseButtonIngame || hit.collider.gameObject == pauseButtonMenu){
                    if (!active) {
                        pauseGame();
                        Debug.Log("pause");
                    }
                    else {
                        resumeGame();
                        Debug.Log("resume");
                    }
                }
            }
        }
	}

    public void pauseGame() {
        if(!cameraMovement.MenuActive){
            active = true;
            // The level is looked up from cameraMovement on every call, because the current level
            // object changes as levels load.
            levelConfig = cameraMovement.currentLevelObj.GetComponent<levelConfig>();
            levelConfig.BlockAction();
        }else{
            active = false;
        }
    }

    public void resumeGame() {
        levelConfig = cameraMovement.currentLevelObj.GetComponent<levelConfig>();
        levelConfig.AllowAction();
        active = false;
    }
}
