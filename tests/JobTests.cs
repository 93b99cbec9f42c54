using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of JOBS.md, played as a player would.</summary>
public class JobTests : Play
{
	[Fact]
	public void Launch_ShowsOneGuest_FetchesTheMissingExpansion_LoadsMainAndRemovesItself ()
	{
		// An empty folder has no main expansion file, so the check must fetch one. RuleTests
		// covers the null folder and the file-present cases, where nothing is fetched.
		GooglePlayDownloader.expansionFilePath = Directory.CreateTempSubdirectory ().FullName;
		Game.Start ();
		Game.Wait (.06f);
		// Exactly one of the four splash guests may be active.
		Assert.Single (Enumerable.Range (0, 4), i => Obj ("splashGuest" + i).activeSelf);
		// Console output is captured by Play, so the fetch shows up as a printed line.
		Assert.Contains ("FetchOBB", output.ToString ());
		Assert.Null (GameObject.Find ("MainCamera"));
		Game.Wait (.2f);
		// The main scene loads between 0.06 s and 0.26 s after start.
		Assert.NotNull (GameObject.Find ("MainCamera"));
		Game.Wait (1);
		Assert.Equal (-100, Obj ("splashDot0").transform.localPosition.x, 1);
		Game.Wait (5);
		// The splash removes itself by about 6.3 s, but the vignette stays.
		Assert.Null (GameObject.Find ("splash"));
		Assert.NotNull (GameObject.Find ("vignette"));
	}

	[Fact]
	public void MainMenu_GlidesIn_AndLoadsTheSavedProgress ()
	{
		// Seeding must happen before Start so that the first progress load reads these keys.
		Seed ("playedTheTutorial=1", "lastLevel=7", "level7=1", "levelAward7=2", "level5=1", "levelAward5=3", "Partyr3=1");
		Game.Start ();
		Game.Wait (1);
		// The glide runs in phases: at 1 s the camera is busy and not yet following, at 2.3 s it
		// follows with smoothTime 1, and at 3 s it is free with smoothTime 0.38.
		Assert.True (CameraMovement.busy);
		Assert.False (Get<SmoothFollow> ("MainCamera").active);
		Game.Wait (1.3f);
		Assert.Equal (1f, Get<SmoothFollow> ("MainCamera").smoothTime);
		Assert.True (Get<SmoothFollow> ("MainCamera").active);
		Game.Wait (.7f);
		Assert.False (CameraMovement.busy);
		Assert.Equal (.38f, Get<SmoothFollow> ("MainCamera").smoothTime);
		Assert.Equal (7, Progress.CurrentLevelNr);
		// level63 was never seeded, yet loading the progress sets it to 1.
		Assert.Equal (1, PlayerPrefs.GetInt ("level63"));
		// Buttons 3 to 7: an unlocked level with no award shows noAward, award 3 shows gold and
		// award 2 shows silver.
		Assert.Equal (new [] { "noAward", "locked", "goldAward", "locked", "silverAward" },
			Enumerable.Range (3, 5).Select (i => Get<SpriteRenderer> ("button" + i + "Award").sprite.name));
		// The star count is the sum of the saved awards, 3 + 2 = 5.
		Assert.Equal ("5", Get<TextMesh> ("starsText").text);
		// playedTheTutorial=1 removes the first-time text.
		Assert.Null (Obj ("firstTimeText"));
		// Only guests whose PartyrN key is set are shown, so guest3 is visible and guest5 is not.
		Assert.True (Obj ("guest3").activeSelf);
		Assert.False (Obj ("guest5").activeSelf);
		Assert.True (Get<AudioSource> ("levelMusic").isPlaying);
		Assert.True (Obj ("musicOn").activeSelf);
		Assert.False (Obj ("musicOff").activeSelf);
	}

