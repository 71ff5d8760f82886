/*
 * Spins a single reel transform with HOTween and winds it down when asked. StartSpinning creates
 * an endless, speed-based rotation tween and attaches the ReelSpin sound. StartDumpingSpeed tweens
 * that tween's timeScale to 0 over 3 seconds, and the sound's volume follows timeScale. Mouse
 * hover highlights the renderers and the cursor while the cheese is not out, and a click places
 * the cheese. The first instance to wake becomes the static Instance, and any later one destroys
 * its own object.
 */
using UnityEngine;
using Holoville.HOTween;

public class S_Reel : MonoBehaviour {
	[SerializeField] protected Transform p_thisTransform;
	[SerializeField] private Transform p_transformToSpin;
	protected Vector2 p_arrayIndex;
	
	[SerializeField] private Renderer[] p_renderers;

	private Color p_normalColor = new Color(0.9411f, 0.9411f, 0.9411f, 0.7843f);
	private Color p_highlightColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	private Tweener spinningTweener;
	private Tweener dumpingTweener;
	private AudioObject spinningSound;

	static S_Reel Instance;

	void Awake() {
		if(Instance == null) {
			Instance = this;
		}
		else {
			Destroy(gameObject);
		}
	}

	protected void Init(Vector2 arrayIndex) {
		p_arrayIndex = arrayIndex;
		
		StartSpinning();
	}

	public void ToggleActivePause(bool isActivePause) {
		if(isActivePause) {
			HOTween.Pause(p_transformToSpin);
		}
		else {
			HOTween.Play(p_transformToSpin);
		}
	}

	public void DestroyObject() {
		if(spinningTweener != null) {
			spinningTweener.Kill();
		}
		if(dumpingTweener != null) {
			dumpingTweener.Kill();
		}

		Destroy(gameObject);

		// Destroy is deferred to the end of the frame, so Instance is cleared here while the
		// object still exists for this frame.
		Instance = null;
	}

	private void OnMouseEnter() {
		// The highlight appears only for mouse input, before the cheese is out, and with graphic
		// effects on.
		if(S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse && S_Cheese.instance() && S_Cheese.instance().p_cheeseOut == false && S_Settings.Instance.graphicEffects) {
			Highlight(true);
		}
	}

	private void OnMouseExit() {
		if(S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse && S_Cheese.instance().p_cheeseOut == false && S_Settings.Instance.graphicEffects) {
			Highlight(false);
		}
	}
	
	private void OnMouseOver() {
		// When input switches away from the mouse while the pointer is over the reel, the
		// highlight is removed every frame.
		if(S_InputManager.instance().CurrentInputType != S_InputManager.InputType.Mouse) {
			Highlight(false);
			return;
		}
	}
	
	private void OnMouseUpAsButton() {
		if(S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse && S_Cheese.instance().p_cheeseOut == false) {
			if(S_Settings.Instance.graphicEffects) {
				Highlight(false);
			}

			S_Cheese.instance().PutCheese();
		}
	}

	public void Highlight(bool highlightEnabled) {
		// Running color tweens are killed first, so fast enter and exit events never leave
		// competing tweens on one material; the fade in takes 0.2 s and the fade out 0.1 s.
		foreach(Renderer renderer in p_renderers) {
			Holoville.HOTween.HOTween.Kill(renderer.material);
		}
		
		foreach(Renderer renderer in p_renderers) {
			if(highlightEnabled) {
				Holoville.HOTween.HOTween.To(renderer.material, 0.2f, new TweenParms().Prop("color", p_highlightColor));
			}
			else {
				Holoville.HOTween.HOTween.To(renderer.material, 0.1f, new TweenParms().Prop("color", p_normalColor));
			}
		}

		if(highlightEnabled) {
			S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.ACTIVE);
		}
		else {
			S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
		}
	}
	
	public Transform GetTransform() {
		return p_thisTransform;
	}
	
	public static S_Reel instance() {
		return Instance;
	}

	public static void DestroyInstance() {
		Instance.DestroyObject();
		Instance = null;
	}

	public void SetArrayIndex(Vector2 index) {
		p_arrayIndex = index;
	}
	
	public Vector2 GetArrayIndex() {
		return p_arrayIndex;
	}
	
	public void StartSpinning() {
		// This scirpt exists once, it is 90% of the times that you will be starting the tween.
		if(spinningTweener == null) {
			// With incremental loops, each loop adds another -1° about z, so the rotation keeps
			// turning and never resets.
			spinningTweener = Holoville.HOTween.HOTween.To(p_transformToSpin, 0.5f,
			    new TweenParms().Prop("localRotation", Quaternion.Euler(0, 0, -1))
			    .Loops(-1, LoopType.Incremental).Ease(EaseType.Linear).SpeedBased());
		}
		// cheese was removed and placed back on the map
		else {
			// When the spin restarts, any wind-down is jumped to its end first, and timeScale is
			// then restored to full speed.
			if(dumpingTweener != null) {
				dumpingTweener.Complete();
			}
			spinningTweener.timeScale = 1;
		}
		
		if(spinningSound == null) {
			spinningSound = AudioController.Play("ReelSpin", p_thisTransform);
		}
		
		SpinningSoundVolumeUpdate();
	}
	
	public void StartDumpingSpeed(float startFromTime = 0) {
		if(dumpingTweener == null) {
			// Tweens the spinning tweener's own timeScale down to 0. AutoKill(false) keeps this
			// tween alive, so it can be replayed later from a saved time with GoToAndPlay.
			dumpingTweener = Holoville.HOTween.HOTween.To(spinningTweener, 3, 
			                                              new TweenParms().Prop("timeScale", 0)
			                                              .Ease(EaseType.EaseOutSine).AutoKill(false)
			                                              .OnUpdate(SpinningSoundVolumeUpdate));
		}
		else {
			dumpingTweener.GoToAndPlay(startFromTime);
		}

		SpinningSoundVolumeUpdate();
	}
	
	private void SpinningSoundVolumeUpdate() {
		if(spinningSound == null) {
			return;
		}
		
		spinningSound._ApplyVolumeBoth();
		// Volume is a tenth of the spin speed: 1 gives 0.1, halfway gives 0.05, and stopped gives
		// 0.
		spinningSound.volume = spinningTweener.timeScale / 10;
	}

	public float GetDumpingDuration() {
		if(dumpingTweener == null) {
			return 0.0f;
		}

		// The elapsed wind-down time, used later by LoadFromLevelState to restore the reel.
		return dumpingTweener.fullElapsed;
	}

	public void LoadFromLevelState(float dumpingProgress) {
		// Progress 0, or a cheese not yet out, gives a plain spin. A value under 3 s resumes the
		// wind-down, so 1.2 leaves 1.8 s until the stop. A value of 3 s or more leaves the reel
		// stopped.
		if(Mathf.Approximately(0.0f, dumpingProgress)) {			
			StartSpinning();
		}
		else if(S_Cheese.instance().p_cheeseOut == false) {			
			StartSpinning();
		}
		else if(dumpingProgress < 3.0f) {			
			StartSpinning();
			StartDumpingSpeed(dumpingProgress);
		}
		else {
			// Do nothing, wheel is already dead
		}
	}
}
