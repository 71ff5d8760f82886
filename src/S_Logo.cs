/*
 * Runs the splash logo. After 1.5 s the logo panel comes in with the MiriZa sound, and it is
 * hidden once the clip length minus the transition's animParams count has passed. When dismissed,
 * it loads the menu scene asynchronously and destroys its parent object.
 */
using UnityEngine;
 
public class S_Logo : MonoBehaviour
{
  EZTransition bringInTransition;
  EZTransition dismissTransition;

  public UIPanel logoPanel;
  public UIPanel overlayPanel; // Just a black panel to hide movement
  
	// Use this for initialization
	void Start () 
  {
    bringInTransition = logoPanel.GetTransition(UIPanelManager.SHOW_MODE.BringInForward);
    dismissTransition = logoPanel.GetTransition(UIPanelManager.SHOW_MODE.DismissForward);

    bringInTransition.AddTransitionEndDelegate(PlayCrunchingSound);
    dismissTransition.AddTransitionEndDelegate(CleanUpLogo);

    Invoke("StartLogo", 1.5f);
  }

  void StartLogo()
  {
    logoPanel.BringIn();
    AudioController.Play("MiriZa", S_Settings.Instance.sfxVolume, 0.0f, 0.0f);
  }

  void PlayCrunchingSound(EZTransition transition)
  {
    // A 3 s clip with one anim param waits 2 s.
    Invoke("HideLogo", AudioController.GetAudioItem("MiriZa").subItems[0].Clip.length - transition.animParams.Length);
  }

  void CleanUpLogo(EZTransition transition)
  {
    if(transition.MainSubject != null)
    {
      Application.LoadLevelAsync(S_Settings.Instance.menuSceneName);
      Destroy(transform.parent.gameObject);
    }
  }

  void HideLogo()
  {
    overlayPanel.BringIn();
    logoPanel.Dismiss();
  }

  bool skipped = false;
	
	// Update is called once per frame
	void Update () 
  {
	  // The first key press hides the logo at once and cancels all pending invokes, including a
	  // StartLogo not yet run.
	  if(Input.anyKeyDown && skipped == false)
    {
      skipped = true;
      HideLogo();
      CancelInvoke();
    }
	}
}
