// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform):
// only what the scripts call, behaving as Unity does where they rely on it. Not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		public static bool operator == (Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) => !(a == b);
		public override bool Equals (object other) => other is Object o ? this == o : other == null && this == null;
		public override int GetHashCode () => base.GetHashCode ();

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy (Object obj)
		{
			if (obj != null)
				Engine.destroyQueue.Add (obj);
		}

		/// <summary>
		/// Unity also accepts a component, cloning its GameObject and returning the copy's matching
		/// component. This stub casts to GameObject, so anything else throws InvalidCastException.
		/// </summary>
		public static Object Instantiate (Object original) => Engine.Clone ((GameObject)original, null, null);

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) => Engine.Clone ((GameObject)original, position, rotation);
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeFlag = true;

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add (transform);
			Engine.objects.Add (this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => activeFlag;
		public bool activeInHierarchy => !destroyed && activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Camera camera => GetComponent<Camera> ();
		public AudioSource audio => GetComponent<AudioSource> ();
		public Animation animation => GetComponent<Animation> ();

		public void SetActive (bool value)
		{
			bool was = activeInHierarchy;
			activeFlag = value;
			Engine.ActivationChanged (this, was);
		}

		public T AddComponent<T> () where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add (component);
			if (activeInHierarchy)
				Engine.Wake (component);
			return component;
		}

		public T GetComponent<T> () where T : class => components.OfType<T> ().FirstOrDefault ();

		public T[] GetComponents<T> () where T : class => components.OfType<T> ().ToArray ();

		public T GetComponentInChildren<T> () where T : class => GetComponentsInChildren<T> ().FirstOrDefault ();

		/// <summary>This object first, then its children depth first.</summary>
		public T[] GetComponentsInChildren<T> () where T : class
		{
			// Unity's GetComponentsInChildren without includeInactive, and so
			// GetComponentInChildren too, skips inactive objects. This stub collects from every
			// child, whether active or not.
			var found = new List<T> (components.OfType<T> ());
			foreach (Transform child in transform)
				found.AddRange (child.gameObject.GetComponentsInChildren<T> ());
			return found.ToArray ();
		}

		/// <summary>The first active object with the tag, as in Unity.</summary>
		public static GameObject FindWithTag (string tag) => Engine.objects.FirstOrDefault (o => o.tag == tag && o.activeInHierarchy);

		/// <summary>
		/// Unity's Find also accepts a path through the hierarchy separated by slashes. Here only
		/// the whole name is compared, against active objects.
		/// </summary>
		public static GameObject Find (string name) => Engine.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Camera camera => gameObject.camera;
		public AudioSource audio => gameObject.audio;
		public Animation animation => gameObject.animation;
		public T GetComponent<T> () where T : class => gameObject.GetComponent<T> ();
		public T GetComponentInChildren<T> () where T : class => gameObject.GetComponentInChildren<T> ();
		public T[] GetComponentsInChildren<T> () where T : class => gameObject.GetComponentsInChildren<T> ();
	}

	public class Behaviour : Component
	{
		internal bool awoken, started, live;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine to its first yield now, then once a frame after Update.</summary>
		public Coroutine StartCoroutine (IEnumerator routine) => Engine.StartCoroutine (this, routine);

		public Coroutine StartCoroutine (string methodName)
		{
			var method = Engine.FindMethod (GetType (), methodName, 0);
			return StartCoroutine ((IEnumerator)method.Invoke (this, null));
		}

		public void InvokeRepeating (string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add (new Engine.Invoke { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke (string methodName)
		{
			Engine.invokes.RemoveAll (i => i.owner == this && i.method == methodName);
		}
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal object waitFor;
		internal float resumeTime;
		internal int resumeFrame;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// World positions follow the parents' positions and scales; rotations are kept as plain values
	/// that positions ignore.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Vector3 local;
		Quaternion localRot = Quaternion.identity;
		Vector3 scale = Vector3.one;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();

		public Vector3 localPosition { get => local; set => local = value; }
		public Quaternion localRotation { get => localRot; set => localRot = value; }
		public Vector3 localScale { get => scale; set => scale = value; }
		public int childCount => children.Count;
		public Vector3 lossyScale => parentTransform == null ? scale : Vector3.Scale (parentTransform.lossyScale, scale);

		public Vector3 position {
			get => parentTransform == null ? local : parentTransform.position + Vector3.Scale (parentTransform.lossyScale, local);
			set => local = parentTransform == null ? value : Divide (value - parentTransform.position, parentTransform.lossyScale);
		}

		public Quaternion rotation {
			get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
			set => localRot = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value;
		}

		/// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
		public Transform parent {
			get => parentTransform;
			set {
				bool was = gameObject.activeInHierarchy;
				Vector3 worldPosition = position, worldScale = lossyScale;
				Quaternion worldRotation = rotation;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = worldPosition;
				rotation = worldRotation;
				scale = value == null ? worldScale : Divide (worldScale, value.lossyScale);
				Engine.ActivationChanged (gameObject, was);
			}
		}

		internal void Attach (Transform newParent)
		{
			parentTransform = newParent;
			newParent.children.Add (this);
		}

		public void Translate (float x, float y, float z)
		{
			position += new Vector3 (x, y, z);
		}

		public IEnumerator GetEnumerator () => children.ToList ().GetEnumerator ();

		static Vector3 Divide (Vector3 a, Vector3 b) => new Vector3 (b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
	}
}
