/*
 * Keeps one loader object alive across scene loads, destroying any later duplicate on wake.
 */
using UnityEngine;

public class S_AssetsLoader : MonoBehaviour
{
	public GameObject[] prefabsToLoadOnStart;

	static S_AssetsLoader Instance;  
	
	void Awake()
	{
       if (Instance) 
		{
			Destroy(gameObject);
		}
       else
		{
			DontDestroyOnLoad(gameObject);
		
			Instance = this;
		}
	}
}
