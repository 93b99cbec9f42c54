/*
 * Button that calls pauseMenuUp or pauseMenuDown on the GUI tagged "GUI"; plus is tested first, so
 * with both set only pauseMenuUp runs.
 */
using UnityEngine;

public class plusMinusButton : buttonClass{

    public bool plus;
    public bool minus;
    public GUIScript guiObject;
    // Use this for initialization
    public void Start () {
        guiObject = GameObject.FindWithTag("GUI").GetComponent<GUIScript>();
    }
    
    public override void DoButton(){
        if(plus){
            guiObject.pauseMenuUp();
        }
        else if(minus){
            guiObject.pauseMenuDown();
        }
    }
}
