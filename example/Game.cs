/*
 * Drives the game from outside, one engine frame at a time through Engine.Step. Start resets the
 * engine, registers the scenes built in code and loads the splash; after that nothing moves except
 * through Wait and the touch helpers, each of which steps the engine. Tap and Drag find an active
 * object by name and turn its position into a screen point through the main camera. They feed one
 * touch phase a frame and then clear the touches. Call and Show reach into components by
 * reflection, and Command maps a typed line onto these helpers.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does Unity's part: starts the first scene, runs the frame loop and hands in touches. The example
/// and the tests play through it.
/// </summary>
public static class Game
{
	public static void Start ()
	{
		Engine.Reset ();
		// Register must run before the load, because it fills Application.levels, where "splash"
		// is looked up by name.
		Scenes.Register ();
		Application.LoadLevelAdditive ("splash");
	}

	public static void Wait (float seconds)
	{
		// The time becomes a whole number of frames, rounded with halves to even: with 0.02 s
		// frames, Wait (0.05) runs 2 frames and Wait (0.009) runs none.
		for (int i = (int)Math.Round (seconds / Engine.stepSeconds); i > 0; i--)
			Engine.Step ();
	}

	/// <summary>The active object with that name, else any with that name, else null.</summary>
	public static GameObject Any (string name) => GameObject.Find (name) ?? Engine.All.FirstOrDefault (o => o.name == name);

	static Vector2 ScreenPoint (GameObject obj) => Camera.main.WorldToScreenPoint (obj.transform.position);

	static void Touch (Vector2 position, TouchPhase phase)
	{
		// Each phase is set and then exactly one frame runs, so the scripts see every phase in a
		// frame of its own.
		Input.SetTouches (new Touch { position = position, phase = phase });
		Engine.Step ();
	}

	public static bool Tap (string name)
	{
		var obj = GameObject.Find (name);
		if (obj == null)
			return false;
		Vector2 point = ScreenPoint (obj);
		Touch (point, TouchPhase.Began);
		Touch (point, TouchPhase.Ended);
		// Clearing afterwards keeps the Ended touch from being read again on later frames.
		Input.SetTouches ();
		return true;
	}

	/// <summary>Touches name, moves the touch over 30 frames to target's screen point, holds, and lets go there.</summary>
	public static bool Drag (string name, string target)
	{
		GameObject obj = GameObject.Find (name), to = GameObject.Find (target);
		if (obj == null || to == null)
			return false;
		Vector2 from = ScreenPoint (obj), end = ScreenPoint (to);
		Touch (from, TouchPhase.Began);
		for (int i = 1; i <= 30; i++)
			Touch (new Vector2 (from.x + (end.x - from.x) * i / 30, from.y + (end.y - from.y) * i / 30), TouchPhase.Moved);
		for (int i = 0; i < 5; i++)
			Touch (end, TouchPhase.Stationary);
		Touch (end, TouchPhase.Ended);
		Input.SetTouches ();
		return true;
	}

	/// <summary>Calls a public method of a script on the object, as a button or animation event would.</summary>
	public static bool Call (string name, string method, params string[] args)
	{
		var obj = GameObject.Find (name);
		foreach (var script in obj == null ? new MonoBehaviour[0] : obj.GetComponents<MonoBehaviour> ()) {
			// Scripts are tried in GetComponents order. Within each, only the first public method
			// with that name and argument count counts, inherited ones included; overloads with
			// the same count are not told apart.
			var found = script.GetType ().GetMethods ().FirstOrDefault (m => m.Name == method && m.GetParameters ().Length == args.Length);
			if (found == null)
				continue;
			// Each string is converted with the invariant culture, so "1.5" becomes 1.5f on any
			// machine; a parameter type that a string cannot convert to, such as Vector3, makes
			// ChangeType throw.
			var values = found.GetParameters ().Select ((p, i) => Convert.ChangeType (args [i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray ();
			// Calling an iterator method runs none of its body, so a coroutine is started on its
			// script instead.
			if (found.Invoke (script, values) is IEnumerator routine)
				script.StartCoroutine (routine);
			return true;
		}
		return false;
	}

	/// <summary>Whether the object is active, its position, and the public fields of its components.</summary>
	public static string Show (string name)
	{
		// Uses Any rather than GameObject.Find, so an inactive object can be shown, unlike with
		// Tap, Drag and Call.
		var obj = Any (name);
		if (obj == null)
			return null;
		var lines = new [] { name + " active=" + obj.activeInHierarchy + " position=" + obj.transform.position }.ToList ();
		foreach (var component in obj.GetComponents<Component> ().Where (c => !(c is Transform))) {
			foreach (var field in component.GetType ().GetFields ().Where (f => !f.IsStatic))
				lines.Add ("  " + component.GetType ().Name + "." + field.Name + " = " + Format (field.GetValue (component)));
			// Fields are listed for every component, but declared public instance properties only
			// for component types from Engine's assembly.
			if (component.GetType ().Assembly == typeof(Engine).Assembly) {
				foreach (var property in component.GetType ().GetProperties (BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					lines.Add ("  " + component.GetType ().Name + "." + property.Name + " = " + Format (property.GetValue (component)));
			}
		}
		return string.Join (Environment.NewLine, lines);
	}

	static string Format (object value)
	{
		if (value is UnityEngine.Object obj)
			return obj == null ? "null" : obj.name;
		// Arrays print item by item through Format, so two objects named Ann and Bob print as
		// [Ann, Bob].
		if (value is Array array)
			return "[" + string.Join (", ", array.Cast<object> ().Select (Format)) + "]";
		return value == null ? "null" : Convert.ToString (value, CultureInfo.InvariantCulture);
	}

	/// <summary>Runs one typed command; false on quit.</summary>
	public static bool Command (string line)
	{
		// Runs of spaces count as one, and a blank line does nothing and keeps the loop going.
		var words = line.Split (new [] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		bool found = true;
		switch (words [0]) {
		case "quit":
			return false;
		// A command with the wrong word count fails its when guard and falls to the default, so
		// "tap" alone prints the unknown-command text.
		case "wait" when words.Length == 2:
			Wait (float.Parse (words [1], CultureInfo.InvariantCulture));
			break;
		case "tap" when words.Length == 2:
			found = Tap (words [1]);
			break;
		case "drag" when words.Length == 3:
			found = Drag (words [1], words [2]);
			break;
		case "call" when words.Length >= 3:
			found = Call (words [1], words [2], words.Skip (3).ToArray ());
			break;
		case "show" when words.Length == 2:
			string shown = Show (words [1]);
			found = shown != null;
			if (found)
				Console.WriteLine (shown);
			break;
		case "prefs":
			foreach (var pref in PlayerPrefs.All)
				Console.WriteLine (pref.Key + " = " + pref.Value);
			break;
		default:
			Console.WriteLine ("unknown command: " + line + " (wait S, tap NAME, drag NAME TARGET, call NAME METHOD [ARG...], show NAME, prefs, quit)");
			break;
		}
		if (!found)
			Console.WriteLine ("no active object named " + string.Join (" or ", words.Skip (1).Take (words [0] == "drag" ? 2 : 1)) + (words [0] == "call" ? " with a public " + words [2] : string.Empty));
		return true;
	}
}
