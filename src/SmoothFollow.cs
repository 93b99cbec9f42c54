using UnityEngine;

/// <summary>
/// While active, eases the camera toward the follow object over smoothTime; while not, leaves it
/// alone.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float smoothTime = .38f;
	public bool active;
	Vector3 velocity;

	void Update ()
	{
		if (active) {
			transform.position = Vector3.SmoothDamp (transform.position, target.position, ref velocity, smoothTime);
		} else {
			velocity = Vector3.zero;
		}
	}
}
