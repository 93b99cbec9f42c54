/*
 * Shows one random Partyr, requests the expansion file if needed, loads the "main" scene
 * additively after 0.1 s, and destroys the splash 6 s later.
 */
using UnityEngine;
using System.Collections;

public class splashScript : MonoBehaviour
{
	public GameObject vig;
	public GameObject[] partyrs;
	
	void Awake ()
	{
		// The integer Random.Range excludes its maximum, so any index from 0 to Length-1 can be
		// picked.
		int partyrToShow = Random.Range (0, partyrs.Length);
		partyrs [partyrToShow].gameObject.SetActive (true);
	}
	
	IEnumerator Start ()
	{
		CheckExpansion ();
		yield return new WaitForSeconds (0.1f);
		Application.LoadLevelAdditive ("main");
		yield return new WaitForSeconds (6.0f);
		Destroy (this.gameObject);
	}

	void CheckExpansion ()
	{
		string expPath = GooglePlayDownloader.GetExpansionFilePath ();
		// A fetch happens only when an expansion path exists but no main OBB path is found.
		if (expPath != null) {
			string mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);
			if (mainPath == null) {
			GooglePlayDownloader.FetchOBB ();
			}
		}
	}
}
