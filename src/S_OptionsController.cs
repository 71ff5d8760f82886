/*
 * Binds the options screen to S_Settings and AudioController. Start copies the saved volumes,
 * tooltip and tutorial flags and the current language into the widgets, then registers slider
 * delegates that write changes back to settings and to the "SFX" and "Music" audio categories. The
 * language arrows step the S_Locals language index and save the new key. While the component is
 * enabled, a coroutine plays a test sound for as long as the SFX slider knob is held. The toggle
 * handlers flip settings flags and play an on or off click.
 */
using System.Collections;
using UnityEngine;

public class S_OptionsController : S_Mono {
	
	public UISlider sfxVolumeSlider;
	public UISlider musicVolumeSlider;
	
	public UIStateToggleBtn tooltipsToggleBtn;
	public UIStateToggleBtn tutorialsToggleBtn;

	public GameObject leftLanguageButton;
	public GameObject rightLanguageButton;
	public TextMesh languageLabel;

	private S_Locals localsScript;

	/// <summary>
	/// The same id is played while the SFX knob is held and stopped in OnDisable.
	/// </summary>
	private string testSoundID = "ReelSpin";

	void Start () {
		S_Settings settingsInstance = S_Settings.Instance;
		localsScript = S_Locals.instance;

		// ---- Init volume
		float sfxVolume = settingsInstance.GetSfxVolume();
        sfxVolumeSlider.defaultValue = sfxVolume;
		sfxVolumeSlider.Value = sfxVolume;
		// The delegate is attached only after the saved value is assigned, so that assignment is
		// never handled by SoundSliderChanged.
		sfxVolumeSlider.SetValueChangedDelegate(SoundSliderChanged);

		float musicVolume = settingsInstance.GetMusicVolume();
        musicVolumeSlider.defaultValue = musicVolume;
		musicVolumeSlider.Value = musicVolume;
		musicVolumeSlider.SetValueChangedDelegate(MusicSliderChanged);

		// ---- Init tooltips
		bool tooltipsDisabled = settingsInstance.GetTooltipsDisabled();
		if(tooltipsToggleBtn != null) {
			// Toggle state 1 stands for disabled and 0 for enabled; defaultState is set along with
			// the current state so both match the saved flag.
			if(tooltipsDisabled == true) {
				tooltipsToggleBtn.defaultState = 1;
				tooltipsToggleBtn.SetToggleState(1);
			}
			else {
				tooltipsToggleBtn.defaultState = 0;
				tooltipsToggleBtn.SetToggleState(0);
			}		
		}
		
		// ---- Init tutorials
		bool tutorialsDisabled = settingsInstance.GetTutorialsDisabled();
		if(tutorialsDisabled == true) {
			tutorialsToggleBtn.defaultState = 1;
			tutorialsToggleBtn.SetToggleState(1);
		}
		else {
			tutorialsToggleBtn.defaultState = 0;
			tutorialsToggleBtn.SetToggleState(0);
		}
		
		SetLanguageButtons();
	}

	#region Language
	private void SetLanguageButtons() {
		// We set the label text from here, becase we do not want non-pickable languages labels to be seen
		// unfortunately the only way to do that is to remove rendering text letters and replace with boxes..
		if(languageLabel != null) {
			languageLabel.text = S_Locals.instance.GetCurrentLanguageName();
		}

		if(leftLanguageButton == null || rightLanguageButton == null) {
			return;
		}
		
		// With three languages, index 0 shows only the right arrow, index 2 only the left, and
		// index 1 both, so the arrows never offer a step past either end.
		if(localsScript.GetCurrentLanguageIndex() == 0) {
			leftLanguageButton.SetActive(false);
			rightLanguageButton.SetActive(true);
		}
		else if(localsScript.GetCurrentLanguageIndex() == (localsScript.GetNumberOfLanguages()-1)) {
			leftLanguageButton.SetActive(true);
			rightLanguageButton.SetActive(false);
		}
		else {
			leftLanguageButton.SetActive(true);
			rightLanguageButton.SetActive(true);
		}
	}

