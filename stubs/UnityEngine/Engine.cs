// Stand-in for Unity's player loop, which the host (the example, or a test) runs a frame at a time
// with Step: time, trigger events, OnMouseDown, Start and Update, coroutines and invokes, LateUpdate
// (where the tweens run), the destroys, then the scenes loaded in that frame. Messages are found by
// name, private or public. Exceptions that the scripts throw are printed and kept, as Unity's console would, and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float stepSeconds = 0.02f;
		public static readonly List<Exception> exceptions = new List<Exception> ();
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		public static IEnumerable<GameObject> All => objects;
		internal static readonly List<BoxCollider> colliders = new List<BoxCollider> ();
		internal static readonly List<Object> destroyQueue = new List<Object> ();
		internal static readonly List<Invoke> invokes = new List<Invoke> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo> ();
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)> ();
		static int frame;

		internal class Invoke
		{
			public MonoBehaviour owner;
			public string method;
			public float next, rate;
		}

		/// <summary>Drops every object and starts time, input and messages afresh.</summary>
		public static void Reset ()
		{
			objects.ForEach (MarkDestroyed);
			objects.Clear ();
			colliders.Clear ();
			destroyQueue.Clear ();
			invokes.Clear ();
			coroutines.Clear ();
			touching.Clear ();
			exceptions.Clear ();
			frame = 0;
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.SetTouches ();
			Application.openedURLs.Clear ();
			Application.loading.Clear ();
		}

		public static void Step ()
		{
			frame++;
			// Unity's deltaTime is the measured length of the last frame. Here every frame
			// advances by the fixed stepSeconds scaled by timeScale, so with 0.02 and a timeScale
			// of 0.5 each Step adds 0.01 to Time.time and 0.02 to realtimeSinceStartup.
			Time.deltaTime = stepSeconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += stepSeconds;
			Triggers ();
			RaycastHit hit;
			if (Input.GetMouseButtonDown (0) && Camera.main != null && Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit))
				Send (hit.collider.gameObject, "OnMouseDown", null);
			var behaviours = Behaviours ();
			foreach (var b in behaviours.Where (b => !b.started && b.live)) {
				b.started = true;
				if (Call (b, "Start", null) is IEnumerator routine)
					StartCoroutine ((MonoBehaviour)b, routine);
			}
			foreach (var b in behaviours.Where (b => b.started && b.live))
				Call (b, "Update", null);
			foreach (var co in coroutines.ToList ()) {
				if (!co.done && Ready (co))
					Advance (co);
			}
			coroutines.RemoveAll (co => co.done);
			foreach (var invoke in invokes.ToList ()) {
				if (invoke.owner.live && Time.time >= invoke.next - 1e-4f) {
					invoke.next += invoke.rate;
					Call (invoke.owner, invoke.method, null);
				}
			}
			foreach (var b in Behaviours ().Where (b => b.started && b.live))
				Call (b, "LateUpdate", null);
			var destroys = destroyQueue.ToList ();
			destroyQueue.Clear ();
			destroys.ForEach (Kill);
			colliders.RemoveAll (c => c.destroyed);
			invokes.RemoveAll (i => i.owner.destroyed);
			var loads = Application.loading.ToList ();
			Application.loading.Clear ();
			foreach (var build in loads) {
				try {
					build ();
				} catch (Exception e) {
					Log (e);
				}
			}
		}

		static List<Behaviour> Behaviours () => objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<Behaviour> ()).ToList ();

		internal static MethodInfo FindMethod (Type type, string name, int parameters)
		{
			if (!methods.TryGetValue ((type, name, parameters), out var found)) {
				for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					found = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length == parameters);
				methods [(type, name, parameters)] = found;
			}
			return found;
		}

		internal static object Call (Behaviour b, string message, object argument)
		{
			var method = FindMethod (b.GetType (), message, argument == null ? 0 : 1);
			try {
				return method?.Invoke (b, argument == null ? null : new [] { argument });
			} catch (TargetInvocationException e) {
				Log (e.InnerException);
				return null;
			}
		}

		internal static void Log (Exception e)
		{
			exceptions.Add (e);
			Console.WriteLine (e.GetType ().Name + ": " + e.Message + " " + e.StackTrace?.Split ('\n') [0].Trim ());
		}

		static void Send (GameObject target, string message, object argument)
		{
			foreach (var b in target.components.OfType<MonoBehaviour> ().ToList ())
				Call (b, message, argument);
		}

		/// <summary>Awake on first activation, then OnEnable.</summary>
		internal static void Wake (Component component)
		{
			if (!(component is Behaviour b) || b.live || !b.gameObject.activeInHierarchy)
				return;
			b.live = true;
			if (!b.awoken) {
				b.awoken = true;
				Call (b, "Awake", null);
			}
			Call (b, "OnEnable", null);
		}

		static void Sleep (Behaviour b)
		{
			if (!b.live)
				return;
			b.live = false;
			Call (b, "OnDisable", null);
			coroutines.ForEach (co => co.done |= co.owner == b);
		}

		/// <summary>Sends the messages of a change of active state to the objects below that it reached.</summary>
		internal static void ActivationChanged (GameObject root, bool was)
		{
			bool now = root.activeInHierarchy;
			if (was == now)
				return;
			var reached = new List<GameObject> ();
			Collect (root, reached, true);
			foreach (var component in reached.SelectMany (o => o.components).ToList ()) {
				if (now)
					Wake (component);
				else if (component is Behaviour b)
					Sleep (b);
			}
		}

		static void Collect (GameObject obj, List<GameObject> reached, bool root)
		{
			if (!root && !obj.activeFlag)
				return;
			reached.Add (obj);
			foreach (var child in obj.transform.children)
				Collect (child.gameObject, reached, false);
		}

		static void Kill (Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject root) {
				var reached = new List<GameObject> ();
				Collect (root, reached, true);
				// Unity sends OnDestroy to the behaviours it destroys. This stub sends only
				// OnDisable, through Sleep, to those still live, and no behaviour ever receives
				// OnDestroy.
				reached.SelectMany (o => o.components.OfType<Behaviour> ()).ToList ().ForEach (Sleep);
				root.transform.parent?.children.Remove (root.transform);
				reached.ForEach (MarkDestroyed);
				objects.RemoveAll (o => o.destroyed);
			} else if (obj is Component c) {
				if (c is Behaviour b)
					Sleep (b);
				c.destroyed = true;
				c.gameObject.components.Remove (c);
			}
		}

		static void MarkDestroyed (GameObject obj)
		{
			obj.destroyed = true;
			obj.components.ForEach (c => c.destroyed = true);
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			Advance (co);
			if (!co.done)
				coroutines.Add (co);
			return co;
		}

		static bool Ready (Coroutine co)
		{
			if (!co.owner.live)
				co.done = true;
			else if (frame >= co.resumeFrame)
				return co.waitFor is Coroutine other ? other.done : Time.time >= co.resumeTime - 1e-4f;
			return false;
		}

		static void Advance (Coroutine co)
		{
			try {
				co.done = !co.routine.MoveNext ();
			} catch (Exception e) {
				Log (e);
				co.done = true;
			}
			if (co.done)
				return;
			co.waitFor = co.routine.Current;
			co.resumeFrame = frame + 1;
			co.resumeTime = co.waitFor is WaitForSeconds wait ? Time.time + wait.seconds : 0;
		}

		/// <summary>
		/// Copies the object with its children and components; public fields are copied, and
		/// references into the copied hierarchy point at the copies.
		/// </summary>
		internal static GameObject Clone (GameObject original, Vector3? position, Quaternion? rotation)
		{
			var map = new Dictionary<Object, Object> ();
			var copy = CopyTree (original, null, map);
			copy.name = original.name + "(Clone)";
			if (position.HasValue) {
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			// Unity's Instantiate copies serialized fields, which include private fields marked
			// SerializeField and exclude public fields of types it cannot serialize. This stub
			// copies every public, non-readonly field declared below MonoBehaviour and no private
			// ones. Apart from arrays, any reference value that is not a mapped Object stays
			// shared with the original.
			foreach (var pair in map.Where (p => p.Key is Component && !(p.Key is Transform)))
				CopyFields ((Component)pair.Key, (Component)pair.Value, map);
			ActivationChanged (copy, false);
			return copy;
		}

		static GameObject CopyTree (GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject (source.name) { tag = source.tag, layer = source.layer, activeFlag = source.activeFlag };
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			if (parent != null)
				copy.transform.Attach (parent);
			map [source] = copy;
			map [source.transform] = copy.transform;
			foreach (var component in source.components.Skip (1)) {
				var clone = (Component)Activator.CreateInstance (component.GetType ());
				clone.gameObject = copy;
				copy.components.Add (clone);
				map [component] = clone;
			}
			foreach (var child in source.transform.children.ToList ())
				CopyTree (child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields (Component source, Component copy, Dictionary<Object, Object> map)
		{
			for (var t = source.GetType (); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (var field in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Where (f => !f.IsInitOnly))
					field.SetValue (copy, Remap (field.GetValue (source), map));
			}
		}

		static object Remap (object value, Dictionary<Object, Object> map)
		{
			if (value is Object obj && map.TryGetValue (obj, out var mapped))
				return mapped;
			if (value is Array array) {
				var copy = (Array)array.Clone ();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue (Remap (array.GetValue (i), map), i);
				return copy;
			}
			return value;
		}

		/// <summary>Enter on the first frame two active colliders overlap, Stay while, Exit when they part.</summary>
		static void Triggers ()
		{
			// Unity raises trigger messages only when one collider of the pair is a trigger and
			// one of them has a Rigidbody, and it raises them in its physics step. Here any two
			// active BoxColliders whose bounds overlap get them, once per Step.
			var active = colliders.Where (c => c.gameObject.activeInHierarchy).Select (c => (c, box: c.Bounds ())).ToList ();
			var now = new HashSet<(BoxCollider, BoxCollider)> ();
			for (int i = 0; i < active.Count; i++) {
				for (int j = i + 1; j < active.Count; j++) {
					if (Overlap (active [i].box, active [j].box))
						now.Add ((active [i].c, active [j].c));
				}
			}
			foreach (var pair in now)
				Touch (pair, touching.Contains (pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in touching.Where (p => !now.Contains (p)))
				Touch (pair, "OnTriggerExit");
			touching = now;
		}

		static bool Overlap ((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
			a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;

		static void Touch ((BoxCollider a, BoxCollider b) pair, string message)
		{
			if (!pair.a.destroyed && !pair.b.destroyed) {
				Send (pair.a.gameObject, message, pair.b);
				Send (pair.b.gameObject, message, pair.a);
			}
		}
	}
}
