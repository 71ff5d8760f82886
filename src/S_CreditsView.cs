/*
 * Builds paged credits from localized strings and shows one team per view as stacked label
 * objects. Init runs on the first enable only. It counts the keys creditsTeam0, creditsTeam1, ...
 * and, for each team, its PositionN and PositionNPeople entries, storing positions and people in
 * flat lists with a count per team. Each view lays out labels downward from y 0.4. When a team
 * runs past -0.8, the row to resume from is recorded, and the next view draws that team's
 * remaining rows first. Next and previous destroy the current labels and rebuild the view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class S_CreditsView : MonoBehaviour
{
	public GameObject	teamLabelPrefab;
	public GameObject	positionLabelPrefab;
	public GameObject	peopleLabelPrefab;
	public SpriteRoot	parentForLabels;
	public Transform	panelTransform;
	public GameObject	nextButton;
	public GameObject	prevButton;
	
	private string[]	teamStrings;
	private int[]		positionsInEachTeam;
	private bool[]		teamFitsOnOneScreen;
	private int[]		continueOnNextViewFrom;
	private List<string>	positionStrings;
	private List<string>	peopleStrings;
	private bool			initialized = false;
	
	//backward and forward manipulation
	private List<GameObject>	labelsGameObjects;
	public  int					currentView;
	private float				currentYPosition;
	
	private void OnEnable()
	{
		if (!initialized)
		{
			Init();
		}
		
		StartCoroutine(OnEnableCoroutine());
	}
	
	/// <summary>
	/// Polls at each frame end until the previous button's sprite element is initiated, then always
	/// restarts at view 0.
	/// </summary>
	private IEnumerator OnEnableCoroutine()
	{
		S_GUI_SpriteElement prevButtonSpriteScript = prevButton.GetComponent<S_GUI_SpriteElement>();
		while (!prevButtonSpriteScript.IsInititated())
		{
			yield return new WaitForEndOfFrame();
		}

		currentView = 0;
		ShowView(currentView);		
	}
	
	/// <summary>
	/// The key scan stops at the first missing index, so creditsTeam0, 1 and 3 give two teams.
	/// </summary>
	private void Init()
	{
		labelsGameObjects = new List<GameObject>();
		positionStrings = new List<string>();
		peopleStrings = new List<string>();
		
		bool keepLooping = true;
		int teamCounter = 0;
		S_Locals localesScript;
		localesScript = S_Locals.instance;
		while (keepLooping)
		{
			if (localesScript.IsStringAvailableInCurrentLanguage("creditsTeam" + teamCounter.ToString()))
			{
				teamCounter++;
			}
			else
			{
				keepLooping = false;
			}
		}
		teamStrings = new string[teamCounter];
		positionsInEachTeam = new int[teamCounter];
		teamFitsOnOneScreen = new bool[teamCounter];
		continueOnNextViewFrom = new int[teamCounter];
		for (int i = 0; i < teamStrings.Length; i++)
		{
			teamStrings[i] = localesScript.GetCurrentLanguageString("creditsTeam" + i.ToString());
		}
		
		string localeString = string.Empty;
		for (int i = 0; i < teamStrings.Length; i++)
		{
			int j = 0;
			keepLooping = true;
			while (keepLooping)
			{
				localeString = "creditsTeam" + i.ToString() + "Position" + j.ToString();
				if (localesScript.IsStringAvailableInCurrentLanguage(localeString))
				{
					positionStrings.Add(localesScript.GetCurrentLanguageString(localeString));
					peopleStrings.Add(localesScript.GetCurrentLanguageString(localeString + "People"));
					j++;
				}
				else
				{
					keepLooping = false;
				}
				// This ends as the team's position count. The flat lists are indexed by adding up
				// the counts of earlier teams.
				positionsInEachTeam[i] = j;
			}
		}
		
		initialized = true;
	}
	
	private void ShowView(int viewNumber)
	{
		currentYPosition = 0.4f;
		// From view 1 on, if the previous team overflowed, its remaining rows are drawn first and
		// the current team follows below them.
		if (currentView != 0)
		{
			if (!teamFitsOnOneScreen[currentView - 1])
			{
				InstantiateLabelsForView(currentView - 1, continueOnNextViewFrom[currentView - 1]);
				InstantiateLabelsForView(currentView);
			}
			else
			{
				InstantiateLabelsForView(currentView);
			}
		}
		else
		{
			InstantiateLabelsForView(currentView);
		}
		
		// The first view hides Previous, the last team's view hides Next, and any other view shows
		// both buttons.
		if (currentView == 0)
		{
			prevButton.SetActive(false);
			nextButton.SetActive(true);
		}
		else if (currentView == teamStrings.Length - 1)
		{
			prevButton.SetActive(true);
			nextButton.SetActive(false);
		}
		else
		{
			prevButton.SetActive(true);
			nextButton.SetActive(true);
		}
	}
	
	private void InstantiateLabelsForView(int viewNumber, int startingFrom = 0)
	{
		if (startingFrom == 0)
		{
			//instansiate team name label
			InstantiateLabel(teamLabelPrefab, currentYPosition, teamStrings[viewNumber]);
			currentYPosition -= 0.075f;
			
			//get starting position for strings from team
			int stringPositionCounter = 0;
			// The offset into the flat lists is the sum of earlier teams' counts. With counts 3
			// and 2, team 2 starts at index 5.
			for (int i = 0; i < viewNumber; i++)
			{
				stringPositionCounter += positionsInEachTeam[i];
			}
			for (int i = 0; i < positionsInEachTeam[viewNumber]; i++)
			{
				//instansiate position and people labels
				//possition
				InstantiateLabel(positionLabelPrefab, currentYPosition, positionStrings[stringPositionCounter + i]);
				currentYPosition -= 0.075f;
				//people
				int numberOfLines = peopleStrings[stringPositionCounter + i].Split(System.Environment.NewLine.ToString().ToCharArray()).Length;
				InstantiateLabel(peopleLabelPrefab, currentYPosition, peopleStrings[stringPositionCounter + i]);
				currentYPosition -= (0.1f + (numberOfLines - 1) * 0.05f);
				// Row i is already drawn when the cursor passes -0.8. The team is marked as not
				// fitting and i + 1 is saved as the row to resume from.
				if (currentYPosition < -0.8f)
				{
					teamFitsOnOneScreen[viewNumber] = false;
					continueOnNextViewFrom[viewNumber] = i + 1;
					return;
				}
			}
			teamFitsOnOneScreen[viewNumber] = true;
			continueOnNextViewFrom[viewNumber] = 0;
		}
		else
		{
			//get starting position for strings from team
			int stringPositionCounter = 0;
			for (int i = 0; i < viewNumber; i++)
			{
				stringPositionCounter += positionsInEachTeam[i];
			}
			
			// A continuation draws no team title, starts at startingFrom and has no bottom check.
			// An extra 0.1 gap then separates it from the next team.
			for (int i = startingFrom; i < positionsInEachTeam[viewNumber]; i++)
			{
				InstantiateLabel(positionLabelPrefab, currentYPosition, positionStrings[stringPositionCounter + i]);
				currentYPosition -= 0.075f;
				int numberOfLines = peopleStrings[stringPositionCounter + i].Split(System.Environment.NewLine.ToString().ToCharArray()).Length;
				InstantiateLabel(peopleLabelPrefab, currentYPosition, peopleStrings[stringPositionCounter + i]);
				currentYPosition -= (0.1f + (numberOfLines - 1) * 0.05f);
			}
			currentYPosition -= 0.1f;
		}
	}
	
	private void InstantiateLabel(GameObject labelPrefab, float yPosition, string labelString)
	{
		GameObject newLabelGameObject = Instantiate(labelPrefab) as GameObject;
		labelsGameObjects.Add(newLabelGameObject);
		newLabelGameObject.transform.parent = panelTransform;
		// Each label is placed at local z -1 on the panel. Its vertical place comes from the
		// yPosition passed to S_GUI_TextMeshElement before InitSpriteElement.
		newLabelGameObject.transform.localPosition = Vector3.zero - Vector3.forward;
		
		S_GUI_TextMeshElement teamLabelScript = newLabelGameObject.GetComponent<S_GUI_TextMeshElement>();
		teamLabelScript.yPosition = yPosition;
		teamLabelScript.textMesh.text = labelString;
		teamLabelScript.parentSprite = parentForLabels;
		teamLabelScript.InitSpriteElement();
	}
	
	//button methods
	private void ShowNextView()
	{
		if (currentView < teamStrings.Length)
		{
			// Labels are cleared before the index changes, and the new view is then rebuilt from a
			// fresh layout.
			DestoryCurrentView();
			currentView++;
			ShowView(currentView);
		}
	}
	
	private void ShowPreviousView()
	{
		if (currentView > 0)
		{
			DestoryCurrentView();
			currentView--;
			ShowView(currentView);
		}
	}
	
	private void OnDisable()
	{
		DestoryCurrentView();
	}
	
	private void DestoryCurrentView()
	{
		// Destroys every tracked label in reverse order. OnDisable calls this, so the next enable
		// rebuilds view 0 from scratch.
		for (int i = labelsGameObjects.Count - 1; i > -1; --i)
		{
			Destroy(labelsGameObjects[i]);
		}
	}
}
