/*
 * Register maps scene names in Application.levels to builder methods: splash, main, a generated
 * puzzle for each of slots 1 to 80 that Stories does not claim, and a story scene under each
 * story's scene number. Each builder makes a parentless root with Obj and hangs objects beneath it
 * with the small helpers: Box adds a collider, Art adds a placeholder sprite, and Button adds both
 * plus a button script. The builder then wires the scripts' fields to these objects and activates
 * the root last. The main scene holds the camera with its menus, the main menu, a level map of 80
 * buttons that take their story and unlock data from Stories, and hidden prefabs including the
 * level GUI.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the game's scenes in code, as Unity's editor would have laid them out: only the objects and
/// fields that the scripts look up or read, with blank placeholders for art and sound. Each scene is
/// built under an inactive root and then activated, so that Awake sees it whole.
/// The camera looks along +z from z -5000; the level, its block wall (z -1000), the intro text and
/// the GUI lie in front of one another in that order, with the camera's menus nearest.
/// </summary>
public static class Scenes
{
	/// <summary>Level button slots that hold a story, and the story scene that each loads.</summary>
	public static readonly (int slot, int scene)[] Stories = {
		(4, 101), (9, 102), (12, 201), (24, 202), (32, 301), (48, 302), (63, 401), (81, 399)
	};
	public const int SpaceLevel = 41;

	/// <summary>
	/// Among levels 1 to 80 the time levels are 11, 21, 31, 51, 61 and 71. Each is one more than a
	/// multiple of ten and above 10, and 41 is left out because it is the space level.
	/// </summary>
	public static bool IsTimeLevel (int n) => n > 10 && n % 10 == 1 && n != SpaceLevel;

	public static void Register ()
	{
		Application.levels ["splash"] = Splash;
		Application.levels ["main"] = MainScene;
		for (int n = 1; n <= 80; n++) {
			// A for loop shares one variable across its iterations, so each lambda needs its own
			// copy; capturing n would make every level build with n at 81.
			int level = n;
			// A slot held by a story gets no puzzle: button 4 loads level101 instead, and no
			// level4 is registered.
			if (!Stories.Any (s => s.slot == n))
				Application.levels ["level" + n] = () => Level (level);
		}
		// The foreach variables are new on each iteration, so each lambda keeps its own scene and
		// slot.
		foreach (var (slot, scene) in Stories)
			Application.levels ["level" + scene] = () => Story (scene, slot);
	}

	/// <summary>
	/// A parentless object is a scene root and starts inactive until its builder activates it. Any
	/// other object takes a position local to its parent, so a child at (0, 300) under a root at
	/// (0, 12000) sits at y 12300.
	/// </summary>
	static GameObject Obj (string name, GameObject parent, float x, float y, float z = 0, string tag = "Untagged")
	{
		var obj = new GameObject (name) { tag = tag };
		if (parent == null)
			obj.SetActive (false);
		else
			obj.transform.parent = parent.transform;
		obj.transform.localPosition = new Vector3 (x, y, z);
		return obj;
	}

	static GameObject Hidden (GameObject obj)
	{
		obj.SetActive (false);
		return obj;
	}

	/// <summary>
	/// The size is in the object's local units, and the depth defaults to 10.
	/// </summary>
	static GameObject Box (GameObject obj, float width, float height, float depth = 10)
	{
		obj.AddComponent<BoxCollider> ().size = new Vector3 (width, height, depth);
		return obj;
	}

	/// <summary>
	/// Every button is a 300 by 200 box whose buttonClass script runs DoButton when its collider is
	/// pressed.
	/// </summary>
	static T Button<T> (string name, GameObject parent, float x, float y) where T : buttonClass, new()
	{
		return Box (Obj (name, parent, x, y), 300, 200).AddComponent<T> ();
	}

	static GameObject Art (string name, GameObject parent, float x, float y)
	{
		var obj = Obj (name, parent, x, y);
		obj.AddComponent<SpriteRenderer> ().sprite = new Sprite (name);
		return obj;
	}

	/// <summary>
	/// Makes three dots named name0 to name2, at x -100, 0 and 100 and y -300 under the parent.
	/// </summary>
	static GameObject[] Dots (string name, GameObject parent) => Enumerable.Range (0, 3).Select (i => Art (name + i, parent, i * 100 - 100, -300)).ToArray ();

	/// <summary>A guest on layer 8 tagged partyr, with its Animator child (which plays its sounds) and bubble.</summary>
	static Partyr Guest (string name, GameObject parent, float x, float y, int number)
	{
		var guest = Box (Obj (name, parent, x, y, 0, "partyr"), 200, 200, 600);
		guest.layer = 8;
		guest.AddComponent<AudioSource> ();
		var body = Obj (name + "Body", guest, 0, 0);
		body.AddComponent<Animator> ();
		body.AddComponent<PartyrSound> ().sounds = new [] { new AudioClip ("laugh"), new AudioClip ("cheer") };
		var partyr = guest.AddComponent<Partyr> ();
		partyr.partyrNr = number;
		partyr.RayLength = 150;
		partyr.bubble = Hidden (Art (name + "Bubble", guest, 0, 180));
		partyr.nameBubbleObj = Obj (name + "Name", guest, 0, -150, -10).AddComponent<TextMesh> ();
		partyr.nameBubbleObj.text = name;
		// Alpha 0 keeps the name text invisible until something changes its colour.
		partyr.nameBubbleObj.color = new Color (0, 0, 0, 0);
		var movement = guest.AddComponent<PartyrMovement> ();
		movement.slideaudio = new AudioClip ("slide");
		movement.pickupaudio = new AudioClip ("pickup");
		return partyr;
	}

	static void Splash ()
	{
		var root = Obj ("splash", null, 0, 0);
		var splash = root.AddComponent<splashScript> ();
		splash.vig = Art ("vignette", root, 0, 0);
		splash.vig.tag = "oldVig";
		// Four hidden guests at x 0, 300, 600 and 900.
		splash.partyrs = Enumerable.Range (0, 4).Select (i => Hidden (Art ("splashGuest" + i, root, i * 300, 0))).ToArray ();
		var curtain = Obj ("splashCurtain", root, 0, 0, -10);
		var load = curtain.AddComponent<vorhangLoad> ();
		load.splash = true;
		load.dots = Dots ("splashDot", curtain);
		root.SetActive (true);
	}

	static void MainScene ()
	{
		var root = Obj ("main", null, 0, 0);
		// Children of this inactive object are active themselves but not in the hierarchy, so
		// raycasts skip them. The camera keeps hold of them through ConfettiObj, Hinweis and
		// GUIObj.
		var prefabs = Hidden (Obj ("prefabs", root, 0, 0));
		// The menus are stacked up the y axis, and each camera position below matches one. The
		// start position at 6000 matches MainMenu, the level menu at 12000 matches levelMap and
		// the sky layers, and the plus menu at 18000 matches PlusMenu. Levels are built at y 0.
		var cam = Obj ("MainCamera", root, 0, 4000, -5000, "MainCamera");
		// The view is 2 × 1330 = 2660 units high, so on a 4:3 screen it is about 3547 wide.
		cam.AddComponent<Camera> ().orthographicSize = 1330;
		cam.AddComponent<AudioSource> ();
		var follow = Obj ("FollowObject", root, 0, 6000, -5000);
		cam.AddComponent<SmoothFollow> ().target = follow.transform;
		cam.AddComponent<cameraResize> ();
		var camera = cam.AddComponent<cameraMovement> ();
		camera.FollowObject = follow;
		camera.speed = 2;
		camera.levelCameraPos = Obj ("levelCameraPos", root, 0, 0, -5000);
		camera.startCameraPos = Obj ("startCameraPos", root, 0, 6000, -5000).transform;
		camera.levelMenuCameraPos = Obj ("levelMenuCameraPos", root, 0, 12000, -5000).transform;
		camera.plusMenuCameraPos = Obj ("plusMenuCameraPos", root, 0, 18000, -5000).transform;
		camera.BordersX = new float[] { 32000, 0, 2000, 0 };
		// (41 − 1) × 400 = 16000, the x of level button 41, since buttons stand 400 apart from x
		// 0.
		camera.PlanetLevelsPos = (SpaceLevel - 1) * 400;
		camera.gold = new Sprite ("gold");
		camera.silver = new Sprite ("silver");
		camera.bronze = new Sprite ("bronze");
		camera.winSound = new AudioClip ("win");
		camera.awardSound = new AudioClip ("award");
		camera.slide1 = new AudioClip ("slide1");
		camera.slide2 = new AudioClip ("slide2");
		// As children of the camera, the curtain and the menus below travel with it.
		camera.vorhang = Obj ("vorhang", cam, 0, -500, 100);
		camera.vorhang.AddComponent<vorhangLoad> ().dots = Dots ("curtainDot", camera.vorhang);

		// The win and lose menus each have their own backToMenu and retryButton. When only one
		// menu is shown, a Tap by name finds the button in the active one.
		camera.WinMenu = Hidden (Obj ("WinMenu", cam, 0, 0, 500));
		camera.awardObj = Art ("award", camera.WinMenu, 0, 300);
		camera.awardCircle = Art ("circle", camera.WinMenu, 0, 300);
		Button<backToMenu> ("backToMenu", camera.WinMenu, -600, -600);
		Button<retryButton> ("retryButton", camera.WinMenu, 0, -600);
		Button<nextLevel> ("nextLevel", camera.WinMenu, 600, -600);
		camera.LoseMenu = Hidden (Obj ("LoseMenu", cam, 0, 0, 500));
		Button<backToMenu> ("backToMenu", camera.LoseMenu, -600, -600);
		Button<retryButton> ("retryButton", camera.LoseMenu, 0, -600);
		camera.TutorialMenu = Hidden (Obj ("TutorialMenu", cam, 0, 0, 500));
		Obj ("vigFrame", cam, 0, 0, 200).AddComponent<vigResize> ().camera = cam.camera;
		Obj ("quality", root, 0, 0).AddComponent<changeQuality> ().camera = cam.camera;
		Obj ("gameStart", root, 0, 0).AddComponent<gameStart> ().cam = cam;

		var menu = Obj ("MainMenu", root, 0, 6000);
		// Index 4 of this array is PlusMenu, which the next line uses as a parent; the three sky
		// layers sit at z 2000, 1900 and 1800, behind the menus.
		camera.MainMenuStuff = new [] { menu, Hidden (Obj ("Himmel", root, 0, 12000, 2000)), Hidden (Obj ("Fairy", root, 0, 12000, 1900)),
			Hidden (Obj ("Sterne", root, 0, 12000, 1800)), Hidden (Obj ("PlusMenu", root, 0, 18000)) };
		// Placed under PlusMenu, this large background box lies at world (1000, 18000, 1000),
		// behind the plus menu's objects.
		Box (Obj ("plusBackground", camera.MainMenuStuff [4], 1000, 0, 1000, "mainMenu"), 8000, 4000);
		var logo = Obj ("logo", menu, 0, 800).AddComponent<changePosition> ();
		logo.newPositionIPAD = new Vector3 (0, 1000, 0);
		logo.newPositionIPHONE1 = new Vector3 (0, 900, 0);
		logo.newPositionIPHONE2 = new Vector3 (0, 800, 0);
		Box (Obj ("clear", menu, 1800, -1100), 300, 200).AddComponent<clearAllPrefs> ().clear = true;
		Box (Obj ("unlock", menu, 2200, -1100), 300, 200).AddComponent<clearAllPrefs> ().unlock = true;
		Button<linkButton> ("twitter", menu, 1800, -200).twitter = true;
		Button<linkButton> ("rate", menu, 1800, -500).rate = true;
		Button<linkButton> ("gift", menu, 1800, -800).gift = true;
		Button<gamecenter> ("gamecenter", menu, -1800, -200);

		// The levelMenuConfig tag is how levelMusicScript finds this config when the main menu
		// starts its music.
		var config = Obj ("mainMenuConfig", menu, 0, 0, 0, "levelMenuConfig").AddComponent<mainMenuConfig> ();
		camera.mainMenuConfig = config;
		config.musicButtons = new [] { Art ("musicOn", menu, -1800, 1000), Art ("musicOff", menu, -1500, 1000) };
		// Makes 31 guests, numbered 0 to 30 like the levels' n % 31, in rows of eight. x = i % 8 ×
		// 300 − 1050 runs from −1050 to 1050, and y drops 300 a row from −100, so guest 9 stands
		// at (−750, −400).
		config.allPartyrs = Enumerable.Range (0, 31).Select (i => {
			var guest = Guest ("guest" + i, config.gameObject, i % 8 * 300 - 1050, -100 - i / 8 * 300, i);
			guest.checkForUnlock = false;
			guest.nameBubble = true;
			guest.GetComponent<PartyrMovement> ().mainMenuConfig = config;
			return guest.gameObject;
		}).ToArray ();

		var map = Obj ("levelMap", root, 0, 12000);
		camera.levelMenuObj = map;
		// Centred at x 16000 and 40000 wide, the box spans x −4000 to 36000, behind every level
		// button.
		Box (Obj ("mapBackground", map, 16000, -1000, 1000, "mainMenu"), 40000, 4000);
		map.AddComponent<levelMenu> ();
		var navigation = map.AddComponent<menuNavigation> ();
		navigation.dots = Dots ("pageDot", map);
		navigation.shadows = Dots ("pageShadow", map);
		navigation.activeDot = Color.white;
		navigation.inactiveDot = new Color (1, 1, 1, .4f);
		navigation.activeShadow = Color.black;
		navigation.inactiveShadow = new Color (0, 0, 0, .4f);

		var progress = Obj ("levelProgress", map, 0, 0, 0, "levelProgress").AddComponent<levelProgress> ();
		// Arrays of 81 let level numbers 1 to 80 index them directly and leave index 0 unused;
		// levels 1 and 2 start unlocked.
		progress.levelUnlocked = new int[81];
		progress.levelUnlocked [1] = progress.levelUnlocked [2] = 1;
		progress.levelAward = new int[81];
		progress.levelButtons = new GameObject[81];
		progress.goldAward = new Sprite ("goldAward");
		progress.silverAward = new Sprite ("silverAward");
		progress.bronzeAward = new Sprite ("bronzeAward");
		progress.noAward = new Sprite ("noAward");
		progress.locked = new Sprite ("locked");
		progress.starsText = Obj ("starsText", menu, -1800, 700).AddComponent<TextMesh> ();
		progress.firstTimeText = Obj ("firstTimeText", menu, 0, 500);
		for (int i = 1; i <= 80; i++) {
			// Button i stands at x (i − 1) × 400, at y 0 when i is odd and −300 when i is even, so
			// button 4 is at (1200, −300).
			var button = Button<levelScript> ("button" + i, progress.gameObject, (i - 1) * 400, i % 2 * 300 - 300);
			Art ("button" + i + "Award", button.gameObject, 0, -150);
			button.cameraMovement = camera;
			button.SceneNrToAdd = i;
			// Lists the next level, plus the one after it when the next is a story slot, and never
			// goes past 80. Button 3 lists 4 and 5, and button 80 lists nothing.
			button.levelsToUnlock = Enumerable.Range (i + 1, Stories.Any (s => s.slot == i + 1) ? 2 : 1).Where (l => l <= 80).ToArray ();
			// A story slot's button keeps its slot in checkNumberOnStory but loads the story
			// scene, so button 4 loads 101.
			foreach (var (slot, scene) in Stories.Where (s => s.slot == i)) {
				button.story = true;
				button.checkNumberOnStory = slot;
				button.SceneNrToAdd = scene;
			}
			progress.levelButtons [i] = button.gameObject;
		}

		var music = Obj ("levelMusic", root, 0, 0, 0, "levelMusicScript");
		music.AddComponent<AudioSource> ().clip = new AudioClip ("music");
		music.AddComponent<levelMusicScript> ();

		camera.inlevelStuff = Obj ("inlevelStuff", root, -667.1691f, -893.3856f, -3252.885f, "inlevelStuff");
		var pause = camera.inlevelStuff.AddComponent<pauseMenu> ();
		pause.pauseButtonIngame = Box (Obj ("pauseButton", camera.inlevelStuff, 2600, 2000), 200, 200);
		pause.pauseButtonMenu = Box (Obj ("pauseMenuButton", camera.inlevelStuff, 2300, 2000), 200, 200);
		Button<retryFromPauseButton> ("retryFromPause", camera.inlevelStuff, 2000, 2000);

		camera.ConfettiObj = Obj ("confetti", prefabs, 0, 0, -2500);
		camera.Hinweis = Obj ("hint", prefabs, 0, 0);
		camera.Hinweis.AddComponent<hinweisScript> ();
		camera.GUIObj = GUI (prefabs);
		root.SetActive (true);
	}

	/// <summary>The in-level GUI prefab: counter, award meter with its points and ticks, clock, pause menu, plus and minus buttons.</summary>
	static GameObject GUI (GameObject prefabs)
	{
		var gui = Obj ("GUI", prefabs, 0, 0, -2000, "GUI");
		var script = gui.AddComponent<GUIScript> ();
		script.Counter = Hidden (Obj ("Counter", gui, -1800, 1100));
		Obj ("countText", script.Counter, 0, 0, 0, "countText").AddComponent<TextMesh> ();
		var meter = Obj ("awardMeter", gui, -1500, 0, 0, "awardMeter");
		script.meter = Art ("meter", meter, 0, 0);
		Art ("meterFill", script.meter, 0, 0);
		Obj ("meterTopPoint", gui, -2000, 400, 0, "meterTopPoint");
		Obj ("meterBottomPoint", gui, -2000, -400, 0, "meterBottomPoint");
		Art ("meterGold", gui, -2000, 0).tag = "meterGold";
		Art ("meterSilber", gui, -2000, 0).tag = "meterSilber";
		script.red = new Sprite ("red");
		script.clock = Hidden (Obj ("clock", gui, -1800, 800));
		script.clock.AddComponent<Animation> ();
		script.PauseMenu = Hidden (Obj ("PauseMenu", gui, 0, 0, 50));
		script.pauseScreen = Hidden (Obj ("pauseScreen", gui, 0, 0, 100));
		script.PlusObj = Button<plusMinusButton> ("plus", gui, 1800, 1100).gameObject;
		script.PlusObj.GetComponent<plusMinusButton> ().plus = true;
		// Only plus starts visible; minus and the time pair at x 1500 start hidden, and each takes
		// its direction from its plus or minus flag.
		script.MinusObj = Hidden (Button<plusMinusButton> ("minus", gui, 1800, 800).gameObject);
		script.MinusObj.GetComponent<plusMinusButton> ().minus = true;
		script.PlusObjTime = Hidden (Button<plusMinusButton> ("plusTime", gui, 1500, 1100).gameObject);
		script.PlusObjTime.GetComponent<plusMinusButton> ().plus = true;
		script.MinusObjTime = Hidden (Button<plusMinusButton> ("minusTime", gui, 1500, 800).gameObject);
		script.MinusObjTime.GetComponent<plusMinusButton> ().minus = true;
		return gui;
	}

	static GameObject LevelRoot (int number, out levelConfig config)
	{
		// The levelConfig tag on the root is how vorspan finds the level's config when its text is
		// tapped away.
		var root = Obj ("level" + number, null, 0, 0, 0, "levelConfig");
		// At z −1000 and 20000 units square, the wall lies between the camera and the guests at z
		// 0, so while it is active a ray from the camera meets it first.
		Box (Obj ("blockWall", root, -500, 0, -1000, "blockWall"), 20000, 20000);
		config = root.AddComponent<levelConfig> ();
		config.levelNumber = number;
		// The curve starts at 0 rising with slope 2, overshoots to 1.05 at 0.7 and settles at 1.
		config.bounceCurve = new AnimationCurve (new Keyframe (0, 0, 0, 2), new Keyframe (.7f, 1.05f), new Keyframe (1, 1));
		return root;
	}

	/// <summary>
	/// Ann likes Cid and Bob dislikes Cid: from Ann Bob Cid (Dan and Eve beside them want nothing),
	/// swapping Ann and Bob wins in one move (gold); longer ways take two (silver) or three or four
	/// (bronze); four moves without a win lose. Levels 1 and 2 are tutorials (a tutorial win goes straight on
	/// to the next number, and 4 is a story slot, so 3 ends with the win menu); 1 to 3 and the time
	/// levels have intro text. The space level is won by dropping Ann on the planet beside Cid.
	/// </summary>
	static void Level (int n)
	{
		bool space = n == SpaceLevel, time = IsTimeLevel (n);
		var root = LevelRoot (n, out var config);
		// Guests stand 300 apart, and each guest number is 7 more than the last, mod 31. In level
		// 5 that gives Ann 5, Bob 12, Cid 19, Dan 26 and Eve 2.
		var ann = Guest ("Ann", root, space ? -900 : -300, 0, n % 31);
		var bob = Guest ("Bob", root, 0, 0, (n + 7) % 31);
		var cid = Guest ("Cid", root, 300, 0, (n + 14) % 31);
		ann.Like [0] = cid.gameObject;
		if (!space)
			bob.Dislike [0] = cid.gameObject;
		config.Partyrs = new [] { ann.gameObject, bob.gameObject, cid.gameObject };
		if (!space) {
			// Two guests with no requests, so the fall outlasts the level's slide into view.
			config.Partyrs = config.Partyrs.Concat (new [] { Guest ("Dan", root, 600, 0, (n + 21) % 31).gameObject, Guest ("Eve", root, 900, 0, (n + 28) % 31).gameObject }).ToArray ();
		}
		config.tutorial = n <= 2;
		// The tutorials, levels 1 and 2, neither show the GUI nor count moves.
		config.allowGUI = config.countMoves = !config.tutorial;
		config.timeLevel = time;
		config.spaceLevel = space;
		// Time levels such as 21 get 20 moves with goldMoves 15 and silverMoves 10; all other
		// levels get 4, 3 and 2.
		config.movesCount = time ? 20 : 4;
		config.goldMoves = time ? 15 : 3;
		config.silverMoves = time ? 10 : 2;
		if (space) {
			Art ("planet", root, 600, 0);
			// Only the three guests exist in the space level, and each is flagged as in space on
			// both its Partyr and its PartyrMovement.
			foreach (var guest in new [] { ann, bob, cid })
				guest.inSpace = guest.GetComponent<PartyrMovement> ().inSpace = true;
		}
		if (n <= 3 || time) {
			// At z −1500 the intro lies in front of the block wall, so a tap reaches its box and
			// vorspan hides it.
			config.textVorspan = Box (Obj ("introText", root, 0, 800, -1500), 2000, 400);
			config.textVorspan.AddComponent<TextMesh> ().text = time ? "Beat the clock" : "Swap the guests until all are happy";
			config.textVorspan.AddComponent<vorspan> ();
		}
		root.SetActive (true);
	}

	/// <summary>A story scene in the slot of its button: no guests, and a button that goes on.</summary>
	static void Story (int scene, int slot)
	{
		// The config keeps the slot as its levelNumber while the root is renamed for the scene, so
		// Story (101, 4) gives levelNumber 4 on an object named level101.
		var root = LevelRoot (slot, out var config);
		root.name = "level" + scene;
		config.allowGUI = false;
		config.Partyrs = new GameObject[0];
		Obj ("story", root, 0, 0).AddComponent<TextMesh> ().text = "Story " + scene;
		// Moved to local z −1500, the button lies in front of the block wall at −1000, so a tap
		// reaches it.
		Button<nextLevel> ("storyNext", root, 1800, -1000).transform.localPosition += new Vector3 (0, 0, -1500);
		root.SetActive (true);
	}
}
