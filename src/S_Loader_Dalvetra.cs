/*
 * Casual loader variant that each frame shows the second logo renderer instead of the first while
 * the current language key is rus, and steps through every language, cz included, like S_Loader.
 */
using UnityEngine;

public class S_Loader_Dalvetra : S_LoaderCasual
{
	public Renderer normalLogo;
	public Renderer russianLogo;


	private S_Locals localsScript;

	/// <summary>
	/// Caches S_Locals after the base Start has set the sound volume; Update relies on this cache.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		localsScript = S_Locals.instance;
	}

	private void Update()
	{	// russian logo
		// Checked every frame, so the logo follows the language as soon as the language row
		// changes it.
		if(localsScript.GetCurrentLanguageKey() == "rus")
		{
			normalLogo.enabled = false;
			russianLogo.enabled = true;

		}
		else
		{
			russianLogo.enabled = false;
			normalLogo.enabled = true;
		}
	}

	/// <summary>
	/// Same stepping as S_Loader, so no language key is skipped here.
	/// </summary>
	protected override void GoRightLanguages()
	{
		S_Locals localsScript = S_Locals.instance;
		
		++selectedLanguageIndex;
		
		selectedLanguageKey = localsScript.languageKeys[selectedLanguageIndex];
		
		languageNameTextMesh.text = localsScript.languageNames[selectedLanguageIndex];
		
		SetLanguageButtons(localsScript);
		
		localsScript.SetLanguageByKey(selectedLanguageKey);
		
		SetLabels(true);

		languageNameTextMesh.GetComponent<S_GUI_TextMeshElement>().OverrideFontStyle(S_Locals.instance);
	}
	
	protected override void GoLeftLanguages()
	{
		S_Locals localsScript = S_Locals.instance;
		
		--selectedLanguageIndex;
		
		selectedLanguageKey = localsScript.languageKeys[selectedLanguageIndex];
		
		languageNameTextMesh.text = localsScript.languageNames[selectedLanguageIndex];
		
		SetLanguageButtons(localsScript);
		
		localsScript.SetLanguageByKey(selectedLanguageKey);
		
		SetLabels(true);

		languageNameTextMesh.GetComponent<S_GUI_TextMeshElement>().OverrideFontStyle(S_Locals.instance);
	}
}
