/*
 * Loader variant that keeps the vSync, anti-aliasing, texture and effects rows hidden except when
 * stepping right lands on quality level 3, and whose language stepping passes over the key cz.
 * Quality changes run through the base methods first, and then the four roots are shown or hidden;
 * the rows themselves still update as in S_Loader.
 */
using UnityEngine;
using System;

public class S_LoaderCasual : S_Loader
{
	/// <summary>
	/// Parent objects of the four custom rows, switched on and off as whole groups.
	/// </summary>
	public GameObject vSyncControlsRoot;
	public GameObject antiAliasingControlsRoot;
	public GameObject texturesControlsRoot;
	public GameObject effectsControlsRoot;

	/// <summary>
	/// Builds the controls label and buttons in the same way as S_Loader.
	/// </summary>
	protected override void InitControlsList()
	{
		controlsKey = "controls" + (int)selectedInputType;
		controlsTypeTextMesh.text = S_Locals.instance.GetCurrentLanguageString(controlsKey);
		
		SetControlsButtons();
	}
	
	protected override void SetControlsButtons()
	{
		int inputID = (int)selectedInputType;
		
		if(inputID == Enum.GetNames(typeof(InputTypeDisplayName)).Length - 1)
		{
			controlsRightButton.SetActive(false);
		}
		else
		{
			controlsRightButton.SetActive(true);
		}
		
		if(inputID == 0)
		{
			controlsLeftButton.SetActive(false);
		}
		else
		{
			controlsLeftButton.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the groups for any level but 3 and never shows them, so the base custom-row buttons,
	/// which set level 3 and call this, leave the groups as they were.
	/// </summary>
	protected override void SetQualityButtons()
	{
		base.SetQualityButtons();
		
		if(qualitySetting != 3)
		{
			vSyncControlsRoot.SetActive(false);
			effectsControlsRoot.SetActive(false);
			texturesControlsRoot.SetActive(false);
			antiAliasingControlsRoot.SetActive(false);
		}
	}
	
	/// <summary>
	/// Stepping left always hides the groups, whatever level is reached.
	/// </summary>
	protected override void GoLeftQuality()
	{
		base.GoLeftQuality();
		
		vSyncControlsRoot.SetActive(false);
		effectsControlsRoot.SetActive(false);
		texturesControlsRoot.SetActive(false);
		antiAliasingControlsRoot.SetActive(false);
	}
	
	/// <summary>
	/// Only landing on level 3 shows the groups.
	/// </summary>
	protected override void GoRightQuality()
	{
		base.GoRightQuality();
		
		if(qualitySetting == 3)
		{
			vSyncControlsRoot.SetActive(true);
			effectsControlsRoot.SetActive(true);
			texturesControlsRoot.SetActive(true);
			antiAliasingControlsRoot.SetActive(true);
		}
	}

	/// <summary>
	/// Mirror of GoRightLanguages one index down, skipping cz in the same way.
	/// </summary>
	protected override void GoLeftLanguages()
	{
		S_Locals localsScript = S_Locals.instance;
		
		--selectedLanguageIndex;
		
		selectedLanguageKey = localsScript.languageKeys[selectedLanguageIndex];

		if(selectedLanguageKey == "cz")
		{
			--selectedLanguageIndex;
			
			selectedLanguageKey = localsScript.languageKeys[selectedLanguageIndex];
		}
		
		languageNameTextMesh.text = localsScript.languageNames[selectedLanguageIndex];
		
		SetLanguageButtons(localsScript);

		localsScript.SetLanguageByKey(selectedLanguageKey);
		
		SetLabels(true);

		languageNameTextMesh.GetComponent<S_GUI_TextMeshElement>().OverrideFontStyle(S_Locals.instance);
	}
	
	/// <summary>
	/// Steps one more index when the new key is cz, so that language is passed over; for example
	/// with keys a, cz, b, stepping right from a lands on b. Only stepping skips it, so a saved cz
	/// key can still be selected by InitLanguageList.
	/// </summary>
	protected override void GoRightLanguages()
	{
		S_Locals localsScript = S_Locals.instance;
		
		++selectedLanguageIndex;
		
		selectedLanguageKey = localsScript.languageKeys[selectedLanguageIndex];
 		
		if(selectedLanguageKey == "cz")
		{
			++selectedLanguageIndex;
			
			selectedLanguageKey = localsScript.languageKeys[selectedLanguageIndex];
		}

		languageNameTextMesh.text = localsScript.languageNames[selectedLanguageIndex];
		
		// Button ends are set from the index after any skip.
		SetLanguageButtons(localsScript);
		
		localsScript.SetLanguageByKey(selectedLanguageKey);
		
		SetLabels(true);

		languageNameTextMesh.GetComponent<S_GUI_TextMeshElement>().OverrideFontStyle(S_Locals.instance);
	}
}
