// Stand-in for the HOTween tween library: a tween moves a named property (Vector3, Color or float)
// of its target from its value when the tween starts, after its delay, to the end value (or start
// plus value when relative) by the ease curve, in scaled game time, updated each frame by a
// behaviour of its own. Only what the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		EaseOutQuad,
		EaseInSine,
		EaseOutSine,
		EaseInOutSine,
		EaseOutBack,
		EaseInOutBack,
		EaseOutBounce
	}

	public class TweenParms
	{
		internal readonly List<(string name, object value, bool relative)> props = new List<(string, object, bool)> ();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal AnimationCurve curve;
		internal float delay;
		internal int loops = 1;
		internal Action onComplete;

		public TweenParms Prop (string propName, object endValue, bool isRelative = false)
		{
			props.Add ((propName, endValue, isRelative));
			return this;
		}

		public TweenParms Ease (EaseType easeType)
		{
			ease = easeType;
			return this;
		}

		public TweenParms Ease (AnimationCurve animationCurve)
		{
			curve = animationCurve;
			return this;
		}

		public TweenParms Delay (float seconds)
		{
			delay = seconds;
			return this;
		}

		public TweenParms Loops (int count)
		{
			loops = count;
			return this;
		}

		public TweenParms OnComplete (Action function)
		{
			onComplete = function;
			return this;
		}
	}

	public class Tweener
	{
		readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		float elapsed;
		List<(MemberInfo member, object from, object to)> values;

		internal Tweener (object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
		}

		/// <summary>Tweens start when made, as in HOTween; Play resumes a paused one, and none pauses here.</summary>
		public void Play ()
		{
		}

		/// <summary>Advances by dt; true once finished.</summary>
		internal bool Update (float dt)
		{
			if (target is UnityEngine.Object obj && obj == null)
				return true;
			elapsed += dt;
			if (elapsed < parms.delay)
				return false;
			if (values == null)
				values = parms.props.Select (p => Start (p.name, p.value, p.relative)).ToList ();
			float run = elapsed - parms.delay, total = duration * Math.Max (1, parms.loops);
			float t = duration <= 0 || run >= total ? 1 : run % duration / duration;
			float eased = parms.curve != null ? parms.curve.Evaluate (t) : Ease (parms.ease, t);
			foreach (var (member, from, to) in values)
				Set (member, Lerp (from, to, eased));
			if (run < total)
				return false;
			parms.onComplete?.Invoke ();
			return true;
		}

		(MemberInfo, object, object) Start (string name, object value, bool relative)
		{
			var member = (MemberInfo)target.GetType ().GetProperty (name) ?? target.GetType ().GetField (name);
			object from = member is PropertyInfo p ? p.GetValue (target) : ((FieldInfo)member).GetValue (target);
			return (member, from, relative ? Lerp (from, value, 1, true) : value);
		}

		void Set (MemberInfo member, object value)
		{
			if (member is PropertyInfo p)
				p.SetValue (target, value);
			else
				((FieldInfo)member).SetValue (target, value);
		}

		/// <summary>from + (to - from) * t, or from + to * t when adding.</summary>
		static object Lerp (object from, object to, float t, bool add = false)
		{
			switch (from) {
			case Vector3 a:
				return a + ((Vector3)to - (add ? Vector3.zero : a)) * t;
			case Color a:
				return a + ((Color)to - (add ? new Color (0, 0, 0, 0) : a)) * t;
			default:
				float f = (float)from;
				return f + (Convert.ToSingle (to) - (add ? 0 : f)) * t;
			}
		}

		static float Ease (EaseType ease, float t)
		{
			const float back = 1.70158f, backInOut = back * 1.525f;
			switch (ease) {
			case EaseType.EaseInSine:
				return 1 - (float)Math.Cos (t * Math.PI / 2);
			case EaseType.EaseOutSine:
				return (float)Math.Sin (t * Math.PI / 2);
			case EaseType.EaseInOutSine:
				return (1 - (float)Math.Cos (Math.PI * t)) / 2;
			case EaseType.EaseOutBack:
				return 1 + (back + 1) * (t - 1) * (t - 1) * (t - 1) + back * (t - 1) * (t - 1);
			case EaseType.EaseInOutBack:
				return t < .5f ? 2 * t * 2 * t * ((backInOut + 1) * 2 * t - backInOut) / 2
					: ((2 * t - 2) * (2 * t - 2) * ((backInOut + 1) * (2 * t - 2) + backInOut) + 2) / 2;
			case EaseType.EaseOutBounce:
				const float n = 7.5625f, d = 2.75f;
				if (t < 1 / d)
					return n * t * t;
				if (t < 2 / d)
					return n * (t -= 1.5f / d) * t + .75f;
				if (t < 2.5f / d)
					return n * (t -= 2.25f / d) * t + .9375f;
				return n * (t -= 2.625f / d) * t + .984375f;
			default:
				return 1 - (1 - t) * (1 - t);
			}
		}
	}

	public static class HOTween
	{
		static Runner runner;

		public static Tweener To (object target, float duration, TweenParms parms)
		{
			if (runner == null)
				runner = new GameObject ("HOTween").AddComponent<Runner> ();
			var tween = new Tweener (target, duration, parms);
			runner.tweens.Add (tween);
			return tween;
		}

		/// <summary>The behaviour that moves every tween once a frame.</summary>
		class Runner : MonoBehaviour
		{
			internal readonly List<Tweener> tweens = new List<Tweener> ();

			void LateUpdate ()
			{
				foreach (var tween in tweens.ToList ()) {
					bool done;
					try {
						done = tween.Update (Time.deltaTime);
					} catch (Exception e) {
						Engine.Log (e);
						done = true;
					}
					if (done)
						tweens.Remove (tween);
				}
			}
		}
	}
}
