/*
 * Each Partyr finds its four neighbours with raycasts every frame, scores them against its Like
 * and Dislike lists, and sets the happy flag and the Animator "happy" bool from that score.
 * Touches on its collider set PartyrIsClicked, and the speech-bubble and name-bubble coroutines
 * poll that flag to know how long to stay visible. Start sets the initial mood, stores the
 * bubble's local position and records the unlock in levelProgress. The gameStart coroutine
 * refreshes neighbours and positions, and in space levels it starts a once-per-second happiness
 * check that runs until the level is won.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class Partyr : MonoBehaviour
{
	
	public int partyrNr;
	public bool checkForUnlock = true;
	/// <summary>
	/// Slots are 0 above, 1 right, 2 below and 3 left. checkNearby fills them and checkHappy reads
	/// them.
	/// </summary>
	public GameObject[] NearbyPartyrs = new GameObject[4];
	/// <summary>
	/// Each of Like and Dislike holds at most two entries; null slots add no request.
	/// </summary>
	public GameObject[] Like = new GameObject[2];
	public GameObject[] Dislike = new GameObject[2];
	public int happiness;
	public int requests;
	public bool allowBuble = true;
	public bool happy;
	public float RayLength;
	public bool PartyrIsClicked;
	public bool showingBubble;
	public GameObject bubble;
	/// <summary>
	/// This is captured once in Start, so resetBubblePosition can undo the z shifts made while the
	/// bubble shows.
	/// </summary>
	Vector3 bubblePosition;
	public bool nameBubble;
	public TextMesh nameBubbleObj;
	bool nameBusy;
	public bool showBubbleLong;
	public bool happyOnStart;
	public bool inSpace;
	public levelConfig levelConfig;
	
	/// <summary>
	/// When happyOnStart is set, Start also calls setToHappy, so here this only adds an earlier
	/// call for name-bubble Partyrs.
	/// </summary>
	public void OnEnable ()
	{
		if (nameBubble && happyOnStart) {
			setToHappy ();
		}
	}

	public void Start ()
	{
		// Only space Partyrs look up levelConfig, and alwaysCheckHappy reads levelConfig.win, so
		// that coroutine needs this lookup.
		if (inSpace) {
			levelConfig = GameObject.FindWithTag ("levelConfig").GetComponent<levelConfig> ();
		}
		
		if (!happyOnStart) {
			setToUnhappy ();
		} else {
			setToHappy ();
		}
		
		
		getBubblePosition ();
		if (checkForUnlock) {
			// This writes the PlayerPrefs key but does not call PlayerPrefs.Save.
			levelProgress levelProgress = GameObject.FindWithTag ("levelProgress").GetComponent<levelProgress> ();
			levelProgress.partyrsUnlocked [partyrNr] = 1;
			levelProgress.saveUnlockedPartyrs (partyrNr);
		}

	}
	
	public IEnumerator gameStart ()
	{
		checkNearby ();
		if (gameObject.GetComponent<PartyrMovement> () != null) {
			gameObject.GetComponent<PartyrMovement> ().setPosition ();
		}
		yield return new WaitForSeconds(0.5f);
		if (inSpace) {
			StartCoroutine (alwaysCheckHappy ());
		}
	}

	public IEnumerator alwaysCheckHappy ()
	{
		// win is polled once per second, so the last check can come up to one second before the
		// loop notices the win.
		while (!levelConfig.win) {
			checkHappy ();
			yield return new WaitForSeconds(1.0f);
		}
	}

	public void Update ()
	{
		// checkNearby runs every frame, so NearbyPartyrs stays current for checkHappy.
		CheckTouch ();
		checkNearby ();
	}

	void CheckTouch ()
	{
		// Only the first touch is read, so other fingers are ignored.
		if (Input.touchCount > 0) {
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				RaycastHit hitInfo;
				Ray inputRay = Camera.main.ScreenPointToRay (Input.GetTouch (0).position);
				if (Physics.Raycast (inputRay, out hitInfo)) {
					// The first collider along the ray must be this object, so a Partyr covered by
					// another collider does not react.
					if (hitInfo.collider.gameObject == gameObject) {
						PartyrIsClicked = true;

						
						if (allowBuble) {
							StartCoroutine (bubbleFunction ());
						}
						if (nameBubble && !nameBusy) {
							StartCoroutine (showNameBubble ());
						}
					}
				}
			}
			// Releasing or cancelling the touch clears the flag, which ends the hold loops in both
			// bubble coroutines.
			if (Input.GetTouch (0).phase == TouchPhase.Ended || Input.GetTouch (0).phase == TouchPhase.Canceled) {
				PartyrIsClicked = false;
			}
		}
	}
	
	void CheckMouse ()
	{
		if (Input.GetMouseButtonDown (0)) {
			RaycastHit hitInfo;
			Ray inputRay = Camera.main.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (inputRay, out hitInfo)) {
				if (hitInfo.collider.gameObject == gameObject) {
					PartyrIsClicked = true;
					if (allowBuble) {
						StartCoroutine (bubbleFunction ());
					}
					if (nameBubble && !nameBusy) {
						StartCoroutine (showNameBubble ());
					}
				}
			}
		}

		if (!Input.GetMouseButton (0)) {
			PartyrIsClicked = false;
		}
	}

	public void setToUnhappy ()
	{
		happy = false;
		if (transform.GetComponentInChildren<Animator> () != null) {
			transform.GetComponentInChildren<Animator> ().SetBool ("happy", false);
		}
	}
	
	public void setToHappy ()
	{
		happy = true;
		if (transform.GetComponentInChildren<Animator> () != null) {
			transform.GetComponentInChildren<Animator> ().SetBool ("happy", true);
		}
	}

	public void checkNearby ()
	{
		RaycastHit hit;
		// Only colliders on layer 8 are considered.
		int layerMask = 1<<8;
		if (Physics.Raycast (transform.position, Vector3.up, out hit, RayLength, layerMask)) {
			// A hit on an object with a different tag leaves this slot's previous value in place.
			if (hit.transform.gameObject.tag == "partyr" || hit.transform.gameObject.tag == "object") {
				NearbyPartyrs [0] = hit.transform.gameObject;
			}
			Debug.DrawRay (transform.position, new Vector3 (0, RayLength, 0), Color.red);
		} else {
			NearbyPartyrs [0] = null;
		}
		if (Physics.Raycast (transform.position, -Vector3.up, out hit, RayLength, layerMask)) {
			if (hit.transform.gameObject.tag == "partyr" || hit.transform.gameObject.tag == "object") {
				NearbyPartyrs [2] = hit.transform.gameObject;
			}
		} else {
			NearbyPartyrs [2] = null;
		}
		// The sideways rays reach 100 units further than the vertical ones.
		if (Physics.Raycast (transform.position, Vector3.right, out hit, RayLength + 100, layerMask)) {
			if (hit.transform.gameObject.tag == "partyr" || hit.transform.gameObject.tag == "object") {
				NearbyPartyrs [1] = hit.transform.gameObject;
			}
		} else {
			NearbyPartyrs [1] = null;
		}
		if (Physics.Raycast (transform.position, -Vector3.right, out hit, RayLength + 100, layerMask)) {
			if (hit.transform.gameObject.tag == "partyr" || hit.transform.gameObject.tag == "object") {
				NearbyPartyrs [3] = hit.transform.gameObject;
			}
		} else {
			NearbyPartyrs [3] = null;
		}
	}

	/// <summary>
	/// Each non-null Like adds +1 if any neighbour matches and -1 if none does. Each non-null
	/// Dislike adds -1 if any neighbour matches and +1 if none does. Each of them also adds 1 to
	/// requests. For example, with one Like present and one Dislike absent, the score is 2 against
	/// 2 requests, so the Partyr is happy. If the Dislike is present too, the score is 0 against 2,
	/// so it is unhappy. With no Likes or Dislikes, 0 &gt;= 0 gives happy.
	/// </summary>
	public void checkHappy ()
	{
		happiness = 0;
		requests = 0;
		for (int i=0; i<2; i++) {
			if (Like [i] != null) {
				int lHappy = 0;
				requests++;
				foreach (GameObject g in NearbyPartyrs) {
					if (g != null) {
						if (Like [i] == g.gameObject) {
							lHappy++;
						} else if (Like [i].gameObject.name == g.gameObject.name) {
							lHappy++;
						}
					}
				}
				if(lHappy > 0)
				{
					happiness++;
				}
				else
				{
					happiness--;
				}
			}

			if (Dislike [i] != null) {
				int lHappy = 0;
				requests++;
				foreach (GameObject g in NearbyPartyrs) {
					if (g != null) {
						if (Dislike [i] == g.gameObject) {
							lHappy--;
						} else if (Dislike [i].gameObject.name == g.gameObject.name) {
							lHappy--;
						}
					} 
				}
				if(lHappy < 0)
				{
					happiness--;
				}
				else
				{
					happiness++;
				}
			}

		}
		// Each request adds exactly +1 or -1, so happiness reaches requests only when every Like
		// and Dislike is satisfied.
		if (happiness >= requests) {
			happy = true;
			if (GetComponentInChildren<Animator> () != null) {
				GetComponentInChildren<Animator> ().SetBool ("happy", true);
			}
		} else if (happiness < requests) {
			happy = false;
			if (GetComponentInChildren<Animator> () != null) {
				GetComponentInChildren<Animator> ().SetBool ("happy", false);
			}
		} 
	}
	
	/// <summary>
	/// The bubble shows while the Partyr is held, stays 0.4 s after release, and stays 1 s more
	/// when showBubbleLong is set. It then hides and returns to its stored local position.
	/// </summary>
	public IEnumerator bubbleFunction ()
	{
		// Taps while a bubble is already showing start no second bubble.
		if (!showingBubble) {
			showingBubble = true;
			showBubble ();
			moveBubbleToFront ();
			while (PartyrIsClicked) {
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(0.4f);
			if (showBubbleLong) {
				yield return new WaitForSeconds(1.0f);
			}
			hideBubble ();
			resetBubblePosition ();
			showingBubble = false;
		}
	}
	
	public void getBubblePosition ()
	{
		if (allowBuble) {
			bubblePosition = bubble.transform.localPosition;
		}
	}
	
	public void resetBubblePosition ()
	{
		bubble.transform.localPosition = bubblePosition;
	}
	
	/// <summary>
	/// The net shift is -17 on world z, because moveBubbleBack adds 3 back. resetBubblePosition
	/// later restores the stored local position.
	/// </summary>
	public void moveBubbleToFront ()
	{
		bubble.gameObject.transform.position -= new Vector3 (0, 0, 20.0f);
		moveBubbleBack ();
	}
	
	public void moveBubbleBack ()
	{
		bubble.gameObject.transform.position += new Vector3 (0, 0, 3.0f);
	}
	
	public void hideBubble ()
	{
		bubble.SetActive (false);
	}
	
	public void showBubble ()
	{
		bubble.SetActive (true);
	}
	
	public IEnumerator showNameBubble ()
	{
		if (!nameBusy) {
			nameBusy = true;
			// The colour tweens are relative: fade-in adds 1 to alpha over 0.2 s, and fade-out
			// subtracts 1 over 0.5 s.
			var fadeIn = new TweenParms ().Prop ("color", new Color (0, 0, 0, 1), true).Ease (EaseType.EaseInOutSine).Loops (1);
			HOTween.To (nameBubbleObj, 0.2f, fadeIn).Play ();
			yield return new WaitForSeconds(1.0f);
			// The hold wait is capped at 50 steps of 0.1 s, which is 5 s on top of the first 1 s.
			int timeOut = 0;
			while (PartyrIsClicked && timeOut < 50) {
				yield return new WaitForSeconds(0.1f);
				timeOut++;
			}
			var fadeOut = new TweenParms ().Prop ("color", new Color (0, 0, 0, -1), true).Ease (EaseType.EaseInOutSine).Loops (1);
			HOTween.To (nameBubbleObj, 0.5f, fadeOut).Play ();
		}
		// The flag clears as the 0.5 s fade-out starts, so a new tap can begin a fade-in while it
		// is still running.
		nameBusy = false;
	}
}
