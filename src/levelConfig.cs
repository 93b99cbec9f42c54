/*
 * Runs one level. Start registers it with the level progress, camera and music objects, creates
 * the in-game GUI, sets up the move meter when moves are counted, then drops the characters into
 * place. After each swap, PartyrMovement calls minusMove, and after each finished move it calls
 * checkHappy; on time levels a once-per-second coroutine calls minusMove instead. checkHappy ends
 * the level with a win when every character is happy, or with a loss when moves run out, and the
 * win and lose flags stop either ending from starting twice. On a win the award comes from the
 * remaining moves and is stored in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class levelConfig : MonoBehaviour {

    public int levelNumber;
    public GameObject textVorspan;
    public int happyPartyrs;
    public GameObject[] Partyrs;
    /// <summary>
    /// Characters are raised by this height before falling, and partyrFall lowers them by the same
    /// amount.
    /// </summary>
    private float fallDistance = 3000;
    private float wait = 0.7f;
    public AnimationCurve bounceCurve;
    public bool allowGUI = true;
    /// <summary>
    /// Set once the level is won; checkHappy, checkMoves, levelEndLose and AllowAction test it.
    /// </summary>
    public bool win;
    private bool lose = false;
    /// <summary>
    /// Found by the tag "blockWall"; BlockAction shows it and AllowAction hides it.
    /// </summary>
    private GameObject BlockActionWall;
    public levelMusicScript levelMusicSource;
    public float levelVolume = .7f;

    private cameraMovement cameraMovement;
    /// <summary>
    /// 3 for gold, 2 for silver, 1 for bronze; stays unchanged when no award is reached.
    /// </summary>
    private int awardNrForSave;


    public bool timeLevel;
    /// <summary>
    /// Keeps the timeTickingStart loop running; cleared on a win or when time reaches zero.
    /// </summary>
    public bool counting;
    public bool countMoves;
    /// <summary>
    /// Moves left, or seconds left on time levels.
    /// </summary>
    public int movesCount;
    public int goldMoves;
    public int silverMoves;
    public int bronzeMoves;
    private TextMesh movesCountText;
    public GameObject awardMeter;
    float meterLength;
    Vector3 leftScreenPoint;
    /// <summary>
    /// Meter height per move, set in activateCounter.
    /// </summary>
    float countMoveDistance;
    /// <summary>
    /// Replaced in activateCounter by 30% of the starting moves.
    /// </summary>
    private int criticalCount = 5;

    public bool tutorial;
    public GameObject GuiObj;
    public bool hasMusic = true;
    public GameObject[] musicButtons;

    /// <summary>
    /// AllowAction can run again after a pause; this counter keeps a second ticking loop from
    /// starting while one runs.
    /// </summary>
    private int alarmInstances = 0;

    public bool spaceLevel;

    private levelProgress levelProgress;

    public void Awake(){
        // Replaces any inspector-assigned array with two empty slots.
        musicButtons = new GameObject[2];
    }

	// Use this for initialization
	public void Start () {
        levelProgress = GameObject.FindWithTag("levelProgress").GetComponent<levelProgress>();
        levelProgress.CurrentLevelNr = levelNumber;
        cameraMovement = GameObject.FindWithTag("MainCamera").GetComponent<cameraMovement>();
        levelMusicSource = GameObject.FindWithTag("levelMusicScript").GetComponent<levelMusicScript>();
        cameraMovement.currentLevelObj = gameObject;
        // activateCounter reads GuiObj, so the GUI is instantiated before it.
        if(allowGUI){
            GuiObj = Instantiate(cameraMovement.GUIObj) as GameObject;
            GuiObj.transform.parent = gameObject.transform;
            GuiObj.SetActive(true);
        }
        
        BlockActionWall = GameObject.FindWithTag("blockWall");
        if(countMoves){
            activateCounter();
        }
        // With textVorspan set, the fall ends without AllowAction, and music is not started here.
        if(textVorspan != null){
            bool allowActionInTheEnd = false;
            StartCoroutine(initiatePartyrsFall(allowActionInTheEnd));
        }
        else{
            bool allowActionInTheEnd = true;
            StartCoroutine(initiatePartyrsFall(allowActionInTheEnd));
            StartCoroutine(activateMusic());
        }
	}

    /// <summary>
    /// Every character first gets this levelConfig so its swaps report here. On non-space levels
    /// the characters are raised and dropped, and after one more second each Partyr's gameStart
    /// runs.
    /// </summary>
    public IEnumerator initiatePartyrsFall(bool allowActionInTheEnd){
        foreach (GameObject partyrobj in Partyrs){
            if(partyrobj.GetComponent<PartyrMovement>() != null){
                partyrobj.GetComponent<PartyrMovement>().levelConfig = gameObject.GetComponent<levelConfig>();    
            } 
        }
        if (!spaceLevel){
            foreach (GameObject partyrobj in Partyrs) {
                if (partyrobj.GetComponent<PartyrMovement>() != null) {
                    partyrobj.transform.localPosition += new Vector3(0, fallDistance, 0);
                    partyrobj.GetComponent<PartyrMovement>().levelConfig = gameObject.GetComponent<levelConfig>();
                }
            }
            yield return StartCoroutine(makePartyrsFall());
        }
        yield return new WaitForSeconds(1);
        
        startPartyrsForGame();
        if (allowActionInTheEnd)
        {
            AllowAction();
        }
    }

    /// <summary>
    /// Drops are staggered. Example with five characters: drops start at 0.7, 0.9, 1.1, 1.3 and 1.5
    /// s, and the coroutine ends at 1.7 s.
    /// </summary>
    public IEnumerator makePartyrsFall(){
        yield return new WaitForSeconds(wait);
	    foreach (GameObject partyrobj in Partyrs) {
            if (partyrobj.GetComponent<PartyrMovement>() != null) {
                partyrFall(partyrobj);
                yield return new WaitForSeconds(0.2F);
            }
        }
    }

    public void partyrFall(GameObject partyrObj) {
        // The relative tween below moves y by -fallDistance and z by +500, undoing this shift and
        // the raise in initiatePartyrsFall, so each character lands at its original local
        // position.
        partyrObj.transform.localPosition -= new Vector3(0, 0, 500);

        TweenParms fallParms = new TweenParms().Prop("localPosition", new Vector3(0, -fallDistance, 500), true).Ease(bounceCurve).Loops(1);
        HOTween.To(partyrObj.transform, 1.0F, fallParms).Play();
    }

    /// <summary>
    /// Every entry needs a Partyr component here, unlike the fall code, which skips entries without
    /// PartyrMovement.
    /// </summary>
    public void startPartyrsForGame() {
        foreach (GameObject partyr in Partyrs) {
            StartCoroutine(partyr.gameObject.GetComponent<Partyr>().gameStart());
        }
    }

    public void doCheckPosition(GameObject PartyrObj) {
        PartyrObj.GetComponent<PartyrMovement>().setPosition();
    }

    /// <summary>
    /// On time levels not yet won this also restarts the clock, so resuming after a pause resumes
    /// the countdown.
    /// </summary>
    public void AllowAction() {
        BlockActionWall.gameObject.SetActive(false);
        if(timeLevel && win == false){
            StartCoroutine(timeTickingStart());
        }
    }

    public void BlockAction() {
        BlockActionWall.gameObject.SetActive(true);
        BlockActionWall.transform.localPosition = new Vector3(-500, BlockActionWall.transform.localPosition.y, BlockActionWall.transform.localPosition.z);
    }

    /// <summary>
    /// The meter spans the vertical gap between the top and bottom points. Example: a height of 300
    /// and 20 moves give 15 per move, a gold tick for goldMoves 12 at 180 above the bottom, and
    /// criticalCount round(20 × 0.3) = 6.
    /// </summary>
    public void activateCounter(){
        
        GuiObj.GetComponent<GUIScript>().Counter.SetActive(true);
        if(timeLevel){
            GuiObj.GetComponent<GUIScript>().clock.SetActive(true);
        }
        
        awardMeter = GameObject.FindWithTag("awardMeter");
        GameObject TopPoint = GameObject.FindWithTag("meterTopPoint");
        GameObject BotPoint = GameObject.FindWithTag("meterBottomPoint");
        GameObject GoldTick = GameObject.FindWithTag("meterGold");
        GameObject SilverTick = GameObject.FindWithTag("meterSilber");
        awardMeter.transform.localPosition = new Vector3(-1567.392f, -225.236f, -161.41f);
        meterLength = Vector3.Distance(new Vector3(0, TopPoint.transform.position.y, 0), new Vector3(0, BotPoint.transform.position.y, 0));
        
        countMoveDistance = meterLength / movesCount;
        
        movesCountText = GameObject.FindWithTag("countText").GetComponent<TextMesh>();
        movesCountText.text = movesCount + string.Empty;

        GoldTick.transform.position = new Vector3(GoldTick.transform.position.x, goldMoves * countMoveDistance + BotPoint.transform.position.y, GoldTick.transform.position.z);
        SilverTick.transform.position = new Vector3(SilverTick.transform.position.x, silverMoves * countMoveDistance + BotPoint.transform.position.y, SilverTick.transform.position.z);
        criticalCount = Mathf.RoundToInt(movesCount * .3f);
        
    }

    /// <summary>
    /// Levels without intro text get a 1.5 s lead-in; counting is tested again after each wait so a
    /// win during that second costs nothing.
    /// </summary>
    public IEnumerator timeTickingStart(){
        if (textVorspan == null){
            
            yield return new WaitForSeconds(1.5f);
        }
        if(alarmInstances < 1){
            counting = true;
            
            if (!GuiObj.GetComponent<GUIScript>().clock.animation.isPlaying)
            {
                GuiObj.GetComponent<GUIScript>().clock.animation.Play("clock animation");
            }
            alarmInstances++;
            while (counting){
                yield return new WaitForSeconds(1);
                if(counting){
                    minusMove();  
                } 
            }
            alarmInstances--;
        }
    }

    public void minusMove(){
        if(countMoves){
            movesCount--;
            movesCountText.text = movesCount + string.Empty;
            // The relative tween lowers the meter one step per move, so after 8 moves at 15 per
            // step it sits 120 lower.
            TweenParms parms = new TweenParms().Prop("position", new Vector3(0, -countMoveDistance, 0), true).Ease(EaseType.EaseOutBounce).Loops(1);
            HOTween.To(awardMeter.transform, .1f, parms).Play();
            checkMoves();
        }
    }

    public void checkMoves(){
        if(movesCount < criticalCount){
            GuiObj.GetComponent<GUIScript>().changeMeterColor();
            if(timeLevel){
                GuiObj.GetComponent<GUIScript>().clock.animation.Play("clock animation");
            }
            
        }
        
        TweenParms hidePoints = new TweenParms().Prop("position", new Vector3(300, 0, 500), true).Loops(1);
        // The equality fires once, on the move that drops the count just below the gold threshold,
        // sliding that tick away.
        if (movesCount == goldMoves - 1){
            GameObject goldMeter = GameObject.FindWithTag("meterGold");
            HOTween.To(goldMeter.transform, 1f, hidePoints).Play();
        }
        if(movesCount == silverMoves - 1){
            GameObject silverMeter = GameObject.FindWithTag("meterSilber");
            HOTween.To(silverMeter.transform, 1f, hidePoints).Play();
        }
        if(timeLevel && movesCount == 0){
            counting = false;
            GuiObj.GetComponent<GUIScript>().clock.animation.Play("clock lose animation");
            if (win == false && lose == false){
                // lose is set before the coroutine starts so checkHappy cannot start a second
                // loss.
                lose = true;
                StartCoroutine(levelEndLose());
            }
            
        }
    }

    /// <summary>
    /// Recounts from zero on every call; null entries are skipped but still count toward
    /// Partyrs.Length.
    /// </summary>
    public IEnumerator checkHappy() {
        happyPartyrs = 0;
        foreach (GameObject partyr in Partyrs) {
            if (partyr != null) {
                partyr.GetComponent<Partyr>().checkHappy();
                if (partyr.GetComponent<Partyr>().happy == true) {
                    happyPartyrs += 1;
                }
            }
            
        }
        if (happyPartyrs >= Partyrs.Length && win == false) {
            win = true;
            if(tutorial){
                textVorspan.GetComponent<vorspan>().vorspanDisable();
            }
            // The whole win sequence finishes first, and win is true by then, so the loss check
            // below cannot fire.
            yield return StartCoroutine(levelEndSuccess());
        }
        if(movesCount <= 0 && countMoves == true && win == false && lose == false){
            StartCoroutine(levelEndLose());
        }
    }

    public IEnumerator activateMusic(){
        levelMusicSource.currentLevel = gameObject.GetComponent<levelConfig>();
        yield return new WaitForSeconds(.1f);
        levelMusicSource.levelStart();
    }

    public void activateLevelMusic(float time, float delay) {
        levelMusicSource.gameObject.GetComponent<levelMusicScript>().enableMusic(time, delay);
    }
    public void disableLevelMusic(float time, float delay) {
        StartCoroutine(levelMusicSource.gameObject.GetComponent<levelMusicScript>().disableMusic(time, delay));
    }

    /// <summary>
    /// Happiness is checked again after 0.2 s; if it no longer holds, input reopens and win is
    /// cleared. Example: with gold 12, silver 8 and bronze 4, nine moves left gives "silver" and
    /// award 2; fewer than bronze leaves the name empty.
    /// </summary>
    public IEnumerator levelEndSuccess() {
        BlockAction();
        counting = false;
        yield return new WaitForSeconds(.2f);
        Time.timeScale = 1;
        if (happyPartyrs >= Partyrs.Length) {
            setWinAnimation();
            moveGUIonWin();
            if(countMoves){
                string awardname = string.Empty;
                if(movesCount >= goldMoves) {
                    awardname = "gold";
                    awardNrForSave = 3;
                }
                else if(movesCount >= silverMoves){
                    awardname = "silver";
                    awardNrForSave = 2;
                }
                else if(movesCount >= bronzeMoves){
                    awardname = "bronze";
                    awardNrForSave = 1;
                }
                save ();
                // Leaves 4.5 s for the win animation and confetti before the camera's win
                // sequence.
                yield return new WaitForSeconds(4.5f);
                StartCoroutine(cameraMovement.onWin(awardname));
            }
            else{
                StartCoroutine(cameraMovement.onTutorialWin());
                save ();
            }
        }
        else {
            AllowAction();
            win = false;
        }
    }

    public void moveGUIonWin() {
        if (GuiObj != null) {
            // After a 2 s delay the GUI slides 630 units right over one second and is then
            // destroyed.
            TweenParms parms = new TweenParms().Prop("position", new Vector3(630, 0, 0), true).Ease(EaseType.EaseInSine).Loops(1).Delay(2).OnComplete(DestoryGui);
            HOTween.To(GuiObj.transform, 1, parms).Play();
        }
    }

    public void DestoryGui() {
        Destroy(GuiObj);
    }

    public void setWinAnimation() {
        foreach (GameObject partyr in Partyrs) {
            partyr.transform.GetComponentInChildren<Animator>().SetBool("win", true);
        }
        cameraMovement.startConfetti();
    }

    public IEnumerator levelEndLose() {
        if(win == false){
            BlockAction();
            // If every character turned happy in the meantime, the level is won instead.
            if (happyPartyrs >= Partyrs.Length) {
                win = true;
                StartCoroutine(levelEndSuccess());
            }
            else {
                lose = true;
                yield return new WaitForSeconds(3);
                StartCoroutine(cameraMovement.onLose());
            }
        }
        
    } 

    /// <summary>
    /// Marks the level done, raises the stored award but never lowers it (a stored 3 stays when 2
    /// is earned), unlocks the next level through this level's button, and records it as the last
    /// level played.
    /// </summary>
    public void save(){
        
        levelProgress Progress = GameObject.FindWithTag("levelProgress").GetComponent<levelProgress>();
        PlayerPrefs.SetInt("level" + levelNumber, 1);

        if(PlayerPrefs.HasKey("levelAward" + levelNumber)){
            int alreadyAwardNr = PlayerPrefs.GetInt("levelAward" + levelNumber);
            if (awardNrForSave > alreadyAwardNr){
                PlayerPrefs.SetInt("levelAward" + levelNumber, awardNrForSave);
            }
        }
        else{
            PlayerPrefs.SetInt("levelAward" + levelNumber, awardNrForSave);
        }
        Progress.levelButtons[levelNumber].GetComponent<levelScript>().unlockNext();
        PlayerPrefs.SetInt("lastLevel", levelNumber);
        Progress.SaveProgress(levelNumber);
    }
}
