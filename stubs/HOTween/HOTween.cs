// Stand-in for the HOTween tweening library (Holoville.HOTween): the static entry points and the per-frame driver.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
		static HOTweenDriver driver;
		static bool hadDriver;

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			EnsureDriver();
			Tweener tween = new Tweener(target, duration, parms ?? new TweenParms());
			tweens.Add(tween);
			return tween;
		}

		public static int Kill(object target) { return ForEach(t => t.target == target, t => t.Kill()); }
		public static int Kill(string id) { return ForEach(t => t.id == id, t => t.Kill()); }
		public static int Complete(object target) { return ForEach(t => t.target == target, t => t.Complete()); }
		public static int Complete(string id) { return ForEach(t => t.id == id, t => t.Complete()); }
		public static int Pause(object target) { return ForEach(t => t.target == target, t => t.isPaused = true); }
		public static int Play(object target) { return ForEach(t => t.target == target, t => t.isPaused = false); }

		// The flag (nested tweens in the library) changes nothing here: there are no sequences.
		public static List<IHOTweenComponent> GetTweensById(string id, bool includeNested)
		{
			EnsureDriver();
			return tweens.FindAll(t => t.id == id).ConvertAll(t => (IHOTweenComponent)t);
		}

		public static List<IHOTweenComponent> GetTweensByIntId(int intId, bool includeNested)
		{
			EnsureDriver();
			return tweens.FindAll(t => t.intId == intId).ConvertAll(t => (IHOTweenComponent)t);
		}

		static int ForEach(Predicate<ABSTweenComponent> match, Action<ABSTweenComponent> action)
		{
			EnsureDriver();
			List<ABSTweenComponent> found = tweens.FindAll(match);
			foreach (ABSTweenComponent t in found)
				action(t);
			return found.Count;
		}

		internal static void Remove(ABSTweenComponent tween) { tweens.Remove(tween); }

		// Creates the hidden updater on first use, and again after the engine was reset (its object is then gone,
		// and so are the objects the old tweens belonged to).
		static void EnsureDriver()
		{
			if (driver != null)
				return;
			if (hadDriver)
				tweens.Clear();
			GameObject go = new GameObject("HOTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			driver = go.AddComponent<HOTweenDriver>();
			hadDriver = true;
		}

		// One step of every tween on scaled time. Tweens made during the step wait for the next frame.
		internal static void Step(float deltaTime)
		{
			foreach (ABSTweenComponent tween in tweens.ToArray()) {
				if (tween.isKilled)
					continue;
				if (tween.TargetDestroyed()) {
					tween.Drop();
					continue;
				}
				try {
					tween.Step(deltaTime);
				}
				catch (Exception e) {
					Debug.LogError(e);
					tween.Kill();
				}
			}
		}
	}
}

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	// The hidden object that advances all tweens once a frame; it survives scene loads.
	internal class HOTweenDriver : MonoBehaviour
	{
		void Update()
		{
			HOTween.Step(Time.deltaTime);
		}
	}
}
