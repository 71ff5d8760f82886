/*
 * Keeps the level being built in the editor in memory and turns it into an XML document. Placed
 * elements live in levelElements, keyed by grid cell. Water and acid go to liquidElements instead,
 * so a liquid can share a cell with a solid element or brick. Most Insert methods look up the
 * first element at a cell and remove it before adding the new one, while arcade brick types and
 * puzzle brick quantities are kept in their own lists. GetXmlString walks all the lists to build
 * the document. The Save methods write that document to an .xml file or, together with a preview
 * image, pass it to S_MclFileCreator for an .mcl file. One instance is kept across scene loads
 * through the static instance set in Awake.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class S_MouseCraftEditor : S_Mono {

	/// <summary>
	/// Set by the first Awake; any later copy destroys its own game object.
	/// </summary>
	public static S_MouseCraftEditor instance;

	/// <summary>
	/// Base for all grid-placed elements; x and y are the cell that the position lookups compare.
	/// The base GetXml returns a placeholder, and ToString forwards to GetXml, so printing an
	/// element shows its XML.
	/// </summary>
	public class LevelElementBase
	{
		public int		x;
		public int		y;
		public LevelElementBase(){}

		public virtual string GetXml()
		{
			return "I am error";
		}

		public override string ToString()
		{
			return this.GetXml();
		}
	}

	public class Reel : LevelElementBase
	{
		public Reel (int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public override string GetXml()
		{
			string xml = "<reel";
			xml += " x=\"" + x + "\"";
			xml += " y=\"" + y + "\"/>";
			return xml;
		}
	}

	public class Cheese : LevelElementBase
	{
		public Cheese (int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public override string GetXml()
		{
			string xml = "<cheese";
			xml += " x=\"" + x + "\"";
			xml += " y=\"" + y + "\"/>";
			return xml;
		}
	}

	public class Star : LevelElementBase
	{
		public Star (int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public override string GetXml()
		{
			string xml = "<star";
			xml += " x=\"" + x + "\"";
			xml += " y=\"" + y + "\"/>";
			return xml;
		}
	}

	public class DestroyCollectible : LevelElementBase
	{
		public DestroyCollectible (int x, int y)
		{
			this.x = x;
			this.y = y;
		}
		
		public override string GetXml ()
		{
			string xml = "<destroy";
			xml += " x=\"" + x + "\"";
			xml += " y=\"" + y + "\"/>";
			return xml;
		}
	}
	
	public class Rat : LevelElementBase
	{
		public Rat (int x, int y)
		{
			this.x = x;
			this.y = y;
		}
		
		public override string GetXml ()
		{
			string xml = "<rat";
			xml += " x=\"" + x + "\"";
			xml += " y=\"" + y + "\"/>";
			return xml;
		}
	}

	public class Brick : LevelElementBase
	{	
		public int 	shape;
		public int 	type;
		public int 	rotation;

		public Brick(int x, int y, int shape, int type, int rotation)
		{
			this.x = x;
			this.y = y;
			this.shape = shape;
			this.type = type;
			this.rotation = rotation;
		}

		/// <summary>
		/// Example: Brick(2, 3, 1, 0, 90) gives &lt;brick x="2" y="3" shape="1" type="0"
		/// rotation="90"/&gt;.
		/// </summary>
		public override string GetXml()
		{
			string xml = "<brick";
			xml += " x=\"" + x + "\"";
			xml += " y=\"" + y + "\"";
			xml += " shape=\"" + shape + "\"";
			xml += " type=\"" + type + "\"";
			xml += " rotation=\"" + rotation + "\"/>";
			return xml;
		}
	}

	public class SolidElement : LevelElementBase
	{		
		public SolidElement(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public override string GetXml()
		{
			string xml = "<solidElement";
			xml += " x=\"" + x + "\"";
			xml += " y=\"" + y + "\"/>";
			return xml;
		}
	}

	public class AcidElement : LevelElementBase
	{		
		public AcidElement(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
		
		public override string GetXml()
		{
			string xml = "<acidElement";
			xml += " x=\"" + x + "\"";
			xml += " y=\"" + y + "\"/>";
			return xml;
		}
	}

	public class WaterElement : LevelElementBase
	{
		public WaterElement(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
		
		public override string GetXml()
		{
			string xml = "<waterElement";
			xml += " x=\"" + x + "\"";
			xml += " y=\"" + y + "\"/>";
			return xml;
		}
	}

	/// <summary>
	/// Not a LevelElementBase and has no cell: SetPuzzleBrick and GetPuzzleBrick identify entries
	/// by their shape and type pair.
	/// </summary>
	public class PuzzleBrick
	{	
		public int shape;
		public int type;
		public int quantity;
		
		public PuzzleBrick(int shape, int type, int quantity)
		{
			this.shape = shape;
			this.type = type;
			this.quantity = quantity;
		}
		
		public string GetXml()
		{
			// Example: shape 2, type 0, quantity 15 gives <puzzleBrick shape="2" type="0"
			// quantity="15" />.
			return "<puzzleBrick shape=\"" + shape + "\" type=\"" + type + "\" quantity=\"" + quantity + "\" />";
		}
	}

	private S_Brick_Manager.GameMode			levelGameMode;

	private int 						miceNumber;
	private int 						destroyCount;
	/// <summary>
	/// Written as the width element; ClearAll also resets it to 15.
	/// </summary>
	private int							width = 15;
	private int							labNumber = 1;
	/// <summary>
	/// Holds every non-liquid element. A cell can hold more than one entry, because cheese and reel
	/// are added without any check, and stars or destroys leave bricks and solid elements in place.
	/// </summary>
	private List<LevelElementBase>		levelElements = new List<LevelElementBase>();
	/// <summary>
	/// Water and acid only, kept apart so their replacement rules never touch levelElements.
	/// </summary>
	private List<LevelElementBase>		liquidElements = new List<LevelElementBase>();
	private List<int>					arcadeBrickTypes = new List<int>();
	private List<PuzzleBrick>			puzzleBricks = new List<PuzzleBrick>();

	// Use this for initialization
	void Awake()
	{
		// DontDestroyOnLoad runs before the duplicate check, so a second copy is marked and then
		// destroyed in the same call, and the first instance stays.
		GameObject.DontDestroyOnLoad(gameObject);

		if (instance != null)
			GameObject.Destroy(this.gameObject);
		else
		{
			instance = this;
			ClearAll();
		}
		
	}

	public void ClearAll()
	{
		// Resets the whole model, including counts, lab number and both brick lists; the mouse
		// count returns to 3.
		labNumber = 0;
		width = 15;
		miceNumber = 3;
		destroyCount = 0;
		levelElements.Clear ();
		liquidElements.Clear ();
		arcadeBrickTypes.Clear ();
		puzzleBricks.Clear ();
	}

	/// <summary>
	/// Only the placed elements are cleared; width, counts, lab number, arcade types and puzzle
	/// bricks keep their values.
	/// </summary>
	public void ClearAllInEditor()
	{
		levelElements.Clear ();
		liquidElements.Clear ();
	}

	public void SetLabNumber(int newLabNumber)
	{
		this.labNumber = newLabNumber;
	}
	
	public void InsertSolidElementAtPosition(int x, int y)
	{
		// Any element at the cell is replaced, except that RemoveElementFromList keeps a Reel or
		// Cheese, so a solid element placed on one ends up beside it in the list.
		LevelElementBase otherElement = this.GetElementAtPosition(x, y);
		
		if(otherElement != null)
		{
			//Remove that element
			this.RemoveElementFromList(x, y);		
		}
		
		this.levelElements.Add(new SolidElement(x, y));
	}

	public void InsertWaterElementAtPosition(int x, int y)
	{
		// Lookup and removal work on liquidElements only, so water replaces acid or water at the
		// cell and leaves a solid element there untouched.
		LevelElementBase otherElement = this.GetLiquidElementAtPosition(x, y);
		
		if(otherElement != null)
		{
			//Remove that element
			this.RemoveLiquidElementFromList(x, y);		
		}
		
		this.liquidElements.Add(new WaterElement(x, y));
	}

	public void InsertAcidElementAtPosition(int x, int y)
	{
		LevelElementBase otherElement = this.GetLiquidElementAtPosition(x, y);
		
		if(otherElement != null)
		{
			//Remove that element
			this.RemoveLiquidElementFromList(x, y);		
		}
		
		this.liquidElements.Add(new AcidElement(x, y));
	}

	public void InsertStarAtPosition(int x, int y)
	{
		LevelElementBase otherElement = this.GetElementAtPosition(x, y);
		
		// The existing element is removed only when it is not a brick, solid, acid or water
		// element. Example: a star placed on a brick at (3, 4) leaves the brick and adds the star,
		// so that cell then has two entries.
		if(otherElement != null && 
		   otherElement.GetType() != typeof(Brick) && 
		   otherElement.GetType() != typeof(AcidElement) && 
		   otherElement.GetType() != typeof(WaterElement) && 
		   otherElement.GetType() != typeof(SolidElement))
		{
			//Remove that element
			this.RemoveElementFromList(x, y);		
		}

		this.levelElements.Add(new Star(x, y));
	}
	
	public void InsertRatAtPosition(int x, int y)
	{
		LevelElementBase otherElement = this.GetElementAtPosition(x, y);
		
		if(otherElement != null) 
		{
			//Remove that element
			this.RemoveElementFromList(x, y);		
		}
		
		this.levelElements.Add(new Rat(x, y));
	}

	public void InsertDestroyAtPosition(int x, int y)
	{
		LevelElementBase otherElement = this.GetElementAtPosition(x, y);
		
		if(otherElement != null &&
		   otherElement.GetType() != typeof(Brick) && 
		   otherElement.GetType() != typeof(AcidElement) && 
		   otherElement.GetType() != typeof(WaterElement) && 
		   otherElement.GetType() != typeof(SolidElement))
		{
			//Remove that element
			this.RemoveElementFromList(x, y);		
		}

		this.levelElements.Add(new DestroyCollectible(x, y));
	}

	public void InsertCheeseAtPosition(int x, int y)
	{
		// No lookup is made, so each call adds another Cheese, even at an occupied cell;
		// GetXmlString writes only the last one.
		this.levelElements.Add(new Cheese(x, y));
	}
	
	public void InsertReelAtPosition(int x, int y)
	{
		this.levelElements.Add(new Reel(x, y));
	}
	
	public void InsertBrickElementAtPosition(int x, int y, int shape, int type, int rotation)
	{
		LevelElementBase otherElement = this.GetElementAtPosition(x, y);

		if(otherElement != null)
			this.RemoveElementFromList(x, y);

		this.levelElements.Add(new Brick(x, y, shape, type, rotation));
	}
	
	public void RemoveElementFromList(int x, int y)
	{
		// Only the first element found at the cell is considered, and if it is a Reel or Cheese
		// the method returns without removing anything.
		LevelElementBase element = this.GetElementAtPosition(x, y);
		
		if(element != null)
		{
			if(element.GetType().Equals(typeof(Reel)) || 
			   element.GetType().Equals(typeof(Cheese)))
				return;
			
			this.levelElements.Remove(element);
		}
	}

	public void RemoveLiquidElementFromList(int x, int y)
	{
		LevelElementBase element = this.GetLiquidElementAtPosition(x, y);
		
		if(element != null)
		{
			this.liquidElements.Remove(element);
		}
	}
	
	public void SetNumberOfMice(int miceNumber)
	{
		this.miceNumber = miceNumber;
	}

	public int GetNumberOfMice()
	{
		return this.miceNumber;
	}	

	public int GetDestroyTimes()
	{
		return destroyCount;
	}
	
	public void SetDestroyTimes(int destroyTimes)
	{
		this.destroyCount = destroyTimes;
	}

	public void SetLevelWidth(int width)
	{
		this.width = width;	
	}
	
	public void AddArcadeBrickType(int type)
	{
		// Duplicates are ignored, so the list holds each type at most once and the single Remove
		// in RemoveArcadeBrickType clears it fully.
		if(!this.arcadeBrickTypes.Contains(type))
			this.arcadeBrickTypes.Add(type);
	}

    public void RemoveArcadeBrickType(int type)
    {
        if (this.arcadeBrickTypes.Contains(type))
            this.arcadeBrickTypes.Remove(type);
    }

	/// <summary>
	/// Works as an upsert keyed by shape and type: a new pair is appended, and an existing pair
	/// only has its quantity replaced.
	/// </summary>
	public void SetPuzzleBrick(int shape, int type, int quantity)
	{
		PuzzleBrick puzzleBrick = this.GetPuzzleBrick(shape, type);
		
		if(puzzleBrick == null)
		{
			this.puzzleBricks.Add(new PuzzleBrick(shape, type, quantity));
		}
		else puzzleBrick.quantity = quantity;
	}
	
	public void RemovePuzzleBrick(int shape, int type)
	{
		PuzzleBrick puzzleBrick = this.GetPuzzleBrick(shape, type);
		
		if(puzzleBrick != null)
		{
			this.puzzleBricks.Remove(puzzleBrick);
		}
	}

	public void SetGameMode(S_Brick_Manager.GameMode gameMode)
	{
		this.levelGameMode = gameMode;
	}

	public string GetXmlString()
	{
		string levelXml = string.Empty;

		if(this.levelGameMode == S_Brick_Manager.GameMode.Arcade)
		{
			// The lab number comes from SetLabNumber, or is the 0 set by ClearAll.
			levelXml = "<level mode=\"arcade\" labnumber=\"" + this.labNumber.ToString() + "\">\n";
		}
		else if(this.levelGameMode == S_Brick_Manager.GameMode.Puzzle)
		{
			levelXml = "<level mode=\"puzzle\" labnumber=\"" + this.labNumber.ToString() + "\">\n";
		}

		string levelElementsXml = "<levelElements>\n";
			string widthXml = GetWidthXml();
			string reelXml = string.Empty;
			string cheeseXml = string.Empty;
			string miceNumberXml = GetMiceNumberXml();
			string destroyCountXml = GetDestroyCountXml();
			string solidElementsXml = "<solidElements>\n";
			string acidElementsXml = "<acidElements>\n";
			string waterElementsXml = "<waterElements>\n";
			string bricksXml = "<bricks>\n";
			string starsXml = "<stars>\n";
			string destroysXml = "<destroys>\n";
			string ratsXml = "<rats>\n";
		// Both the arcade and the puzzle sections are always written, whatever the game mode; the
		// puzzle section also carries the destroyTimes value.
		string arcadeXml = "\t<arcade>\n";
			string brickTypesXml = "\t\t<brickTypes>\n";
		string puzzleXml = "\t<puzzle>\n";
			string puzzleBricksXml = "\t\t<puzzleBricks>\n";

		puzzleXml = puzzleXml + "\t\t" + destroyCountXml;

		// Elements are grouped by exact type, and within a group they keep their insertion order.
		foreach(LevelElementBase levelElement in this.levelElements)
		{
			if(levelElement.GetType().Equals(typeof(SolidElement)))
			{
				solidElementsXml += "\t\t\t" + levelElement.GetXml();
				solidElementsXml += "\n";
			}
			else if(levelElement.GetType().Equals(typeof(Cheese)))
			{
				// This is an assignment, not an append: only the last Cheese in the list is
				// written, and with none the cheese line is just a tab.
				cheeseXml = levelElement.GetXml();
				cheeseXml += "\n";
			}
			else if(levelElement.GetType().Equals(typeof(Reel)))
			{
				reelXml = levelElement.GetXml();
				reelXml += "\n";
			}
			else if(levelElement.GetType().Equals(typeof(Star)))
			{
				starsXml += "\t\t\t" + levelElement.GetXml();
				starsXml += "\n";
			}
			else if(levelElement.GetType().Equals(typeof(DestroyCollectible)))
			{
				destroysXml += "\t\t\t" + levelElement.GetXml();
				destroysXml += "\n";
			}
			else if(levelElement.GetType().Equals(typeof(Rat)))
			{
				ratsXml += "\t\t\t" + levelElement.GetXml();
				ratsXml += "\n";
			}
			else if(levelElement.GetType().Equals(typeof(Brick)))
			{
				bricksXml += "\t\t\t" + levelElement.GetXml();
				bricksXml += "\n";
			}
		}

		foreach(LevelElementBase levelElement in this.liquidElements)
		{
			if(levelElement.GetType().Equals(typeof(AcidElement)))
			{
				acidElementsXml += "\t\t\t" + levelElement.GetXml();
				acidElementsXml += "\n";
			}
			else if(levelElement.GetType().Equals(typeof(WaterElement)))
			{
				waterElementsXml += "\t\t\t" + levelElement.GetXml();
				waterElementsXml += "\n";
			}

		}

		solidElementsXml += "\t\t</solidElements>\n";
		acidElementsXml += "\t\t</acidElements>\n";
		waterElementsXml += "\t\t</waterElements>\n";
		bricksXml += "\t\t</bricks>\n";
		starsXml += "\t\t</stars>\n";
		destroysXml += "\t\t</destroys>\n";
		ratsXml += "\t\t</rats>\n";
		
		// The final order of children is width, reel, cheese, mice, stars, destroys, rats, solid,
		// acid and water elements, then bricks. Example after ClearAll: width value 15, mice
		// number 3, and empty groups such as <stars> directly followed by </stars>.
		levelElementsXml = levelElementsXml + "\t\t" + widthXml;
		levelElementsXml = levelElementsXml + "\t\t" + reelXml;
		levelElementsXml = levelElementsXml + "\t\t" + cheeseXml;
		levelElementsXml = levelElementsXml + "\t\t" + miceNumberXml;
		levelElementsXml = levelElementsXml + "\t\t" + starsXml;
		levelElementsXml = levelElementsXml + "\t\t" + destroysXml;
		levelElementsXml = levelElementsXml + "\t\t" + ratsXml;
		levelElementsXml = levelElementsXml + "\t\t" + solidElementsXml;
		levelElementsXml = levelElementsXml + "\t\t" + acidElementsXml;
		levelElementsXml = levelElementsXml + "\t\t" + waterElementsXml;
		levelElementsXml = levelElementsXml + "\t\t" + bricksXml;
		levelElementsXml += "\t</levelElements>\n";
		
		levelXml = levelXml + "\t\t" + levelElementsXml;

		foreach(int type in this.arcadeBrickTypes)
		{
			brickTypesXml += "\t\t\t" + GetBrickTypeXml(type);
			brickTypesXml += "\n";
		}

		foreach(PuzzleBrick puzzleBrick in this.puzzleBricks)
		{
			puzzleBricksXml += "\t\t\t" + puzzleBrick.GetXml();
			puzzleBricksXml += "\n";
		}

		brickTypesXml += "\t\t</brickTypes>\n";
		arcadeXml += brickTypesXml;
		arcadeXml += "\t</arcade>\n";

		puzzleBricksXml += "\t\t</puzzleBricks>\n";
		puzzleXml += puzzleBricksXml;
		puzzleXml += "\t</puzzle>\n";

		levelXml += arcadeXml;
		levelXml += puzzleXml;
		levelXml += "</level>";

		return levelXml;
	}

	public void SaveLevel(string levelName)
	{
		// Writes to the application's persistent data folder, unlike the other save methods, which
		// use the level editor folder from S_Settings.
		string path = Application.persistentDataPath + "/level_" + levelName + ".xml";

		// Delete the file if it exists.
		if (File.Exists(path))
		{
			File.Delete(path);
		}
		
		//Create the file.
		using (StreamWriter xmlFile = File.CreateText(path)) 
		{
			xmlFile.Write(GetXmlString());
			xmlFile.Close();
		}
	}

	public void SaveLevelToMyDocuments(string levelName)
	{
		string path = Path.Combine(S_Settings.Instance.GetLevelEditorPath(), "level_" + levelName + ".xml");

		// Delete the file if it exists.
		if (File.Exists(path))
		{
			File.Delete(path);
		}
		
		//Create the file.
		using (StreamWriter xmlFile = File.CreateText(path)) 
		{
			xmlFile.Write(GetXmlString());
			xmlFile.Close();
		}
	}

	/// <summary>
	/// The old .xml file with this name is deleted only outside the Unity editor. The level itself
	/// goes into an .mcl file built from the same XML and the PNG-encoded image, and SaveLevelData
	/// then updates the designed-levels stat from the count of level_*.mcl files.
	/// </summary>
	public void SaveLevelToMyDocuments(string levelName, Texture2D levelImage)
	{
		string path = Path.Combine(S_Settings.Instance.GetLevelEditorPath(), "level_" + levelName + ".xml");

		// Delete the file if it exists.
		if (File.Exists(path) && !Application.isEditor)
		{
			File.Delete(path);
		}		
		
		S_MclFileCreator.SaveLevelData(GetXmlString(), levelImage, levelName);
	}

	/// <summary>
	/// Reads the .mcl file for this name as text; when the file is missing, an error is logged and
	/// an empty string is returned.
	/// </summary>
	public string LoadLevel(string levelName)
	{
		string xmlText = string.Empty;

		string path = Path.Combine(S_Settings.Instance.GetLevelEditorPath(), "level_" + levelName + ".mcl");

		// Open the file to read from.
		if (File.Exists(path))
		{
			using (StreamReader xmlFile = File.OpenText(path)) 
			{
				xmlText = xmlFile.ReadToEnd();
				xmlFile.Close();
			}
		}
		else
			Debug.LogError("Level with this name doesn't exist! : " + levelName);

		return xmlText;
	}

	public string LoadLevelFromPath(string path)
	{
		// An empty text is returned when the path does not exist.
		string xmlText = string.Empty;

		if (File.Exists(path))
		{
			using (StreamReader xmlFile = File.OpenText(path)) 
			{
				xmlText = xmlFile.ReadToEnd();
				xmlFile.Close();
			}
		}
		
		return xmlText;
	}

	public int GetNumberOfArcadeBrickTypes()
	{
		return this.arcadeBrickTypes.Count;
	}

	/// <summary>
	/// Lays out one button for each .xml file in the persistent data folder whose path contains
	/// "level_". GUILayout calls like these only work while OnGUI is running.
	/// </summary>
	private void ShowAllLevels()
	{
		GUILayout.BeginHorizontal ();

		GUILayout.BeginVertical ();

		string[] files = Directory.GetFiles(Application.persistentDataPath, "*.xml");
		foreach(string file in files)
		{
			if(file.Contains("level_"))
				GUILayout.Button (file);
		}

		GUILayout.EndVertical ();

		GUILayout.EndHorizontal ();
	}

	/// <summary>
	/// Linear search that returns the first entry matching both shape and type, or null.
	/// </summary>
	private PuzzleBrick GetPuzzleBrick(int shape, int type)
	{
		PuzzleBrick result = null;
		
		foreach(PuzzleBrick puzzleBrick in this.puzzleBricks)
		{
			if(puzzleBrick.type == type && puzzleBrick.shape == shape)
			{
				result = puzzleBrick;
				break;
			}
		}
		
		return result;
	}

	private string GetWidthXml()
	{
		return "<width value=\"" + this.width + "\" />\n";
	}
	
	private string GetMiceNumberXml()
	{
		return "<mice number=\"" + this.miceNumber + "\"/>\n";
	}

	private string GetBrickTypeXml(int brickType)
	{
		return "<brickType value=\"" + brickType + "\"/>";
	}
	
	private string GetDestroyCountXml()
	{
		return "<destroyTimes value=\"" + this.destroyCount + "\"/>\n";
	}
	
	#region testing functions

	/// <summary>
	/// Trace: the acid at (0, 0) goes to liquidElements and coexists with the solid there, and the
	/// solid at (1, 0) is removed. Arcade types end as 1 and 3. The puzzle bricks end as a single
	/// (2, 0) entry with quantity 15, because the third call updated the first entry.
	/// </summary>
	private void FillLevelElements()
	{
		this.InsertReelAtPosition (1, 1);
		this.InsertCheeseAtPosition (10,10);
		this.InsertStarAtPosition(5, 5);
		this.InsertStarAtPosition(15,15);
		this.InsertStarAtPosition(20,20);
		this.InsertSolidElementAtPosition(0, 0);
		this.InsertSolidElementAtPosition(1, 0);

		this.InsertAcidElementAtPosition(0, 0);

		this.RemoveElementFromList(1, 0);

		this.AddArcadeBrickType(1);
		this.AddArcadeBrickType(2);
		this.AddArcadeBrickType(3);
		this.RemoveArcadeBrickType(2);

		this.SetPuzzleBrick(2, 0, 666);
		this.SetPuzzleBrick(1, 1, 222);
		this.SetPuzzleBrick(2, 0, 15);
		
		this.RemovePuzzleBrick(1, 1);
	}
	#endregion

	private enum LevelElementType
	{
		EMPTY,
		STATIC,
		BRICK,
		BOMB,
		ANIMA,
		RAT
	}

	public void RemoveBricks()
	{
		// Walking backwards keeps RemoveAt from shifting an unvisited element into the current
		// index, where it would be skipped.
		for(int i = levelElements.Count - 1 ; i >= 0 ; i--)
		{
			LevelElementBase levelElement = levelElements[ i ];
			
			if(levelElement.GetType().Equals(typeof(Brick)))
			{
				levelElements.RemoveAt(i);
			}
		}
	}

	public void ClearLevelElements()
	{
		// Liquid elements and all counts are kept.
		levelElements.Clear();
	}

	/// <summary>
	/// Returns only the first match, or null for an empty cell; later entries at the same cell are
	/// never seen by the Insert and Remove methods.
	/// </summary>
	private LevelElementBase GetElementAtPosition(int x, int y)
	{
		LevelElementBase result = null;
		
		foreach(LevelElementBase element in this.levelElements)
		{
			if(element.x == x && element.y == y)
			{
				result = element;
				break;
			}
		}
		
		return result;
	}

	private LevelElementBase GetLiquidElementAtPosition(int x, int y)
	{
		LevelElementBase result = null;
		
		foreach(LevelElementBase element in this.liquidElements)
		{
			if(element.x == x && element.y == y)
			{
				result = element;
				break;
			}
		}
		
		return result;
	}
}
