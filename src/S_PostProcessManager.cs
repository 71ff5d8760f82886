/*
 * Base for screen effects whose methods do nothing, so callers can use the shared instance
 * whichever subclass is attached; subclasses override them. The first instance to wake is stored,
 * and a later one destroys only this component, not its GameObject.
 */
using System.Collections;
using UnityEngine;

public class S_PostProcessManager : MonoBehaviour
{
    /// <summary>
    /// Target overlay strength that subclasses fade to in ShowOverlay.
    /// </summary>
    public float overlayValue = 0.5f;
    private static S_PostProcessManager Instance;
	
	void Awake() {
		
		if (Instance == null) {
			Instance = this;
		}else {
			Destroy(this);
		}
		
	}

    public virtual void SetSunShaftsEnabled(bool ifEnabled)
    {
    }

    public virtual void SetActivePauseEffectEnabled(bool ifEnabled)
    {
    }

    public virtual void DisableScreenOverlay()
    {
    }

    public virtual void ShowOverlay(float duration)
    {
    }

    public virtual void HideOverlay(float duration)
    {
    }

    public virtual IEnumerator ShowShafts()
    {
        // Waits one frame, so callers can yield on it even when no effect runs.
        yield return null;
    }

    public virtual IEnumerator HideShafts()
    {
        yield return null;
    }

    public static S_PostProcessManager instance()
    {
        return Instance;
    }
}
