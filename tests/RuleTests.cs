/*
 * Tests the game's rules one script at a time on the base class's frame loop, temporary
 * PlayerPrefs file and 1136 by 640 screen. The rules covered are the expansion-file check,
 * screen-shape fitting, guest happiness, refused swaps and level redirects. Each test sets its
 * inputs, starts the game, waits, then checks scene objects. The base class's Dispose fails any
 * test in which a script threw.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Play
{
	[Fact]
	public void ExpansionCheck_FetchesNothingWithoutAFolder_OrWhenTheMainFileIsThere ()
	{
		// The folder holds an empty main expansion file, so neither run (null path, then this
		// folder) may write "FetchOBB" to the captured console.
		var folder = Directory.CreateTempSubdirectory ().FullName;
		File.WriteAllText (Path.Combine (folder, "main.1.com.example.party.obb"), string.Empty);
		foreach (var path in new [] { null, folder }) {
			GooglePlayDownloader.expansionFilePath = path;
			Game.Start ();
			Game.Wait (.1f);
		}
		Assert.DoesNotContain ("FetchOBB", output.ToString ());
	}

	[Theory]
	[InlineData (1024, 768, 1550, 50, 65, 1000, 0)]
	[InlineData (960, 640, 1330, 50, 60, 900, 1)]
	[InlineData (1280, 800, 1330, 50, 60, 900, 1)]
	[InlineData (1136, 640, 1330, 60, 60, 800, 1)]
	public void ScreenShape_FitsTheCameraVignetteLogoAndQuality (int width, int height, float size, float vigX, float vigY, float logoY, int quality)
	{
		// The size must be set before Game.Start so that startup scripts read it; only the 1024 by
		// 768 row expects quality 0 and a logo scale of 1.1.
		Screen.width = width;
		Screen.height = height;
		Game.Start ();
		Game.Wait (1);
		Assert.Equal (size, Get<Camera> ("MainCamera").orthographicSize);
		Assert.Equal ((vigX, vigY), (Obj ("vigFrame").transform.localScale.x, Obj ("vigFrame").transform.localScale.y));
		Assert.Equal (logoY, Obj ("logo").transform.localPosition.y);
		Assert.Equal (quality == 0 ? 1.1f : 1, Obj ("logo").transform.localScale.x, 3);
		Assert.Equal (quality, QualitySettings.GetQualityLevel ());
	}

	[Fact]
	public void CheckHappy_MeetsLikesAndDislikes_ByObjectOrByName_AndIsHappyWithNoRequests ()
	{
		Launch ("level5=1");
		OpenLevel (5);
		Partyr ann = Get<Partyr> ("Ann"), bob = Get<Partyr> ("Bob");
		GameObject cid = Obj ("Cid"), dan = Obj ("Dan"), namesake = new GameObject ("Cid");
		namesake.SetActive (false);
		// Pads the nearby list with nulls to four slots; for example, Happy(ann, bob) checks [Bob,
		// null, null, null].
		bool Happy (Partyr guest, params GameObject[] nearby)
		{
			guest.NearbyPartyrs = nearby.Concat (new GameObject[4 - nearby.Length]).ToArray ();
			guest.checkHappy ();
			return guest.happy;
		}
		Assert.False (Happy (ann, bob.gameObject));
		Assert.True (Happy (ann, bob.gameObject, cid));
		Assert.False (Happy (bob, ann.gameObject, cid));
		Assert.True (Happy (bob, ann.gameObject, dan));
		Assert.True (Happy (Get<Partyr> ("Dan"), ann.gameObject));
		// The namesake is a separate, inactive object named Cid, so the real Cid meeting Ann's
		// like and Bob's dislike shows that guests match by name.
		ann.Like [0] = bob.Dislike [0] = namesake;
		Assert.True (Happy (ann, cid));
		Assert.False (Happy (bob, cid));
		ann.Dislike [1] = dan;
		// A disliked guest nearby makes Ann unhappy even though her like is met.
		Assert.False (Happy (ann, cid, dan));
		Assert.True (Happy (ann, cid, bob.gameObject));
	}

	[Fact]
	public void Swap_IsRefused_WhenTheOtherIsBusy_Jumbo_OrCannotMove ()
	{
		Launch ("level5=1");
		OpenLevel (5);
		var bob = Get<PartyrMovement> ("Bob");
		// The refusals accumulate, so the third still runs with jumbo set; the second also clears
		// busy.
		var refusals = new System.Action[] {
			() => bob.isbusy = true,
			() => bob.isbusy = !(bob.jumbo = true),
			() => Object.Destroy (bob)
		};
		foreach (var refuse in refusals) {
			refuse ();
			Game.Wait (.1f);
			Swap ("Ann", "Bob");
			Assert.Equal (new Vector3 (-300, 0, 0), Obj ("Ann").transform.position);
			Assert.Equal (Vector3.zero, Obj ("Bob").transform.position);
			Assert.Equal ("4", Count);
		}
	}

	[Fact]
	public void LoadNextLevel_RedirectsToTheStories_MarksTheTutorialPlayed_AndGoesPast80ToTheMenu ()
	{
		Launch ();
		// Each pair is the current level and the scene that must exist once its load finishes.
		var redirects = new [] { (3, "level101"), (5, "level6"), (8, "level102"), (11, "level201"), (23, "level202"),
			(31, "level301"), (47, "level302"), (62, "level401"), (79, "level80"), (80, "level399") };
		foreach (var (current, scene) in redirects) {
			Progress.CurrentLevelNr = current;
			Progress.LoadNextLevel ();
			Game.Wait (3.1f);
			Assert.NotNull (GameObject.Find (scene));
		}
		Assert.Equal (1, PlayerPrefs.GetInt ("playedTheTutorial"));
		Assert.Null (Obj ("firstTimeText"));
		Assert.True (CameraMovement.inlevel);
		// Past level 80, the camera returns to the menu at once, with no wait.
		Progress.CurrentLevelNr = 81;
		Progress.LoadNextLevel ();
		Assert.False (CameraMovement.inlevel);
		Assert.True (CameraMovement.main);
	}
}
