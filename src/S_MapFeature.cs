/*
 * Shows a map feature either as its real model once unlocked or as an unknown placeholder while
 * locked, turning the visible one with an endless tween. Hovering with a mouse enlarges both
 * transforms by 1.25, starts particles, and freezes the float animation and the turning tweens.
 * OnCursorExit undoes all of this, and cursorOver makes sure it runs only after an enter. Clicking
 * opens a blueprint panel through the map manager.
 */
using UnityEngine;
using Holoville.HOTween;

public class S_MapFeature : MonoBehaviour 
{
	public int unlockAfterLevel;

	public float rotateTime;
	public Transform featureTransform;
	public Transform unknownFeatureTransform;
	
	public Renderer[] featureRenderers;
	public Renderer unknownFeatureRenderer;

	public Animation featureAnimation;
	public Animation unknownFeatureAnimation;

	public ParticleSystem[] mouseOverParticles;

	public string titleKey;
	public string descKey;

	public GameObject featureBluePrintPrefab;
	public bool rotateFeature = true;

	private bool cursorOver = false;

	public void OnPigShow()
	{
		foreach (Renderer featureRenderer in featureRenderers)
		{
			featureRenderer.enabled = false;
		}
		// Hides both the real and the unknown model and turns off clicks, so the feature is
		// neither visible nor interactive.
		unknownFeatureRenderer.enabled = false;
		
		foreach (ParticleSystem ps in mouseOverParticles)
		{
			ps.Stop();
		}
		DisableCollider();
	}
	
	public void EnableCollider()
	{
		this.collider.enabled = true;
	}
	
	public void DisableCollider()
	{
		this.collider.enabled = false;
	}

	public void Unlock()
	{
		foreach (Renderer featureRenderer in featureRenderers)
		{
			featureRenderer.enabled = true;
		}
		unknownFeatureRenderer.enabled = false;

		if (rotateFeature)
		{
			// Each loop turns the feature 180 degrees over rotateTime seconds; the incremental
			// loop type adds to the angle each time, and -1 loops never ends.
			HOTween.To(featureTransform, rotateTime, new TweenParms().Prop("localRotation", Quaternion.Euler(0, 180, 0)).Ease(EaseType.Linear).Loops(-1, LoopType.Incremental));
		}
	}

	public void Lock()
	{
		foreach (Renderer featureRenderer in featureRenderers)
		{
			featureRenderer.enabled = false;
		}
		unknownFeatureRenderer.enabled = true;
		HOTween.To(unknownFeatureTransform, rotateTime, new TweenParms().Prop("localRotation", Quaternion.Euler(0, 180, 0)).Ease(EaseType.Linear).Loops(-1, LoopType.Incremental));
	}

	public void OnMouseEnter()
	{
		if (S_InputManager.instance().CurrentInputType != S_InputManager.InputType.Mouse)
			return;

		cursorOver = true;
		
		foreach (ParticleSystem ps in mouseOverParticles)
		{
			ps.enableEmission = true;
		}

		if (featureAnimation)
			featureAnimation["Feature_Float"].speed = 0;
		if (unknownFeatureAnimation)
			unknownFeatureAnimation["Feature_Float"].speed = 0;

		// The scale is multiplied here and divided by the same 1.25 in OnCursorExit, so each enter
		// must be paired with one exit or the size drifts.
		featureTransform.localScale = featureTransform.localScale * 1.25f;
		unknownFeatureTransform.localScale = unknownFeatureTransform.localScale * 1.25f;

		HOTween.Pause(unknownFeatureTransform);
		HOTween.Pause(featureTransform);
	}

	public void OnMouseDown()
	{
		if (S_InputManager.instance().CurrentInputType != S_InputManager.InputType.Mouse)
			return;
		
		// An enabled placeholder means the feature is still locked, so generic locked text is
		// shown with no blueprint prefab.
		if (unknownFeatureRenderer.enabled)
		{
			S_MapManager.instance().StartShowBluePrint("wikiLocked", "wikiLockedDesc", null);
			return;
		}

		S_MapManager.instance().StartShowBluePrint(titleKey, descKey, featureBluePrintPrefab);
	}

	private void OnMouseExit()
	{
		if (S_InputManager.instance().CurrentInputType != S_InputManager.InputType.Mouse || !cursorOver)
			return;

		OnCursorExit();
	}

	void OnMouseOver()
	{
		// If input changes away from the mouse during a hover, the hover is ended here, because
		// OnMouseExit ignores non-mouse input.
		if (S_InputManager.instance().CurrentInputType != S_InputManager.InputType.Mouse && cursorOver)
		{
			OnCursorExit();
		}
	}

	void OnCursorExit()
	{
		cursorOver = false;
		
		foreach (ParticleSystem ps in mouseOverParticles)
		{
			ps.enableEmission = false;
		}
		
		if (featureAnimation)
			featureAnimation["Feature_Float"].speed = 1;
		if (unknownFeatureAnimation)
			unknownFeatureAnimation["Feature_Float"].speed = 1;

		featureTransform.localScale = featureTransform.localScale / 1.25f;
		unknownFeatureTransform.localScale = unknownFeatureTransform.localScale / 1.25f;

		// Resumes the turning tweens that OnMouseEnter paused.
		HOTween.Play(unknownFeatureTransform);
		HOTween.Play(featureTransform);
	}
}