	[Fact]
	public void MenuGuests_ShowTheirBubbles_SwapWhenDroppedOnAnother_AndGoBackWhenDroppedOnNothing ()
	{
		Launch ();
		Game.Tap ("guest24");
		// The bubble is up at 0.2 s and gone by 0.5 s; the name fades to alpha 0 by 2 s.
		Game.Wait (.2f);
		Assert.True (Obj ("guest24Bubble").activeSelf);
		Assert.True (Get<TextMesh> ("guest24Name").color.a > .5f);
		Game.Wait (.3f);
		Assert.False (Obj ("guest24Bubble").activeSelf);
		Game.Wait (1.5f);
		Assert.Equal (0, Get<TextMesh> ("guest24Name").color.a, 3);

		Vector3 at24 = Obj ("guest24").transform.position, at25 = Obj ("guest25").transform.position;
		Swap ("guest24", "guest25");
		Assert.Equal (at25, Obj ("guest24").transform.position);
		Assert.Equal (at24, Obj ("guest25").transform.position);
		Assert.Equal ("slide", Get<AudioSource> ("guest24").lastOneShot.name);
		// After the swap every menu guest is happy.
		Assert.All (Get<mainMenuConfig> ("mainMenuConfig").allPartyrs, g => Assert.True (g.GetComponent<Partyr> ().happy));

		Vector3 at4 = Obj ("guest4").transform.position;
		// startCameraPos is not a guest, so the drop lands on nothing and guest4 returns with the
		// pickup sound instead of sliding.
		Swap ("guest4", "startCameraPos");
		Assert.Equal (at4, Obj ("guest4").transform.position);
		Assert.Equal ("pickup", Get<AudioSource> ("guest4").lastOneShot.name);
	}

	[Fact]
	public void LevelMap_ShowsTheHintOnce_ClampsDrags_BouncesOpenLevels_AndBumpsTheDot ()
	{
		Launch ();
		Game.Call ("MainCamera", "switchToLevelMenu");
		// The hint appears on the first visit only and destroys itself within 5.1 s.
		Assert.NotNull (Obj ("hint(Clone)"));
		Game.Wait (5.1f);
		Assert.Null (Obj ("hint(Clone)"));
		Game.Call ("MainCamera", "switchToLevelMenu");
		Assert.Null (Obj ("hint(Clone)"));

		Game.Wait (.5f);
		Game.Call ("MainCamera", "goToPlanet");
		Game.Wait (2);
		Assert.InRange (Obj ("MainCamera").transform.position.x, CameraMovement.PlanetLevelsPos - 10, CameraMovement.PlanetLevelsPos);
		// Each drag moves the follow object only partway, so it is still left of the border before
		// every drag. After the third drag it sits exactly on the border, not past it.
		for (int i = 0; i < 3; i++) {
			Assert.True (Obj ("FollowObject").transform.position.x < CameraMovement.BordersX [0]);
			Game.Drag ("mapBackground", "button1");
			Game.Wait (2);
		}
		Assert.Equal (CameraMovement.BordersX [0], Obj ("FollowObject").transform.position.x);

		// With no prefs, level 3 is open and level 5 is locked. Over 13.5 s the open button
		// bounces more than 20 units while the locked one never moves.
		float rest3 = Obj ("button3").transform.position.y, rest5 = Obj ("button5").transform.position.y, top3 = rest3;
		for (int i = 0; i < 135; i++) {
			Game.Wait (.1f);
			top3 = System.Math.Max (top3, Obj ("button3").transform.position.y);
			Assert.Equal (rest5, Obj ("button5").transform.position.y);
		}
		Assert.True (top3 > rest3 + 20);

		Game.Call ("levelMap", "changeDot", "2");
		// The chosen dot turns white and the others drop to alpha 0.4. Its scale peaks above 1.5
		// at 0.2 s and settles at 1 by 0.6 s.
		Assert.Equal (Color.white, Get<SpriteRenderer> ("pageDot2").color);
		Assert.Equal (.4f, Get<SpriteRenderer> ("pageDot0").color.a);
		Game.Wait (.2f);
		Assert.True (Obj ("pageDot2").transform.localScale.x > 1.5f);
		Game.Wait (.4f);
		Assert.Equal (1, Obj ("pageDot2").transform.localScale.x, 2);
		// Switching dots every 0.1 s must not leave a dot stuck partway through its bump.
		Game.Call ("levelMap", "changeDot", "1");
		Game.Wait (.1f);
		Game.Call ("levelMap", "changeDot", "2");
		Game.Wait (.1f);
		Game.Call ("levelMap", "changeDot", "1");
		Game.Wait (.6f);
		Assert.All (new [] { 1, 2 }, i => Assert.Equal (1, Obj ("pageDot" + i).transform.localScale.x, 2));

		Game.Call ("MainCamera", "switchToPlusMenu");
		Assert.True (CameraMovement.inPlusMenu && Obj ("PlusMenu").activeSelf);
	}

