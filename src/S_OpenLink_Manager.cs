using UnityEngine;

/// <summary>
/// Shares a custom level: shows the level's file in the system's file browser, so the player can
/// pass it on. The first copy survives scene loads; later copies destroy themselves.
/// </summary>
public class S_OpenLink_Manager : MonoBehaviour
{
	public static S_OpenLink_Manager instance;

	void Awake()
	{
		if (instance)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	/// <summary>
	/// fileName is the level's file in the custom levels folder ("level_name.mcl"); an empty name
	/// shows the folder with nothing selected.
	/// </summary>
	public void ShowCustomLevel(string fileName)
	{
		S_Settings.Instance.ShowCustomLevelsFolder(fileName);
	}
}
