// Stand-in for the HOTween tweening library (Holoville.HOTween): tweens that move fields and properties by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// HOTween's interface also declares the play, pause, rewind and state members; this stub
	/// declares only Kill and isComplete.
	/// </summary>
	public interface IHOTweenComponent
	{
		void Kill();
		bool isComplete { get; }
	}

	// Time, loops, easing and callbacks; Tweener adds what is moved.
	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		internal object target;
		internal string id;
		internal int intId;
		internal bool isPaused;
		internal bool isKilled;
		bool dropped;

		public float timeScale = 1f;
		public bool autoKillOnComplete;
		public bool enabled = true;

		protected float duration;
		int loops;
		LoopType loopType;
		EaseType easeType;
		AnimationCurve easeCurve;
		float delayLeft;
		TweenDelegate.TweenCallback onComplete;
		TweenDelegate.TweenCallback onUpdate;
		bool started;
		float elapsed;
		bool complete;

		public float fullElapsed { get { return elapsed; } }
		public bool isComplete { get { return complete; } }

		protected ABSTweenComponent(object target, float duration, TweenParms p)
		{
			this.target = target;
			this.duration = duration;
			id = p.id;
			intId = p.intId;
			loops = p.loops;
			loopType = p.loopType;
			easeType = p.easeType;
			easeCurve = p.easeCurve;
			delayLeft = p.delay;
			onComplete = p.onComplete;
			onUpdate = p.onUpdate;
			autoKillOnComplete = p.autoKill;
		}

		// Reads the start values (and, speed-based, sets the duration).
		protected abstract void Setup();
		// Sets the values at a position: 0 is the start, 1 the end; Incremental loops go beyond 1.
		protected abstract void Apply(float position);

		public bool IsTweening(object obj)
		{
			return target == obj && !isKilled && !complete && !isPaused && enabled;
		}

		public void Kill()
		{
			if (isKilled)
				return;
			isKilled = true;
			HOTween.Remove(this);
		}

		// Its target was destroyed: gone without a word, and whoever waits on it goes on.
		internal void Drop()
		{
			dropped = true;
			Kill();
		}

		internal bool TargetDestroyed()
		{
			UnityEngine.Object obj = target as UnityEngine.Object;
			return !ReferenceEquals(obj, null) && obj == null;
		}

		// Jumps to the end; a tween that loops forever has none.
		public void Complete()
		{
			if (isKilled || complete || loops < 0)
				return;
			Start();
			elapsed = duration * loops;
			Render();
			Finish();
		}

		public void Restart()
		{
			if (isKilled)
				return;
			elapsed = 0f;
			complete = false;
			isPaused = false;
			if (started)
				Render();
		}

		public bool GoToAndPlay(float time)
		{
			if (isKilled)
				return false;
			Start();
			elapsed = Mathf.Max(0f, time);
			complete = false;
			isPaused = false;
			Render();
			if (complete)
				Finish();
			return complete;
		}

		// Runs until the tween completes (or its target is destroyed); a killed tween keeps it waiting.
		public IEnumerator WaitForCompletion()
		{
			while (!complete && !dropped)
				yield return null;
		}

		internal void Step(float deltaTime)
		{
			if (complete || isPaused || !enabled)
				return;
			float dt = deltaTime * timeScale;
			if (delayLeft > 0f) {
				delayLeft -= dt;
				if (delayLeft > 0f)
					return;
				dt = -delayLeft;
			}
			Start();
			elapsed += dt;
			Render();
			Fire(onUpdate);
			if (complete)
				Finish();
		}

		void Start()
		{
			delayLeft = 0f;
			if (started)
				return;
			started = true;
			Setup();
		}

		void Finish()
		{
			Fire(onComplete);
			if (autoKillOnComplete)
				Kill();
		}

		void Fire(TweenDelegate.TweenCallback callback)
		{
			if (callback == null || isKilled)
				return;
			try {
				callback();
			}
			catch (Exception e) {
				Debug.LogError(e);
			}
		}

		void Render()
		{
			if (loops >= 0 && elapsed >= duration * loops) {
				elapsed = duration * loops;
				complete = true;
				Apply(Shape(loops - 1, 1f));
			}
			else if (duration <= 0f)
				Apply(Shape(0, 1f));
			else {
				int loop = (int)(elapsed / duration);
				Apply(Shape(loop, (elapsed - loop * duration) / duration));
			}
		}

		float Shape(int loop, float t)
		{
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
				t = 1f - t;
			float eased = easeCurve != null ? easeCurve.Evaluate(t) : Ease(easeType, t);
			return loopType == LoopType.Incremental ? loop + eased : eased;
		}

		internal static float Ease(EaseType ease, float t)
		{
			if (ease == EaseType.Linear)
				return t;
			int family = ((int)ease - 1) / 3;
			switch (((int)ease - 1) % 3) {
				case 0: return EaseIn(family, t);
				case 1: return 1f - EaseIn(family, 1f - t);
				// For Back, HOTween follows Penner and scales the overshoot by 1.525 for in-out.
				// This stub reuses the in curve's 1.70158, so its in-out overshoot is smaller.
				default: return t < 0.5f ? EaseIn(family, 2f * t) / 2f : 1f - EaseIn(family, 2f - 2f * t) / 2f;
			}
		}

		// The "in" curve of each family (Sine, Quad, Back); "out" and "in-out" mirror it.
		static float EaseIn(int family, float t)
		{
			switch (family) {
				case 0: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
				case 1: return t * t;
				default: return t * t * (2.70158f * t - 1.70158f);
			}
		}
	}

	public class Tweener : ABSTweenComponent
	{
		class PropState
		{
			public Func<object> get;
			public Action<object> set;
			public Type type;
			public float[] start;
			public float[] change;
		}

		readonly List<TweenParms.PropData> propData;
		readonly bool speedBased;
		readonly List<PropState> props = new List<PropState>();

		internal Tweener(object target, float duration, TweenParms p) : base(target, duration, p)
		{
			propData = new List<TweenParms.PropData>(p.props);
			speedBased = p.speedBased;
		}

		protected override void Setup()
		{
			float distance = 0f;
			foreach (TweenParms.PropData data in propData) {
				PropState s = Bind(data);
				if (s == null)
					continue;
				object end = data.value is PlugSetColor ? ((PlugSetColor)data.value).endValue : data.value;
				s.start = ToFloats(s.get());
				float[] endValues = ToFloats(end);
				s.change = new float[s.start.Length];
				bool isRotation = s.type == typeof(Quaternion);
				float length = 0f;
				for (int i = 0; i < s.change.Length && i < endValues.Length; i++) {
					float c = data.relative ? endValues[i] : endValues[i] - s.start[i];
					// A Quaternion end value takes the short way round; Euler angles given as a Vector3 are taken as they are.
					if (isRotation && end is Quaternion) {
						c = Mathf.Repeat(c, 360f);
						if (c > 180f)
							c -= 360f;
					}
					s.change[i] = c;
					length += c * c;
				}
				length = Mathf.Sqrt(length);
				distance = Mathf.Max(distance, isRotation ? length / 360f : length);
				props.Add(s);
			}
			if (speedBased)
				duration = duration > 0f ? distance / duration : 0f;
		}

		protected override void Apply(float position)
		{
			foreach (PropState s in props) {
				float[] v = new float[s.start.Length];
				for (int i = 0; i < v.Length; i++)
					v[i] = s.start[i] + s.change[i] * position;
				s.set(FromFloats(v, s.type));
			}
		}

		PropState Bind(TweenParms.PropData data)
		{
			if (target == null)
				return null;
			PlugSetColor plug = data.value as PlugSetColor;
			if (plug != null) {
				Material material = target as Material;
				if (material != null)
					return new PropState { type = typeof(Color), get = () => material.GetColor(plug.colorName), set = v => material.SetColor(plug.colorName, (Color)v) };
			}
			else {
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for (Type t = target.GetType(); t != null; t = t.BaseType) {
					PropertyInfo pi = t.GetProperty(data.name, flags);
					if (pi != null && pi.CanRead && pi.CanWrite && pi.GetIndexParameters().Length == 0)
						return new PropState { type = pi.PropertyType, get = () => pi.GetValue(target), set = v => pi.SetValue(target, v) };
					FieldInfo fi = t.GetField(data.name, flags);
					if (fi != null)
						return new PropState { type = fi.FieldType, get = () => fi.GetValue(target), set = v => fi.SetValue(target, v) };
				}
			}
			Debug.LogWarning("HOTween: " + target.GetType().Name + " has no member \"" + data.name + "\" to tween");
			return null;
		}

		// Every value as its components: a Quaternion as its Euler angles.
		static float[] ToFloats(object value)
		{
			if (value is Vector2) { Vector2 v = (Vector2)value; return new[] { v.x, v.y }; }
			if (value is Vector3) { Vector3 v = (Vector3)value; return new[] { v.x, v.y, v.z }; }
			if (value is Quaternion) { Vector3 e = ((Quaternion)value).eulerAngles; return new[] { e.x, e.y, e.z }; }
			if (value is Color) { Color c = (Color)value; return new[] { c.r, c.g, c.b, c.a }; }
			return new[] { Convert.ToSingle(value) };
		}

		static object FromFloats(float[] v, Type type)
		{
			if (type == typeof(Vector2)) return new Vector2(v[0], v[1]);
			if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
			if (type == typeof(Quaternion)) return Quaternion.Euler(v[0], v[1], v[2]);
			if (type == typeof(Color)) return new Color(v[0], v[1], v[2], v[3]);
			if (type == typeof(float)) return v[0];
			if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte))
				return Convert.ChangeType(Math.Round(v[0]), type);
			return Convert.ChangeType(v[0], type);
		}
	}
}