	[Fact]
	public void StartLevel_LoadsAnUnlockedLevel_AndIgnoresLockedButtons ()
	{
		Launch ("level5=1");
		Game.Call ("MainCamera", "switchToLevelMenu");
		Game.Wait (.5f);
		// Levels 6 and 4 are locked, so these taps must load no scene.
		Game.Tap ("button6");
		Game.Tap ("button4");
		Game.Wait (2);
		Assert.Null (Obj ("level6"));
		Assert.Null (Obj ("level101"));
		Game.Tap ("button5");
		Game.Wait (.1f);
		// The curtain is up at 0.1 s and gone once the level is in place.
		Assert.True (CameraMovement.vorhangActive);
		Game.Wait (5);
		Assert.False (CameraMovement.vorhangActive);
		Assert.Equal (Vector3.zero, Obj ("level5").transform.position);
		// Level 5 starts with 4 moves, and Ann stands at -300.
		Assert.Equal ("4", Count);
		Assert.Equal (new Vector3 (-300, 0, 0), Obj ("Ann").transform.position);
		Assert.False (Obj ("blockWall").activeSelf);
		Assert.Same (Get<levelConfig> ("level5"), Get<levelMusicScript> ("levelMusic").currentLevel);
	}

	/// <summary>
	/// Four moves at the start: 3 left gives gold, 2 silver and 0 bronze. The saved award only
	/// rises: 0 to 3, 1 to 2, and 3 stays 3 after bronze.
	/// </summary>
	[Theory]
	[InlineData ("Ann Bob", 3, "gold", 0, 3)]
	[InlineData ("Bob Cid,Ann Cid", 2, "silver", 1, 2)]
	[InlineData ("Dan Eve,Dan Eve,Dan Eve,Ann Bob", 0, "bronze", 3, 3)]
	public void WinMovesLevel_AwardsByMovesLeft_SavesTheRaisedAward_AndUnlocksTheNext (string swaps, int movesLeft, string medal, int savedAward, int award)
	{
		// A saved award of 0 means no key is seeded at all.
		Launch (savedAward > 0 ? new [] { "level5=1", "levelAward5=" + savedAward } : new [] { "level5=1" });
		OpenLevel (5);
		foreach (var swap in swaps.Split (','))
			Swap (swap.Split (' ') [0], swap.Split (' ') [1]);
		Assert.Equal (movesLeft.ToString (), Count);
		Assert.True (Get<levelConfig> ("level5").win);
		Game.Wait (8);
		Assert.True (Obj ("WinMenu").activeSelf);
		Assert.Equal (medal, Get<SpriteRenderer> ("award").sprite.name);
		Assert.Same (Obj ("WinMenu").transform, Obj ("confetti(Clone)").transform.parent);
		Assert.Null (Obj ("level5"));
		Assert.Equal (award, PlayerPrefs.GetInt ("levelAward5"));
		Assert.Equal (1, PlayerPrefs.GetInt ("level6"));
		// Winning unlocks level 6 both in prefs and in memory, and records 5 as the last level.
		Assert.Equal (1, Progress.levelUnlocked [6]);
		Assert.Equal (5, PlayerPrefs.GetInt ("lastLevel"));
	}

