// Stand-ins for Unity's built-in components and assets: the orthographic camera, box colliders with
// raycasts, sound, animation, sprites and text. Art and sound are named blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Orthographic, looking along +z; screen z is the distance from the camera.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public float aspect => Screen.width / (float)Screen.height;

		public static Camera main => GameObject.FindWithTag ("MainCamera")?.GetComponent<Camera> ();

		public Vector3 ScreenToWorldPoint (Vector3 screen)
		{
			Vector3 eye = transform.position;
			return new Vector3 (eye.x + (screen.x / Screen.width - .5f) * 2 * orthographicSize * aspect,
				eye.y + (screen.y / Screen.height - .5f) * 2 * orthographicSize, eye.z + screen.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 world)
		{
			Vector3 eye = transform.position;
			return new Vector3 (((world.x - eye.x) / (2 * orthographicSize * aspect) + .5f) * Screen.width,
				((world.y - eye.y) / (2 * orthographicSize) + .5f) * Screen.height, world.z - eye.z);
		}

		/// <summary>
		/// The ray starts at the camera's own depth, whereas Unity starts it on the near clip
		/// plane.
		/// </summary>
		public Ray ScreenPointToRay (Vector3 screen) => new Ray (ScreenToWorldPoint (new Vector3 (screen.x, screen.y, 0)), Vector3.forward);
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		/// <summary>
		/// With no collider this throws, where Unity gives null; Unity also gives an attached
		/// rigidbody's transform in preference.
		/// </summary>
		public Transform transform => collider.transform;
	}

	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public BoxCollider ()
		{
			Engine.colliders.Add (this);
		}

		internal (Vector3 min, Vector3 max) Bounds ()
		{
			Vector3 middle = transform.position + Vector3.Scale (transform.lossyScale, center);
			Vector3 half = Vector3.Scale (transform.lossyScale, size) * .5f;
			half = new Vector3 (Math.Abs (half.x), Math.Abs (half.y), Math.Abs (half.z));
			return (middle - half, middle + half);
		}
	}

	public static class Physics
	{
		/// <summary>
		/// Every layer is tested here, whereas Unity's default mask leaves out the Ignore Raycast
		/// layer.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hit) => Raycast (ray.origin, ray.direction, out hit, float.PositiveInfinity, ~0);

		/// <summary>The nearest active collider on a layer in the mask, ignoring those that hold the origin.</summary>
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			direction = direction.normalized;
			foreach (var box in Engine.colliders.Where (c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.gameObject.activeInHierarchy)) {
				var (min, max) = box.Bounds ();
				float near = 0, far = maxDistance;
				for (int axis = 0; axis < 3 && near <= far; axis++) {
					float o = origin [axis], d = direction [axis];
					if (d == 0) {
						if (o < min [axis] || o > max [axis])
							far = -1;
						continue;
					}
					float t1 = (min [axis] - o) / d, t2 = (max [axis] - o) / d;
					near = Math.Max (near, Math.Min (t1, t2));
					far = Math.Min (far, Math.Max (t1, t2));
				}
				bool holdsOrigin = origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y && origin.z >= min.z && origin.z <= max.z;
				if (near <= far && !holdsOrigin && near < hit.distance)
					hit = new RaycastHit { collider = box, distance = near, point = origin + direction * near };
			}
			return hit.collider != null;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip (string name)
		{
			this.name = name;
		}
	}

	/// <summary>Plays nothing; keeps what it was told. lastOneShot is the host's view of PlayOneShot.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public AudioClip lastOneShot;
		bool playing;

		public bool isPlaying => playing;
		public void Play () => playing = true;
		public void Stop () => playing = false;
		public void PlayOneShot (AudioClip clip, float volumeScale = 1) => lastOneShot = clip;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		public void SetBool (string name, bool value) => bools [name] = value;

		public bool GetBool (string name) => bools.TryGetValue (name, out var value) && value;
	}

	/// <summary>Clips have no length here: a clip once played keeps playing.</summary>
	public class Animation : Behaviour
	{
		public string lastPlayed;

		public bool isPlaying => lastPlayed != null;

		/// <summary>
		/// Returns true even for a clip name that does not exist, where Unity returns false.
		/// </summary>
		public bool Play (string animation)
		{
			lastPlayed = animation;
			return true;
		}
	}

	public class Sprite : Object
	{
		public Sprite (string name)
		{
			this.name = name;
		}
	}

	public class Material : Object
	{
		public Material (string name)
		{
			this.name = name;
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}
}
