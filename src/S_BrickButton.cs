/*
 * Runs one rail button that holds a stock of a single brick shape and type, shows the remaining
 * count and hands a brick to the brick manager when picked. Start adds the button to the manager's
 * brickButtons list and OnDestroy takes it out again. The holder drives it by message name:
 * SetBrickQuantity on spawn, AnimateScrew and StartAnimCoroutine while it slides, and
 * DestroyObject on removal. Picking a brick hides the brick model and shows the ghost. ReturnBrick
 * and UndoActions show the model again and hide the ghost.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class S_BrickButton : S_Mono { 
	public int brickShape;

	public Transform mainTransform;
	public Transform railTransform;
	public Transform hookTransform;
	public Transform screwTransform;

	public GameObject brickObject;
	public GameObject brickGhostObject;
	Renderer brickGhostRenderer;
	Color brickNormalColor;

	public S_Brick.BrickType brickType;
	
	[SerializeField] TextMesh p_brickQuantityLabel;
	/// <summary>
	/// Set it through SetBrickQuantity so the label follows; writing the field directly leaves the
	/// label stale until UpdateText runs.
	/// </summary>
	[HideInInspector] public int brickQuantity;
	
	[SerializeField] Animation p_Animation;
	
	S_Brick_Manager brickManagerScript;
	S_BrickHolder brickHolderScript;

	// Use this for initialization
	void Start () {
		// The holder sends SetBrickQuantity right after Instantiate, before this Start runs, so
		// the label already shows the real count here.
		UpdateText();

		brickManagerScript = S_Brick_Manager.instance();
		brickManagerScript.brickButtons.Add(this);
		
		brickHolderScript = S_BrickHolder.instance();
		
		brickGhostRenderer = brickGhostObject.renderer;
		// The ghost stays hidden until InstantiateBrick takes a brick from this button.
		brickGhostRenderer.enabled = false;
	}

	void OnDestroy() {
		// brickManagerScript is set only in Start or Highlight, so a button destroyed before
		// either ran has no manager to leave.
		if(brickManagerScript)
			brickManagerScript.brickButtons.Remove(this);
	}
	
	#region Animation
	
	void StartAnimCoroutine (float timeToPlayAnim) {
		this.StartCoroutine(PlayReachedAnim(timeToPlayAnim));
	}
	
	/// <summary>
	/// A delay above 0.01 marks an animated arrival: the holder passes 1.5 - 0.25 = 1.25s, so the
	/// clip starts 0.25s before its slide ends. The instant moves pass 0, which skips the clip and
	/// snaps rail and hook back to identity rotation.
	/// </summary>
	IEnumerator PlayReachedAnim (float timeToPlayAnim) {
		if (timeToPlayAnim > 0.01f) {
			yield return StartCoroutine(WaitForTime(timeToPlayAnim));
			p_Animation.Play();
			
			AudioController.Play("BrickReached");
		}
		else {
			railTransform.localRotation = Quaternion.identity;
			hookTransform.localRotation = Quaternion.identity;
		}
	}
	
	public void StopAllAndPlayReachedAnim () {
		// Cancels pending arrival waits, flips and audio stops, so the arrival clip plays now and
		// is not replayed later.
		this.StopAllCoroutines();
		p_Animation.Play();	
	}
	
	void StopAnimation() {
		p_Animation.Stop();
	}
	
	public void AnimateScrewToHide () {
		p_Animation.Play("hide");
		// Four full turns relative to the current rotation over 2s.
		HOTween.To(screwTransform, 2f, new TweenParms()
			.Prop("localRotation", new Vector3(360 * 4, 0, 0), true)
			.Ease(EaseType.EaseInSine));
	}
	
	/// <summary>
	/// The sign of animationTime carries the direction: the holder sends +p_moveTime for left moves
	/// and -p_moveTime for right ones. A side clip plays only under 1.5s with nothing playing, so
	/// the 1.5s arrival slide gets no side clip.
	/// </summary>
	public void AnimateScrew (float animationTime) {
		AudioObject audioObject = AudioController.Play("RailMovement", this.transform);
		
		if (animationTime < 1.5f && !p_Animation.isPlaying) {
			if (animationTime < 0)
				p_Animation.Play("moveRight");
			else
				p_Animation.Play("moveLeft");
		}
		
		// Taken only after the clip is chosen. The screw turns 720 degrees per second of travel:
		// 0.33s gives 237.6 degrees, in the same sense both ways.
		animationTime = Mathf.Abs(animationTime);		
		
		this.StartCoroutine(StopAudioAfterTime(audioObject,  animationTime));
		
		HOTween.To(screwTransform, animationTime, new TweenParms()
			.Prop("localRotation", new Vector3(360 * 2.0f * animationTime, 0, 0), true)
			.Ease(EaseType.EaseOutSine));
	}

	IEnumerator StopAudioAfterTime(AudioObject audioObject, float time) {
		yield return new WaitForSeconds(time);

		if(audioObject)
			audioObject.Stop();
	}
	
	#endregion
	
	#region Pick and Return brick
	
	/// <summary>
	/// With stock left, this kills any running flip and resets the tilt to 355 (the same -5 rest
	/// tilt used at spawn). It then turns the button -180 and back +180, and turns the brick on at
	/// the halfway point. With no stock, the hook is removed instead.
	/// </summary>
	public IEnumerator TakeMore () {
		if (brickQuantity > 0) {
			List<IHOTweenComponent> tweenList = HOTween.GetTweensByIntId(99, true);
			if (tweenList.Count > 0) {
				foreach (IHOTweenComponent tween in tweenList) {
					tween.Kill();
					
					brickGhostRenderer.enabled = false;
					mainTransform.localRotation = Quaternion.Euler(new Vector3(355, 0, 0));
				}
			}
			
			p_brickQuantityLabel.renderer.enabled = false;
			
			p_Animation.Play("takeMore");
			brickGhostRenderer.enabled = false;
			yield return StartCoroutine(HOTween
				.To(mainTransform, 0.25f, new TweenParms()
					.Prop("localRotation", new Vector3(-180, 0, 0), true)
					.IntId(99))
				.WaitForCompletion()
				);
			
			brickObject.SetActive(true);
			yield return StartCoroutine(HOTween
				.To(mainTransform, 0.25f, new TweenParms()
					.Prop("localRotation", new Vector3(180, 0, 0), true)
					.IntId(99))
				.WaitForCompletion()
				);
			
			p_brickQuantityLabel.renderer.enabled = true;
		}
		else {
			RemoveHook();
			yield return null;
		}
	}

	public void RemoveHook () {
		int forceSign = -1;
		
		// The holder sends DestroyObject here, but Unity's Destroy waits until the end of the
		// frame, so mainTransform is still usable below.
		brickHolderScript.RemoveBrick(this.gameObject);
		brickGhostRenderer.enabled = false;	

		GameObject hookDestroyClone = Instantiate(brickHolderScript.GetHookDestroyPrefab(), mainTransform.position, Quaternion.identity) as GameObject;
		
		foreach (Transform child in hookDestroyClone.transform) {
			// Children get alternating pull and push (-500, +500, ...) from a point just in front
			// of the button, with radius 1.5; the clone is destroyed after 1.5s.
			child.rigidbody.AddExplosionForce(forceSign * 500, mainTransform.position + Vector3.forward, 1.5f);
			forceSign *= -1;
		}

		Destroy(hookDestroyClone, 1.5f);
	}

	/// <summary>
	/// If a brick is already in hand, only the panels are revealed. With zero stock nothing
	/// happens.
	/// </summary>
	public void InstantiateBrick () {
		brickHolderScript.StopButtonsGlow();
		
		if (brickManagerScript.IsBrickInHand()) {			
			//Show bricks panel and reveal minimap
			brickManagerScript.RevealToolsPanel();
			brickManagerScript.RevealMiniMapPanel();
		}
		else {
			if (brickQuantity > 0) {
				AudioController.Play("BrickTake");
				brickGhostRenderer.enabled = true;
				
				brickObject.SetActive(false);
				brickManagerScript.InstantiateBrick(brickShape, (int)brickType, this, 0);
			}
		}
	}
	
	#endregion
	
	#region Mouse events

	/// <summary>
	/// The manager keeps one highlighted button. Highlighting the current one again does nothing; a
	/// new one first unhighlights the old one.
	/// </summary>
	public void Highlight(bool ifHighlight) {
		if (ifHighlight)
		{
			// The holder can highlight a freshly spawned button before its Start has run.
			if (brickManagerScript == null)
				brickManagerScript = S_Brick_Manager.instance();
			
			if (brickManagerScript.p_highlightedBrickBtn != this)
			{
				mainTransform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
				if (brickManagerScript.p_highlightedBrickBtn)
					brickManagerScript.p_highlightedBrickBtn.Highlight(false);
				brickManagerScript.p_highlightedBrickBtn = this;
			}
		}
		else {			
			brickManagerScript.p_highlightedBrickBtn = null;
			mainTransform.localScale = new Vector3(1f, 1f, 1f);
		}
	}
	
	void OnMouseDrag() {
		if (S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse)
			PickUpBrick();
	}
	
	void OnMouseEnter() {		
		if (S_InputManager.instance().CurrentInputType != S_InputManager.InputType.Mouse)
			return;
		
		// No highlight while the rail is still moving.
		if (brickHolderScript.moving == false)
		{
			Highlight(true);
			S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.ACTIVE);
		}
	}
	
	void OnMouseExit() {
		if (S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse)
			S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
	}
	
	public void PickUpBrick () {
		if (!brickManagerScript.IsBrickInHand() && !brickHolderScript.moving)
		{
			if (brickManagerScript.GetDestroyMode())
				brickManagerScript.ChangeDestroyMode(true);
			
			//Check to see if not too many bricks are moving or being removed at once, which may screw building hof
			if (!brickHolderScript.AreBricksMoving())
				InstantiateBrick();
		}
	}
	
	#endregion
	
	#region To delete brick

	public void ReturnBrick (bool revealPanels = true) {
		AudioController.Play("BrickReturn");
		
		if (revealPanels) {
			//Reveal bricks panel and minimap
			brickManagerScript.RevealToolsPanel();
			brickManagerScript.RevealMiniMapPanel();
		}
		
		//Before we just had the p_highlightedBrickBtn here, but the problem
		//is that OnMouseEnter method sets that directly to this button.
		if (brickManagerScript.p_highlightedBrickBtn && brickManagerScript.p_activeBrickBtn)
			brickManagerScript.p_activeBrickBtn.Highlight(false);
		
		Highlight(true);
		brickObject.SetActive(true);

		//Cancels brick build mode
		brickManagerScript.CancelBrickBuilding();
		S_Grid.instance().SetBrickStripeMask();
		
		brickGhostRenderer.enabled = false;
	}
	
	#endregion
	
	#region Accessors
	
	/// <summary>
	/// Pads to two digits: 7 shows as "07" and 12 as "12".
	/// </summary>
	public void UpdateText () {		
		if (brickQuantity < 10)
			p_brickQuantityLabel.text = "0" + brickQuantity.ToString();
		else
			p_brickQuantityLabel.text = brickQuantity.ToString();
	}
	
	public void DestroyObject () {
		this.StopAllCoroutines();
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Puts the button back at rest: tweens finished, label and model shown, and the -5 spawn tilt.
	/// </summary>
	public void UndoActions () {
		p_brickQuantityLabel.renderer.enabled = true;
		HOTween.Complete(mainTransform);
		brickObject.SetActive(true);
		brickGhostRenderer.enabled = false;
		mainTransform.localRotation = Quaternion.Euler(new Vector3(-5, 0, 0));
	}
	
	public void SetBrickQuantity (int quantity) {
		brickQuantity = quantity;
		UpdateText();
	}
	
	#endregion
}