	private void ChangeLanguageRight() {
		System.Collections.Generic.List<GameObject> exceptionButtons = new System.Collections.Generic.List<GameObject>();
		exceptionButtons.Add(leftLanguageButton);
		exceptionButtons.Add(rightLanguageButton);
		// The language coroutine runs synchronously only up to its first yield, so the arrows and
		// the saved key below reflect whatever index it has set by then.
		StartCoroutine(localsScript.ChangeLanguage(localsScript.GetCurrentLanguageIndex()+1, exceptionButtons));
		SetLanguageButtons();
		S_Settings.Instance.SaveLanguageToXMLFile(localsScript.GetCurrentLanguageKey());
	}

	private void ChangeLanguageLeft() {
		System.Collections.Generic.List<GameObject> exceptionButtons = new System.Collections.Generic.List<GameObject>();
		exceptionButtons.Add(leftLanguageButton);
		exceptionButtons.Add(rightLanguageButton);
		StartCoroutine(localsScript.ChangeLanguage(localsScript.GetCurrentLanguageIndex()-1, exceptionButtons));
		SetLanguageButtons();
		S_Settings.Instance.SaveLanguageToXMLFile(localsScript.GetCurrentLanguageKey());
	}
	#endregion

	#region Audio
	/// <summary>
	/// Stops the test sound so it does not keep playing after the panel closes mid-drag.
	/// </summary>
	protected override void OnDisable() {
		if(AudioController.IsPlaying(testSoundID)) {
			AudioController.Stop(testSoundID);
		}
	}
	
	protected override void OnEnable() {
		StartCoroutine(CheckIfSFXSliderChanged());
	}

	/// <summary>
	/// Polls once per frame. The sound is started only when it is not already playing, so it is not
	/// restarted every frame, and it stops as soon as the knob is back in its NORMAL state.
	/// </summary>
	private IEnumerator CheckIfSFXSliderChanged() {
		while(enabled) {
			if(sfxVolumeSlider.GetKnob() != null) {
				if(sfxVolumeSlider.GetKnob().controlState != UIButton.CONTROL_STATE.NORMAL) {
					if(!AudioController.IsPlaying(testSoundID)) {
						AudioController.Play(testSoundID);
					}
				}
				else {
					AudioController.Stop(testSoundID);
				}
			}
			yield return null;
		}
	}
	
	private void SoundSliderChanged(IUIObject obj) {
		S_Settings.Instance.SetSfxVolume((obj as UISlider).Value);
		AudioController.SetCategoryVolume("SFX", sfxVolumeSlider.Value);
		
		// we change the volume of the sounds individually, because setting the 
		// category volume will not be enough since some sounds have custom volumes
		AudioObject[] currentPlayingSFXObj = AudioController.GetPlayingAudioObjectsInCategory("SFX", true);
		foreach(AudioObject audioObj in currentPlayingSFXObj) {
			audioObj._ApplyVolumeBoth();
		}
	}

	private void MusicSliderChanged(IUIObject obj) {
		S_Settings.Instance.SetMusicVolume((obj as UISlider).Value);
		AudioController.SetCategoryVolume("Music", musicVolumeSlider.Value);
	}
	#endregion

	#region Tooltip Tutorial Slider Buttons
	private void TooltipsToggleBtnPressed() {
		// The returned flag is treated as the new disabled state: true plays ToggleOff and false
		// plays ToggleOn.
		if(S_Settings.Instance.ChangeTooltipsDisabled() == true) {
			AudioController.Play("ToggleOff");
		}
		else {
			AudioController.Play("ToggleOn");
		}
	}

	private void TutorialsToggleBtnPressed() {
		if(S_Settings.Instance.ChangeTutorialsDisabled() == true) {
			AudioController.Play("ToggleOff");
		}
		else {
			AudioController.Play("ToggleOn");
		}
	}
	#endregion

	/// <summary>
	/// These set the slider that S_InputManager stores in InputOverridingSlider.
	/// </summary>
	private void SetMusicSliderInInputManager() {
		S_InputManager.instance().InputOverridingSlider = musicVolumeSlider;
	}

	private void SetSFXSliderInInputManager() {
		S_InputManager.instance().InputOverridingSlider = sfxVolumeSlider;
	}
}
