using UnityEngine;

/// <summary>
/// Level-editor cheese piece covering a 2x2 cell block.
/// </summary>
public class S_CheeseEditor : S_MovableObject
{
	public override void Start()
	{
		base.Start();	
	
		// Inicjalizacja indeksow pomocniczych
		// Musi zostać wywołana po wywołaniu funkcji start obiektu bazowego
		allIndexes = new Vector2[4];
		allIndexes[0] = Vector2.zero;
		allIndexes[1] = Vector2.right;
		allIndexes[2] = -Vector2.up;
		allIndexes[3] = -Vector2.up + Vector2.right;
	}
	
	public override void MoveToIndex(Vector2 arrayIndex)
	{
		// Inicjalizacja sera
		Init(arrayIndex);	//this object
		
		// Przypisz w edytorze
		S_Brick_ManagerEditor.instance().currentCheesePosition = arrayIndex;
	}
	
	public override void ResetIndex()
	{
		base.ResetIndex();
		
		// Przypisz w edytorze
		S_Brick_ManagerEditor.instance().currentCheesePosition = p_arrayIndex;
	}
	
	// Sprawdz czy ser stoi na plytkach
	public bool CheckIfPlacedOnTiles()
	{
		// Sprawdza czy ser jest w odpowiedzniej pozycji- czy jest na klockach
		if (S_Brick_ManagerEditor.instance().GetArrayIndex(p_arrayIndex + allIndexes[0] - Vector2.up) == null ||
			S_Brick_ManagerEditor.instance().GetArrayIndex(p_arrayIndex + allIndexes[1] - Vector2.up) == null)
			return false;
		else
			return true;
	}
	
	// Upuszczenie sera
	public override bool Drop (S_LevelEditor levelEditorScript)
	{
		if (base.Drop(levelEditorScript))
		{
			Debug.Log("3");
			S_LevelEditor.instance().cheeseButton.SetToggleState ("Off");
			return true;
		}
		return false;
	}
	
	// Usuwa obiekt sera
	public override void Remove (S_LevelEditor levelEditorScript)
	{
		base.Remove (levelEditorScript);
		
		levelEditorScript.cheeseButton.SetToggleState ("Off");
	}
	
	// Podnosi obiekt sera i zmienia sprite buttona na wlacz
	public override bool PickUp(S_LevelEditor levelEditorScript)
	{
		if (base.PickUp(levelEditorScript))
		{
			levelEditorScript.cheeseButton.SetToggleState ("On");
			return true;
		}
		
		return false;
	}
}
