/*
 * Drives one level cog on the world map: it shows the cog's level number, spins it while a pointer
 * is over it, and opens its level when pressed. Mouse input arrives through Unity's OnMouse
 * callbacks, and other input arrives through the button's input delegate; both lead to CogEnter,
 * CogExit and CogPressed. These act only when the cog's world is the map's current world. The
 * pointerOver flag is shared by RotateCoroutine and StopRotation and controls when spinning speeds
 * up and slows down. Init must run before Show or AnimateCogNewInNewWorld so the number label
 * holds the right text and scale.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class S_Cog : S_Mono
{
	public enum CogType
	{
		BROWN,
		SILVER,
		GOLD,
		NEW
	}

	public CogType cogType;
	public UIButton3D buttonScript;

	[SerializeField]
	private SpriteText levelNumberSpriteText;
	[SerializeField]
	private int worldNumber;
	[SerializeField]
	private int levelNumber;
	[SerializeField]
	private Transform thisTransform;
	[SerializeField]
	private Transform levelNumberSpriteTextTransform;
	[SerializeField]
	private Renderer thisRenderer;
	[SerializeField]
	private Renderer levelNumberSpriteTextRenderer;
	[SerializeField]
	private ParticleSystem p_CogNewParticleSystem;
	
	public bool pointerOver = false;

	void Start()
	{
		// Sends the button's pointer events to InputDelegate, which handles every input type
		// except the mouse.
		buttonScript.SetInputDelegate(InputDelegate);
	}

	private void InputDelegate(ref POINTER_INFO ptr)
	{
		// Mouse input is skipped here because the OnMouse callbacks below already handle it, so a
		// mouse event is never handled twice.
		if (S_InputManager.instance().CurrentInputType != S_InputManager.InputType.Mouse)
		{
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE)
			{
				CogEnter();
			}
			else if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF)
			{
				CogExit();
			}
			else if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
			{
				CogPressed();
			}
		}
	}

	private void OnMouseEnter()
	{
		if (S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse)
		{
			CogEnter();
		}
	}
	
	private void OnMouseOver()
	{
		// When the input type is not the mouse, this clears pointerOver, so a cog that is still
		// spinning starts to slow down.
		if (S_InputManager.instance().CurrentInputType != S_InputManager.InputType.Mouse && !pointerOver)
		{
			StopRotation();
		}
	}

	private void OnMouseExit()
	{
		if (S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse && pointerOver)
		{
			CogExit();
		}
	}

	private void OnMouseDown()
	{
		if (S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse)
		{
			CogPressed();
		}
	}
	
	private void CogPressed()
	{
		// Cogs that belong to a world other than the current one ignore presses.
		if (worldNumber != S_MapManager.instance().GetCurrentWorldIndex())
			return;
		
		S_MapManager.instance().GoToLevel();
		// If level 0 of world 0 is unlocked in Puzzle mode, the chosen level loads directly;
		// otherwise the intro video plays before the game goes to a level.
		if (S_SaveManager.instance.GetUnlockedLevelsInWorld(0, S_Brick_Manager.GameMode.Puzzle).Contains(0))
		{
			S_LevelLoader.instance().LoadPremadeLevel(
				worldNumber, 
				levelNumber, 
				S_LevelLoader.LoadType.PLAY);
		}
		else
		{
			S_VideoManager.instance().PlayVideoAndGoToLevel(S_VideoManager.VideoType.INTRO, Vector2.zero, false, true, true);
		}
		
		AudioController.Play("ToggleOn");
	}

	private void CogEnter()
	{
		if (worldNumber != S_MapManager.instance().GetCurrentWorldIndex())
			return;

		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.ACTIVE);
		// RotateCoroutine's guard on pointerOver stops a second spin from starting while one is
		// already running.
		StartCoroutine(RotateCoroutine());

	}

	private void CogExit()
	{
		if (worldNumber != S_MapManager.instance().GetCurrentWorldIndex())
			return;

		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
		StopRotation();
	}

	public void StopRotation()
	{
		pointerOver = false;
	}
	
	public void Init(int levelNumber, int worldNumber)
	{
		this.levelNumber = levelNumber;
		this.worldNumber = worldNumber;
		levelNumberSpriteText.Text = GetLevelNumberString();
		// Shrinks the label by 0.2 for each digit after the first: "7" keeps scale 1, "25" gets
		// 0.8 and "105" gets 0.6.
		levelNumberSpriteTextTransform.localScale = new Vector3(1, 1, 1) * (1 - ((levelNumberSpriteText.Text.Length-1) * .2f));
	}
	
	string GetLevelNumberString()
	{
		// Gives a number across all worlds with 20 levels per world, counting from 1: world 1,
		// level index 4 gives 4 + 1 + 20 = 25.
		return (this.levelNumber + 1 + (this.worldNumber * 20)).ToString();
	}
	
	public IEnumerator RotateCoroutine()
	{
		if (!pointerOver)
		{
			pointerOver = true;
			float spinTime = 0;
			
			float timeToReachSpeed = .5f;
			float maxSpeed = 0;

			// Cogs with even level numbers turn the opposite way to odd ones, so neighbouring cogs
			// appear to mesh.
			if (this.levelNumber % 2 == 0)
				maxSpeed = -360.0f;
			else
				maxSpeed = 360.0f;

			float currentSpeed = 0;

			while (pointerOver)
			{
				// Speed rises along a smooth curve from 0 to 360 degrees per second over 0.5 s,
				// then stays there while pointerOver is true.
				currentSpeed = Mathf.SmoothStep(0, 1, Mathf.Clamp01(spinTime / timeToReachSpeed)) * maxSpeed;
				transform.localEulerAngles += new Vector3(0, currentSpeed, 0) * Time.deltaTime;
				spinTime += Time.deltaTime;
				yield return StartCoroutine(WaitForFrameEnd());
			}

			float speedDampenTime = 2;
			spinTime = 0;
			float speedToDamp = currentSpeed;
			// Speed falls from its last value to 0 over 2 s. If the pointer comes back,
			// pointerOver becomes true, this loop ends and the new coroutine begins its own ramp
			// up.
			while (spinTime < speedDampenTime && !pointerOver)
			{
				currentSpeed = speedToDamp * Mathf.SmoothStep(0, 1, 1.0f - (spinTime / speedDampenTime));
				transform.localEulerAngles += new Vector3(0, currentSpeed, 0) * Time.deltaTime;
				spinTime += Time.deltaTime;
				yield return StartCoroutine(WaitForFrameEnd());
			}
		}
	}
	
	public void Show(bool show)
	{
		thisRenderer.enabled = show;

		if (show)
		{
			if (cogType == CogType.NEW)
			{
				p_CogNewParticleSystem.enableEmission = true;
				p_CogNewParticleSystem.renderer.enabled = true;
				// Parenting to null keeps the world position, so the shown particles and label
				// stop following the cog's transform.
				p_CogNewParticleSystem.transform.parent = null;
			}

			levelNumberSpriteTextTransform.parent = null;
			levelNumberSpriteTextRenderer.enabled = true;
		}
		else
		{

			if (cogType == CogType.NEW)
			{
				p_CogNewParticleSystem.enableEmission = false;
				p_CogNewParticleSystem.renderer.enabled = false;
				p_CogNewParticleSystem.transform.parent = this.thisTransform;
			}

			// Hiding puts the label, and the particles of a NEW cog, back under the cog's
			// transform.
			levelNumberSpriteTextTransform.parent = this.thisTransform;
			levelNumberSpriteTextRenderer.enabled = false;
		}
	}

	public IEnumerator AnimateCogNewInNewWorld()
	{
		if (!AudioController.IsPlaying("LabComplete"))
		{
			AudioController.PlayMusic("CheezyLovePuzzle");
		}

		if (p_CogNewParticleSystem)
		{
			p_CogNewParticleSystem.enableEmission = false;
			p_CogNewParticleSystem.renderer.enabled = false;
		}

		// Both scales start at zero so the tweens below can grow them into view after a one-second
		// pause.
		this.levelNumberSpriteTextTransform.localScale = Vector3.zero;
		this.thisTransform.localScale = Vector3.zero;

		yield return new WaitForSeconds(1.0f);

		thisRenderer.enabled = true;
		levelNumberSpriteTextRenderer.enabled = true;
			
		// The label grows to the same digit-based scale that Init sets, while the cog grows to 1.
		// Both take 1 s with an overshoot, and the coroutine waits only for the cog's tween to
		// finish.
		HOTween.To(this.levelNumberSpriteTextTransform, 1, new TweenParms().Prop("localScale", new Vector3(1, 1, 1) * (1 - ((GetLevelNumberString().Length-1) * .2f))).Ease(EaseType.EaseOutBack));
		yield return StartCoroutine(HOTween.To(this.thisTransform, 1, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutBack)).WaitForCompletion());

		if (p_CogNewParticleSystem)
		{
			p_CogNewParticleSystem.enableEmission = true;
			p_CogNewParticleSystem.renderer.enabled = true;
		}

		yield return new WaitForSeconds(1.0f);
		// Map features can take clicks again only after the pop-in and a further second have
		// passed.
		S_MapManager.instance().EnableMapFeatureColliders();
		
		if (!AudioController.IsPlaying("CheezyLovePuzzle"))
		{
			AudioController.PlayMusic("CheezyLovePuzzle");
		}
	}

	private IEnumerator ShowCoroutine(bool show)
	{
		if (show)
		{
			this.renderer.enabled = true;
			yield return StartCoroutine(WaitForFrameEnd());
			this.animation.Play("ShowCog");
		}
	}

	public void SetParent(Transform newParent)
	{
		this.thisTransform.parent = newParent;
	}
	
	public Transform GetTransform()
	{
		return this.thisTransform;
	}
	
	void OnDestroy()
	{
		// The label and particles may be unparented by Show, so they would not be destroyed along
		// with this object; they are destroyed here instead.
		if (levelNumberSpriteText)
			Destroy(levelNumberSpriteText.gameObject);
		if (p_CogNewParticleSystem)
			Destroy(p_CogNewParticleSystem.gameObject);
	}

	public void EnableCollider(bool valueToSet)
	{
		this.collider.enabled = valueToSet;
	}

	public ParticleSystem GetCogNewParticleSystem()
	{
		return this.p_CogNewParticleSystem;
	}
}
