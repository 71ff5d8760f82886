using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Cheese machine singleton: lights, rail, cheese eject animation, machine particles and mouse slot
/// positions.
/// </summary>
public class S_Cheese : S_Mono
{
	private static S_Cheese Instance; //Instancja objektu (Singleton)
	
	protected Vector2 arrayIndex;
	
	public List<S_CheeseAdditionalAnimations> additionalAnimationsObjects;	//Lista obiektów "dodatkowych" z animacjami
	public List<S_MachineParticles> additionalParticles;
	
	public Renderer[]	p_lightbulbs;			// Tablica obiektow (Renderer) zarowek
	
	// Change also S_LevelEditor!! !!! !!! !!!
	[SerializeField]
	private Transform[]	p_mousePositions;		//Tablica punktow pozycjonowania myszy
	private int p_mousePositionIndex;			//Obecny indeks punktu pozycjonowania myszy
	
	[SerializeField]
	private Transform	p_plateTransform;		// Obecny obiekt podkladki pod ser
	[SerializeField]
	private Transform	p_railTransform;		// Wysuwana szyna
	[SerializeField]
	private Transform	p_cheeseTransform;		// Ser
	
	[HideInInspector]
	public bool			p_cheeseOut;			// Czy ser jest juz wysuniety
	[SerializeField]
	private Transform	p_buttonTransform;		// Punkt do ktorego "przyczepiana" jest mysz

	private S_Brick_Manager p_brickManagerScript;//Skrypt managera klockow
	
	[SerializeField]
	private Animation p_Animation;				// Obiekt komponentu Animator
	
    [SerializeField]
    private ParticleSystem p_cheeseParticle;    // Particle Systems

	private int cheeseState;

	private void Awake ()
	{
		// Rejestrujemy Instancjê objektu (singleton)
		if ( Instance == null ) Instance = this;
		
		else Destroy (this.gameObject);

		additionalAnimationsObjects = new List<S_CheeseAdditionalAnimations>();
		additionalParticles = new List<S_MachineParticles>();
	}

	public void Init(Vector2 index)
	{
        p_cheeseParticle.Stop(true);
        p_cheeseParticle.gameObject.SetActive(false);
		
		p_brickManagerScript = S_Brick_Manager.instance();
		
		// Ustaw domyslny indeks myszy
		p_mousePositionIndex = 0;
		
		SetArrayIndex(index);
		
		// Chowamy ser
		HideCheese();
		
		// Plate sits offset from the brick grid position by a fixed (0.5, -1, -1.5) shift.
		p_plateTransform.position = p_brickManagerScript.CalculateBrickPosition(arrayIndex, p_plateTransform) - new Vector3(-0.5f, 1.0f, 1.5f);
			
		if (S_MiniMap.instance() != null)
		{
			S_MiniMap.instance().SetCheeseIcon(arrayIndex.x);
		}
	}
	
	void Start()
	{
		// Extra animated objects and particles are gathered from the whole scene once, after every
		// Awake has run.
		additionalAnimationsObjects.AddRange(FindObjectsOfType<S_CheeseAdditionalAnimations>());
		additionalParticles.AddRange(FindObjectsOfType<S_MachineParticles>());
		
		foreach (S_MachineParticles particle in additionalParticles)
		{
			particle.DisableEmission();
		}
	}
	
	public void HideCheese()
	{	
		p_cheeseOut = false;
		p_cheeseParticle.Stop(true);
        p_cheeseParticle.gameObject.SetActive(false);
		
		// Chowamy ser
		p_Animation.Play("cheeseIn");
		
		if (AudioController.IsPlaying("CheeseAppear"))
			AudioController.Stop("CheeseAppear");
	}
	
	private IEnumerator PutCheese_Update()
	{
		// Particles start only after the eject animation ends, and only if the cheese was not
		// hidden meanwhile.
		yield return StartCoroutine(WaitForTime(p_Animation["cheeseOut"].length));
		
		if (p_cheeseOut)
		{
			p_cheeseParticle.Play(true);
            p_cheeseParticle.gameObject.SetActive(true);
		}
	}

	public void PutCheese()
	{
		// Wstrzymujemy wyjecie sera jezeli jest wysuniety
		if (p_cheeseOut)
			return;

		if (S_Settings.Instance.graphicEffects == true)
			S_Reel.instance().Highlight(false);
		
		AudioController.Play("CheeseAppear");

		S_MusicController.instance().OnMiceReleased();
		
		//Wypuszczamy myszy
		p_brickManagerScript.ReleaseMice();
		
		// Ustaw, ze ser jest wysuniety
		p_cheeseOut = true;

		p_brickManagerScript.StartManagePlayAndSpeedButtonCoroutine();
		p_Animation.Play("cheeseOut");
		StartCoroutine(PutCheese_Update());
	}
	
	public void DestroyObject()
	{
		Destroy(p_plateTransform.gameObject);
		Destroy(this.gameObject);
		
		Instance = null;
	}
	
	// Usun objekt
	public static void DestroyInstance()
	{
		Instance.DestroyObject();
		Instance = null;
	}

	public static S_Cheese instance()
	{
		return Instance;
	}
	
