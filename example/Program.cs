using System;
using UnityEngine;

/// <summary>
/// Plays the game without Unity: dotnet run --project example [-- WIDTH HEIGHT], then one command a
/// line (see Game.Command).
/// </summary>
public static class Program
{
	public static void Main (string[] args)
	{
		if (args.Length == 2) {
			Screen.width = int.Parse (args [0]);
			Screen.height = int.Parse (args [1]);
		}
		Game.Start ();
		string line;
		while ((line = Console.ReadLine ()) != null && Game.Command (line)) {
		}
		// Unity saves the PlayerPrefs when the player quits.
		PlayerPrefs.Save ();
	}
}
