/*
 * Collectible stone at a grid index that starts scaled to zero and appears through Show or
 * ShowWithoutEffects. Once shown, it bobs, spins and pulses its colour endlessly. When an object
 * tagged "mouse" enters its trigger, the brick manager drops it from its list and counts it, a
 * particle spawns, and the object and its minimap icon are removed. From Awake on, a coroutine
 * spawns a particle attached to the stone every 4 to 8 seconds.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class S_Star : MonoBehaviour
{
    [SerializeField]
    private GameObject p_collectParticle;
    [SerializeField]
    private Renderer p_renderer;
    [SerializeField]
    private Transform p_thisTransform;

    private Vector2 arrayIndex;
    private S_GUI_SpriteElement p_animaIcon;

    private float currentTimeBetweenParticleInstantiation;
    /// <summary>
    /// Bounds in seconds of the random wait between attached particles.
    /// </summary>
    private float minTimeToShowParticle = 4f;
    private float maxTimeToSHowParticle = 8f;

    /// <summary>
    /// StartIdleAnimation tweens this, and ColorUpdate copies it to the material.
    /// </summary>
    public Color animaColor;
    /// <summary>
    /// Reel distance minus cheese distance; the sort key for CompareStarsByReelDistance.
    /// </summary>
    public float p_distanceFromReelAndCheese;



    private void Awake()
    {
        this.animaColor = new Color(0.5f, 0.5f, 0.5f, 0.8f);
        // Stays hidden until Show or ShowWithoutEffects scales it up.
        this.p_thisTransform.localScale = Vector3.zero;
        this.StartCoroutine(this.InstantiateCollectParticleOverTime());
    }

    //Produce particle on show.
    public void Show()
    {
        // This particle is left unparented, so it stays where it spawned.
        this.InstantiateParticle(false);
        AudioController.Play("AnimaStoneCollect");
        // Grows to full size over 0.5 s, and the idle loop starts only when the grow finishes.
        HOTween.To(this.p_thisTransform, 0.5f, (new TweenParms()).Prop("localScale", new Vector3(1f, 1f, 1f), false).OnComplete(new TweenDelegate.TweenCallback(this.StartIdleAnimation)));
        S_MiniMap.instance().AddAnimaIcon(this.gameObject);
    }

    public void ShowWithoutEffects()
    {
        this.p_thisTransform.localScale = new Vector3(1f, 1f, 1f);
        S_MiniMap.instance().AddAnimaIcon(this.gameObject);
        this.StartIdleAnimation();
    }

    //Compare the distance difference between the reel and cheese.
    public void CalculateDistanceFromReel()
    {
        this.p_distanceFromReelAndCheese = Vector2.Distance(S_Reel.instance().GetArrayIndex(), this.arrayIndex) - Vector2.Distance(S_Cheese.instance().GetArrayIndex(), this.arrayIndex);
    }

    private void StartIdleAnimation()
    {
        // Relative move of 0.15 up and back, looping forever.
        HOTween.To(this.p_thisTransform, 4f, (new TweenParms()).Prop("position", Vector3.up * 0.15f, true).Loops(-1, LoopType.Yoyo));
        // Incremental loops add 180 degrees every 4 seconds, so the stone keeps turning at a
        // steady rate.
        HOTween.To(this.p_thisTransform, 4f, (new TweenParms()).Prop("rotation", Quaternion.Euler(0.0f, 180f, 0.0f)).Loops(-1, LoopType.Incremental).Ease(EaseType.Linear));
        // Swings between mid grey and black, both at 0.8 alpha, every 2 s; each update pushes the
        // value to the renderer.
        HOTween.To(this, 2f, (new TweenParms()).Prop("animaColor", new Color(0.0f, 0.0f, 0.0f, 0.8f)).Loops(-1, LoopType.Yoyo).OnUpdate(new TweenDelegate.TweenCallback(this.ColorUpdate)));
    }

    private void ColorUpdate()
    {
        this.p_renderer.material.SetColor("_Color", this.animaColor);
    }

    public void StarCollected()
    {
        AudioController.Play("AnimaStoneCollect");
        // The star is dropped from the brick manager's list before its object is destroyed.
        S_Brick_Manager.instance().RemoveStarFromList(this);
        Instantiate(p_collectParticle, p_thisTransform.position, Quaternion.identity);
        S_Brick_Manager.instance().IncreaseStarCollected();
        this.DeleteObject();
    }

    private IEnumerator InstantiateCollectParticleOverTime()
    {
        while (true)
        {
            // A fresh random wait each loop; the float Random.Range can return any value from 4 to
            // 8.
            this.currentTimeBetweenParticleInstantiation = UnityEngine.Random.Range(this.minTimeToShowParticle, this.maxTimeToSHowParticle);
            yield return new WaitForSeconds(this.currentTimeBetweenParticleInstantiation);
            this.InstantiateParticle(true);
        }
    }

    private void InstantiateParticle(bool parentToStone = true)
    {
        // Parented particles move with the stone and are removed with it.
        if (parentToStone)
        {
            (Instantiate(p_collectParticle, p_thisTransform.position, Quaternion.identity) as GameObject).transform.parent = this.p_thisTransform;
        }
        else
        {
            Instantiate(this.p_collectParticle, this.p_thisTransform.position, Quaternion.identity);
        }
    }

    public Vector2 GetArrayIndex()
    {
        return this.arrayIndex;
    }

    public void SetArrayIndex(Vector2 index)
    {
        this.arrayIndex = index;
        this.CalculateDistanceFromReel();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("mouse"))
        {
            this.StarCollected();
        }
    }

    public void SetIcon(S_GUI_SpriteElement animaIcon)
    {
        this.p_animaIcon = animaIcon;
        // Reads arrayIndex.x, so SetArrayIndex should run first.
        S_MiniMap.instance().SetIcon(this.arrayIndex.x, this.p_animaIcon);
    }

    /// <summary>
    /// Null sorts first, then the nearer star.
    /// </summary>
    public static int CompareStarsByReelDistance(S_Star star1, S_Star star2)
    {
        if (star1 == null)
        {
            if (star2 == null)
            {
                return 0;
            }
            return -1;
        }
        if (star2 == null)
        {
            return 1;
        }
        // Stars are ordered by ascending reel-minus-cheese value. Ties return 0, so List.Sort may
        // leave equal stars in any order.
        int i = star1.p_distanceFromReelAndCheese.CompareTo(star2.p_distanceFromReelAndCheese);
        if (i != 0)
        {
            return i;
        }
        return 0;
    }

    public Renderer GetRenderer()
    {
        return this.p_renderer;
    }

    public void DeleteObject()
    {
        if (this.p_animaIcon)
        {
            S_MiniMap.instance().DeleteAnimaIcon(this.p_animaIcon);
        }
        Destroy(this.gameObject);
    }
}
