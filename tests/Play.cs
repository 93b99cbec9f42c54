using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scenes on the example's frame loop, with its own PlayerPrefs file,
/// and fails if a script threw.
/// </summary>
public abstract class Play : IDisposable
{
	protected readonly StringWriter output = new StringWriter ();
	readonly TextWriter console = Console.Out;

	protected Play ()
	{
		PlayerPrefs.path = Path.GetTempFileName ();
		Screen.width = 1136;
		Screen.height = 640;
		GooglePlayDownloader.expansionFilePath = null;
		Console.SetOut (output);
	}

	public void Dispose ()
	{
		Console.SetOut (console);
		File.Delete (PlayerPrefs.path);
		Assert.Empty (Engine.exceptions);
	}

	/// <summary>Seeds the saved progress ("key=value"), launches and waits for the menu.</summary>
	protected static void Launch (params string[] prefs)
	{
		Seed (prefs);
		Game.Start ();
		Game.Wait (3);
	}

	protected static void Seed (params string[] prefs)
	{
		foreach (var pref in prefs.Select (p => p.Split ('=')))
			PlayerPrefs.SetInt (pref [0], int.Parse (pref [1]));
	}

	/// <summary>From the level map, taps the level's button and waits until its guests have fallen in.</summary>
	protected static void OpenLevel (int number)
	{
		Game.Call ("MainCamera", "switchToLevelMenu");
		Game.Wait (.5f);
		Assert.True (Game.Tap ("button" + number));
		Game.Wait (5);
	}

	protected static void Swap (string guest, string other)
	{
		Assert.True (Game.Drag (guest, other));
		Game.Wait (.6f);
	}

	protected static GameObject Obj (string name) => Game.Any (name);

	protected static T Get<T> (string name) where T : class => Obj (name).GetComponent<T> ();

	protected static levelProgress Progress => Get<levelProgress> ("levelProgress");
	protected static cameraMovement CameraMovement => Get<cameraMovement> ("MainCamera");
	protected static string Count => Get<TextMesh> ("countText").text;
}
