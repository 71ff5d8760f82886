/*
 * Holds sets of tutorial prefabs, one set per input scheme, in one instance that persists across
 * scenes. GetTutorial returns the prefab for a tutorial index from the set that matches the
 * current input type.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class S_TutorialSet
{
	[SerializeField]
	private GameObject[] tutorialPrefabsArray;
	
	public S_TutorialSet () 
	{
		// Each new set starts with 22 empty slots.
		tutorialPrefabsArray = new GameObject[22];
	}

	public GameObject GetTutorialPrefab(int index)
	{
		return tutorialPrefabsArray[index];
	}
	
	public void SetTutorialPrefab(int index, GameObject tutorialPrefab)
	{
		tutorialPrefabsArray[index] = tutorialPrefab;
	}

	public int GetTutorialArrayLength()
	{
		return tutorialPrefabsArray.Length;
	}
}

[System.Serializable]
public class S_TutorialManager : MonoBehaviour 
{
	[SerializeField][HideInInspector]
	public List<S_TutorialSet> tutorialArraysList;
	
	static S_TutorialManager instance;
	
	void Awake () 
	{
		// The first instance persists across scene loads; any later one destroys itself.
		if (instance == null)
		{
			instance = this;
			
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public GameObject GetTutorial(int tutorialIndex)
	{
		S_InputManager inputManager = S_InputManager.instance();

		int arrayIndex = 0;
		// Keyboard and mouse share set 0, and every other input type uses its enum value minus
		// one, so a type with value 3 reads set 2.
		if(inputManager.CurrentInputType == S_InputManager.InputType.Keyboard || inputManager.CurrentInputType == S_InputManager.InputType.Mouse)
			arrayIndex = 0;
		else
			arrayIndex = (int)inputManager.CurrentInputType - 1;
			
		// An index outside the list or the set's array throws rather than returning null.
		return tutorialArraysList[arrayIndex].GetTutorialPrefab(tutorialIndex);
	}

	public static S_TutorialManager Instance
	{
		get {return instance;}
	}
}
