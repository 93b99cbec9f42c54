/*
 * Moves the main camera between the start menu, the level menu, the plus menu and the levels, and
 * plays the level transitions. In the level and plus menus a touch that starts on a "mainMenu"
 * collider drags FollowObject sideways, and FollowObject is clamped to BordersX when the finger
 * lifts. Level loads are additive: the coroutines destroy the old level, wait a fixed time, then
 * slide currentLevelObj and the GUI by 6000 units with HOTween tweens. The busy flag blocks drags
 * and menu switches while a transition runs, and inLevelMenu or inPlusMenu selects which pair of
 * borders applies. The win, lose and tutorial coroutines show their menu, slide the level out to
 * the left and then destroy it.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class cameraMovement : MonoBehaviour {

	Vector3 basePos;
	public GameObject levelCameraPos;
	public Transform startCameraPos;
	public Transform levelMenuCameraPos;
	public Transform plusMenuCameraPos;
	public bool main = true;
	
	/// <summary>
	/// Screen x positions of the pointer, in pixels; dragCamera turns them into a per-frame delta.
	/// </summary>
	float currentMousePos;
	float lastMousePos;
	float deltaMousePos;
	
	float i;
	
	public float speed;
	public float speedMoveTo;
	
	/// <summary>
	/// While true, touch input is ignored and switchToLevel, switchToLevelMenu, goToPlanet,
	/// switchToPlusMenu and switchToMenu return without doing anything.
	/// </summary>
	public bool busy;
	/// <summary>
	/// True from a touch that began on a "mainMenu" collider until that touch ends; only then does
	/// movement drag the camera.
	/// </summary>
	public bool isclicked;
	
	public bool inlevel;
	public bool MenuActive;
	public bool vorhangActive;
	
	public GameObject vorhang;
	public GameObject activeMenu;
	public GameObject LoseMenu;
	public GameObject WinMenu;
	public GameObject TutorialMenu;
	
	levelProgress levelProgress;
	
	public GameObject inlevelStuff;
	public GameObject currentLevelObj;
	public GameObject GUIObj;
	
	public GameObject awardObj;
	public GameObject awardCircle;
	public Sprite bronze;
	public Sprite silver;
	public Sprite gold;
	public AnimationCurve WinMenuEase;
	
	public GameObject levelMusic;
	public AudioClip winSound;
	public AudioClip awardSound;
	
	/// <summary>
	/// Indices 0 to 4 are used below, so the array needs at least five entries.
	/// </summary>
	public GameObject[] MainMenuStuff;
	
	public mainMenuConfig mainMenuConfig;
	
	public GameObject ConfettiObj;
	public GameObject CurrentConfetti;
	
	public GameObject levelMenuObj;

	public AudioClip slide1;
	public AudioClip slide2;
	
	public GameObject Hinweis;
	
	public GameObject FollowObject;
	public SmoothFollow SmoothFollow;
	
	/// <summary>
	/// Index 0 is the largest and index 1 the smallest allowed x in the level menu; indices 2 and 3
	/// play the same roles in the plus menu.
	/// </summary>
	public float[] BordersX;
	
	public bool inLevelMenu;
	public bool inPlusMenu;
	
	public float PlanetLevelsPos;
	
	private void Start(){
		// Both lookups are by tag, so each tagged object must exist in the scene when Start runs.
		levelProgress = GameObject.FindWithTag("levelProgress").GetComponent<levelProgress>();
		inlevelStuff = GameObject.FindWithTag("inlevelStuff");
		
		
		SmoothFollow = GetComponent<SmoothFollow>();
		
	}
	
	private void Update(){
		CheckTouch();
	}

	
	
	/// <summary>
	/// Reads only the first touch, and does nothing unless one of the two menus is open and busy is
	/// false.
	/// </summary>
	void CheckTouch(){
		
			if(inLevelMenu || inPlusMenu){
				if(!busy){	
					if(Input.touchCount > 0){
						if(Input.GetTouch(0).phase == TouchPhase.Began && !isclicked){
							clickCamera();				
						}			
						if(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary){
							if(isclicked){
								dragCamera();
							}
						}
					
						// The border clamp runs only on release, so a drag can pass a border while
						// the finger is down.
						if(Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled){
							if(isclicked){	
								CheckIfOverBorder();
								busy = false;
								isclicked = false;			
							}
						}	
					}
				}
			}
		
	}
	
	
	/// <summary>
	/// Mouse version of CheckTouch; the else-if chain handles only one of press, hold or release in
	/// a frame.
	/// </summary>
	void CheckMouse(){
		if(inLevelMenu || inPlusMenu){
			if(!busy){
				if(Input.GetMouseButtonDown(0) && !isclicked){
					clickCamera();
				}
				else if(Input.GetMouseButton(0) && isclicked){
					dragCamera();
				}
				else if(Input.GetMouseButtonUp(0) && isclicked){
					CheckIfOverBorder();
					busy = false;
					isclicked = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Casts a ray through Input.mousePosition, and a drag starts only if the hit collider is
	/// tagged "mainMenu".
	/// </summary>
	void clickCamera(){
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		
		if(Physics.Raycast(ray, out hit)){
			if(hit.collider.gameObject.tag == "mainMenu"){
				isclicked = true;
				basePos = transform.position;
				
				// Seeds lastMousePos so the first dragCamera delta is measured from where the
				// touch began.
				lastMousePos = Input.GetTouch(0).position.x;
				
				i = .1f;
			}
		}
		
	}
	
	/// <summary>
	/// Moves opposite to the pointer: a 20 px drag to the right with speed 2 translates
	/// FollowObject by -40 along its local x.
	/// </summary>
	void dragCamera(){
		currentMousePos = Input.mousePosition.x;
		deltaMousePos = currentMousePos - lastMousePos;	
		lastMousePos = currentMousePos;
		
		FollowObject.transform.Translate(-deltaMousePos * speed ,0,0);
	}
	
	/// <summary>
	/// Snaps x back to the nearest border of the open menu. Example: with BordersX[0] = 100 and x =
	/// 130 in the level menu, x becomes 100.
	/// </summary>
	void CheckIfOverBorder(){
		
		if(inLevelMenu){
			if(FollowObject.transform.position.x > BordersX[0]){
				FollowObject.transform.position = new Vector3(BordersX[0], FollowObject.transform.position.y, FollowObject.transform.position.z);
			}
			else if(FollowObject.transform.position.x < BordersX[1]){
				FollowObject.transform.position = new Vector3(BordersX[1], FollowObject.transform.position.y, FollowObject.transform.position.z);
			}	
		}
		else if(inPlusMenu){
			if(FollowObject.transform.position.x > BordersX[2]){
				FollowObject.transform.position = new Vector3(BordersX[2], FollowObject.transform.position.y, FollowObject.transform.position.z);
			}
			else if(FollowObject.transform.position.x < BordersX[3]){
				FollowObject.transform.position = new Vector3(BordersX[3], FollowObject.transform.position.y, FollowObject.transform.position.z);
			}				
		}

	}
	
	/// <summary>
	/// Tweens the camera's world position to newPos over 0.75 s with an ease-out sine curve.
	/// </summary>
	public void moveTo(Vector3 newPos, GameObject newCamPos){
		Debug.Log("moving");
		busy = true;
		 
		TweenParms tweenParms = new TweenParms()
			.Prop("position",newPos)
			.Ease(EaseType.EaseOutSine);
		Tweener trickTween = HOTween.To(gameObject.transform, .75f, tweenParms);
		
		trickTween.Play();	
		
		busy = false;
	}
	
	/// <summary>
	/// Body runs only when not busy; busy stays true until the level has slid in and the vorhang
	/// has dropped.
	/// </summary>
	public IEnumerator switchToLevel(int LevelNr){
		if(!busy){
			
			
			
			SmoothFollow.active = false;
			inlevel = true;
			busy = true;
			
			vorhangUp();
			resetGUI();
			disableAllMenus();
			destroyCurrentLevel();
			
			MainMenuStuff[2].SetActive(false); // Feuerwerk
			MainMenuStuff[3].SetActive(false); // Sterne
			
			// Places the camera at the level view before the additive load, so the new level
			// appears under it.
			transform.position = levelCameraPos.transform.position;
			transform.rotation = levelCameraPos.transform.rotation;
			
			// lade level
			Application.LoadLevelAdditive("level" + LevelNr);
			
			// Fixed wait for the additive load; the code after it needs currentLevelObj to refer
			// to the new level by then.
			yield return new WaitForSeconds(1.5f);
			
		
			// Moves the level 6000 to the left, and moveStuffRight then tweens it 6000 back, so it
			// slides in from the left to where it was loaded.
			currentLevelObj.transform.localPosition -= new Vector3(6000, 0 ,0);
			
			moveStuffRight(currentLevelObj);
			moveStuffRight(vorhang);
			
			// Level numbers of 100 or more are loaded but not stored as the current level.
			if(LevelNr < 100){
				levelProgress.CurrentLevelNr = LevelNr;
			}	
			
			yield return new WaitForSeconds(.1f);
			// Drops the vorhang instantly after a further 1 s wait, and waits for that before
			// hiding MainMenuStuff[1].
			yield return StartCoroutine(vorhangDownInstant(1));
			
			MainMenuStuff[1].SetActive(false); // Himmel
			

			busy = false;
		}		
	}
	
	
	
	/// <summary>
	/// Has no busy check, so it also runs while other transitions are in progress.
	/// </summary>
	public IEnumerator switchToNextLevel(int LevelNr){
		inlevel = true;
		Debug.Log("loading next level");	
		destroyCurrentLevel();
		
		// lade Level
		Application.LoadLevelAdditive("level" + LevelNr);
		
		yield return new WaitForSeconds(1.5f);
	
		
		// Mirror of switchToLevel: the level and the GUI start 6000 right, then slide 6000 left into place.
		currentLevelObj.transform.localPosition += new Vector3(6000, 0 ,0);
		resetGUI();
		inlevelStuff.transform.localPosition += new Vector3(6000, 0 ,0);
		
		moveStuffLeft(currentLevelObj);
		moveStuffLeft(inlevelStuff);
	
		
		if(LevelNr < 100){
			levelProgress.CurrentLevelNr = LevelNr;
		}			
		
		yield return new WaitForSeconds(1.5f);
		// Returns the GUI to its fixed position once the 1 s slide tweens have finished.
		resetGUI();
		disableAllMenus();
	}

	
	/// <summary>
	/// Reloads the same level, sliding in from the left. onLose left inlevelStuff 6000 to the left
	/// of its reset spot, so moveStuffRight brings it back, and resetGUI then sets the exact
	/// position.
	/// </summary>
	public IEnumerator switchToSameLevelFromLose(int LevelNr){
		
		inlevel = true;
		destroyCurrentLevel();
		
	
		// lade level
		Application.LoadLevelAdditive("level" + LevelNr);
		
		yield return new WaitForSeconds(1.0f);
		
		
		currentLevelObj.transform.localPosition += new Vector3(-6000, 0 ,0);
		
		moveStuffRight(currentLevelObj);
		moveStuffRight(inlevelStuff);
		
		yield return new WaitForSeconds(1.5f);
		resetGUI();
		disableAllMenus();
	}	
	
	
	/// <summary>
	/// busy is released by unBusy 0.4 s later, not at the end of this method.
	/// </summary>
	public void switchToLevelMenu(){
		if(!busy){
			inLevelMenu = true;
			main = false;
			busy = true;
			
			MainMenuStuff[1].SetActive(true); // Himmel
			MainMenuStuff[2].SetActive(true); // Fairy
			MainMenuStuff[3].SetActive(true); // Sterne
			
			// doHinweis shows its hint only once, even though this check can pass on every visit.
			if(levelProgress.levelUnlocked[21] == 1){
				doHinweis();
			}
			
			// FollowObject and the camera are put on the same spot while SmoothFollow is off, so
			// the camera starts on its target.
			SmoothFollow.active = false;
			
			FollowObject.transform.position = levelMenuCameraPos.transform.position;
			FollowObject.transform.rotation = levelMenuCameraPos.transform.rotation;
			
			transform.position = levelMenuCameraPos.transform.position;
			transform.rotation = levelMenuCameraPos.transform.rotation;			
			
			
			SmoothFollow.active = true;
			
			// For levels above 8, FollowObject's x is centred on that level's button; levelButtons
			// is indexed by level number.
			if(levelProgress.CurrentLevelNr > 8){
				
				float x = levelProgress.levelButtons[levelProgress.CurrentLevelNr].transform.position.x;
				
				FollowObject.transform.position = new Vector3(x, FollowObject.transform.position.y, FollowObject.transform.position.z);
				
				
			}
			
			StartCoroutine(unBusy(.4f));
			
			
			MainMenuStuff[0].SetActive(false); // 1. Menu
		}
	}
	
	
	/// <summary>
	/// Only jumps the drag target's x; the camera reaches it through SmoothFollow.
	/// </summary>
	public void goToPlanet(){
		if(!busy){
			busy = true;
		
			FollowObject.transform.position = new Vector3(PlanetLevelsPos, FollowObject.transform.position.y, FollowObject.transform.position.z);		
			
			busy = false;
		}
	}
	
	
	
	
	/// <summary>
	/// Same steps as switchToLevelMenu, but MainMenuStuff[3] is turned off, [4] on, and busy is
	/// cleared at once.
	/// </summary>
	public void switchToPlusMenu(){
		if(!busy){
			inPlusMenu = true;
			main = false;
			busy = true;
			
			MainMenuStuff[1].SetActive(true); // Himmel
			MainMenuStuff[2].SetActive(true); // Fairy
			MainMenuStuff[3].SetActive(false); // Sterne
			MainMenuStuff[4].SetActive(true); // Plus
			
			if(levelProgress.levelUnlocked[21] == 1){
				doHinweis();
			}

			SmoothFollow.active = false;
			
			FollowObject.transform.position = plusMenuCameraPos.transform.position;
			FollowObject.transform.rotation = plusMenuCameraPos.transform.rotation;
			
			transform.position = plusMenuCameraPos.transform.position;
			transform.rotation = plusMenuCameraPos.transform.rotation;	
		
			SmoothFollow.active = true;
			
			MainMenuStuff[0].SetActive(false); // 1. Menu
			
			busy = false;
		}
	}	
	
	public IEnumerator unBusy(float wait){
		yield return new WaitForSeconds(wait);
		busy = false;
	}	
	
	/// <summary>
	/// The "hinweis_done" key limits the hint to one showing for as long as the key stays in
	/// PlayerPrefs.
	/// </summary>
	public void doHinweis(){
		
		if(!PlayerPrefs.HasKey("hinweis_done")){
			PlayerPrefs.SetInt("hinweis_done", 1);
			GameObject newHinweis =  Instantiate(Hinweis, new Vector3(9999, 9999, 9999), Hinweis.transform.localRotation) as GameObject;
			
			// Parenting first and then setting localPosition puts the hint 50 units ahead along
			// the camera's local z, so the spawn position given to Instantiate does not matter.
			newHinweis.transform.parent = this.gameObject.transform;
			
			newHinweis.transform.localPosition = new Vector3(0,0,50);
		}		
		
		
	}
	

	public void disableAllMenus(){
		WinMenu.SetActive(false);
		LoseMenu.SetActive(false);
		TutorialMenu.SetActive(false);
		if(CurrentConfetti != null){
			Destroy(CurrentConfetti);
			CurrentConfetti = null;
		}
	}
	

	/// <summary>
	/// Fixed local position of the GUI; the ±6000 slides all start from here.
	/// </summary>
	public void resetGUI(){
		inlevelStuff.transform.localPosition = new Vector3(-667.1691f,-893.3856f,-3252.885f);
	}
	
	/// <summary>
	/// Resets all menu and drag flags, then puts both FollowObject and the camera at
	/// startCameraPos.
	/// </summary>
	public IEnumerator switchToMenu(){
		if(!busy){
			inLevelMenu = false;
			inPlusMenu = false;
			MainMenuStuff[0].SetActive(true);
			MainMenuStuff[3].SetActive(false); // Sterne
			main = true;
			inlevel = false;
			busy = false;
			isclicked = false;
			
			
			
			
			
			
			SmoothFollow.active = true;
			FollowObject.transform.position = startCameraPos.position;
			FollowObject.transform.localRotation = startCameraPos.localRotation;
			
			transform.position = startCameraPos.position;
			transform.localRotation = startCameraPos.localRotation;
			
			mainMenuConfig.checkPartyrs();
			
			
			MainMenuStuff[4].SetActive(false); // Plus
			MainMenuStuff[1].SetActive(false); // Himmel
			MainMenuStuff[2].SetActive(false); // Fairy
			
			
			yield return new WaitForSeconds(0f);
		}
	}
	
	/// <summary>
	/// Turns on every MainMenuStuff entry and clears busy first, because switchToLevelMenu returns
	/// early while busy is set.
	/// </summary>
	public IEnumerator switchToLevelMenuFromLevel(){
		
		vorhangUp();
		foreach(GameObject item in MainMenuStuff){
			item.SetActive(true);
		
		}
		
		inlevel = false;
		busy = false;
		isclicked = false;
		
		switchToLevelMenu();

		yield return new WaitForSeconds(2f);
		// The vorhang covers the switch and drops with no further delay after 2 s.
		StartCoroutine(vorhangDownInstant(0));
		disableAllMenus();
	}
	
	
	/// <summary>
	/// The true flag makes the tween relative: +6000 on x over 1 s. The slide sound plays only if
	/// the AudioSource is silent, so paired calls play it once.
	/// </summary>
	public void moveStuffRight(GameObject stuff){
		TweenParms tweenParms = new TweenParms()
			.Prop("position",new Vector3(6000,0,0),true)
			.Ease(EaseType.EaseOutSine);
		Tweener trickTween = HOTween.To(stuff.transform, 1, tweenParms);

		trickTween.Play();
		if(!audio.isPlaying){
			audio.PlayOneShot(slide2, .3f);
		}
	}
	
	public void moveStuffLeft(GameObject stuff){
		Debug.Log("moving stuff left");
		
		TweenParms tweenParms = new TweenParms()
			.Prop("position",new Vector3(-6000,0,0),true)
			.Ease(EaseType.EaseOutSine);
		Tweener trickTween = HOTween.To(stuff.transform, 1, tweenParms);

		trickTween.Play();
		if(!audio.isPlaying){
			audio.PlayOneShot(slide1, .3f);
		}
	}
	
	
	
	/// <summary>
	/// Slides twice as far as moveStuffLeft and plays no sound.
	/// </summary>
	public void moveStuffLeftLong(GameObject stuff){
		Debug.Log("moving stuff left");
		
		TweenParms tweenParms = new TweenParms()
			.Prop("position",new Vector3(-12000,0,0),true)
			.Ease(EaseType.EaseOutSine);
		Tweener trickTween = HOTween.To(stuff.transform, 1, tweenParms);

		trickTween.Play();
	}
	
	
	/// <summary>
	/// CurrentConfetti must already exist through startConfetti when the 1.2 s wait ends, because
	/// it is then parented to WinMenu so it outlives the level.
	/// </summary>
	public IEnumerator onWin(string award){
		
		yield return new WaitForSeconds(2);
		
		WinMenu.SetActive(true);
		
		resetGUI();
		
		moveStuffLeft(inlevelStuff);
		
		moveStuffLeft(currentLevelObj);
		
		StartCoroutine(awardScript(award));
		
		yield return new WaitForSeconds(1.2f);	
		
		CurrentConfetti.transform.parent = WinMenu.gameObject.transform;
		
		destroyCurrentLevel();
	}
	
	public void startConfetti(){
		CurrentConfetti = Instantiate(ConfettiObj, ConfettiObj.transform.localPosition, ConfettiObj.transform.localRotation) as GameObject;
	}
	
	
	/// <summary>
	/// Chains straight into the next level number after the current one.
	/// </summary>
	public IEnumerator onTutorialWin(){
	
		TutorialMenu.SetActive(true);
		resetGUI();
		audio.PlayOneShot(winSound);
		
		
		moveStuffLeft(inlevelStuff);
		
		moveStuffLeft(currentLevelObj);
		
		
		yield return new WaitForSeconds(1f);
		
		CurrentConfetti.transform.parent = TutorialMenu.gameObject.transform;
		
		destroyCurrentLevel();
		
		StartCoroutine(switchToNextLevel(levelProgress.CurrentLevelNr+1));
	}
	
	/// <summary>
	/// Slides the GUI and the level out to the left; switchToSameLevelFromLose expects this offset.
	/// </summary>
	public IEnumerator onLose(){
		LoseMenu.SetActive(true);
		
		resetGUI();
		moveStuffLeft(inlevelStuff);
		
		moveStuffLeft(currentLevelObj);		
		
		
		yield return new WaitForSeconds(1.2f);
		
		
		destroyCurrentLevel();
	}
	
	public void destroyCurrentLevel(){
		Destroy(currentLevelObj);
	}
	
	/// <summary>
	/// Raises the vorhang to cover the view, starts its dot animation and removes any confetti.
	/// </summary>
	public void vorhangUp(){
		vorhang.transform.localPosition = new Vector3(0, 0 ,10);
		StartCoroutine(vorhang.GetComponent<vorhangLoad>().dotsAnimation());
		vorhangActive = true;
		
		if(CurrentConfetti != null){
			Destroy(CurrentConfetti);
		}
	}
	
	/// <summary>
	/// Tweens the vorhang down to y = -400 over 0.7 s; vorhangActive is set to false at once,
	/// before the tween ends.
	/// </summary>
	public void vorhangDown(){
		vorhang.GetComponent<vorhangLoad>().resetDots();
	
		Vector3 newPos = new Vector3(0, -400, 10);
		
		TweenParms tweenParms = new TweenParms()
			.Prop("localPosition",newPos)
			.Ease(EaseType.EaseInSine);
		Tweener trickTween = HOTween.To(vorhang.transform, .7f, tweenParms);
		
		trickTween.Play();	
		vorhangActive = false;
		
		vorhang.GetComponent<vorhangLoad>().resetDots();
	}
	
	/// <summary>
	/// Jumps the vorhang out of view after the given delay, with no tween.
	/// </summary>
	public IEnumerator vorhangDownInstant(float delay){
		yield return new WaitForSeconds(delay);
		vorhang.transform.localPosition = new Vector3(0, -500, 100);
		vorhangActive = false;
		vorhang.GetComponent<vorhangLoad>().resetDots();
		Debug.Log("done");
	}
	
	/// <summary>
	/// An award name other than gold, silver or bronze leaves the current sprite in place.
	/// </summary>
	public IEnumerator awardScript(string awardName){
		
		awardReset();
		
		
		if(awardName == "gold"){
			awardObj.GetComponent<SpriteRenderer>().sprite = gold;
		}
		else if(awardName == "silver"){
			awardObj.GetComponent<SpriteRenderer>().sprite = silver;
		}		
		else if(awardName == "bronze"){
			awardObj.GetComponent<SpriteRenderer>().sprite = bronze;
		}
		
		audio.PlayOneShot(winSound);
		
		// The false flag makes the scale absolute. The award grows from 0 to 200 after 1.2 s, and
		// the circle grows from 6 to 12 after 0.8 s, when awardSound plays.
		TweenParms AwardObjAnim = new TweenParms()
			.Prop("localScale",new Vector3(200, 200, 1), false)			
			.Ease(EaseType.EaseOutBounce)
			.Delay(1.2f);
				
		Tweener AwardObjA = HOTween.To(awardObj.transform, 1, AwardObjAnim);
		
		AwardObjA.Play();
		
		
		
		TweenParms AwardCircleAnim = new TweenParms()
			.Prop("localScale",new Vector3(12, 12, 1), false)			
			.Ease(EaseType.EaseOutBack)
			.Delay(0.8f);
				
		Tweener AwardCircleA = HOTween.To(awardCircle.transform, 1, AwardCircleAnim);
		
		AwardCircleA.Play();
		
		
		yield return new WaitForSeconds(.8f);
		
		audio.PlayOneShot(awardSound);
		
		
		yield return new WaitForSeconds(0);		
	}
	
	/// <summary>
	/// Hides the award at scale 0 and resets the circle to 6 so the next tween can double it.
	/// </summary>
	public void awardReset(){
		awardObj.transform.localScale = new Vector3(0, 0, 1);
		awardCircle.transform.localScale = new Vector3(6, 6, 6);

	}
}
