/*
 * Uses scene planes instead of image effects. Sun shafts and the pause effect are planes set
 * active or inactive, and the shafts fade in and out through named animation clips. The overlay
 * fades by tweening the alpha of its material's _TintColor, and its plane is deactivated when the
 * hide fade ends. The shaft coroutines end only once their clip stops playing.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using System.Collections;
using UnityEngine;

public class S_PostProcessManager_Low : S_PostProcessManager
{
    [SerializeField]
    private Animation sunShaftAnimation;
    [SerializeField]
    private GameObject sunShaftPlane;
    [SerializeField]
    private GameObject activePausePlane;
    [SerializeField]
    private Renderer screenOverlayRenderer;
    [SerializeField]
    private GameObject screenOverlayPlane;


    public override void SetSunShaftsEnabled(bool ifEnabled)
    {
        this.sunShaftPlane.SetActive(ifEnabled);
    }

    public override IEnumerator ShowShafts()
    {
        // The plane is made active before its show clip plays, so the fade-in is visible.
        this.sunShaftPlane.SetActive(true);
        this.sunShaftAnimation.Play("A_SunShaftShow");
        // Checks once per frame until the clip ends.
        while (this.sunShaftAnimation.isPlaying)
        {
            yield return null;
        }
    }

    public override IEnumerator HideShafts()
    {
        this.sunShaftAnimation.Play("A_SunShaftHide");
        while (this.sunShaftAnimation.isPlaying)
        {
            yield return null;
        }
        // Deactivated only after the hide clip finishes.
        this.sunShaftPlane.SetActive(false);
    }

    public override void SetActivePauseEffectEnabled(bool ifEnabled)
    {
        this.activePausePlane.SetActive(ifEnabled);
    }

    public override void DisableScreenOverlay()
    {
        this.screenOverlayPlane.SetActive(false);
    }

    public override void ShowOverlay(float duration)
    {
        this.screenOverlayPlane.SetActive(true);
        // Tweens _TintColor to black at alpha overlayValue.
        HOTween.To(this.screenOverlayRenderer.material, duration, (new TweenParms()).Prop("color", new PlugSetColor(new Color(0f, 0f, 0f, this.overlayValue)).Property("_TintColor")));
    }

    public override void HideOverlay(float duration)
    {
        // Fades alpha to zero, and the callback then deactivates the plane.
        HOTween.To(this.screenOverlayRenderer.material, duration, (new TweenParms()).Prop("color", new PlugSetColor(new Color(0f, 0f, 0f, 0f)).Property("_TintColor")).OnComplete(new TweenDelegate.TweenCallback(this.DisableScreenOverlay)));
    }
}
