// Stand-ins for Unity's static services: Time, Screen, Input (touches set by the host, the mouse
// simulated from the first touch as on a phone), PlayerPrefs kept in a file, Application, Debug and
// QualitySettings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }

		/// <summary>Scenes are only ever added here, so this counts from the start.</summary>
		public static float timeSinceLevelLoad => time;
	}

	/// <summary>Set by the host.</summary>
	public static class Screen
	{
		public static int width = 1136, height = 640;
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch[] touches = new Touch[0];
		static Vector3 mouse;

		/// <summary>The host hands in this frame's touches.</summary>
		public static void SetTouches (params Touch[] current)
		{
			touches = current;
			if (current.Length > 0)
				mouse = current [0].position;
		}

		public static int touchCount => touches.Length;
		public static Touch GetTouch (int index) => touches [index];
		public static Vector3 mousePosition => mouse;
		public static bool GetMouseButtonDown (int button) => button == 0 && touchCount > 0 && touches [0].phase == TouchPhase.Began;
		public static bool GetMouseButton (int button) => button == 0 && touchCount > 0 && touches [0].phase < TouchPhase.Ended;
		public static bool GetMouseButtonUp (int button) => button == 0 && touchCount > 0 && touches [0].phase >= TouchPhase.Ended;
	}

	/// <summary>
	/// Held in memory and written to the file at path on Save (the host saves on quit, as Unity
	/// does); path comes from PLAYERPREFS_FILE, and a test may point it elsewhere.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path = Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;
		static string loadedFrom;

		static Dictionary<string, int> Prefs {
			get {
				if (prefs == null || loadedFrom != path) {
					loadedFrom = path;
					prefs = File.Exists (path) ? File.ReadAllLines (path).Select (l => l.Split ('=')).ToDictionary (p => p [0], p => int.Parse (p [1])) : new Dictionary<string, int> ();
				}
				return prefs;
			}
		}

		public static IEnumerable<KeyValuePair<string, int>> All => Prefs.OrderBy (p => p.Key, StringComparer.Ordinal);
		public static bool HasKey (string key) => Prefs.ContainsKey (key);
		public static int GetInt (string key, int defaultValue = 0) => Prefs.TryGetValue (key, out var value) ? value : defaultValue;
		public static void SetInt (string key, int value) => Prefs [key] = value;
		public static void DeleteAll () => Prefs.Clear ();
		public static void Save () => File.WriteAllLines (path, All.Select (p => p.Key + "=" + p.Value));
	}

	public static class Application
	{
		/// <summary>The scenes the host builds, by name.</summary>
		public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action> ();
		public static readonly List<string> openedURLs = new List<string> ();

		internal static readonly List<Action> loading = new List<Action> ();

		/// <summary>As in Unity, the scene is built at the end of the frame, after the destroys.</summary>
		public static void LoadLevelAdditive (string name)
		{
			if (!levels.TryGetValue (name, out var build))
				throw new ArgumentException ("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			loading.Add (build);
		}

		/// <summary>There is no system here to hand it to: prints the address and keeps it.</summary>
		public static void OpenURL (string url)
		{
			openedURLs.Add (url);
			Console.WriteLine ("OpenURL " + url);
		}
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);

		/// <summary>There is nothing to draw on.</summary>
		public static void DrawRay (Vector3 start, Vector3 dir, Color color)
		{
		}
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static string[] names => new [] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel () => level;
		public static void SetQualityLevel (int index, bool applyExpensiveChanges = true) => level = index;
	}
}
