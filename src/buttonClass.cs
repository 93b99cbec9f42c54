using UnityEngine;

/// <summary>
/// Base of the scene's buttons: pressing the button's collider does its job.
/// </summary>
public abstract class buttonClass : MonoBehaviour
{
	public abstract void DoButton ();

	// Unity sends OnMouseDown for a phone's first touch too.
	void OnMouseDown ()
	{
		DoButton ();
	}
}
