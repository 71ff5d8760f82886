// Stand-in for the EZ GUI user-interface library (modified copy): panel transitions, timed by a hidden driver object.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnimParams
{
	public Vector3 vec;
	public Vector3 vec2;
	public float duration;
}

[System.Serializable]
public class EZTransition
{
	public delegate void OnTransitionEndDelegate(EZTransition transition);

	public string name;
	public AnimParams[] animParams = { new AnimParams() };

	[System.NonSerialized] internal UIPanelBase owner;
	[System.NonSerialized] internal UIPanelManager.SHOW_MODE mode;
	[System.NonSerialized] OnTransitionEndDelegate startDelegates;
	[System.NonSerialized] OnTransitionEndDelegate endDelegates;
	[System.NonSerialized] bool running;
	[System.NonSerialized] float elapsed;
	[System.NonSerialized] int startFrame;

	public EZTransition()
	{
	}

	public EZTransition(string transitionName)
	{
		name = transitionName;
	}

	// the panel's GameObject; null once the panel is gone
	public GameObject MainSubject
	{
		get { return owner != null ? owner.gameObject : null; }
	}

	// the longest of its animations
	public float Duration
	{
		get
		{
			float d = 0;
			if (animParams != null)
				foreach (AnimParams p in animParams)
					if (p != null)
						d = Mathf.Max(d, p.duration);
			return d;
		}
	}

	public bool IsRunning()
	{
		return running;
	}

	public void AddTransitionStartDelegate(OnTransitionEndDelegate del)
	{
		startDelegates += del;
	}

	public void AddTransitionEndDelegate(OnTransitionEndDelegate del)
	{
		endDelegates += del;
	}

	public void RemoveTransitionEndDelegate(OnTransitionEndDelegate del)
	{
		endDelegates -= del;
	}

	// Ends on a later frame, once its duration has passed.
	public void Start()
	{
		if (owner != null)
			owner.TransitionStarting(this);
		running = true;
		elapsed = 0;
		startFrame = Time.frameCount;
		EZTransitionDriver.Run(this);
		// a delegate may remove itself: the captured delegate is a copy of the list
		OnTransitionEndDelegate del = startDelegates;
		if (del != null)
			del(this);
	}

	internal bool Advance(float dt)
	{
		if (Time.frameCount <= startFrame)
			return false;
		elapsed += dt;
		return elapsed >= Duration;
	}

	// Brings it to its end at once (also when another transition of its panel starts).
	public void End()
	{
		if (!running)
			return;
		running = false;
		EZTransitionDriver.Forget(this);
		if (owner != null)
			owner.TransitionEnded(this);
		OnTransitionEndDelegate del = endDelegates;
		if (del != null)
			del(this);
		if (owner != null)
			owner.FireTempDelegates(this);
	}
}

// Hidden object that advances running transitions each frame; made again after an engine reset.
public class EZTransitionDriver : MonoBehaviour
{
	static EZTransitionDriver s_driver;
	List<EZTransition> running = new List<EZTransition>();

	internal static void Run(EZTransition t)
	{
		if (s_driver == null)
		{
			GameObject go = new GameObject("EZTransitionDriver");
			DontDestroyOnLoad(go);
			s_driver = go.AddComponent<EZTransitionDriver>();
		}
		if (!s_driver.running.Contains(t))
			s_driver.running.Add(t);
	}

	internal static void Forget(EZTransition t)
	{
		if (s_driver != null)
			s_driver.running.Remove(t);
	}

	void Update()
	{
		// transitions run on unscaled time, from the frame after their start
		float dt = Time.timeScale > 0 ? Time.deltaTime / Time.timeScale : 0;
		foreach (EZTransition t in running.ToArray())
		{
			if (running.Contains(t) && t.Advance(dt))
				t.End();
		}
	}
}
