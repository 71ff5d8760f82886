// Stand-in for the Unity engine (UnityEngine): legacy Animation, AnimationState, AnimationClip and AnimationEvent; clips move nothing but play for
// length / speed of game time, and a clip that passes an event's time sends its message to the animation's object.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> m_events = new List<AnimationEvent>();

		public AnimationClip() { }

		public void AddEvent(AnimationEvent evt) { m_events.Add(evt); }

		// Read-only in Unity; the host sets it.
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		internal Animation m_animation;
		AnimationClip m_clip;
		bool m_enabled;
		float m_speed = 1f, m_anchorTime, m_timeAtAnchor, m_sampled;
		WrapMode m_wrapMode;

		internal AnimationState(Animation animation, AnimationClip clip, string name)
		{
			m_animation = animation;
			m_clip = clip;
			this.name = name;
		}

		public string name { get; set; }
		public AnimationClip clip { get { return m_clip; } internal set { m_clip = value; } }
		public float length { get { return m_clip ? m_clip.length : 0f; } }

		// The state's own mode, else the clip's, else the component's, else Once.
		public WrapMode wrapMode
		{
			get
			{
				if (m_wrapMode != WrapMode.Default) return m_wrapMode;
				if (m_clip && m_clip.wrapMode != WrapMode.Default) return m_clip.wrapMode;
				return m_animation != null && m_animation.wrapMode != WrapMode.Default ? m_animation.wrapMode : WrapMode.Once;
			}
			set { m_wrapMode = value; }
		}

		// Time advances with game time while enabled (from m_anchorTime on, which is later for a queued clip).
		public float time
		{
			get { return m_enabled ? m_timeAtAnchor + Math.Max(0f, Time.time - m_anchorTime) * m_speed : m_timeAtAnchor; }
			set { m_timeAtAnchor = value; m_anchorTime = Time.time; }
		}

		public float speed
		{
			get { return m_speed; }
			set { m_timeAtAnchor = time; m_anchorTime = Math.Max(Time.time, m_anchorTime); m_speed = value; }
		}

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (value == m_enabled) return;
				m_timeAtAnchor = time;
				m_anchorTime = Time.time;
				m_enabled = value;
			}
		}

		internal bool Loops { get { WrapMode w = wrapMode; return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever; } }
		internal bool Queued { get { return m_enabled && m_anchorTime > Time.time; } }
		internal bool Playing { get { return m_enabled && (Loops || (m_speed >= 0f ? time < length : time > 0f)); } }

		// The game time at which a playing clip ends (infinite for a looping or paused one).
		internal float EndTime
		{
			get
			{
				if (Loops || m_speed <= 0f) return float.PositiveInfinity;
				return Math.Max(Time.time, m_anchorTime) + (length - time) / m_speed;
			}
		}

		// The events passed since the last sample (on each loop of a looping clip), as messages to the animation's object.
		internal void SendEvents()
		{
			bool loop = wrapMode == WrapMode.Loop && length > 0f;
			float from = m_sampled, to = loop ? time : Math.Min(time, length);
			if (!m_enabled || Queued || !m_clip || to <= from) return;
			m_sampled = to;
			foreach (AnimationEvent e in m_clip.m_events.ToArray())
				for (float t = e.time; t <= to; t = loop ? t + length : float.PositiveInfinity)
					if (t > from) Engine.SendMessage(m_animation.gameObject, e.functionName, null, false, SendMessageOptions.RequireReceiver);
		}

		internal void Start(float at)
		{
			m_enabled = true;
			m_sampled = -1f;
			m_timeAtAnchor = 0f;
			m_anchorTime = at;
		}

		internal void Halt() { m_enabled = false; m_timeAtAnchor = 0f; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_states = new List<AnimationState>();
		AnimationClip m_clip;

		public WrapMode wrapMode { get; set; }

		// The default clip; it is also added under its name, as the inspector does.
		public AnimationClip clip
		{
			get { return m_clip; }
			set { m_clip = value; if (value && this[value.name] == null) AddClip(value, value.name); }
		}

		public bool isPlaying { get { foreach (AnimationState s in m_states) if (s.Playing) return true; return false; } }

		// Unknown names give null, as in Unity.
		public AnimationState this[string name]
		{
			get { foreach (AnimationState s in m_states) if (s.name == name) return s; return null; }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s != null) s.clip = clip;
			else m_states.Add(new AnimationState(this, clip, newName));
		}

		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.Playing; }

		public bool Play() { return m_clip ? Play(m_clip.name) : false; }

		// Stops the other clips and plays this one from its start, unless it is playing already (then it goes on).
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in m_states) if (s != state) s.Halt();
			if (!state.Playing || state.Queued) state.Start(Time.time);
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		// Starts the clip when every playing clip has ended (never, behind a looping one).
		public AnimationState PlayQueued(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return null;
			float start = Time.time;
			bool any = false;
			foreach (AnimationState s in m_states)
				if (s != state && s.Playing) { any = true; start = Math.Max(start, s.EndTime); }
			if (!any) Play(animation);
			else state.Start(start);
			return state;
		}

		public void Stop() { foreach (AnimationState s in m_states) s.Halt(); }

		internal void SendEvents() { foreach (AnimationState s in m_states.ToArray()) s.SendEvents(); }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_states).GetEnumerator(); }
	}
}