	[Fact]
	public void LoseMovesLevel_WhenTheLastMoveLeavesAGuestUnhappy ()
	{
		Launch ("level5=1");
		OpenLevel (5);
		// Three swaps leave one move, and the meter stays normal.
		for (int i = 0; i < 3; i++)
			Swap ("Ann", "Cid");
		Assert.Equal ("meter", Get<SpriteRenderer> ("meter").sprite.name);
		// The fourth Ann–Cid swap spends the last move while a guest is still unhappy. The Dan–Eve
		// drag comes in the same frame.
		Assert.True (Game.Drag ("Ann", "Cid") && Game.Drag ("Dan", "Eve"));
		Game.Wait (.6f);
		Assert.Equal ("red", Get<SpriteRenderer> ("meter").sprite.name);
		Assert.Equal (new Vector3 (600, 0, 0), Obj ("Dan").transform.position);
		Assert.False (Get<PartyrMovement> ("Dan").isbusy);
		Game.Wait (3);
		Assert.True (Obj ("LoseMenu").activeSelf);
		Game.Wait (1.5f);
		Assert.Null (Obj ("level5"));
		// A loss saves no award.
		Assert.False (PlayerPrefs.HasKey ("levelAward5"));
	}

	[Fact]
	public void TimeLevel_TicksOnceASecond_PausesAndResumes_TurnsRed_AndLosesAtZero ()
	{
		Launch ();
		OpenLevel (21);
		// The level starts at 20 and does not count until the intro text is tapped; 2.1 s later it
		// shows 18.
		Assert.Equal ("20", Count);
		Game.Tap ("introText");
		Game.Wait (2.1f);
		Assert.Equal ("18", Count);
		Game.Tap ("plusTime");
		// Pausing slows time to 0.3 and blocks input, and the count does not tick while paused.
		Assert.Equal (.3f, Time.timeScale);
		Assert.True (Obj ("PauseMenu").activeSelf && Obj ("pauseScreen").activeSelf && Obj ("blockWall").activeSelf);
		Game.Wait (3);
		Assert.Equal ("18", Count);
		Game.Tap ("minusTime");
		Assert.Equal (1, Time.timeScale);
		Assert.False (Obj ("PauseMenu").activeSelf || Obj ("blockWall").activeSelf);
		Game.Wait (5);
		Assert.Equal ("13", Count);
		// At 13 the gold marker has reached x = -1700.
		Assert.Equal (-1700, Obj ("meterGold").transform.position.x, 0);
		Game.Wait (7);
		Assert.Equal ("6", Count);
		// The meter turns red between 6 and 5.
		Assert.Equal ("meter", Get<SpriteRenderer> ("meter").sprite.name);
		Game.Wait (1);
		Assert.Equal ("red", Get<SpriteRenderer> ("meter").sprite.name);
		Game.Wait (5);
		// At 0 the clock plays its lose animation, and the lose menu follows about 3 s later.
		Assert.Equal ("0", Count);
		Assert.Equal ("clock lose animation", Get<Animation> ("clock").lastPlayed);
		Game.Wait (3.1f);
		Assert.True (Obj ("LoseMenu").activeSelf);
	}

	[Fact]
	public void PauseButton_BlocksInput_AndAllowsItAgain ()
	{
		Launch ("level5=1");
		OpenLevel (5);
		Game.Tap ("pauseButton");
		Assert.True (Obj ("blockWall").activeSelf);
		// The block wall eats the swap, so no move is spent; after unpausing the same swap costs
		// one.
		Swap ("Ann", "Bob");
		Assert.Equal ("4", Count);
		Game.Tap ("pauseButton");
		Assert.False (Obj ("blockWall").activeSelf);
		Swap ("Ann", "Bob");
		Assert.Equal ("3", Count);
	}

