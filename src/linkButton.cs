/*
 * Opens the Twitter profile, the store rating page or the gift page, depending on which flag is
 * set. isbusy blocks repeat presses until the open coroutine finishes.
 */
using UnityEngine;
using System.Collections;

public class linkButton : buttonClass
{
	
	public bool twitter;
	public bool rate;
	public bool gift;
	bool isbusy;
	
	public override void DoButton ()
	{
		if (!isbusy) {
			isbusy = true;
			StartCoroutine (open ());
		}
	}
	
	IEnumerator open ()
	{
		if (twitter) {
			// twitterGo runs as its own coroutine, so isbusy clears at once without waiting for
			// its 0.5 s check.
			StartCoroutine (twitterGo ());
		} else if (rate) {
			Application.OpenURL ("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
		} else if (gift) {
			Application.OpenURL ("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
		} else {
			// With no flag set, the button stays busy for 3 s and opens nothing.
			yield return new WaitForSeconds (3.0f);
		}
		isbusy = false;
	}
	
	/// <summary>
	/// A short real elapsed time means the twitter app did not open, so the web page opens.
	/// </summary>
	IEnumerator twitterGo ()
	{
		float startTime = Time.realtimeSinceStartup;
		Application.OpenURL ("twitter:///user?screen_name=examplestudio");
		yield return new WaitForSeconds (0.5f);
		if (Time.realtimeSinceStartup - startTime <= 1.0f) {
			Application.OpenURL ("http://www.twitter.com/examplestudio");
		}
	}
}
