using UnityEngine;
using System.Collections;

/// <summary>
/// Common base of the game's behaviours: pause-aware coroutine waits, the active-pause flag and
/// a few virtual hooks. Awake and Start are declared by each class itself.
/// </summary>
public class S_Mono : MonoBehaviour
{
	//PROTECTED VARIABLES//
	protected bool						p_pause = false; //While true, the Wait* helpers do not finish

	/// <summary>
	/// Waits the given seconds (scaled time); time spent paused does not count, and the wait
	/// does not end while paused.
	/// </summary>
	/// <param name="time">Seconds to wait.</param>
	protected IEnumerator WaitForTime(float time)
	{
		float elapsed = 0f;
		
		do
		{
			yield return null;
			
			if(!p_pause)
			{
				elapsed += Time.deltaTime;
			}
		}
		while(elapsed < time || p_pause);
	}

	/// <summary>
	/// Waits one frame (and then as long as paused).
	/// </summary>
	protected IEnumerator WaitForFrame()
	{
		yield return null;
		
		while(p_pause)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Waits for the end of the frame (and then as long as paused).
	/// </summary>
	protected IEnumerator WaitForFrameEnd()
	{
		yield return new WaitForEndOfFrame();
		
		while(p_pause)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Waits for the next fixed update (and then as long as paused).
	/// </summary>
	protected IEnumerator WaitForFixedFrame()
	{
		yield return new WaitForFixedUpdate();
		
		while(p_pause)
		{
			yield return new WaitForFixedUpdate();
		}
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	/// <summary>
	/// Called when the screen resolution changed.
	/// </summary>
	public virtual void OnChangeResolution()
	{
	}

	/// <summary>
	/// The per-frame hook run by StartNormalUpdate.
	/// </summary>
	protected virtual void UpdateGhost()
	{
	}

	/// <summary>
	/// Starts the per-frame loop that calls UpdateGhost every frame, paused or not, until
	/// StopAllCoroutines or the object is disabled.
	/// </summary>
	protected void StartNormalUpdate()
	{
		StartCoroutine(NormalUpdate());
	}

	private IEnumerator NormalUpdate()
	{
		while(true)
		{
			UpdateGhost();
			
			yield return null;
		}
	}
}