	[Fact]
	public void IntroText_HoldsTheLevel_AndATutorialWinGoesOnByItself ()
	{
		Launch ();
		OpenLevel (1);
		// Until the intro text is tapped, input is blocked and the music has no current level.
		Assert.True (Obj ("blockWall").activeSelf);
		Assert.Null (Get<levelMusicScript> ("levelMusic").currentLevel);
		Game.Tap ("introText");
		Game.Wait (.2f);
		Assert.False (Obj ("blockWall").activeSelf);
		Assert.Same (Get<levelConfig> ("level1"), Get<levelMusicScript> ("levelMusic").currentLevel);
		Swap ("Ann", "Bob");
		Game.Wait (1);
		// A tutorial win shows the tutorial menu and then loads level 2 without a tap.
		Assert.True (Obj ("TutorialMenu").activeSelf);
		Game.Wait (4);
		Assert.Null (Obj ("level1"));
		Assert.NotNull (GameObject.Find ("level2"));
		Assert.False (Obj ("TutorialMenu").activeSelf);
	}

	[Fact]
	public void SpaceLevel_KeepsADroppedGuestWhereItIs_AndChecksEachSecondUntilTheWin ()
	{
		Launch ();
		OpenLevel (Scenes.SpaceLevel);
		Swap ("Ann", "Cid");
		// In space a dropped guest stays at the drop point and Cid does not move, so nothing is
		// swapped.
		Assert.Equal (new Vector3 (300, 0, 0), Obj ("Ann").transform.position);
		Assert.Equal (new Vector3 (300, 0, 0), Obj ("Cid").transform.position);
		Assert.False (Get<Partyr> ("Ann").happy);
		Obj ("Ann").transform.position = Obj ("planet").transform.position;
		// Happiness is rechecked every second, but the win is only found after a swap.
		Game.Wait (1.1f);
		Assert.True (Get<Partyr> ("Ann").happy);
		Assert.False (Get<levelConfig> ("level41").win);
		Swap ("Ann", "planet");
		Assert.True (Get<levelConfig> ("level41").win);
		Game.Wait (8);
		Assert.Equal ("gold", Get<SpriteRenderer> ("award").sprite.name);
	}

	[Fact]
	public void AfterALevel_RetryNextRetryFromPauseAndBackToMenu ()
	{
		Launch ("level5=1");
		OpenLevel (5);
		Swap ("Ann", "Cid");
		// Retrying from pause restores all 4 moves.
		Game.Tap ("retryFromPause");
		Game.Wait (5);
		Assert.Equal ("4", Count);
		// Four Ann–Cid swaps lose the level.
		for (int i = 0; i < 4; i++)
			Swap ("Ann", "Cid");
		Game.Wait (5);
		Game.Tap ("retryButton");
		Game.Wait (5);
		Assert.False (Obj ("LoseMenu").activeSelf);
		Assert.Equal (new Vector3 (-300, 0, 0), Obj ("Ann").transform.position);
		Swap ("Ann", "Bob");
		Game.Wait (8);
		Game.Tap ("nextLevel");
		Game.Wait (2.6f);
		// Halfway through the transition to the next level, the level layer is at x ≈ -667.17.
		Assert.Equal (-667.1691f, Obj ("inlevelStuff").transform.position.x, 2);
		Game.Wait (2.4f);
		Assert.NotNull (GameObject.Find ("level6"));
		Assert.False (Obj ("WinMenu").activeSelf);
		Swap ("Ann", "Bob");
		Game.Wait (8);
		Game.Tap ("backToMenu");
		Game.Wait (4);
		Assert.True (Obj ("MainMenu").activeSelf);
		Assert.False (Obj ("WinMenu").activeSelf);
		Assert.Null (Obj ("level6"));
		// Back in the menu, the camera comes to rest within 1 unit of the start position.
		Assert.True (Vector3.Distance (Obj ("startCameraPos").transform.position, Obj ("MainCamera").transform.position) < 1);
	}

