/*
 * Drives the cat character's animations as a small state machine keyed by CatState. Other code
 * calls SetState, which accepts only some transitions and starts the matching clip. The
 * On...AnimationEnd methods then return the cat to IDLE, or move it on to LOOSE. Clip names are
 * built from a prefix plus an index bounded by the serialized clip arrays' lengths, so the
 * Animation component must hold clips named that way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class S_Cat : S_Mono
{
	private static S_Cat Instance;
	private int idleState;
	public Transform catRootTransform;
	
	public enum CatState
	{
		IDLE,
		SHOW,
		ANIMA_COLLECTED,
		MOUSE_DEATH,
		WIN,
		LOOSE
	}
	
	[SerializeField]
	private AnimationClip[] p_showAnimations;
	[SerializeField]
	private AnimationClip[] p_idleAnimations;
	[SerializeField]
	private AnimationClip[] p_animaCollectAnimations;
	[SerializeField]
	private AnimationClip[] p_mouseDeathAnimations;
	[SerializeField]
	private AnimationClip[] p_winAnimations;
	[SerializeField]
	private AnimationClip[] p_looseAnimations;
	public Animation catAnimations;
	public SkinnedMeshRenderer meshRenderer;
	public Renderer catWibrysy;
	
	[SerializeField]
	private CatState p_currentCatState;
	
	public Material catAccessoriesLowMaterial;
	public GameObject glassesPrefab;
	public Transform glassesParent;
	public Renderer[] accessoresRenderers;
	private Renderer glassesRenderer;
	
	private void Awake()
	{
		if (Instance)
		{
			Destroy (gameObject);
		}
		else
		{
			Instance = this;
		}
		
		// The glasses prefab is spawned under glassesParent at zero local offset. Its renderer is
		// kept so Show can toggle it together with the body.
		GameObject o = Instantiate(glassesPrefab) as GameObject;
		Transform t = o.transform;
		t.parent = glassesParent;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		glassesRenderer = t.renderer;
	}
	
	// Use this for initialization
	void Start ()
	{
		if (S_Settings.Instance.graphicEffects == false)
		{
			foreach (Renderer r in accessoresRenderers)
			{
				r.material = catAccessoriesLowMaterial;
			}
		}
		
		S_Brick_Manager.instance().SetCatMaterialProperties(meshRenderer.materials[1]);
	}
	
	private void OnAnimaCollectedAnimationEnd()
	{
		if (p_currentCatState == CatState.ANIMA_COLLECTED)
			SetState(CatState.IDLE);
	}
	
	private void OnShowAnimationEnd()
	{
		if (p_currentCatState == CatState.SHOW)
			SetState(CatState.IDLE);
	}
	
	/// <summary>
	/// If mice remain, a finished death clip returns the cat to IDLE. If none remain it goes to
	/// LOOSE, except while the brick manager is loading the last state, when it returns to IDLE.
	/// </summary>
	private void OnMouseDeathAnimationEnd()
	{
		if (S_Brick_Manager.instance().GetMouseCount() > 0)
		{
			if (p_currentCatState == CatState.MOUSE_DEATH)
				SetState(CatState.IDLE);
		}
		else
		{
			if (!S_Brick_Manager.instance().LoadingLastState)
			{
				SetState(CatState.LOOSE);
			}
			else
				SetState(CatState.IDLE);
		}
	}
	
	/// <summary>
	/// Cycles idleState 0→1→2→0. State 0 plays idle0 unless it is already playing, state 1 plays a
	/// random variant, and state 2 plays idle0 and wraps back to 0.
	/// </summary>
	private void	OnIdleAnimationEnd()
	{
		if (p_currentCatState == CatState.IDLE)
		{
			if (idleState == 0)
			{
				++idleState;
				if (!catAnimations.IsPlaying("idle0"))
					catAnimations.Play("idle0");
			}
			else if (idleState == 1)
			{
				// Integer Random.Range excludes its upper bound, so with four idle clips this
				// picks idle1 to idle3 and never idle0.
				int randAnimation = Random.Range(1, p_idleAnimations.Length);
				string animation = "idle" + randAnimation.ToString();
				catAnimations.Play(animation);
				
				++idleState;
			}
			else if (idleState == 2)
			{
				catAnimations.Play("idle0");
				
				idleState = 0;
			}
		}
	}
	
	private void OnWinAnimationEnd()
	{
		SetIdleAnimation();
	}
	
	private void SetIdleAnimation()
	{
		idleState = 0;
		p_currentCatState = CatState.IDLE;
		catAnimations.Play("idle0");
	}
	
	/// <summary>
	/// With repeat false the show clip starts. With repeat true the cat only falls back to idle if
	/// it is not idle already. Either way the cat is parented to the brick camera.
	/// </summary>
	private void SetShowAnimation(bool repeat)
	{
		idleState = 0;
		if (repeat == false)
		{
			p_currentCatState = CatState.SHOW;
			catAnimations.Play("show0");
		}
		else
		{
			if (p_currentCatState != CatState.IDLE)
				SetIdleAnimation();
		}

		instance().ParentToCamera(true);
	}
	
	private void SetAnimaCollectedAnimation()
	{
		p_currentCatState = CatState.ANIMA_COLLECTED;
		
		int numberOfAnima = S_Brick_Manager.instance().GetNumberOfCollectedAnima();
		
		int animationNumber = 0;
		
		// The collected count is capped at 4, so 2 plays anima2 and 7 plays anima4.
		if (numberOfAnima > 3)
			animationNumber = 4;
		else
			animationNumber = numberOfAnima;
		
		string animaName = "anima" + animationNumber.ToString();
		catAnimations.CrossFade(animaName, 0.5f);
	}
	
	private void SetMouseDeathAnimation()
	{
		p_currentCatState = CatState.MOUSE_DEATH;
		
		int randAnimation = Random.Range(0, p_mouseDeathAnimations.Length);
		string animation = "mouse_death" + randAnimation.ToString();
		catAnimations.CrossFade(animation, 0.5f);
	}
	
	private void SetWinAnimation()
	{
		p_currentCatState = CatState.WIN;
		
		int randAnimation = Random.Range(0, p_winAnimations.Length);
		string animation = "win" + randAnimation.ToString();
		catAnimations.CrossFade(animation, 0.5f);
	}
	
	private void SetLooseAnimation()
	{
		p_currentCatState = CatState.LOOSE;
		
		int randAnimation = Random.Range(0, p_looseAnimations.Length);
		// Index 0 plays defeat0Start and queues defeat0Loop after it, and any other index plays
		// defeat1.
		if (randAnimation == 0)
		{
			catAnimations.CrossFade("defeat0Start");
			catAnimations.PlayQueued("defeat0Loop");
		}
		else
		{
			catAnimations.CrossFade("defeat1");
		}
	}

	/// <summary>
	/// Requests for the current state are ignored. IDLE is refused after WIN or LOOSE,
	/// ANIMA_COLLECTED and MOUSE_DEATH start only from IDLE, and SHOW always runs and also starts
	/// Show(true).
	/// </summary>
	public void SetState(CatState newState, bool repeat = false)
	{
		if (newState != p_currentCatState)
		{
			if (newState == CatState.IDLE)
			{
				if (p_currentCatState != CatState.WIN && p_currentCatState != CatState.LOOSE)
					SetIdleAnimation();
			}
			else if (newState == CatState.ANIMA_COLLECTED)
			{
				if (p_currentCatState == CatState.IDLE)
					SetAnimaCollectedAnimation();
			}
			else if (newState == CatState.MOUSE_DEATH)
			{
				if (p_currentCatState == CatState.IDLE)
					SetMouseDeathAnimation();
			}
			else if (newState == CatState.SHOW)
			{
				SetShowAnimation(repeat);
		        StartCoroutine(Show(true));
			}
			else if (newState == CatState.WIN)
			{
				if (p_currentCatState != CatState.WIN)
					SetWinAnimation();
			}
			else if (newState == CatState.LOOSE)
			{
				if (p_currentCatState != CatState.LOOSE)
					SetLooseAnimation();
			}
		}
	}
	
    public IEnumerator Show(bool ifShow)
    {   
        // Waits on WaitForFrameEnd before switching every cat renderer, the glasses included, on
        // or off together.
        yield return StartCoroutine(WaitForFrameEnd());
 
		foreach (Renderer r in accessoresRenderers)
		{
        	r.enabled = ifShow;
		}
		
        meshRenderer.enabled = ifShow;
        catWibrysy.enabled = ifShow;
		glassesRenderer.enabled = ifShow;
    }
	
	public void ChangeAnimationSpeed(bool isActivePauseEnabled = false)
	{
		if (isActivePauseEnabled == true)
		{
			foreach (AnimationState state in catAnimations)
			{
				state.speed = 0.0f;
			}
		}
		else
		{
			// Dividing by timeScale cancels global time scaling. At timeScale 0.5 the clips run at
			// speed 2, so their effective pace stays 1.
			float speed = 1.0f / Time.timeScale;
			foreach (AnimationState state in catAnimations)
			{
				state.speed = speed;
			}
		}
	}
	
	public void ParentToCamera(bool ifParent)
	{
		if (ifParent == true)
		{
			catRootTransform.parent = S_Brick_Manager.instance().GetBrickCameraTransform();
			// The cat stays at a fixed local offset from the brick camera. Passing false detaches
			// it to the scene root.
			catRootTransform.localPosition = new Vector3(0.0f, -16.0f, 30.0f);
		}
		else
		{
			catRootTransform.parent = null;
		}
	}	
	
	public static S_Cat instance(){ return Instance; }
}
