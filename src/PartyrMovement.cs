/*
 * Lets a character be dragged by the first touch and dropped onto another character to trade
 * places with it. Update polls the touch each frame: a touch that begins on this object's collider
 * marks it clicked, moving or resting touches drag it, and lifting the finger either slides it
 * back to its stored position or swaps it with the character its trigger currently overlaps. The
 * trigger callbacks keep otherPartyr current. moveTo runs the HOTween slides and afterwards resets
 * the flags and asks levelConfig, or mainMenuConfig without one, to recheck happiness. isbusy, set
 * on both characters of a swap, makes CheckTouch ignore input until the slide ends.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PartyrMovement : MonoBehaviour {
    /// <summary>
    /// Resting spot that a failed drop slides back to and that a swap partner moves to; refreshed
    /// by setPosition on Awake, on each click and after each moveTo.
    /// </summary>
    public Vector3 position;
    private Vector3 newPosition;
    /// <summary>
    /// Only its z is reused, as the depth for turning finger positions back into world points.
    /// </summary>
    private Vector3 screenPoint;
    /// <summary>
    /// Gap between object and finger at grab time, so the object keeps its place under the finger
    /// instead of jumping. Example: object at world x 100 and finger mapping to x 90 gives an
    /// offset x of 10.
    /// </summary>
    private Vector3 offset;
    public float speed = 0.3f;
    public bool isbusy;
    public bool PartyrIsClicked;

    /// <summary>
    /// Last object tagged "partyr" touching this trigger; any trigger exit clears it.
    /// </summary>
    public GameObject otherPartyr;

    public levelConfig levelConfig;
    public mainMenuConfig mainMenuConfig;
    public AudioClip slideaudio;
    public AudioClip pickupaudio;

    public bool isPickup;
    /// <summary>
    /// Grows to (0,60,0) while picked up and is zeroed again on the next click.
    /// </summary>
    private Vector3 pickupDistance;

    public bool jumbo;
    public bool jumboBack;
    public bool inSpace;

    void Awake(){
        setPosition();
        if(inSpace && gameObject.transform.GetComponentInChildren<Animator>() != null){
            gameObject.transform.GetComponentInChildren<Animator>().SetBool("pickup", true);
        }
    }
    // Update is called once per frame
    void Update () {
        CheckTouch();
    }

    void CheckTouch(){
        if(!isbusy && Input.touchCount > 0){
            if(Input.GetTouch(0).phase == TouchPhase.Began){
                RaycastHit hit;
                Ray touchRay = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                if(Physics.Raycast(touchRay, out hit)){
                    // Every character casts the same ray, so only the one that was hit reacts.
                    if(hit.collider.gameObject == gameObject){
                        OnPartyrClick();
                    }
                }
            }
            if(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary){
                DragPartyr();
            }
            if(Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled){
                EndClick();
            }
        }
    }

    void CheckMouse(){
        if(!isbusy){
            if(Input.GetMouseButtonDown(0)){
                RaycastHit hit;
                Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                if(Physics.Raycast(mouseRay, out hit)){
                    if(hit.collider.gameObject == gameObject){
                        OnPartyrClick();
                    }
                }
            }
            if(Input.GetMouseButton(0)){
                DragPartyr();
            }
            if(!Input.GetMouseButton(0)){
                EndClick();
            }
        }
    }

    void OnPartyrClick(){
        if(!PartyrIsClicked && !jumbo){
            PartyrIsClicked = true;
            setPosition();
            screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
            // This uses the touch position even when reached from CheckMouse.
            offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, screenPoint.z));
            pickupDistance = new Vector3(0,0,0);
        }
    }

    void DragPartyr(){                      
        if(PartyrIsClicked){
            checkPickup();
            Vector3 curScreenPoint = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, screenPoint.z);
            // A picked-up character is converted at a depth 200 units nearer the camera than where
            // it was grabbed.
            if(!inSpace && isPickup){
                curScreenPoint -= new Vector3(0,0,200);
            }
            Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset + pickupDistance;
            transform.position = curPosition;
        }
        // A jumbo character is never marked clicked, so any drag frame just runs EndClick through
        // JumboPickup.
        if(jumbo){
            JumboPickup();
        }
    }

    void EndClick(){    
        if(PartyrIsClicked){
            PartyrIsClicked = false;
            // Stays set until moveTo finishes; the inSpace branch below clears it at once because
            // no slide runs there.
            isbusy = true;
            if(otherPartyr == null && !inSpace){
                 StartCoroutine(moveTo(this.gameObject, position));    
            }else{
                if(jumbo){

                }
                else if (!inSpace){
                    SwapPartyrs();
                }
                Debug.Log("swapping");
                // Space characters stay where they were dropped, and happiness is checked straight
                // away.
                if(inSpace){
                    PartyrIsClicked = false;
                    isbusy = false;
                    StartCoroutine(levelConfig.checkHappy());
                }
            }
        }
        if(jumbo){
            jumboBack = false;
        }
    }

    void JumboPickup(){
        if(!jumboBack){
            jumboBack = true;
            EndClick();
        }
    }

    /// <summary>
    /// Every refusal branch (no movement script, other busy, other jumbo, no move left) slides this character
    /// back to where it started.
    /// </summary>
    void SwapPartyrs(){
        if(otherPartyr.GetComponent<PartyrMovement>() != null){
            if(otherPartyr.GetComponent<PartyrMovement>().isbusy == false){
                if(otherPartyr.GetComponent<PartyrMovement>().jumbo == false){
                    if(levelConfig != null){
                        // Example: with countMoves true and movesCount 0, the swap is refused and
                        // this character slides home.
                        if(levelConfig.movesCount > 0 || levelConfig.countMoves == false){
                            // This character is already busy from EndClick, so marking the partner
                            // blocks its input and any other swap with it.
                            otherPartyr.GetComponent<PartyrMovement>().isbusy = true;
                            StartCoroutine(moveTo(this.gameObject, otherPartyr.GetComponent<PartyrMovement>().position));
                            StartCoroutine(moveTo(otherPartyr, position));
                            audio.PlayOneShot(slideaudio);
                            // Time levels drain moves by the clock in levelConfig, so swaps there
                            // cost nothing.
                            if(levelConfig.timeLevel == false){
                                levelConfig.minusMove();
                            }   
                        }
                        else{
                            StartCoroutine(moveTo(this.gameObject, position));
                        }
                    }
                    else{
                        // Without a levelConfig, swaps are neither limited nor counted.
                        otherPartyr.GetComponent<PartyrMovement>().isbusy = true;
                        StartCoroutine(moveTo(this.gameObject, otherPartyr.GetComponent<PartyrMovement>().position));
                        StartCoroutine(moveTo(otherPartyr, position));
                        audio.PlayOneShot(slideaudio);
                    }
                }
                else{
                    StartCoroutine(moveTo(this.gameObject, position));
                }
            }
            else{
                StartCoroutine(moveTo(this.gameObject, position));
            }
        }
        else{
            StartCoroutine(moveTo(this.gameObject, position));
        }
    }

    public void setPosition(){
        position = transform.position;
    }

    void OnTriggerEnter(Collider other){
        if(other.gameObject.tag == "partyr"){
            otherPartyr = other.gameObject;
        }
    }

    /// <summary>
    /// OnTriggerExit clears the partner on any exit, so this restores it on the next physics step
    /// while another character still overlaps.
    /// </summary>
    void OnTriggerStay(Collider other){
        if(other.gameObject.tag == "partyr"){
            otherPartyr = other.gameObject;
        }
    }

    void OnTriggerExit(Collider other){
        otherPartyr = null;
    }

    public IEnumerator moveTo(GameObject obj, Vector3 targetPos){
        if(obj != gameObject){
            // The partner is shifted 120 units in negative z before it slides; the slide takes it
            // back to targetPos's z.
            obj.transform.position += new Vector3(0,0,-120);
        }
        // Duration is proportional to distance: 400 units gives 0.2 s, and the wait below matches
        // it.
        float distance = Vector3.Distance(obj.transform.position, targetPos);
        TweenParms movePartyr = new TweenParms().Prop("position", targetPos, false).Ease(EaseType.EaseInOutSine).Loops(1);
        HOTween.To(obj.transform, distance * 0.0005f, movePartyr).Play();
        yield return new WaitForSeconds(distance * 0.0005f);
        obj.GetComponent<PartyrMovement>().setPosition();
        obj.GetComponent<PartyrMovement>().PartyrIsClicked = false;
        obj.GetComponent<PartyrMovement>().releasePickup();
        obj.GetComponent<PartyrMovement>().isbusy = false;
        // Only the partner's moveTo triggers a check, so a swap checks once and a slide home
        // checks nothing.
        if(obj != gameObject){
            if(levelConfig != null){
                StartCoroutine(levelConfig.checkHappy());
            }else{
                mainMenuConfig.checkHappy();
            }
        }
        
    }

    void checkPickup(){
        if(!isPickup && !inSpace){
            // Converting to Vector2 drops z, so only the x/y distance from the resting spot
            // counts.
            float distance = Vector2.Distance(position,transform.position);
            if(distance > 60){
                Debug.Log(distance);
                StartCoroutine(pickupPartyr());
            }
        }
    }

    IEnumerator pickupPartyr(){
        gameObject.transform.GetComponentInChildren<Animator>().SetBool("pickup", true);
        isPickup = true;
        playPickupSound();
        // 30 steps of 2 lift the character by 60 units over at least 0.3 s.
        for(int i=0;i<30;i++){
            pickupDistance += new Vector3(0,2,0);
            yield return new WaitForSeconds(.01f);
        }
    }

    void playPickupSound(){
        audio.PlayOneShot(pickupaudio);
    }
    void releasePickup(){
        gameObject.transform.GetComponentInChildren<Animator>().SetBool("pickup", false);
        isPickup = false;
    }
    
}
