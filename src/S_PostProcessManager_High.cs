/*
 * Drives image-effect components directly. Each toggle sets a component's enabled flag, and the
 * overlay and sun shafts fade by tweening their intensity fields with HOTween.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections;
using UnityEngine;

public class S_PostProcessManager_High : S_PostProcessManager
{
    [SerializeField]
    private Bloom bloomEffect;
    [SerializeField]
    private GrayscaleEffect activePauseEffect;
    [SerializeField]
    private SunShafts sunShaftsScript;
    [SerializeField]
    private ScreenOverlay screenOverlayScript;
    

    public override void SetSunShaftsEnabled(bool ifEnabled)
    {
        this.sunShaftsScript.enabled = ifEnabled;
    }

    public override void SetActivePauseEffectEnabled(bool ifEnabled)
    {
        this.activePauseEffect.enabled = ifEnabled;
    }

    public override void DisableScreenOverlay()
    {
        this.screenOverlayScript.enabled = false;
    }

    public override void ShowOverlay(float duration)
    {
        this.screenOverlayScript.enabled = true;
        // The overlay is enabled before the fade, so the tween to overlayValue is visible.
        HOTween.To(this.screenOverlayScript, duration, (new TweenParms()).Prop("intensity", this.overlayValue));
    }

    public override void HideOverlay(float duration)
    {
        // The callback switches the overlay off only after intensity reaches 3.
        HOTween.To(this.screenOverlayScript, duration, (new TweenParms()).Prop("intensity", 3).OnComplete(new TweenDelegate.TweenCallback(this.DisableScreenOverlay)));
    }

    public override IEnumerator ShowShafts()
    {
        this.sunShaftsScript.enabled = true;
        // Finishes only once the 0.25 s fade to 1.5 completes.
        yield return this.StartCoroutine(HOTween.To(this.sunShaftsScript, 0.25f, (new TweenParms()).Prop("sunShaftIntensity", 1.5f)).WaitForCompletion());
    }

    public override IEnumerator HideShafts()
    {
        yield return this.StartCoroutine(HOTween.To(this.sunShaftsScript, 0.5f, (new TweenParms()).Prop("sunShaftIntensity", 0)).WaitForCompletion());
        // Disabling waits for the 0.5 s fade to zero, so the fade stays visible.
        this.sunShaftsScript.enabled = false;
    }
}
