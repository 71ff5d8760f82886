/*
 * Drops a feature brick into view, presents it when picked up, and removes it when dismissed.
 * Start places the brick beside the cheese and runs DropNewBrick, pulses the brick's glow, and
 * makes the dialogue box transparent. A mouse click or StartPickUpCoroutine runs PickUp once: it
 * flies the brick to the brick camera's centre and flashes a spinning glare. For ANIMA it first
 * plays a cutscene; it then fades in the dialogue box, labels and ok button, and records the
 * unlock stat. StartHideCoroutine runs Hide, which shrinks the brick and destroys it along with
 * the detached dialogue box.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections;

public class S_BrickPresenter : S_Mono
{
	/// <summary>
	/// The feature type.
	/// </summary>
	public enum FeatureType
	{
		/// <summary>
		/// Only ANIMA changes behaviour here: PickUp plays a cutscene before the dialogue box for
		/// it.
		/// </summary>
		ANIMA = 0,
		BOMB,
		JELLY,
		CRUMBLING,
		EXPLODING,
		ELECTRIC,
		INDESTRUCTIBLE,
		WATER,
		ACID,
		MOVING,
		RAT
	}
	
	/// <summary>
	/// Applied in Start and again after the ANIMA cutscene.
	/// </summary>
	public S_ButtonMapping presenterMapping;
	/// <summary>
	/// Applied by ShowLabels once the dialogue box has faded in.
	/// </summary>
	public S_ButtonMapping bluePrintMapping;
	/// <summary>
	/// Written to the FEATURES_UNLOCKED stat only when higher than the stored value, so that stat
	/// never goes down here.
	/// </summary>
	public int featureNumber;
	
	/// <summary>
	/// The this type.
	/// </summary>
	public FeatureType thisType;
    public Transform thisTransform;

	/// <summary>
	/// The impact particle.
	/// </summary>
	public GameObject impactParticle;
	/// <summary>
	/// The renderer of the object that rotates all the time.
	/// </summary>
	public Renderer glareRenderer;
	/// <summary>
	/// The transform of the object that rotates all time.
	/// </summary>
	public Transform glareTransform;
	/// <summary>
	/// The current color of the glare renderer
	/// </summary>
	public Color glareCurrentColor = new Color(0.5f,0.5f,0.5f,0f);
	/// <summary>
	/// The final color of the glare renderer
	/// </summary>
	public Color glareFinalColor = new Color(0.5f,0.5f,0.5f,0.35f);

	/// <summary>
	/// The brick renderer.
	/// </summary>
	public Renderer brickRenderer;
	/// <summary>
	/// The background sprite script.
	/// </summary>
	public S_GUI_SpriteElement dialogueBoxSpriteScript;
	/// <summary>
	/// The ok button transform.
	/// </summary>
	public Transform okButtonTransform;
    /// <summary>
    /// The labels renderers.
    /// </summary>
    public Renderer[] labelRenderers;
    /// <summary>
    /// The brick glow alpha.
    /// </summary>
    public float brickGlowAlpha = 1f;

  public Animation p_Animation;
	
	/// <summary>
	/// Captured in Start and used by PickUp, so Start must run before a pick-up.
	/// </summary>
	Transform dialogueBoxTransform;
	/// <summary>
	/// The box's original color, kept because Start zeroes its alpha and PickUp fades back to this
	/// value.
	/// </summary>
	Color dialogueBoxMaterialColor;
	
	/// <summary>
	/// Use for setting the color of a render, if we wish not to change
	/// the color of the brick rednerer
	/// </summary>
	public bool changeColorOfRenderer = true;


  public UIButton dismissButton;

	void Start()
	{
		// Reads the tint the glare material actually has, so the glare tweens start from it rather
		// than from the field's default.
		glareCurrentColor = glareRenderer.material.GetColor("_TintColor");
        if (S_Cheese.instance())
        {
			Vector3 cheesePosition = S_Cheese.instance().GetWorldPosition();

			// Uses whichever side of the cheese is nearer world x = 0. Example: cheese at x = 1
			// gives -1 and 3, so x = -1 is chosen; at x = 0 both are 2, the test fails and the
			// plus side is used.
			float xMinus2 = cheesePosition.x - 2f;
			float xPlus2 = cheesePosition.x + 2f;

			if (Mathf.Abs(xMinus2) < Mathf.Abs(xPlus2))
			{
				thisTransform.position = new Vector3(xMinus2, 8, 15);
			}
			else
			{
				thisTransform.position = new Vector3(xPlus2, 8, 15);
			}

			// The drop only happens when a cheese exists; otherwise the brick keeps its scene
			// position.
			StartCoroutine(DropNewBrick());
		}

		// The id "BrickGlow" lets PickUp kill this endless yoyo, which takes 1 s each way.
		if (changeColorOfRenderer && S_Settings.Instance.graphicEffects)
		{
			HOTween.To(brickRenderer.material, 1f, 	new TweenParms()
											      			.Prop("color", new Color(0.5f,0.5f,0.5f, brickGlowAlpha))
																.Id("BrickGlow")
																.Ease(EaseType.EaseInSine)
																.Loops(-1, LoopType.Yoyo));
		}

		dialogueBoxTransform = dialogueBoxSpriteScript.elementTransform;
		dialogueBoxMaterialColor = dialogueBoxSpriteScript.renderer.material.color;
		
		// Keeps the box's RGB but makes it invisible until PickUp fades it in.
		dialogueBoxSpriteScript.renderer.material.color = new Color (dialogueBoxMaterialColor.r, dialogueBoxMaterialColor.g, dialogueBoxMaterialColor.b, 0f);

		presenterMapping.SetThisButtonMapping();
	}
	
	/// <summary>
	/// Instantiates the brick impact particle on tile position.
	/// </summary>
	public void InstantiateBrickImpactParticleOnTilePosition(Vector3 newBrickPostion)
	{
		// Two particles 1.5 units below the given point, the second one unit further left.
		Instantiate(impactParticle, newBrickPostion - (Vector3.up*1.5f), Quaternion.identity);
		Instantiate(impactParticle, newBrickPostion - (Vector3.up*1.5f) - Vector3.right, Quaternion.identity);
	}

	/// <summary>
	/// Drops the new brick.
	/// </summary>
	/// <returns>The new brick.</returns>
	public IEnumerator DropNewBrick()
	{
		// The position change is relative, so the brick falls 12 units from where Start put it (y
		// 8 to -4); impact effects wait for the fall to finish.
		yield return StartCoroutine(HOTween.To(thisTransform, 0.75f, new TweenParms()
		                                      .Prop("position", new Vector3(0f, -12f, 0f), true)
		                                      .Ease(EaseType.EaseInSine))
		                            .WaitForCompletion());

		InstantiateBrickImpactParticleOnTilePosition(thisTransform.position);
		AudioController.Play("BrickPutted");
	}

	void StartPickUpCoroutine()
	{
		StartCoroutine(PickUp());
	}
	
	/// <summary>
	/// Picks up the new brick and shows the feature dialogue box
	/// </summary>
	/// <returns>The up.</returns>
	IEnumerator PickUp()
	{
		// The collider is destroyed below, which makes this guard let the pick-up run once.
		if(collider != null)
        {
	    	if(p_Animation != null)
	    	{
	      		foreach(AnimationState state in p_Animation)
	      		{
	        		// Switches every clip to play once, so looping animations end.
	        		state.wrapMode = WrapMode.Once;
	      		}
 			}

			Destroy(collider);

			HOTween.Kill("BrickGlow");
            if (changeColorOfRenderer)
            {
                brickRenderer.material.color = new Color(1f, 1f, 1f, brickGlowAlpha);
            }

			S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
            
            S_PostProcessManager.instance().ShowOverlay(1f);
			
			// Detaches the box so that Hide's shrinking of the brick does not carry it; Hide
			// destroys it separately.
			dialogueBoxTransform.parent = null;
			
			Vector3 dialogueBoxPosition = dialogueBoxTransform.position;
			
			dialogueBoxSpriteScript.gameObject.SetActive(true);
			dialogueBoxSpriteScript.InitSpriteElement();
			
			// The box is only positioned after its sprite element reports it is initialised,
			// checked once per frame.
			while(!dialogueBoxSpriteScript.IsInititated())
			{
				yield return new WaitForEndOfFrame();
			}
			
			dialogueBoxTransform.position = new Vector3 (dialogueBoxPosition.x, dialogueBoxPosition.y + 1000f, dialogueBoxPosition.z);
			
			Camera brickCamera = S_Brick_Manager.instance().GetBrickCamera();

			// The viewport's centre, pushed 15 units forward.
			Vector3 screenCenter = brickCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, brickCamera.nearClipPlane)) + Vector3.forward*15;
			
			AudioController.Play("NewFeature");
			
			HOTween.To(thisTransform, 1.5f, new TweenParms()
			                           .Prop("position", screenCenter)
			                           .Ease(EaseType.EaseInOutSine));
			
			// Relative 90° turns looped incrementally forever give a steady spin of 60° per
			// second.
			HOTween.To(glareTransform, 1.5f, new TweenParms()
			                           .Prop("localRotation", Quaternion.Euler(new Vector3(0f,0f,90f)), true)
			                           .Loops(-1, LoopType.Incremental)
			                           .Ease(EaseType.Linear));
			
			
			// HOTween changes the field named in the string, not the material, so OnUpdate copies
			// it into the shader each step. This fades in over 0–0.5 s, and the next tween fades
			// out over 1.5–2.0 s.
			HOTween.To(this, 0.5f, new TweenParms()
			                              .Prop("glareCurrentColor", glareFinalColor)
			                              .Ease(EaseType.EaseInOutSine)
			                              .OnUpdate(SetGlareColor));
			
			HOTween.To(this, 0.5f, new TweenParms().Prop("glareCurrentColor" ,new Color(0.5f,0.5f,0.5f,0f))
			                              .Ease(EaseType.EaseInOutSine)
			                              .Delay(1.5f)
			                              .OnUpdate(SetGlareColor));

			// Resumes while the 1.5 s flight to the centre is still under way.
			yield return new WaitForSeconds(1.2f);
			
			if(thisType == FeatureType.ANIMA)
			{
				// The cutscene path blocks input, fades music and pauses SFX, then waits 1.5 s
				// before starting the video. It moves the brick to layer 9 while the video plays
				// and back to layer 22 after, then restores input, the cursor (except on Xbox) and
				// the mappings.
				S_VideoManager videoPlayerScript = S_VideoManager.instance();

        UIManager.instance.blockInput = true;
        
				S_MusicController.instance().FadeOutCurrentMusic(1f);
				AudioController.PauseCategory("SFX", 1f);
				yield return new WaitForSeconds(1.5f);
				
				videoPlayerScript.PlayVideoOnSameScene(S_VideoManager.VideoType.CUTSCENE);

				yield return new WaitForSeconds(0.4f);
				S_Helper.MoveToLayerRecursively(brickRenderer.transform, 9);
				
				// Polled once per frame until the video manager reports the movie has stopped.
				while(videoPlayerScript.GetIsPlayingMovie())
				{
					yield return new WaitForEndOfFrame();
				}

				presenterMapping.SetThisButtonMapping();
				
				AudioController.UnpauseCategory("SFX", 0.5f);
				S_MusicController.instance().FadeInCurrentMusic(0.5f);
				S_Helper.MoveToLayerRecursively(brickRenderer.transform, 22);

        UIManager.instance.blockInput = false;
        if (S_InputManager.instance().CurrentInputType != S_InputManager.InputType.Xbox)
        {
            S_CursorManager.instance().ShowCursor();
        }
        S_Brick_Manager.instance().SetGameButtonMapping();
				
				yield return new WaitForSeconds(0.5f);
				
				// No delay here because the video already took time. The box fades in over 1 s and
				// then shows the labels, and the ok button grows over 1 s after a 2 s delay.
				HOTween.To(dialogueBoxSpriteScript.renderer.material, 1f, 	new TweenParms().Prop("color", 	dialogueBoxMaterialColor)
				                                                            			  				.OnComplete(ShowLabels));
				HOTween.To(okButtonTransform, 1f, 									new TweenParms()
				                                                            						.Delay(2f)
				                                                            
				                                                            						.Prop("localScale", 
				                                                              									new Vector3(0.5f,0.5f,0.5f)));
				AudioController.Play("BluePrint", AudioController.GetCategoryVolume("SFX"), 0f, 0f);
			}
			else
			{
				// Without a cutscene the box waits 2 s and is opaque at 3 s. The button waits 4 s,
				// so it grows only after the box is fully shown.
				HOTween.To(dialogueBoxSpriteScript.renderer.material, 1f, 	new TweenParms().Delay(2f)
				                                                          					.Prop("color",
                                                                        dialogueBoxMaterialColor)
				                                                            				.OnComplete(ShowLabels));
				HOTween.To(okButtonTransform, 1f, 									new TweenParms().Delay(4f)
				                                                            						.Prop("localScale", 
				                                                              									new Vector3(0.5f,0.5f,0.5f)));
				AudioController.Play("BluePrint", AudioController.GetCategoryVolume("SFX"), 1.5f, 0f);
			}

      // Example: stored 3 with featureNumber 2 leaves the stat alone; featureNumber 5 sets it to
      // 5.
      int featuresAlreadyUnlocked = S_StatsManager.instance().GetStat( S_StatsManager.StatTypes.FEATURES_UNLOCKED );
      if (featuresAlreadyUnlocked < featureNumber)
        S_StatsManager.instance().SetStat (S_StatsManager.StatTypes.FEATURES_UNLOCKED, featureNumber, true, true );
		}
	}
	
	/// <summary>
	/// Clicks count only while input is mouse; StartPickUpCoroutine is the other way to start
	/// PickUp.
	/// </summary>
	void OnMouseDown()
	{
		if (S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse)
		{
			StartCoroutine(PickUp());
		}
	}

	void OnMouseExit()
	{
		if (S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse)
		{
			S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
		}
	}

	void OnMouseEnter()
	{
		if (S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse)
		{
			S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.ACTIVE);
		}
	}
	
	/// <summary>
	/// Shows the labels.
	/// </summary>
	void ShowLabels()
	{
		// Labels become visible only when the box fade completes, and then the blueprint mapping
		// takes over input.
		foreach(Renderer label in labelRenderers)
		{
			label.enabled = true;
		}

		bluePrintMapping.SetThisButtonMapping();
	}
	
	/// <summary>
	/// Sets the color of the glare and updates the properties
	/// </summary>
	void SetGlareColor()
	{
		// Uses the same "_TintColor" property that Start read.
		glareRenderer.material.SetColor("_TintColor", glareCurrentColor);
	}
	
	/// <summary>
	/// Hide this instance.
	/// </summary>
	IEnumerator Hide()
	{
		// The box fades to transparent after 0.3 s while the brick shrinks over 0.5 s; only the
		// brick tween is waited on.
		HOTween.To(dialogueBoxSpriteScript.renderer.material, 0.5f, new TweenParms().Delay(0.3f).Prop("color", new Color(1f, 1f, 1f, 0f)));
		yield return StartCoroutine(HOTween.To(thisTransform, 0.5f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack)).WaitForCompletion());

		// Needed because PickUp detached the box, so destroying this object no longer removes it.
		Destroy(dialogueBoxSpriteScript.gameObject);
        S_PostProcessManager.instance().HideOverlay(0.35f);
		Destroy(this.gameObject, 0.4f);
	}

	void StartHideCoroutine()
	{
    // Disabling the button's collider first stops a second click from starting Hide again.
    dismissButton.collider.enabled = false;
		StartCoroutine(Hide());
	}
}
