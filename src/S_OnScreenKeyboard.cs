/*
 * Slides a keyboard background up by its sprite height to reveal it and back down to hide it. Each
 * move takes 0.75 seconds with an easing that overshoots, and the K and H keys trigger the two.
 */
using UnityEngine;
using Holoville.HOTween;

public class S_OnScreenKeyboard : MonoBehaviour {

    public PackedSprite backgroundSprite;

    public Transform backgroundTransform;

    /// <summary>
    /// The rest position is captured on the first Reveal.
    /// </summary>
    private Vector3 startPosition = -Vector3.right;
    private bool startPositionRead;
	
	public void Reveal()
	{
        if (!startPositionRead)
        {
            startPosition = backgroundTransform.position;
            startPositionRead = true;
        }
        // Targets the stored rest position plus the sprite height, not the current position, so
        // repeated reveals end at the same spot.
        HOTween.To(backgroundTransform, 0.75f, (new TweenParms()).NewProp("position", new Vector3(this.startPosition.x, this.startPosition.y + this.backgroundSprite.height, this.startPosition.z)).Ease(EaseType.EaseOutBack));
	}

    public void Hide()
    {
        // Before any Reveal, this targets the default -Vector3.right.
        HOTween.To(this.backgroundTransform, 0.75f, (new TweenParms()).NewProp("position", this.startPosition).Ease(EaseType.EaseInBack));
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.K)) {
			Reveal();
		}
		if(Input.GetKeyDown(KeyCode.H)) {
			Hide();
		}
	}
}