	public void ParentAndPlayButtonAnimation(Transform mouseTransform, int animationNumber)
	{
		AudioController.Play("CheeseButtonPushed");
		
		// Przyczep myszke
		mouseTransform.parent = p_buttonTransform;
		
		// Ustaw przyciski
		SetBulbsAndMachineState(animationNumber + 1);
	}
	
	public Transform GetMouseTransform(int transformIndex, bool increaseMousePositionIndex)
	{
		// The index is not range-checked against the mouse positions array.
		Transform mouseTransform = p_mousePositions[transformIndex];
		
		if (increaseMousePositionIndex == true)
			p_mousePositionIndex++;
		
		return mouseTransform;
	}
	
	//Funkcje i dane o klocku
	public void SetArrayIndex(Vector2 index) {arrayIndex = index;}
	public Vector2 GetArrayIndex() {return arrayIndex;}
	
	public int GetMousePositionIndex()
	{
		return p_mousePositionIndex;
	}
	
	public void SetBulbsAndMachineState(int state, bool setMachine = true)
	{
		cheeseState = state;
		
		for (int i = 0; i < p_lightbulbs.Length; i++)
		{
			// All bulbs go dark first; each case then lights its own subset.
			p_lightbulbs[i].renderer.enabled = false;
		}

		switch (state)
		{
		case 0:
			// Another hack with cheese out animation to play eject mouse when sometimes he don't want to be ejected :P
			if (p_cheeseOut)
			{
				p_Animation.Play("buttonNotPushed");
			}
			else
			{
				p_railTransform.localPosition = new Vector3(0.0f, 0.0875828f, 0.0f);
				p_railTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

				p_cheeseTransform.localPosition = new Vector3(-0.001601773f, 0.004288f, 0.0005531688f);
				p_cheeseTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				
				HideCheese();
			}
			
			foreach (S_CheeseAdditionalAnimations animObject in additionalAnimationsObjects)
			{
				animObject.p_additionalAnimation.Play("mouse0");
			}
			
			foreach (S_MachineParticles particle in additionalParticles)
			{
				particle.DisableEmission();
			}
			
			p_mousePositionIndex = 0;
			
			break;
		case 1:
			for (int i = 0; i < p_lightbulbs.Length; i++)
			{
				// State 1 lights only bulb 0.
				if (i == 0)
					p_lightbulbs[i].renderer.enabled = true;
			}
				
			// Wyswietlamy wlasciwa animacje
			p_Animation.Play("pushButton0");
			
			// Powiadom wszystkie obiekty dodatkowe o zmianie poziomu "glosu" myszy
			foreach (S_CheeseAdditionalAnimations animObject in additionalAnimationsObjects)
			{
				animObject.p_additionalAnimation.Play("mouse1");
			}
			
			foreach (S_MachineParticles particle in additionalParticles)
			{
				particle.EnableEmission();
			}
				
			p_mousePositionIndex = 1;	//stan wlacznika 1 odpowiada indeksowi pozycji myszy 1	
			
			break;
		case 2:
			for (int i = 0; i < p_lightbulbs.Length; i++)
			{
				// State 2 lights every bulb except index 2.
				if (i != 2)
					p_lightbulbs[i].renderer.enabled = true;
			}
				
			// Wyswietlamy wlasciwa animacje
			p_Animation.Play("pushButton1");
			
			// Powiadom wszystkie obiekty dodatkowe o zmianie poziomu "glosu" myszy
			foreach (S_CheeseAdditionalAnimations animObject in additionalAnimationsObjects)
			{
				animObject.p_additionalAnimation.Play("mouse2");
			}
			
			foreach (S_MachineParticles particle in additionalParticles)
			{
				particle.EnableEmission();
			}
				
			p_mousePositionIndex = 2;	//stan wlacznika 2 odpowiada indeksowi pozycji myszy 2	
			
			break;
		case 3:
			for (int i = 0; i < p_lightbulbs.Length; i++)
			{
				p_lightbulbs[i].renderer.enabled = true;
			}

			// Wyswietlamy wlasciwa animacje
			p_Animation.Play("pushButton2");
			
			// Powiadom wszystkie obiekty dodatkowe o zmianie poziomu "glosu" myszy
			foreach (S_CheeseAdditionalAnimations animObject in additionalAnimationsObjects)
			{
				animObject.p_additionalAnimation.Play("mouse3");
			}
			
			foreach (S_MachineParticles particle in additionalParticles)
			{
				particle.EnableEmission();
			}
				
			// State 3 wraps the mouse slot back to 0.
			p_mousePositionIndex = 0;	//stan wlacznika 3 odpowiada indeksowi pozycji myszy 0	
			
			break;
		}
	
		if (setMachine == true)
			p_brickManagerScript.PlayMachineAnimations(state-1);
	}

	public int GetCheeseState()
	{
		return cheeseState;
	}
	
	public void SetMousePositionIndex(int newPositionIndex)
	{
		p_mousePositionIndex = newPositionIndex;
	}
	
	public float GetCheeseOutAnimationLength()
	{
		return p_Animation["cheeseOut"].length;
	}
	
	public Vector3 GetWorldPosition()
	{
		return p_plateTransform.position;
	}
	
	public Animation GetAnimation()
	{
		return p_Animation;
	}
}
