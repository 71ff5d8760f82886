// Stand-in for the HOTween tweening library (Holoville.HOTween): tween parameters, ease and loop types, the colour plugin.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// This stub has only part of HOTween's set of ease types: it has no Cubic, Quart, Quint, Expo,
	/// Circ, Elastic or Bounce eases.
	/// </summary>
	public enum EaseType
	{
		Linear,
		EaseInSine, EaseOutSine, EaseInOutSine,
		EaseInQuad, EaseOutQuad, EaseInOutQuad,
		EaseInBack, EaseOutBack, EaseInOutBack
	}

	public enum LoopType
	{
		Restart,
		Yoyo,
		Incremental
	}

	public class TweenParms
	{
		internal class PropData
		{
			public string name;
			public object value;
			public bool relative;
		}

		internal readonly List<PropData> props = new List<PropData>();
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal AnimationCurve easeCurve;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal string id;
		internal int intId = -1;
		internal float delay;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallback onUpdate;
		internal bool autoKill = true;
		internal bool speedBased;

		public TweenParms Prop(string name, object endValue) { return Prop(name, endValue, false); }

		public TweenParms Prop(string name, object endValue, bool isRelative)
		{
			props.Add(new PropData { name = name, value = endValue, relative = isRelative });
			return this;
		}

		// Drops the properties given so far.
		public TweenParms NewProp(string name, object endValue)
		{
			props.Clear();
			return Prop(name, endValue);
		}

		public TweenParms Ease(EaseType ease) { easeType = ease; easeCurve = null; return this; }
		public TweenParms Ease(AnimationCurve curve) { easeCurve = curve; return this; }

		// -1 loops forever; 0 counts as 1.
		public TweenParms Loops(int count, LoopType type)
		{
			loops = count == 0 ? 1 : count;
			loopType = type;
			return this;
		}

		public TweenParms Id(string value) { id = value; return this; }
		public TweenParms IntId(int value) { intId = value; return this; }
		public TweenParms Delay(float seconds) { delay = seconds; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallback callback) { onUpdate = callback; return this; }
		public TweenParms AutoKill(bool value) { autoKill = value; return this; }

		// The duration given to To becomes a speed: units per second (full turns per second for rotations).
		public TweenParms SpeedBased() { speedBased = true; return this; }
	}
}

namespace Holoville.HOTween.Plugins
{
	/// <summary>
	/// Empty in this stub. In HOTween, plugins do the tweening for each value type; here Tweener
	/// does all of it, including the colour plugin.
	/// </summary>
	public abstract class ABSTweenPlugin
	{
	}

	// Tweens a named colour of a Material through GetColor/SetColor.
	public class PlugSetColor : ABSTweenPlugin
	{
		internal Color endValue;
		internal string colorName = "_Color";

		public PlugSetColor(Color endValue) { this.endValue = endValue; }

		public PlugSetColor Property(string name)
		{
			colorName = name;
			return this;
		}
	}
}
