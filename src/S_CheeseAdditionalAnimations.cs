using UnityEngine;

//Skrypt odpowiedzialny za uruchamianie dodatkowych animacji sera
public class S_CheeseAdditionalAnimations : MonoBehaviour 
{
	[SerializeField]
	public Animation p_additionalAnimation;	//Komponent Animator z obiektu dodatkowego
	
	void Start ()
	{
		// Every extra object starts in the idle "mouse0" pose, matching machine state 0.
		p_additionalAnimation.Play("mouse0");
	}
}
