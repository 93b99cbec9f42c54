// Stand-in for the Google Play expansion-file plug-in. There is no store here: the folder where
// expansion files live is a setting (EXPANSION_FILE_PATH; none, as off Android, when unset or
// missing), and FetchOBB only says that it would start the download.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static string expansionFilePath = Environment.GetEnvironmentVariable ("EXPANSION_FILE_PATH");

	public static string GetExpansionFilePath ()
	{
		return expansionFilePath != null && Directory.Exists (expansionFilePath) ? expansionFilePath : null;
	}

	/// <summary>The main expansion file (main.VERSION.PACKAGE.obb) in the folder, or null.</summary>
	public static string GetMainOBBPath (string expansionFilePath)
	{
		return Directory.GetFiles (expansionFilePath, "main.*.obb").FirstOrDefault ();
	}

	public static void FetchOBB ()
	{
		Debug.Log ("FetchOBB: the store would download the main expansion file now; there is no store here.");
	}
}