	[Fact]
	public void ProgressButtons_UnlockEverything_ThenClearIt ()
	{
		Launch ("level5=1", "levelAward5=2", "Partyr10=1");
		Game.Tap ("unlock");
		// Levels 3 to 80 and guests 0 to 30 are unlocked. An unlocked level with no award shows
		// noAward.
		Assert.All (Enumerable.Range (3, 78), i => Assert.Equal (1, Progress.levelUnlocked [i]));
		Assert.All (Enumerable.Range (0, 31), i => Assert.True (Obj ("guest" + i).activeSelf));
		Assert.Equal ("noAward", Get<SpriteRenderer> ("button50Award").sprite.name);
		Game.Tap ("clear");
		Assert.False (PlayerPrefs.HasKey ("levelAward5") || PlayerPrefs.HasKey ("level50"));
		Assert.Equal (0, PlayerPrefs.GetInt ("Partyr10"));
		Assert.Equal (0, Progress.levelUnlocked [5]);
		Assert.Equal ("locked", Get<SpriteRenderer> ("button50Award").sprite.name);
		Assert.False (Obj ("guest10").activeSelf);
		// Clearing hides guest10 but leaves guest4 shown.
		Assert.True (Obj ("guest4").activeSelf);
	}

	[Fact]
	public void GuestUnlock_IsRecorded_SoTheMenuShowsIt ()
	{
		Launch ("level5=1");
		Assert.False (Obj ("guest5").activeSelf);
		OpenLevel (5);
		// Opening level 5 records its guest, so the menu shows guest5 afterwards.
		Assert.Equal (1, PlayerPrefs.GetInt ("Partyr5"));
		Game.Call ("MainCamera", "switchToMenu");
		Assert.True (Obj ("guest5").activeSelf);
	}

	[Fact]
	public void LinkAndGameCenterButtons_OpenTheirAddresses_AndIgnorePressesWhileBusy ()
	{
		Launch ();
		Game.Tap ("twitter");
		// Twitter first tries the app address, then the web address 0.6 s later. Rate and gift
		// bring the total to 4.
		Assert.Equal (new [] { "twitter:///user?screen_name=examplestudio" }, Application.openedURLs);
		Game.Wait (.6f);
		Assert.Equal ("http://www.twitter.com/examplestudio", Application.openedURLs.Last ());
		Game.Tap ("rate");
		Game.Tap ("gift");
		Assert.Equal (4, Application.openedURLs.Count);
		Game.Tap ("gamecenter");
		Game.Wait (1);
		// The second tap falls inside the busy window, so show1 is printed only once. Busy clears
		// by 2.2 s.
		Game.Tap ("gamecenter");
		Assert.Single (output.ToString ().Split ('\n'), l => l.Trim () == "show1");
		Game.Wait (1.2f);
		Assert.False (Get<gamecenter> ("gamecenter").busy);
	}

	[Fact]
	public void Music_FadesOutAndIn_AndGuestSoundsFollowTheirAnimationEvents ()
	{
		Launch ();
		var music = Get<AudioSource> ("levelMusic");
		Game.Call ("mainMenuConfig", "disableLevelMusic", "1", "0");
		Game.Wait (.5f);
		// With these arguments the music is fading at 0.5 s and has stopped by 1.1 s.
		Assert.InRange (music.volume, .1f, .6f);
		Game.Wait (.6f);
		Assert.False (music.isPlaying);
		Assert.True (Obj ("musicOff").activeSelf);
		Game.Call ("mainMenuConfig", "activateLevelMusic", "2", ".5");
		// Playback starts at once, but the volume stays at 0 through the delay and reaches 0.7 by
		// about 2.6 s.
		Assert.True (music.isPlaying);
		Game.Wait (.4f);
		Assert.Equal (0, music.volume);
		Game.Wait (2.2f);
		Assert.Equal (.7f, music.volume, 3);

		// These are the calls the guest animation events make. They set the clip, pitch and volume
		// on the guest's own AudioSource.
		Game.Call ("guest4Body", "playSound", "1");
		Game.Call ("guest4Body", "changePitch", "1.5");
		Game.Call ("guest4Body", "changeVolume", ".3");
		var voice = Get<AudioSource> ("guest4");
		Assert.Equal (("cheer", 1.5f, .3f), (voice.lastOneShot.name, voice.pitch, voice.volume));
	}
}
