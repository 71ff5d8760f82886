/*
 * Runs one level scene. Start reads the level XML that S_LevelLoader holds, fills a ten-row grid
 * with walls, liquids, collectibles and pre-placed bricks, spawns the mice on the reel, fills the
 * brick rail and then starts the per-frame gravity loop. Two grids share the same cell indices:
 * p_arrayElements holds walls and brick tiles, and liquidElements holds water and acid, so one
 * cell can hold a tile and a liquid at once. Each player action that changes the field (dropping a
 * brick, destroying one) first pushes a snapshot through SaveCurrentLevelState, and undo pops the
 * newest snapshot and rebuilds bricks, mice, rats, collectibles and rail buttons from it while
 * LoadingLastState is set. The level ends through CheckGameOver, and GameOverCoroutine saves
 * progress, shows the summary and opens the end panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Holoville.HOTween;

/// <summary>
/// Runs a level: builds it from the level XML that S_LevelLoader hands over and keeps its grid
/// (10 rows, one world unit per cell, centred on S_Grid), the bricks in play and the brick in
/// hand, gravity, destroy and move modes, active pause, undo, the mice and the end of the level.
/// S_Brick_ManagerEditor derives from it for the level editor.
/// </summary>
public class S_Brick_Manager : S_Mono
{
	/// <summary>
	/// Arcade levels deal random shapes from the level's brick types and refill the rail after each
	/// drop. Puzzle levels use the fixed puzzleBrick counts from the XML.
	/// </summary>
	public enum GameMode
	{
		Arcade, Puzzle
	}
	
	/// <summary>
	/// Set by the first manager that wakes. A later manager destroys its own GameObject in Awake,
	/// and instance() returns this field.
	/// </summary>
	public static S_Brick_Manager Instance;
	
	/// <summary>
	/// Row count of both grids. Row 0 is the bottom row, so a cell's world y rises with its index.
	/// </summary>
	private const int					ARRAY_HEIGHT					= 10;
	/// <summary>
	/// A level wider than this scrolls the camera (InitCameraDrag) and shows the minimap
	/// (RevealMiniMapPanel).
	/// </summary>
	private const int					VISIBLE_COLUMNS					= 15;	//Columns the camera shows at once
	/// <summary>
	/// Used for the tutorial slot (world * 20 + level), for the last level that NextLevelFromButton
	/// can reach, and for the count that marks a world as completed.
	/// </summary>
	private const int					LEVELS_IN_WORLD					= 20;
	/// <summary>
	/// Number of rail buttons an arcade level starts with, each holding one random brick.
	/// </summary>
	private const int					ARCADE_BUTTONS					= 5;
	
	//SET ON THE EDITOR SCENE'S MANAGER
	public bool							isEditor						= false;
	
	/// <summary>
	/// While true, Update_GlobalFall starts no falls. Bricks taken into the hand or restored by
	/// undo are paused as they appear.
	/// </summary>
	[HideInInspector]
	public bool							isActivePause					= false;
	/// <summary>
	/// CheckGameOver returns at once while this is set, so the level cannot end while undo is
	/// tearing down and recreating the mice.
	/// </summary>
	[HideInInspector]
	public bool							LoadingLastState				= false;	//True while an undo rebuilds the level
	
	//GRID
	protected S_ArrayElement[,]			p_arrayElements;
	/// <summary>
	/// Water and acid per cell, kept apart from p_arrayElements so a brick tile and a liquid can
	/// share a cell.
	/// </summary>
	[System.NonSerialized]
	public S_LiquidElement[,]			liquidElements;
	/// <summary>
	/// Replaced by the XML's width attribute before InitArrays sizes the grids.
	/// </summary>
	protected int						p_arrayWidth					= VISIBLE_COLUMNS;
	/// <summary>
	/// Half the grid's size in world units, because one cell is one unit.
	/// </summary>
	protected float						arrayHalfWidth;
	protected float						arrayHalfHeight;
	/// <summary>
	/// With the grid at x 0 and a width of 20, this is -10, and column 3 is centred at -6.5.
	/// </summary>
	protected float						gridHalfXpos;					//World x of the grid's left edge
	protected float						gridHalfYpos;					//World y of the grid's bottom edge
	/// <summary>
	/// Fetched in Start. Its transform is the grid's centre, which every index-to-world conversion
	/// uses.
	/// </summary>
	protected S_Grid					gridScript;
	
	//PREFABS
	[SerializeField] protected GameObject[]	p_brickPrefabs;				//7 shapes per type: index shape + type * 7
	/// <summary>
	/// LoadPrefabsForCurrentWorld may replace this with the current world's own wall prefab.
	/// </summary>
	[SerializeField] protected GameObject	solidElementPrefab;
	/// <summary>
	/// Indexed by the world number. A null entry or a world beyond the array keeps the scene's
	/// solidElementPrefab.
	/// </summary>
	[SerializeField] protected GameObject[]	p_solidElementPrefabsPerWorld;
	[SerializeField] protected GameObject	waterElementPrefab;
	[SerializeField] protected GameObject	acidElementPrefab;
	[SerializeField] protected GameObject	starPrefab;
	[SerializeField] protected GameObject	ratPrefab;
	[SerializeField] protected GameObject	destroyCollectiblePrefab;
	[SerializeField] protected GameObject	reelPrefab;
	[SerializeField] protected GameObject	cheesePrefab;
	[SerializeField] protected GameObject	mousePrefab;
	/// <summary>
	/// Instantiated by SpawnInvisibleWall just outside the grid's left or right edge.
	/// </summary>
	[SerializeField] protected S_InvisibleWall	p_invisibleWallPrefab;
	/// <summary>
	/// Instantiated only on a win, p_timeBeforeSummary seconds after the level ends.
	/// </summary>
	[SerializeField] protected GameObject	p_summaryScreenPrefab;
	
	//MESHES
	[SerializeField] protected Mesh[]		p_staticMeshes;				//The 19 wall cell shapes GetStaticElementMesh hands out
	/// <summary>
	/// One MeshFilter per layer. CombineMeshList replaces its shared mesh with a merge of the
	/// matching CombineInstance list.
	/// </summary>
	[SerializeField] protected MeshFilter	p_staticElementMergedMesh;
	[SerializeField] protected MeshFilter	p_liquidFrameMergedMesh;
	[SerializeField] protected MeshFilter	p_waterMergedMesh;
	[SerializeField] protected MeshFilter	p_acidMergedMesh;
	/// <summary>
	/// Each wall or liquid adds its piece here through AddStaticElementMesh, AddWaterMesh or
	/// AddAcidMesh, with its world matrix taken at the time of the call.
	/// </summary>
	protected List<CombineInstance>		p_staticElementMeshes			= new List<CombineInstance>();
	protected List<CombineInstance>		p_liquidFrameElementMeshes		= new List<CombineInstance>();
	protected List<CombineInstance>		p_waterMeshes					= new List<CombineInstance>();
	protected List<CombineInstance>		p_acidMeshes					= new List<CombineInstance>();
	/// <summary>
	/// Every wall spawned by the XML, kept so that CombineLevelMeshes can ask each one for its
	/// shape once all walls are in the grid.
	/// </summary>
	private List<GameObject>			p_staticElementObjects			= new List<GameObject>();
	
	//CAMERAS
	[SerializeField] protected Transform	p_mainCameraTransform;
	/// <summary>
	/// Turns the cursor's screen position into the world point that FocusBrickUnderCursor looks up
	/// in the grid.
	/// </summary>
	[SerializeField] protected Camera		p_brickCamera;
	
	//GUI
	[SerializeField] protected GameObject	p_toolsPanel;
	[SerializeField] protected GameObject	p_miniMapPanel;
	[SerializeField] protected GameObject	p_pauseMenuPanel;
	[SerializeField] protected GameObject	p_optionsPanel;
	[SerializeField] protected GameObject	p_winPanel;
	[SerializeField] protected GameObject	p_gameOverPanel;
	[SerializeField] protected GameObject	p_gameOverEditorPanel;
	/// <summary>
	/// The input mapping of play. The pause menu, options and end panels each set their own
	/// mapping, and HidePauseMenu and WaitForFeaturePresented put this one back.
	/// </summary>
	[SerializeField] protected S_ButtonMapping	p_gameMapping;
	[SerializeField] protected S_ButtonMapping	p_pauseMenuMapping;
	[SerializeField] protected S_ButtonMapping	p_optionsMapping;
	[SerializeField] protected S_ButtonMapping	p_winMapping;
	[SerializeField] protected S_ButtonMapping	p_gameOverMapping;
	[SerializeField] protected S_ButtonMapping	p_gameOverEditorMapping;
	/// <summary>
	/// ManageSpeedToggleState chooses the state: 0 while the cheese is still in, then 1 or 2
	/// according to p_fastForward.
	/// </summary>
	[SerializeField] protected UIStateToggleBtn	p_playSpeedToggle;		//States: 0 play, 1 normal speed, 2 fast
	/// <summary>
	/// Shows the number of destroys left, padded to two digits by UpdateDestroyTimesLabel.
	/// </summary>
	[SerializeField] protected TextMesh		p_destroyTimesLabel;
	/// <summary>
	/// Played or stopped together by PlayMachineAnimations.
	/// </summary>
	[SerializeField] protected Animation[]	p_machineAnimations;
	[SerializeField] protected Color		p_catMaterialColor				= new Color(1f, 1f, 1f, 1f);
	
	//TIMINGS
	[SerializeField] protected float		p_fastForwardTimeScale			= 2f;
	/// <summary>
	/// Delay after the level ends before the summary screen appears, counted by WaitForTime.
	/// </summary>
	[SerializeField] protected float		p_timeBeforeSummary				= 1.5f;
	/// <summary>
	/// Further delay after the summary before the end panel opens.
	/// </summary>
	[SerializeField] protected float		p_timeBeforeLevelEndPanel		= 3f;
	
	//BRICKS
	protected List<S_Brick>				p_activeBrickArray				= new List<S_Brick>();
	/// <summary>
	/// The GameObject of the brick in the hand, or null when the hand is empty. It is set and
	/// cleared together with actualBrickScript.
	/// </summary>
	protected GameObject				actualBrick;
	protected S_Brick					actualBrickScript;
	/// <summary>
	/// Condition of the Update_GlobalFall loop, which sets it to true on entry.
	/// </summary>
	protected bool						checkingGravity					= false;
	/// <summary>
	/// Bricks whose FallOneCell is running. Update_GlobalFall skips them, so a brick never has two
	/// falls started at once.
	/// </summary>
	private List<S_Brick>				p_fallingBricks					= new List<S_Brick>();
	[HideInInspector]
	public List<S_BrickButton>			brickButtons					= new List<S_BrickButton>();
	[HideInInspector]
	public S_BrickButton				p_activeBrickBtn;
	[HideInInspector]
	public S_BrickButton				p_highlightedBrickBtn;
	[HideInInspector]
	public GameObject					p_newFeaturePresenter;
	
	//LEVEL
	protected GameMode					p_gameMode						= GameMode.Puzzle;
	/// <summary>
	/// Brick types an arcade level draws from. Filled from the brickType tags, with NORMAL used
	/// when there are none.
	/// </summary>
	private List<int>					p_arcadeBrickTypes				= new List<int>();
	/// <summary>
	/// Cell of the reel. The mice are spawned there and the scrolling camera starts over it.
	/// </summary>
	private Vector2						p_reelIndex;
	/// <summary>
	/// Number of mice spawned on the reel; 3 when the XML has no mice tag.
	/// </summary>
	private int							p_numberOfMice					= 3;
	private List<S_Mouse>				p_miceList						= new List<S_Mouse>();
	private List<S_Rat>					p_ratList						= new List<S_Rat>();
	private List<S_Star>				p_starList						= new List<S_Star>();
	private List<S_DestroyCollectible>	p_destroyList					= new List<S_DestroyCollectible>();
	private int							p_numberOfAnimaAtStart			= 0;
	private int							p_numberOfCollectedAnima		= 0;
	private int							p_destroyTimes					= 0;
	/// <summary>
	/// Undo stack, newest state last. SaveCurrentLevelState pushes and UndoFromButton pops.
	/// </summary>
	private List<S_LevelState>			p_levelStates					= new List<S_LevelState>();
	private Material					p_catMaterial;
	
	//STATE
	private bool						p_levelLoaded					= false;
	/// <summary>
	/// Set as the end sequence starts. Play, undo, pause toggles and the modes ignore input from
	/// then on.
	/// </summary>
	private bool						p_levelEnded					= false;
	/// <summary>
	/// Set by GameOver before it starts the sequence, so a second call, even with a different
	/// result, changes nothing.
	/// </summary>
	private bool						p_gameOverCoroutineStarted		= false;
	/// <summary>
	/// Blocks a second scene load and keeps the pause menu from opening while the scene changes.
	/// </summary>
	private bool						p_leavingLevel					= false;
	/// <summary>
	/// Makes ReleaseMice run once. It is cleared only when undo brings the cheese back in.
	/// </summary>
	private bool						p_miceReleased					= false;
	private bool						p_fastForward					= false;
	private bool						p_destroyMode					= false;
	/// <summary>
	/// When true, only toggling the mode off or running out of destroys ends it.
	/// </summary>
	private bool						p_destroyModePersistent			= false;	//False while the right mouse button holds it
	/// <summary>
	/// 0 means no brick is focused, 1 means focused by the select/left mode and 2 means focused
	/// while the right button is held. FocusBrickUnderCursor refocuses only when the brick or this
	/// value changes.
	/// </summary>
	private int							p_destroyFocusIntensity			= 0;
	private S_Brick						p_brickToDestroy;
	private bool						p_moveMode						= false;
	private S_MovingBrick				p_brickToMove;
	private bool						p_pauseMenuShown				= false;
	/// <summary>
	/// Restored when the pause menu closes, so fast-forward survives a pause.
	/// </summary>
	private float						p_timeScaleBeforePause			= 1f;
	/// <summary>
	/// The end panel's mapping, re-applied by HidePauseMenu once the level has ended.
	/// </summary>
	private S_ButtonMapping				p_levelEndMapping;
	
	#region Start
	
	/// <summary>
	/// The singleton is claimed before any Start runs. The world prefab swap runs even on a
	/// duplicate that is about to be destroyed.
	/// </summary>
	protected virtual void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
		
		// Runs before Start builds the level, so the walls spawned from the XML use the world's
		// prefab.
		LoadPrefabsForCurrentWorld();
	}
	
	protected virtual void Start()
	{
		// The grid is fetched before the level is read, because InitArrays and every index
		// conversion depend on it.
		gridScript = S_Grid.instance();
		S_LevelLoader levelLoader = S_LevelLoader.instance();
		
		// Play starts at normal speed whatever time scale the previous scene left behind.
		Time.timeScale = 1f;
		
		// The level is built before gravity starts and before the width is checked for the camera,
		// since both depend on the loaded bricks and p_arrayWidth.
		LoadLevelFromXmlString(levelLoader.currentLevelToLoadXmlString);
		
		StartCoroutine(Update_GlobalFall());
		
		// Only levels wider than the 15 visible columns need the scrolling camera.
		if (p_arrayWidth > VISIBLE_COLUMNS)
		{
			StartCoroutine(InitCameraDrag());
		}
		
		S_MusicController.instance().InitGame(p_gameMode, false);
		S_Cat.instance().SetState(S_Cat.CatState.SHOW);
		
		RevealToolsPanel();
		RevealMiniMapPanel();
		p_pauseMenuPanel.SetActive(false);
		p_optionsPanel.SetActive(false);
		p_winPanel.SetActive(false);
		p_gameOverPanel.SetActive(false);
		p_gameOverEditorPanel.SetActive(false);
		UpdateDestroyTimesLabel();
		ManageSpeedToggleState();
		
		// Until this is set, destroy and move mode, the play button, active pause and
		// CheckGameOver do nothing.
		p_levelLoaded = true;
		levelLoader.HideLoadingPanel();
		SetGameButtonMapping();
		
		// The collectibles were spawned hidden or at scale zero and pop in one after another from
		// here.
		StartCoroutine(ShowCollectibles());
		
		// The opening tutorial brings the rail in itself once the cheese is out.
		GameObject tutorial = SpawnTutorial();
		if (tutorial == null || tutorial.GetComponent<S_TutorialStart>() == null)
		{
			S_BrickHolder brickHolder = S_BrickHolder.instance();
			brickHolder.StartCoroutine(brickHolder.BringBricks());
		}
	}
	
	/// <summary>
	/// On a level wider than the view the camera scrolls; it starts over the reel. Waits a frame so
	/// the camera drag has run its Start.
	/// </summary>
	private IEnumerator InitCameraDrag()
	{
		// Waits one frame first, so S_Camera_Drag has finished its own Start before Init is
		// called.
		yield return StartCoroutine(WaitForFrame());
		
		S_Camera_Drag.instance().Init(this);
		S_Camera_Drag.instance().SnapCameraToIndex(p_reelIndex);
	}
	
	/// <summary>
	/// A world may bring its own wall prefab; otherwise the one set on the scene stays.
	/// </summary>
	protected void LoadPrefabsForCurrentWorld()
	{
		// The world number comes from S_LevelLoader, so the loader must already hold the level
		// being opened when Awake runs.
		int world = GetWorldNumber();
		
		if (world >= 0 && world < p_solidElementPrefabsPerWorld.Length && p_solidElementPrefabsPerWorld[world] != null)
		{
			solidElementPrefab = p_solidElementPrefabsPerWorld[world];
		}
	}
	
	/// <summary>
	/// Sizes both grids to the level's width and starts new mesh lists and a new active-brick list.
	/// It must run after p_arrayWidth is read and before anything is spawned, because the spawned
	/// elements end up in these arrays and lists.
	/// </summary>
	protected virtual void InitArrays(bool repeat)
	{
		// The grid is initialised first, because its position is read on the next lines.
		gridScript.Init(this);
		
		arrayHalfWidth = p_arrayWidth / 2f;
		arrayHalfHeight = ARRAY_HEIGHT / 2f;
		// With the grid at (0, 0) and a width of 20, the left edge is -10 and the bottom edge is
		// -5.
		gridHalfXpos = gridScript.GetTransform().position.x - arrayHalfWidth;
		gridHalfYpos = gridScript.GetTransform().position.y - arrayHalfHeight;
		
		p_arrayElements = new S_ArrayElement[p_arrayWidth, ARRAY_HEIGHT];
		liquidElements = new S_LiquidElement[p_arrayWidth, ARRAY_HEIGHT];
		
		// New lists are created rather than cleared, so CombineInstance arrays built earlier are
		// left as they were.
		p_staticElementMeshes = new List<CombineInstance>();
		p_liquidFrameElementMeshes = new List<CombineInstance>();
		p_waterMeshes = new List<CombineInstance>();
		p_acidMeshes = new List<CombineInstance>();
		p_staticElementObjects = new List<GameObject>();
		
		p_activeBrickArray = new List<S_Brick>();
	}
	
	/// <summary>
	/// Reads the level XML (the format S_Brick_ManagerEditor.InitFromXmlString reads; elements by
	/// tag name, attributes by index) and builds the level. The reel and cheese come before the
	/// stars and tokens, which measure their distance to both.
	/// </summary>
	protected void LoadLevelFromXmlString(string xmlData)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xmlData);
		
		// The level tag's first attribute chooses the mode. Any value other than "arcade", or no
		// attribute at all, gives a puzzle level.
		XmlNode levelNode = xmlDoc.GetElementsByTagName("level")[0];
		if (levelNode.Attributes.Count > 0 && levelNode.Attributes[0].Value == "arcade")
		{
			p_gameMode = GameMode.Arcade;
		}
		else
		{
			p_gameMode = GameMode.Puzzle;
		}
		
		// The width tag is required. A missing tag or a non-integer value throws here before
		// anything is spawned.
		p_arrayWidth = int.Parse(xmlDoc.GetElementsByTagName("width")[0].Attributes[0].Value);
		// Destroys left at the start; 0 when the tag is absent.
		p_destroyTimes = ReadFirstValue(xmlDoc, "destroyTimes", 0);
		p_numberOfMice = ReadFirstValue(xmlDoc, "mice", 3);
		
		InitArrays(false);
		
		XmlNodeList reelNodes = xmlDoc.GetElementsByTagName("reel");
		if (reelNodes.Count > 0)
		{
			// Only the first reel tag is used. The reel and the cheese are placed before stars and
			// tokens, whose later sorting measures distances to them.
			InstantiateReel(ReadIndex(reelNodes[0]), true);
		}
		
		XmlNodeList cheeseNodes = xmlDoc.GetElementsByTagName("cheese");
		if (cheeseNodes.Count > 0)
		{
			InstantiateCheese(ReadIndex(cheeseNodes[0]), true);
		}
		
		// Walls, water and acid outside the grid are skipped by their spawn methods.
		foreach (XmlNode node in xmlDoc.GetElementsByTagName("solidElement"))
		{
			SpawnStaticElement(ReadIndex(node));
		}
		
		foreach (XmlNode node in xmlDoc.GetElementsByTagName("waterElement"))
		{
			SpawnLiquidElement(waterElementPrefab, ReadIndex(node));
		}
		
		foreach (XmlNode node in xmlDoc.GetElementsByTagName("acidElement"))
		{
			SpawnLiquidElement(acidElementPrefab, ReadIndex(node));
		}
		
		// Runs after every liquid is in liquidElements, so each pool is complete when its top row
		// is found.
		AssignLiquidMaxY();
		// Walls pick their shapes only now, after all of them are in the grid.
		CombineLevelMeshes();
		
		// Stars, rats and tokens outside the grid are dropped without an error.
		foreach (XmlNode node in xmlDoc.GetElementsByTagName("star"))
		{
			Vector2 index = ReadIndex(node);
			if (!CheckIfIndexOutOfBounds(index))
			{
				SpawnStar(index);
			}
		}
		
		foreach (XmlNode node in xmlDoc.GetElementsByTagName("rat"))
		{
			Vector2 index = ReadIndex(node);
			if (!CheckIfIndexOutOfBounds(index))
			{
				SpawnRat(index);
			}
		}
		
		foreach (XmlNode node in xmlDoc.GetElementsByTagName("destroy"))
		{
			Vector2 index = ReadIndex(node);
			if (!CheckIfIndexOutOfBounds(index))
			{
				// Tokens start at scale zero, and ShowCollectibles grows them to full size.
				SpawnDestroyCollectible(index).transform.localScale = Vector3.zero;
			}
		}
		
		// Brick attributes by index: 0 and 1 are the cell, 2 the shape, 3 the type and 4 the
		// rotation steps.
		foreach (XmlNode node in xmlDoc.GetElementsByTagName("brick"))
		{
			int shape = int.Parse(node.Attributes[2].Value);
			int type = int.Parse(node.Attributes[3].Value);
			int rotation = int.Parse(node.Attributes[4].Value);
			
			// The prefab index is shape + type * 7, so shape 2 of type 3 is prefab 23.
			SpawnBrickFromFile(ReadIndex(node), shape + type * 7, rotation);
		}
		
		// The shard total is taken after loading, so out-of-bounds stars are not counted.
		p_numberOfAnimaAtStart = p_starList.Count;
		p_numberOfCollectedAnima = 0;
		
		// Runs after the reel tag is read, because the mice are placed on p_reelIndex.
		SpawnMice();
		
		S_BrickHolder brickHolder = S_BrickHolder.instance();
		
		if (p_gameMode == GameMode.Puzzle)
		{
			int spawnNumber = 0;
			// Attributes 0, 1 and 2 are shape, type and quantity. The order of the tags gives each
			// button's place on the rail.
			foreach (XmlNode node in xmlDoc.GetElementsByTagName("puzzleBrick"))
			{
				int shape = int.Parse(node.Attributes[0].Value);
				int type = int.Parse(node.Attributes[1].Value);
				int quantity = int.Parse(node.Attributes[2].Value);
				
				brickHolder.AddBrickToSpawn(shape, type, quantity, spawnNumber++);
			}
		}
		else
		{
			foreach (XmlNode node in xmlDoc.GetElementsByTagName("brickType"))
			{
				p_arcadeBrickTypes.Add(int.Parse(node.Attributes[0].Value));
			}
			
			// An arcade level without brickType tags still needs one type for
			// RandomArcadeBrickType to draw from.
			if (p_arcadeBrickTypes.Count == 0)
			{
				p_arcadeBrickTypes.Add((int)S_Brick.BrickType.NORMAL);
			}
			
			// Random.Range with int arguments excludes the upper bound, so the shapes run 0 to 6.
			for (int i = 0; i < ARCADE_BUTTONS; i++)
			{
				brickHolder.AddBrickToSpawn(Random.Range(0, 7), RandomArcadeBrickType(), 1, i);
			}
		}
	}
	
	/// <summary>
	/// Attributes 0 and 1 are read as the x and y of the cell. float.Parse uses the current
	/// culture.
	/// </summary>
	private static Vector2 ReadIndex(XmlNode node)
	{
		return new Vector2(float.Parse(node.Attributes[0].Value), float.Parse(node.Attributes[1].Value));
	}
	
	/// <summary>
	/// Reads the first attribute of the first tag with this name. Without the tag, mice gives 3 and
	/// destroyTimes gives 0.
	/// </summary>
	private static int ReadFirstValue(XmlDocument xmlDoc, string tagName, int defaultValue)
	{
		XmlNodeList nodes = xmlDoc.GetElementsByTagName(tagName);
		
		if (nodes.Count == 0)
		{
			return defaultValue;
		}
		
		return int.Parse(nodes[0].Attributes[0].Value);
	}
	
	/// <summary>
	/// Picks one entry uniformly at random. After loading, an arcade level's list holds at least
	/// NORMAL.
	/// </summary>
	private int RandomArcadeBrickType() {return p_arcadeBrickTypes[Random.Range(0, p_arcadeBrickTypes.Count)];}
	
	/// <summary>
	/// Virtual, so the editor's manager can override it. Play mode places the reel and remembers
	/// its cell for the mice and the camera.
	/// </summary>
	public virtual void InstantiateReel(Vector2 arrayIndex, bool loadedLevel = false)
	{
		GameObject reelObject = Instantiate(reelPrefab) as GameObject;
		
		SetPositionWithIndex(arrayIndex, reelObject.transform);
		// The reel receives its cell through SendMessage, so any component on the prefab with an
		// Init(Vector2) method gets it.
		reelObject.SendMessage("Init", arrayIndex);
		
		p_reelIndex = arrayIndex;
	}
	
	public virtual void InstantiateCheese(Vector2 arrayIndex, bool loadedLevel = false)
	{
		GameObject cheeseObject = Instantiate(cheesePrefab) as GameObject;
		
		SetPositionWithIndex(arrayIndex, cheeseObject.transform);
		cheeseObject.GetComponent<S_Cheese>().Init(arrayIndex);
	}
	
	/// <summary>
	/// Out-of-bounds cells are skipped before the prefab is instantiated, so no stray wall object
	/// is left behind.
	/// </summary>
	private void SpawnStaticElement(Vector2 arrayIndex)
	{
		if (CheckIfIndexOutOfBounds(arrayIndex))
		{
			return;
		}
		
		GameObject staticElement = Instantiate(solidElementPrefab) as GameObject;
		staticElement.SendMessage("Init", arrayIndex);
		
		// Kept so that CombineLevelMeshes can tell each wall to choose its shape afterwards.
		p_staticElementObjects.Add(staticElement);
	}
	
	private void SpawnLiquidElement(GameObject liquidPrefab, Vector2 arrayIndex)
	{
		if (CheckIfIndexOutOfBounds(arrayIndex))
		{
			return;
		}
		
		GameObject liquidObject = Instantiate(liquidPrefab) as GameObject;
		liquidObject.SendMessage("Init", arrayIndex);
	}
	
	/// <summary>
	/// Each connected pool (water and acid alike) gets the row of its highest cell as its max Y,
	/// scanning from the top row down, as the editor does.
	/// </summary>
	private void AssignLiquidMaxY()
	{
		// A flood fill over the liquid cells, where water and acid join the same pool. Because the
		// scan starts at the top row and runs left to right, the first cell found in a pool lies
		// in its highest row, and every cell reached from it gets that row. For example, a pool
		// covering rows 2 to 4 is first met in row 4, so all of its cells get max Y 4.
		bool[,] assigned = new bool[p_arrayWidth, ARRAY_HEIGHT];
		Stack<Vector2> poolCells = new Stack<Vector2>();
		
		for (int y = ARRAY_HEIGHT - 1; y >= 0; y--)
		{
			for (int x = 0; x < p_arrayWidth; x++)
			{
				if (liquidElements[x, y] == null || assigned[x, y])
				{
					continue;
				}
				
				poolCells.Push(new Vector2(x, y));
				
				while (poolCells.Count > 0)
				{
					Vector2 cell = poolCells.Pop();
					
					// Neighbours beyond the grid are pushed without checks and discarded here.
					if (CheckIfIndexOutOfBounds(cell))
					{
						continue;
					}
					
					int cellX = Mathf.RoundToInt(cell.x);
					int cellY = Mathf.RoundToInt(cell.y);
					
					if (assigned[cellX, cellY] || liquidElements[cellX, cellY] == null)
					{
						continue;
					}
					
					// Each cell is marked before its neighbours are pushed, so it cannot be
					// entered twice.
					assigned[cellX, cellY] = true;
					liquidElements[cellX, cellY].SetMaxY(y);
					
					poolCells.Push(cell + Vector2.up);
					poolCells.Push(cell - Vector2.up);
					poolCells.Push(cell + Vector2.right);
					poolCells.Push(cell - Vector2.right);
				}
			}
		}
	}
	
	/// <summary>
	/// Walls pick their shape once all of them are in the grid; walls, water and acid are then drawn
	/// through one merged mesh each.
	/// </summary>
	private void CombineLevelMeshes()
	{
		foreach (GameObject staticElement in p_staticElementObjects)
		{
			staticElement.SendMessage("SetMesh", true);
		}
		
		for (int x = 0; x < p_arrayWidth; x++)
		{
			for (int y = 0; y < ARRAY_HEIGHT; y++)
			{
				if (liquidElements[x, y] != null)
				{
					liquidElements[x, y].SetMesh(true);
				}
			}
		}
		
		CombineMeshList(p_staticElementMergedMesh, p_staticElementMeshes);
		CombineMeshList(p_waterMergedMesh, p_waterMeshes);
		CombineMeshList(p_acidMergedMesh, p_acidMeshes);
	}
	
	/// <summary>
	/// The previous merged mesh is destroyed before a new one replaces it. The pieces are merged
	/// into one submesh using their stored world matrices, and an empty list gives an empty mesh.
	/// </summary>
	private void CombineMeshList(MeshFilter mergedMesh, List<CombineInstance> meshes)
	{
		if (mergedMesh.sharedMesh != null)
		{
			Destroy(mergedMesh.sharedMesh);
		}
		
		mergedMesh.sharedMesh = new Mesh();
		mergedMesh.sharedMesh.CombineMeshes(meshes.ToArray(), true, true);
	}
	
	/// <summary>
	/// Records the star's cell before placing it, and adds it to p_starList, which undo snapshots
	/// and the anima counts read.
	/// </summary>
	private S_Star SpawnStar(Vector2 arrayIndex)
	{
		GameObject starObject = Instantiate(starPrefab) as GameObject;
		S_Star star = starObject.GetComponent<S_Star>();
		
		star.SetArrayIndex(arrayIndex);
		SetPositionWithIndex(arrayIndex, starObject.transform);
		
		p_starList.Add(star);
		
		return star;
	}
	
	private S_Rat SpawnRat(Vector2 arrayIndex)
	{
		// The rat is created at its cell centre. It enters p_ratList only through AddToRatArray.
		GameObject ratObject = Instantiate(ratPrefab, CalculateBrickPosition(arrayIndex, null), Quaternion.identity) as GameObject;
		S_Rat rat = ratObject.GetComponent<S_Rat>();
		
		rat.SetIndexPosition(arrayIndex);
		
		return rat;
	}
	
	private S_DestroyCollectible SpawnDestroyCollectible(Vector2 arrayIndex)
	{
		GameObject destroyObject = Instantiate(destroyCollectiblePrefab) as GameObject;
		S_DestroyCollectible destroyCollectible = destroyObject.GetComponent<S_DestroyCollectible>();
		
		destroyCollectible.SetArrayIndex(arrayIndex);
		SetPositionWithIndex(arrayIndex, destroyObject.transform);
		
		p_destroyList.Add(destroyCollectible);
		
		return destroyCollectible;
	}
	
	/// <summary>
	/// Records the prefab index before Init, because undo states store it to rebuild the brick.
	/// </summary>
	private S_Brick SpawnBrick(int prefabIndex)
	{
		GameObject brickObject = Instantiate(p_brickPrefabs[prefabIndex]) as GameObject;
		S_Brick brick = brickObject.GetComponent<S_Brick>();
		
		brick.SetPrefabIndex(prefabIndex);
		brick.Init(this);
		
		return brick;
	}
	
	/// <summary>
	/// A pre-placed brick goes in as ACTIVE, without stats, as the editor loads it.
	/// </summary>
	private void SpawnBrickFromFile(Vector2 arrayIndex, int prefabIndex, int rotation)
	{
		// The saved rotation is a number of steps, applied one by one before the brick is placed.
		S_Brick brick = SpawnBrick(prefabIndex);
		
		for (int i = 0; i < rotation; i++)
		{
			brick.RotateTransform(false, 1);
		}
		
		// The brick is placed and inserted first, so its tiles occupy cells before the liquid
		// check and the ghost reset read the grid.
		brick.SetMainTileIndexWithVector(arrayIndex);
		brick.InsertIntoActiveFieldFromEditor();
		brick.CheckIfTilesInLiquid();
		brick.ResetGhost(false, Quaternion.identity);
	}
	
	/// <summary>
	/// The mice wait on the reel in the order they will leave it.
	/// </summary>
	private void SpawnMice()
	{
		// Every mouse starts at the reel's centre. The order number decides when each one leaves.
		Vector3 reelPosition = CalculateBrickPosition(p_reelIndex, null);
		
		for (int i = 0; i < p_numberOfMice; i++)
		{
			GameObject mouseObject = Instantiate(mousePrefab, reelPosition, Quaternion.identity) as GameObject;
			mouseObject.GetComponent<S_Mouse>().SetReelOrder(i);
		}
	}
	
	/// <summary>
	/// Anima shards pop in from the reel towards the cheese, then the destroy tokens.
	/// </summary>
	private IEnumerator ShowCollectibles()
	{
		// Sorted so the pop-in runs outward from the reel.
		p_starList.Sort(S_Star.CompareStarsByReelDistance);
		p_destroyList.Sort(S_DestroyCollectible.CompareDestroysByReelDistance);
		
		// Iterates over a copy, because a shard collected during the pauses leaves p_starList.
		foreach (S_Star star in new List<S_Star>(p_starList))
		{
			// Shards destroyed since the list was copied are skipped.
			if (star)
			{
				star.Show();
				yield return StartCoroutine(WaitForTime(0.25f));
			}
		}
		
		foreach (S_DestroyCollectible destroyCollectible in new List<S_DestroyCollectible>(p_destroyList))
		{
			if (destroyCollectible)
			{
				HOTween.To(destroyCollectible.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
				yield return StartCoroutine(WaitForTime(0.25f));
			}
		}
	}
	
	/// <summary>
	/// A premade puzzle level shows the tutorial (or new-feature presenter) of its slot, world * 20
	/// + level, if the tutorial manager holds one there.
	/// </summary>
	private GameObject SpawnTutorial()
	{
		// Only premade puzzle levels get tutorials, and the player can turn them off in
		// S_Settings.
		S_TutorialManager tutorialManager = S_TutorialManager.Instance;
		
		if (p_gameMode != GameMode.Puzzle || !S_LevelLoader.instance().playingPremadeLevel || S_Settings.Instance.tutorialsDisabled)
		{
			return null;
		}
		
		// With 0-based numbers, world 0 level 3 gives slot 3 and world 1 level 0 gives slot 20.
		int tutorialIndex = GetLevelNumber() + GetWorldNumber() * LEVELS_IN_WORLD;
		
		// The length of set 0 bounds the slot. With 22 slots, world 1 level 2 (slot 22) gets no
		// tutorial.
		if (tutorialIndex < 0 || tutorialIndex >= tutorialManager.tutorialArraysList[0].GetTutorialArrayLength())
		{
			return null;
		}
		
		GameObject tutorialPrefab = tutorialManager.GetTutorial(tutorialIndex);
		
		if (tutorialPrefab == null)
		{
			return null;
		}
		
		GameObject tutorial = Instantiate(tutorialPrefab) as GameObject;
		
		// The presenter may sit on a child of the tutorial prefab.
		S_BrickPresenter presenter = tutorial.GetComponentInChildren<S_BrickPresenter>();
		if (presenter)
		{
			p_newFeaturePresenter = presenter.gameObject;
			// The game's mapping is restored only after the presenter is gone.
			StartCoroutine(WaitForFeaturePresented(presenter));
		}
		
		return tutorial;
	}
	
	/// <summary>
	/// The presenter takes the input while it shows; the game's mapping comes back once it is gone.
	/// </summary>
	private IEnumerator WaitForFeaturePresented(S_BrickPresenter presenter)
	{
		// Unity's overloaded truth test turns false once the presenter is destroyed.
		while (presenter)
		{
			yield return StartCoroutine(WaitForFrame());
		}
		
		// No mapping is set when the end panel or the pause menu has taken the input meanwhile.
		if (!p_levelEnded && !p_pauseMenuShown)
		{
			SetGameButtonMapping();
		}
	}
	
	#endregion
	
	#region Grid
	
	public int GetArrayWidth() {return p_arrayWidth;}
	public int GetArrayHeight() {return ARRAY_HEIGHT;}
	
	/// <summary>
	/// Floors the distance from the grid's bottom-left edge. With gridHalfXpos -7.5, x 0.2 gives
	/// column 7. Points off the grid give indices below 0 or past the width, which callers check.
	/// </summary>
	public Vector2 CalculateIndex(Vector3 worldPosition)
	{
		return new Vector2((float)System.Math.Floor(worldPosition.x - gridHalfXpos), (float)System.Math.Floor(worldPosition.y - gridHalfYpos));
	}
	
	/// <summary>
	/// The centre of the cell, on the grid's plane.
	/// </summary>
	public Vector3 CalculateBrickPosition(Vector2 arrayIndex, Transform objectTransform)
	{
		// The objectTransform argument plays no part in the result. With edges at -7.5 and -5,
		// cell (3, 2) is centred at (-4, -2.5) on the grid's z.
		return new Vector3(gridHalfXpos + arrayIndex.x + 0.5f, gridHalfYpos + arrayIndex.y + 0.5f, gridScript.GetTransform().position.z);
	}
	
	public Vector2 CalculateBrickIndex(S_Brick brick)
	{
		return CalculateIndex(brick.GetWorldPosition());
	}
	
	public void SetPositionWithIndex(Vector2 arrayIndex, Transform objectTransform)
	{
		objectTransform.position = CalculateBrickPosition(arrayIndex, objectTransform);
	}
	
	/// <summary>
	/// Both indices are rounded, so float error left by vector maths still compares equal.
	/// </summary>
	public bool CompareIndex(Vector2 firstIndex, Vector2 secondIndex)
	{
		return Mathf.RoundToInt(firstIndex.x) == Mathf.RoundToInt(secondIndex.x) && Mathf.RoundToInt(firstIndex.y) == Mathf.RoundToInt(secondIndex.y);
	}
	
	/// <summary>
	/// Rounds before testing, so -0.4 counts as column 0 and lies inside the grid.
	/// </summary>
	public bool CheckIfIndexOutOfBounds(Vector2 arrayIndex)
	{
		int x = Mathf.RoundToInt(arrayIndex.x);
		int y = Mathf.RoundToInt(arrayIndex.y);
		
		return x < 0 || y < 0 || x >= p_arrayWidth || y >= ARRAY_HEIGHT;
	}
	
	public bool CheckIfIndexFree(Vector2 arrayIndex)
	{
		return !CheckIfIndexOutOfBounds(arrayIndex) && GetArrayIndex(arrayIndex) == null;
	}
	
	public bool CheckIfIndexIsStaticElement(Vector2 arrayIndex)
	{
		S_ArrayElement element = GetArrayIndex(arrayIndex);
		
		return element != null && element.elementType == S_ArrayElement.Type.STATIC_ELEMENT;
	}
	
	public bool CheckIfLiquidElementOnIndex(Vector2 arrayIndex)
	{
		return GetLiquidElement(arrayIndex) != null;
	}
	
	public bool CheckIfLiquidElementOnIndexOfType(Vector2 arrayIndex, S_ArrayElement.Type liquidType)
	{
		S_LiquidElement liquid = GetLiquidElement(arrayIndex);
		
		return liquid != null && liquid.elementType == liquidType;
	}
	
	protected bool CheckIfBrickOutOfBounds(S_Brick brick)
	{
		foreach (S_BrickTile tile in brick.p_brickTileList)
		{
			if (CheckIfIndexOutOfBounds(brick.GetBrickTileIndex(tile)))
			{
				return true;
			}
		}
		
		return false;
	}
	
	public S_ArrayElement GetArrayIndex(Vector2 arrayIndex)
	{
		return GetArrayIndex(Mathf.RoundToInt(arrayIndex.x), Mathf.RoundToInt(arrayIndex.y));
	}
	
	/// <summary>
	/// Returns null outside the grid, so callers may probe neighbours at the edge without their own
	/// checks.
	/// </summary>
	public S_ArrayElement GetArrayIndex(int x, int y)
	{
		if (CheckIfIndexOutOfBounds(new Vector2(x, y)))
		{
			return null;
		}
		
		return p_arrayElements[x, y];
	}
	
	public S_LiquidElement GetLiquidElement(Vector2 arrayIndex)
	{
		if (CheckIfIndexOutOfBounds(arrayIndex))
		{
			return null;
		}
		
		return liquidElements[Mathf.RoundToInt(arrayIndex.x), Mathf.RoundToInt(arrayIndex.y)];
	}
	
	/// <summary>
	/// Liquids go to liquidElements, everything else to the element grid; the element learns its
	/// cell. A null clears only the element grid.
	/// </summary>
	public void InsertIntoArray(int x, int y, S_ArrayElement element)
	{
		// Writes outside the grid are ignored without any error.
		if (CheckIfIndexOutOfBounds(new Vector2(x, y)))
		{
			return;
		}
		
		if (element is S_LiquidElement)
		{
			liquidElements[x, y] = element as S_LiquidElement;
		}
		else
		{
			p_arrayElements[x, y] = element;
		}
		
		// The element's index is set only for real elements, because a null write only clears a
		// cell.
		if (element != null)
		{
			element.arrayIndex = new Vector2(x, y);
		}
	}
	
	/// <summary>
	/// Each tile is written at the index computed from the brick's main tile, and tiles falling
	/// outside the grid are dropped.
	/// </summary>
	public void InsertIntoArray(S_Brick brick)
	{
		foreach (S_BrickTile tile in brick.p_brickTileList)
		{
			Vector2 tileIndex = brick.GetBrickTileIndex(tile);
			
			InsertIntoArray(Mathf.RoundToInt(tileIndex.x), Mathf.RoundToInt(tileIndex.y), tile);
		}
	}
	
	/// <summary>
	/// S_ArrayElement.RemoveFromArray clears a wall's cell through this (with null); liquids clear
	/// their own cell in S_LiquidElement.RemoveFromArray, and brick tiles leave through
	/// DeleteBrickFromArray.
	/// </summary>
	public void SetArrayElement(Vector2 arrayIndex, S_ArrayElement element)
	{
		InsertIntoArray(Mathf.RoundToInt(arrayIndex.x), Mathf.RoundToInt(arrayIndex.y), element);
	}
	
	protected void RemoveFromLiquidArray(Vector2 arrayIndex)
	{
		if (!CheckIfIndexOutOfBounds(arrayIndex))
		{
			liquidElements[Mathf.RoundToInt(arrayIndex.x), Mathf.RoundToInt(arrayIndex.y)] = null;
		}
	}
	
	/// <summary>
	/// A cell is cleared only while it still holds this tile, so a cell that another brick has
	/// taken is left alone.
	/// </summary>
	public virtual void DeleteBrickFromArray(List<S_BrickTile> brickTileList)
	{
		foreach (S_BrickTile brickTile in brickTileList)
		{
			Vector2 tileIndex = brickTile.GetArrayIndex();
			
			if (!CheckIfIndexOutOfBounds(tileIndex))
			{
				int x = Mathf.RoundToInt(tileIndex.x);
				int y = Mathf.RoundToInt(tileIndex.y);
				
				if (p_arrayElements[x, y] == brickTile)
				{
					p_arrayElements[x, y] = null;
				}
			}
		}
	}
	
	/// <summary>
	/// A brick is added only once, however often it is inserted.
	/// </summary>
	public void AddToActiveBrickArray(S_Brick brick)
	{
		if (!p_activeBrickArray.Contains(brick))
		{
			p_activeBrickArray.Add(brick);
		}
	}
	
	/// <summary>
	/// Removal also clears any pending fall and any destroy or move selection that pointed at this
	/// brick.
	/// </summary>
	public void RemoveFromActiveBrickArray(S_Brick brick)
	{
		p_activeBrickArray.Remove(brick);
		p_fallingBricks.Remove(brick);
		
		if (p_brickToDestroy == brick)
		{
			p_brickToDestroy = null;
		}
		
		if (p_brickToMove == brick)
		{
			p_brickToMove = null;
		}
	}
	
	public bool IsActiveArrayContainingBricks() {return p_activeBrickArray.Count > 0;}
	
	#endregion
	
	#region Meshes
	
	/// <summary>
	/// An index past the 19 shapes gives null.
	/// </summary>
	public Mesh GetStaticElementMesh(int meshIndex)
	{
		if (meshIndex < p_staticMeshes.Length)
		{
			return p_staticMeshes[meshIndex];
		}
		
		return null;
	}
	
	/// <summary>
	/// The returned instance lets the caller remove the same entry later. Its matrix is the
	/// transform's matrix at the time of this call.
	/// </summary>
	public CombineInstance AddStaticElementMesh(Mesh mesh, Transform meshTransform)
	{
		return AddMesh(p_staticElementMeshes, mesh, meshTransform);
	}
	
	/// <summary>
	/// Removes the first entry whose fields equal those of the given instance.
	/// </summary>
	public void RemoveStaticElementMesh(CombineInstance combineInstance)
	{
		p_staticElementMeshes.Remove(combineInstance);
	}
	
	public CombineInstance AddWaterMesh(Mesh mesh, Transform meshTransform)
	{
		return AddMesh(p_waterMeshes, mesh, meshTransform);
	}
	
	public void RemoveWaterMesh(CombineInstance combineInstance)
	{
		p_waterMeshes.Remove(combineInstance);
	}
	
	public CombineInstance AddAcidMesh(Mesh mesh, Transform meshTransform)
	{
		return AddMesh(p_acidMeshes, mesh, meshTransform);
	}
	
	public void RemoveAcidMesh(CombineInstance combineInstance)
	{
		p_acidMeshes.Remove(combineInstance);
	}
	
	private CombineInstance AddMesh(List<CombineInstance> meshList, Mesh mesh, Transform meshTransform)
	{
		CombineInstance combineInstance = new CombineInstance();
		combineInstance.mesh = mesh;
		combineInstance.transform = meshTransform.localToWorldMatrix;
		
		meshList.Add(combineInstance);
		
		return combineInstance;
	}
	
	#endregion
	
	#region Gravity
	
	/// <summary>
	/// Every frame (outside the active pause) each brick whose cells below are free falls one cell
	/// through S_Brick.Update_Fall; the lowest bricks go first, so a stack falls together. A brick
	/// that cannot fall any more lands (ACTIVE).
	/// </summary>
	protected IEnumerator Update_GlobalFall()
	{
		// Clears the falling list on entry, so falls left over from a previous run are not
		// counted.
		checkingGravity = true;
		p_fallingBricks.Clear();
		
		while (checkingGravity)
		{
			if (!isActivePause)
			{
				// Works on a sorted copy, because falls and destroys change p_activeBrickArray
				// during the pass. Ordering by lowest row tests each brick after the bricks under
				// it.
				List<S_Brick> bricks = new List<S_Brick>(p_activeBrickArray);
				bricks.Sort(CompareBricksByHeight);
				
				foreach (S_Brick brick in bricks)
				{
					// Bricks with no tiles, bricks still in the hand (AIR) and bricks already
					// falling are skipped.
					if (brick == null || brick.p_brickTileList.Count == 0 || brick.GetStatus() == S_Brick.BrickStatus.AIR
					    || p_fallingBricks.Contains(brick) || brick.IsFalling())
					{
						continue;
					}
					
					// Each fall covers one cell, and the next pass tests the brick again, so a
					// long drop is a chain of one-cell falls.
					if (CheckIfBrickCanFall(brick))
					{
						brick.SetStatus(S_Brick.BrickStatus.FALLING);
						brick.StartCoroutine(FallOneCell(brick));
					}
					else if (brick.GetStatus() != S_Brick.BrickStatus.ACTIVE)
					{
						// A brick that cannot fall is marked ACTIVE once, when it lands.
						brick.SetStatus(S_Brick.BrickStatus.ACTIVE);
					}
				}
			}
			
			// One pass per frame for as long as checkingGravity is true.
			yield return StartCoroutine(WaitForFrame());
		}
	}
	
	/// <summary>
	/// The brick stays in p_fallingBricks while its own Update_Fall runs.
	/// </summary>
	private IEnumerator FallOneCell(S_Brick brick)
	{
		p_fallingBricks.Add(brick);
		
		yield return brick.StartCoroutine(brick.Update_Fall());
		
		p_fallingBricks.Remove(brick);
	}
	
	/// <summary>
	/// Every tile must have a free cell, or a cell of its own brick, directly below. The bottom row
	/// fails because the cell below it is out of bounds.
	/// </summary>
	private bool CheckIfBrickCanFall(S_Brick brick)
	{
		foreach (S_BrickTile tile in brick.p_brickTileList)
		{
			if (!CheckIfCellFreeForBrick(brick, tile.GetArrayIndex() - Vector2.up))
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// A cell a tile of the brick may take: inside the grid, and empty or holding one of the brick's
	/// own tiles.
	/// </summary>
	private bool CheckIfCellFreeForBrick(S_Brick brick, Vector2 arrayIndex)
	{
		if (CheckIfIndexOutOfBounds(arrayIndex))
		{
			return false;
		}
		
		S_ArrayElement element = GetArrayIndex(arrayIndex);
		
		// A brick's own tiles do not block it, so a vertical bar can move down into the cells its
		// upper tiles leave.
		return element == null || (element is S_BrickTile && (element as S_BrickTile).GetBrick() == brick);
	}
	
	private static int CompareBricksByHeight(S_Brick firstBrick, S_Brick secondBrick)
	{
		return GetLowestRow(firstBrick).CompareTo(GetLowestRow(secondBrick));
	}
	
	/// <summary>
	/// Null or empty bricks get float.MaxValue and sort last.
	/// </summary>
	private static float GetLowestRow(S_Brick brick)
	{
		float lowestRow = float.MaxValue;
		
		if (brick == null)
		{
			return lowestRow;
		}
		
		foreach (S_BrickTile tile in brick.p_brickTileList)
		{
			lowestRow = Mathf.Min(lowestRow, tile.GetArrayIndex().y);
		}
		
		return lowestRow;
	}
	
	#endregion
	
	#region Brick in hand
	
	public GameObject BrickInHand
	{
		get { return actualBrick; }
	}
	
	public S_Brick BrickInHandScript
	{
		get { return actualBrickScript; }
	}
	
	public bool IsBrickInHand() {return actualBrick != null;}
	
	/// <summary>
	/// Takes a brick of the button's kind into the hand; it follows the cursor from the next frame.
	/// </summary>
	public void InstantiateBrick(int brickShape, int brickType, S_BrickButton brickButton, int rotation = 0)
	{
		// Only one brick can be in the hand at a time. A second call does nothing.
		if (IsBrickInHand())
		{
			return;
		}
		
		// Taking a brick ends destroy and move mode first, so their cursors and markings do not
		// linger.
		DisableDestroyMode();
		DisableMoveMode();
		
		S_Brick brick = SpawnBrick(brickShape + brickType * 7);
		brick.SetBrickOriginButton(brickButton);
		
		if (rotation != 0)
		{
			brick.InstantRotate(rotation);
		}
		
		actualBrick = brick.gameObject;
		actualBrickScript = brick;
		p_activeBrickBtn = brickButton;
		
		// A brick taken during active pause is paused at once, like the field.
		if (isActivePause)
		{
			brick.SetActivePause(true);
		}
		
		// The tools and the minimap stay hidden until the brick is dropped (OnInsertBrickToArray).
		HideToolsPanel();
		HideMiniMapPanel();
		gridScript.SetBrickCircleMask();
	}
	
	/// <summary>
	/// A placed moving brick picked up again (S_MovingBrick.OnBrickClicked, or an undo).
	/// </summary>
	public void SetBrickInHand(S_MovingBrick movingBrick, GameObject movingBrickObject)
	{
		DisableDestroyMode();
		DisableMoveMode();
		
		actualBrick = movingBrickObject;
		actualBrickScript = movingBrick;
		// A null button tells ReturnBrickFromActiveButton and undo that this brick came from the
		// field.
		p_activeBrickBtn = null;
		
		if (isActivePause)
		{
			movingBrick.SetActivePause(true);
		}
		
		HideMiniMapPanel();
		gridScript.SetBrickCircleMask();
	}
	
	public void SetActualBrickToNull()
	{
		actualBrick = null;
		actualBrickScript = null;
		p_activeBrickBtn = null;
	}
	
	/// <summary>
	/// The floored world index is rounded once more to integers for the main tile.
	/// </summary>
	public void SetBrickIndex(S_Brick brick)
	{
		Vector2 brickIndex = CalculateBrickIndex(brick);
		
		brick.SetMainTileIndex(Mathf.RoundToInt(brickIndex.x), Mathf.RoundToInt(brickIndex.y));
	}
	
	/// <summary>
	/// True when every tile's cell lies inside the grid's active field.
	/// </summary>
	public bool CheckIfActiveFieldContainsBrick(S_Brick brick)
	{
		// Tests each tile's cell centre against the grid's bounds, with the edges themselves
		// counted inside.
		Bounds fieldBounds = gridScript.GetBounds();
		
		foreach (S_BrickTile tile in brick.p_brickTileList)
		{
			Vector3 cellCentre = CalculateBrickPosition(brick.GetBrickTileIndex(tile), null);
			
			if (cellCentre.x < fieldBounds.min.x || cellCentre.x > fieldBounds.max.x || cellCentre.y < fieldBounds.min.y || cellCentre.y > fieldBounds.max.y)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Where the brick would come to rest if it were dropped at ghostIndex.
	/// </summary>
	public Vector2 CheckFloorPositionForGhost(S_Brick brick, Vector2 ghostIndex)
	{
		// Slides the brick down one row while all its tiles fit there. From ghost row 7, with free
		// cells down to row 3 and row 2 blocked, the result is row 3. The starting index itself is
		// not tested, and a brick without tiles stays where it is.
		Vector2 floorIndex = ghostIndex;
		
		if (brick.p_brickTileList.Count == 0)
		{
			return floorIndex;
		}
		
		while (CheckIfBrickFitsOnIndex(brick, floorIndex - Vector2.up))
		{
			floorIndex -= Vector2.up;
		}
		
		return floorIndex;
	}
	
	/// <summary>
	/// Tile offsets are relative to the main tile, so this tests the brick as if its main tile were
	/// at mainTileIndex.
	/// </summary>
	private bool CheckIfBrickFitsOnIndex(S_Brick brick, Vector2 mainTileIndex)
	{
		foreach (S_BrickTile tile in brick.p_brickTileList)
		{
			if (!CheckIfCellFreeForBrick(brick, mainTileIndex + tile.GetTileOffset()))
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// The offset is the point's distance from the grid's centre in fractions of the grid, negated.
	/// In a 15-wide grid, a point 3 units right of centre gives -0.2.
	/// </summary>
	public void SetAlphaMaskTextureOffset(Vector3 worldPoint)
	{
		Vector3 gridPosition = gridScript.GetTransform().position;
		
		gridScript.SetTextureOffset(new Vector2(-(worldPoint.x - gridPosition.x) / p_arrayWidth, -(worldPoint.y - gridPosition.y) / ARRAY_HEIGHT));
	}
	
	/// <summary>
	/// A brick has been dropped into the field (before it is inserted): the level is saved for undo
	/// and the hand is empty again.
	/// </summary>
	public virtual void OnInsertBrickToArray(S_Brick insertedBrick)
	{
		// The state is saved while the brick still counts as in the hand, so SaveCurrentLevelState
		// can give it back to its button's count.
		SaveCurrentLevelState();
		
		S_BrickButton originButton = insertedBrick.GetBrickOriginButton();
		
		SetActualBrickToNull();
		
		RevealToolsPanel();
		RevealMiniMapPanel();
		
		// Arcade levels refill the rail with one new random brick per brick dropped from a button.
		// A moving brick picked up again refills nothing.
		if (p_gameMode == GameMode.Arcade && originButton != null)
		{
			S_BrickHolder brickHolder = S_BrickHolder.instance();
			brickHolder.StartCoroutine(brickHolder.RefillBrick(Random.Range(0, 7), (S_Brick.BrickType)RandomArcadeBrickType(), 1));
		}
	}
	
	/// <summary>
	/// Hands the brick in hand back to the button it came from; false when it came from no button
	/// (a moving brick picked up again).
	/// </summary>
	public bool ReturnBrickFromActiveButton(bool revealPanels = true)
	{
		// Only bricks with an origin button can go back. Otherwise the caller decides whether to
		// cancel the brick.
		if (IsBrickInHand() && p_activeBrickBtn != null)
		{
			p_activeBrickBtn.ReturnBrick(revealPanels);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The brick is destroyed, not returned, so its button's count does not change here.
	/// </summary>
	public void CancelBrickBuilding()
	{
		if (actualBrick != null)
		{
			// The reference is copied before the fields are cleared, because the hand must be
			// empty before the object is destroyed.
			GameObject brickObject = actualBrick;
			
			SetActualBrickToNull();
			Destroy(brickObject);
		}
		
		p_activeBrickBtn = null;
		gridScript.SetBrickStripeMask();
		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
	}
	
	/// <summary>
	/// Moves the highlight along the rail (pad/keyboard) and scrolls the rail when the highlight
	/// leaves the five visible buttons.
	/// </summary>
	public void HighlightNextBrick(int direction)
	{
		// The visible buttons start at brickButtons.Count - bricksOnTheRight. With 8 buttons and 6
		// on the right, buttons 2 to 6 are visible: index 1 scrolls the rail right and index 7
		// scrolls it left.
		CleanBrickButtons();
		
		S_BrickHolder brickHolder = S_BrickHolder.instance();
		
		// Input is ignored while the rail is sliding, so a scroll is not started twice.
		if (brickButtons.Count == 0 || brickHolder.moving)
		{
			return;
		}
		
		// With no highlight the index starts at -1, so moving right first highlights button 0.
		int index = p_highlightedBrickBtn ? brickButtons.IndexOf(p_highlightedBrickBtn) : -1;
		// Clamped to the rail, so pressing past either end keeps the end button highlighted.
		int newIndex = Mathf.Min(Mathf.Max(index + direction, 0), brickButtons.Count - 1);
		
		brickButtons[newIndex].Highlight(true);
		
		if (brickButtons.Count > 5)
		{
			int firstVisible = brickButtons.Count - brickHolder.bricksOnTheRight;
			
			if (newIndex < firstVisible)
			{
				brickHolder.StartCoroutine(brickHolder.MoveRight());
			}
			else if (newIndex > firstVisible + 4)
			{
				brickHolder.StartCoroutine(brickHolder.MoveLeft());
			}
		}
	}
	
	private void CleanBrickButtons()
	{
		brickButtons.RemoveAll(button => button == null);
	}
	
	#endregion
	
	#region Destroy and move modes
	
	public bool GetDestroyMode() {return p_destroyMode;}
	public int GetDestroyTimes() {return p_destroyTimes;}
	public S_Brick GetBrickToDestroyScript() {return p_brickToDestroy;}
	
	/// <summary>
	/// Switches destroy mode on (when destroys are left) or off. Switched on with the right mouse
	/// button (persistent false) it lasts while that button is held.
	/// </summary>
	public void ChangeDestroyMode(bool persistent)
	{
		// A second call switches the mode off whatever argument it gets.
		if (p_destroyMode)
		{
			DisableDestroyMode();
			return;
		}
		
		// The mode cannot start before load, after the end, with a brick in the hand, or with no
		// destroys left.
		if (!p_levelLoaded || p_levelEnded || IsBrickInHand() || p_destroyTimes <= 0)
		{
			return;
		}
		
		DisableMoveMode();
		
		p_destroyMode = true;
		p_destroyModePersistent = persistent;
		p_destroyFocusIntensity = 0;
		
		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.DESTROY_GAME_IDLE);
	}
	
	public void DestroyModeFromButton()
	{
		ChangeDestroyMode(true);
	}
	
	/// <summary>
	/// Clears the marked brick and the cursor. Doing nothing when the mode is already off keeps the
	/// cursor of other modes as it is.
	/// </summary>
	public void DisableDestroyMode()
	{
		if (!p_destroyMode)
		{
			return;
		}
		
		p_destroyMode = false;
		
		if (p_brickToDestroy)
		{
			p_brickToDestroy.RemoveAsABrickToDestroy();
		}
		
		p_brickToDestroy = null;
		
		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
	}
	
	/// <summary>
	/// Only one brick is marked at a time. The previous one is unmarked before the new one is
	/// stored.
	/// </summary>
	public void SetBrickToDestroy(S_Brick brick, Transform brickTransform)
	{
		if (p_brickToDestroy && p_brickToDestroy != brick)
		{
			p_brickToDestroy.RemoveAsABrickToDestroy();
		}
		
		p_brickToDestroy = brick;
	}
	
	/// <summary>
	/// Mouse: the brick under the cursor is marked; a click destroys it. Pad/keyboard: the brick
	/// chosen with FindBrickToDestroyPosition is destroyed on select.
	/// </summary>
	public void Update_DestroyMode(S_CursorManager cursorManager, S_InputManager inputManager, bool selectButtonDown, bool selectButtonHold, bool selectButtonUp)
	{
		// With the mouse the mark follows the cursor each frame. With a pad or keyboard it stays
		// where FindBrickToDestroyPosition put it.
		if (inputManager.CurrentInputType == S_InputManager.InputType.Mouse)
		{
			FocusBrickUnderCursor(cursorManager, 1);
		}
		
		if (selectButtonDown && p_brickToDestroy)
		{
			DestroySelectedBrick();
		}
	}
	
	/// <summary>
	/// While the right mouse button is held the brick under the cursor is marked; on release it is
	/// destroyed.
	/// </summary>
	public void Update_DestroyModeRightButton(S_CursorManager cursorManager, S_InputManager inputManager, bool rightButtonUp)
	{
		// Intensity 2 gives a right-button focus distinct from the left one, so switching buttons
		// refocuses the same brick.
		FocusBrickUnderCursor(cursorManager, 2);
		
		if (rightButtonUp)
		{
			if (p_brickToDestroy)
			{
				DestroySelectedBrick();
			}
			
			// A mode opened by holding the right button ends on its release. One opened from the
			// button stays open.
			if (!p_destroyModePersistent)
			{
				DisableDestroyMode();
			}
		}
	}
	
	private void FocusBrickUnderCursor(S_CursorManager cursorManager, int intensity)
	{
		// A screen point's z is its distance from the camera, so the world point is taken at airZ
		// from the brick camera.
		Vector3 cursorPosition = cursorManager.GetCursorScreenPos();
		cursorPosition.z = S_GlobalVariables.instance().airZ;
		
		// Walls and empty cells are not brick tiles, so the cast gives null and the mark is
		// cleared.
		S_BrickTile tile = GetArrayIndex(CalculateIndex(p_brickCamera.ScreenToWorldPoint(cursorPosition))) as S_BrickTile;
		
		if (tile == null || !CheckIfBrickDestroyable(tile.GetBrick()))
		{
			if (p_brickToDestroy)
			{
				p_brickToDestroy.RemoveAsABrickToDestroy();
				p_brickToDestroy = null;
			}
			
			p_destroyFocusIntensity = 0;
			cursorManager.ChangeCursor(S_CursorManager.CursorType.DESTROY_GAME_IDLE);
			
			return;
		}
		
		// Nothing changes while the same brick stays under the cursor with the same intensity.
		if (tile.GetBrick() == p_brickToDestroy && intensity == p_destroyFocusIntensity)
		{
			return;
		}
		
		p_destroyFocusIntensity = intensity;
		
		if (intensity == 1)
		{
			tile.DestroyMode_BrickFocus();
		}
		else
		{
			tile.DestroyMode_BrickFocusRight();
		}
	}
	
	/// <summary>
	/// Bricks still in the hand, bricks with no tiles and INDESTRUCTIBLE bricks cannot be
	/// destroyed.
	/// </summary>
	private bool CheckIfBrickDestroyable(S_Brick brick)
	{
		return brick != null && brick.p_brickTileList.Count > 0 && brick.GetStatus() != S_Brick.BrickStatus.AIR && brick.p_type != S_Brick.BrickType.INDESTRUCTIBLE;
	}
	
	/// <summary>
	/// The state is saved before the count drops, so undo gives the destroy back.
	/// </summary>
	private void DestroySelectedBrick()
	{
		S_Brick brick = p_brickToDestroy;
		
		SaveCurrentLevelState();
		
		p_destroyTimes--;
		UpdateDestroyTimesLabel();
		
		brick.RemoveAsABrickToDestroy();
		p_brickToDestroy = null;
		p_destroyFocusIntensity = 0;
		
		brick.DestroyBrick(S_BrickTile.TileDestroyType.DESTROY);
		
		// Using the last destroy ends the mode, since ChangeDestroyMode cannot be entered again at
		// 0.
		if (p_destroyTimes <= 0)
		{
			DisableDestroyMode();
		}
	}
	
	/// <summary>
	/// Chooses the next destroyable brick in the direction and focuses it through its first tile.
	/// </summary>
	public void FindBrickToDestroyPosition(int direction)
	{
		List<S_Brick> candidates = new List<S_Brick>();
		
		foreach (S_Brick brick in p_activeBrickArray)
		{
			if (CheckIfBrickDestroyable(brick))
			{
				candidates.Add(brick);
			}
		}
		
		S_Brick nextBrick = FindBrickInDirection(p_brickToDestroy, candidates, direction);
		
		if (nextBrick != null && nextBrick != p_brickToDestroy)
		{
			nextBrick.p_brickTileList[0].DestroyMode_BrickFocus();
		}
	}
	
	public bool GetMoveMode() {return p_moveMode;}
	public S_MovingBrick GetBrickToMoveScript() {return p_brickToMove;}
	
	/// <summary>
	/// Move mode (pad/keyboard) picks a placed moving brick to take up again.
	/// </summary>
	public void ChangeMoveMode()
	{
		// Toggles the mode like ChangeDestroyMode, with the same blocks.
		if (p_moveMode)
		{
			DisableMoveMode();
			return;
		}
		
		if (!p_levelLoaded || p_levelEnded || IsBrickInHand())
		{
			return;
		}
		
		DisableDestroyMode();
		
		p_moveMode = true;
		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.MOVING_BRICK_IDLE);
	}
	
	public void DisableMoveMode()
	{
		if (!p_moveMode)
		{
			return;
		}
		
		p_moveMode = false;
		
		if (p_brickToMove)
		{
			p_brickToMove.RemoveSecondMaterial();
		}
		
		p_brickToMove = null;
		
		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
	}
	
	/// <summary>
	/// Only placed moving bricks whose IsMovable is true and that still have tiles can be picked.
	/// </summary>
	public void FindBrickToMovePosition(int direction)
	{
		List<S_Brick> candidates = new List<S_Brick>();
		
		foreach (S_Brick brick in p_activeBrickArray)
		{
			S_MovingBrick movingBrick = brick as S_MovingBrick;
			
			if (movingBrick != null && movingBrick.IsMovable && movingBrick.GetStatus() != S_Brick.BrickStatus.AIR && movingBrick.p_brickTileList.Count > 0)
			{
				candidates.Add(movingBrick);
			}
		}
		
		// Keeps the current pick when nothing lies in the direction.
		S_MovingBrick nextBrick = FindBrickInDirection(p_brickToMove, candidates, direction) as S_MovingBrick;
		
		if (nextBrick == null || nextBrick == p_brickToMove)
		{
			return;
		}
		
		if (p_brickToMove)
		{
			p_brickToMove.RemoveSecondMaterial();
		}
		
		p_brickToMove = nextBrick;
		p_brickToMove.AddMovingColor();
		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.MOVING_BRICK_ACTIVE);
	}
	
	/// <summary>
	/// Without a current brick the one nearest the middle of the view; otherwise the nearest brick
	/// past the current brick's edge in the direction (0 left, 1 right, 2 up, 3 down), favouring
	/// bricks in line with it. Null when there is none that way.
	/// </summary>
	private S_Brick FindBrickInDirection(S_Brick currentBrick, List<S_Brick> candidates, int direction)
	{
		// Without a valid current brick the pick depends only on horizontal distance to the
		// camera's x.
		S_Brick bestBrick = null;
		float bestScore = float.MaxValue;
		
		if (currentBrick == null || !candidates.Contains(currentBrick))
		{
			float viewCentreX = p_mainCameraTransform.position.x;
			
			foreach (S_Brick brick in candidates)
			{
				float distance = Mathf.Abs(brick.GetWorldPosition().x - viewCentreX);
				
				if (distance < bestScore)
				{
					bestScore = distance;
					bestBrick = brick;
				}
			}
			
			return bestBrick;
		}
		
		// The direction's index selects left, right, up or down, in that order.
		Vector2[] directions = new Vector2[] {-Vector2.right, Vector2.right, Vector2.up, -Vector2.up};
		Vector2 directionVector = directions[direction];
		
		// The mean index of the edge tiles on the side being searched.
		List<S_BrickTile> edgeTiles = currentBrick.GetEdgeTiles(direction);
		Vector2 edge = Vector2.zero;
		foreach (S_BrickTile tile in edgeTiles)
		{
			edge += tile.GetArrayIndex();
		}
		edge /= edgeTiles.Count;
		
		foreach (S_Brick brick in candidates)
		{
			if (brick == currentBrick)
			{
				continue;
			}
			
			foreach (S_BrickTile tile in brick.p_brickTileList)
			{
				Vector2 delta = tile.GetArrayIndex() - edge;
				// Distance along the direction. Tiles level with the edge or behind it are
				// skipped.
				float along = delta.x * directionVector.x + delta.y * directionVector.y;
				
				if (along <= 0)
				{
					continue;
				}
				
				// Sideways distance counts double. From an edge at (4, 3) going right, a tile at
				// (6, 3) scores 2 and a tile at (5, 5) scores 1 + 2 * 2 = 5, so the tile in line
				// wins.
				float score = along + 2f * Mathf.Abs(delta.x * directionVector.y - delta.y * directionVector.x);
				
				if (score < bestScore)
				{
					bestScore = score;
					bestBrick = brick;
				}
			}
		}
		
		return bestBrick;
	}
	
	/// <summary>
	/// Collecting a token gives one more destroy and takes it out of the undo snapshot's list.
	/// </summary>
	public void DestroyTokenCollected(S_DestroyCollectible destroyCollectible)
	{
		p_destroyList.Remove(destroyCollectible);
		
		p_destroyTimes++;
		UpdateDestroyTimesLabel();
	}
	
	/// <summary>
	/// Pads to two digits: 7 shows as "07" and 12 as "12".
	/// </summary>
	private void UpdateDestroyTimesLabel()
	{
		if (p_destroyTimes < 10)
		{
			p_destroyTimesLabel.text = "0" + p_destroyTimes.ToString();
		}
		else
		{
			p_destroyTimesLabel.text = p_destroyTimes.ToString();
		}
	}
	
	#endregion
	
	#region Liquids
	
	/// <summary>
	/// Voltage tiles that leave the water take its charge with them; any voltage tile still in
	/// water charges its pool again.
	/// </summary>
	public void VoltageBrickTilesInWaterDestroyed(List<S_BrickTile> destroyedTiles)
	{
		// Works on a copy of the tile list, so changes to the caller's list do not affect the
		// loop.
		List<S_BrickTile> tiles = new List<S_BrickTile>(destroyedTiles);
		
		foreach (S_BrickTile tile in tiles)
		{
			if (tile)
			{
				S_LiquidElement liquid = GetLiquidElement(tile.GetArrayIndex());
				
				// Only water is discharged. Acid cells are left as they are.
				if (liquid != null && liquid.elementType == S_ArrayElement.Type.WATER_ELEMENT)
				{
					liquid.SetIsElectric(false);
				}
			}
		}
		
		// Pools that still touch a placed voltage tile are charged again, so a pool shared by two
		// voltage bricks stays live.
		foreach (S_Brick brick in p_activeBrickArray)
		{
			if (brick == null || brick.p_type != S_Brick.BrickType.VOLTAGE || brick.GetStatus() == S_Brick.BrickStatus.AIR)
			{
				continue;
			}
			
			foreach (S_BrickTile tile in brick.p_brickTileList)
			{
				// Tiles being destroyed are skipped, so they do not recharge the pool they just
				// left.
				if (!tile || tiles.Contains(tile))
				{
					continue;
				}
				
				S_LiquidElement liquid = GetLiquidElement(tile.GetArrayIndex());
				
				if (liquid != null && liquid.elementType == S_ArrayElement.Type.WATER_ELEMENT)
				{
					liquid.SetIsElectric(true);
				}
			}
		}
	}
	
	#endregion
	
	#region Mice, rats and collectibles
	
	public void AddToMouseList(S_Mouse mouse)
	{
		if (!p_miceList.Contains(mouse))
		{
			p_miceList.Add(mouse);
		}
	}
	
	public void RemoveFromMouseList(S_Mouse mouse)
	{
		p_miceList.Remove(mouse);
	}
	
	/// <summary>
	/// The live mice: on the reel, walking, or already in the cheese.
	/// </summary>
	public List<S_Mouse> GetMouseList() {return p_miceList;}
	public int GetMouseCount() {return p_miceList.Count;}
	
	public void AddToRatArray(S_Rat rat)
	{
		if (!p_ratList.Contains(rat))
		{
			p_ratList.Add(rat);
		}
	}
	
	public void RemoveFromRatArray(S_Rat rat)
	{
		p_ratList.Remove(rat);
	}
	
	/// <summary>
	/// Called when the cheese comes out (S_Cheese.PutCheese): the reel slows down and the mice
	/// leave it one after another.
	/// </summary>
	public void ReleaseMice()
	{
		// Runs once. Later cheese events leave the mice alone until undo clears the flag.
		if (p_miceReleased)
		{
			return;
		}
		
		p_miceReleased = true;
		
		S_Reel.instance().StartDumpingSpeed();
		
		// Iterates over a copy, because a released mouse may change p_miceList.
		foreach (S_Mouse mouse in new List<S_Mouse>(p_miceList))
		{
			// Only mice still on the reel are released. Mice restored by undo into the field keep
			// moving as they were.
			if (mouse.GetCurrentState() == S_Mouse.MouseState.ON_REEL)
			{
				mouse.ReleaseFromReel();
			}
		}
	}
	
	public void MouseReachedCheese(S_Mouse mouse)
	{
		CheckGameOver(mouse);
	}
	
	/// <summary>
	/// The level ends when no live mouse is out in the field any more: won if a mouse is in the
	/// cheese.
	/// </summary>
	public void CheckGameOver()
	{
		CheckGameOver(null);
	}
	
	/// <summary>
	/// The passed mouse counts as in the cheese even if IsInCheese does not report it yet. Any
	/// other mouse outside the cheese stops the check. With no live mice left, the loop counts
	/// nothing and the level ends as lost.
	/// </summary>
	private void CheckGameOver(S_Mouse mouseInCheese)
	{
		if (!p_levelLoaded || p_gameOverCoroutineStarted || LoadingLastState)
		{
			return;
		}
		
		int miceInCheese = 0;
		
		foreach (S_Mouse mouse in p_miceList)
		{
			if (mouse == mouseInCheese || mouse.IsInCheese())
			{
				miceInCheese++;
			}
			else
			{
				return;
			}
		}
		
		// One mouse in the cheese is enough to win.
		StartCoroutine(GameOver(miceInCheese > 0));
	}
	
	public void RemoveStarFromList(S_Star star)
	{
		p_starList.Remove(star);
	}
	
	/// <summary>
	/// Only increments the count. The shard leaves p_starList through RemoveStarFromList.
	/// </summary>
	public void IncreaseStarCollected()
	{
		p_numberOfCollectedAnima++;
		
		S_Cat.instance().SetState(S_Cat.CatState.ANIMA_COLLECTED);
	}
	
	public int GetNumberOfCollectedAnima() {return p_numberOfCollectedAnima;}
	public int GetNumberOfAnimaAtStart() {return p_numberOfAnimaAtStart;}
	
	/// <summary>
	/// Editor cheat: every anima shard counts as collected.
	/// </summary>
	public void MaximizeScore()
	{
		// Makes the summary see every shard collected without changing p_starList.
		p_numberOfCollectedAnima = p_numberOfAnimaAtStart;
	}
	
	/// <summary>
	/// A rat turning at the edge of the grid leaves a short-lived wall just outside it.
	/// </summary>
	public void SpawnInvisibleWall(Vector2 arrayIndex)
	{
		// Column 0 or less puts the wall one cell to the left. Any other column puts it one to the
		// right, so column 14 gives 15.
		Vector2 wallIndex = arrayIndex.x <= 0 ? arrayIndex - Vector2.right : arrayIndex + Vector2.right;
		
		Instantiate(p_invisibleWallPrefab.gameObject, CalculateBrickPosition(wallIndex, null), Quaternion.identity);
	}
	
	#endregion
	
	#region Play, speed and active pause
	
	/// <summary>
	/// First press puts the cheese out (which releases the mice); later presses toggle fast-forward.
	/// </summary>
	public void PlayOrSpeedButtonPressed()
	{
		// Ignored before load and after the end.
		if (!p_levelLoaded || p_levelEnded)
		{
			return;
		}
		
		S_Cheese cheese = S_Cheese.instance();
		
		// The first press only puts out the cheese. The toggle switches to the speed button after
		// the cheese animation (ManagePlayAndSpeedButton).
		if (!cheese.p_cheeseOut)
		{
			cheese.PutCheese();
			return;
		}
		
		p_fastForward = !p_fastForward;
		// Toggles between normal speed and p_fastForwardTimeScale.
		Time.timeScale = p_fastForward ? p_fastForwardTimeScale : 1f;
		
		// The cat and the grid re-time their animations to the new speed, keeping the active pause
		// setting.
		S_Cat.instance().ChangeAnimationSpeed(isActivePause);
		gridScript.SetGridAnimationSpeed(isActivePause);
		
		ManageSpeedToggleState();
	}
	
	/// <summary>
	/// Reads the cheese state, so it must run after undo has set the cheese.
	/// </summary>
	public void ManageSpeedToggleState()
	{
		if (!S_Cheese.instance().p_cheeseOut)
		{
			p_playSpeedToggle.SetToggleState(0);
		}
		else
		{
			p_playSpeedToggle.SetToggleState(p_fastForward ? 2 : 1);
		}
	}
	
	public void StartManagePlayAndSpeedButtonCoroutine()
	{
		StartCoroutine(ManagePlayAndSpeedButton());
	}
	
	/// <summary>
	/// The play button becomes the speed button once the cheese is out.
	/// </summary>
	private IEnumerator ManagePlayAndSpeedButton()
	{
		// Waits for the cheese animation before switching the toggle to speed.
		yield return StartCoroutine(WaitForTime(S_Cheese.instance().GetCheeseOutAnimationLength()));
		
		ManageSpeedToggleState();
	}
	
	/// <summary>
	/// Ignored before load and after the end.
	/// </summary>
	public void ToggleActivePause()
	{
		if (!p_levelLoaded || p_levelEnded)
		{
			return;
		}
		
		ApplyActivePause(!isActivePause);
	}
	
	/// <summary>
	/// The level stands still (bricks, mice, reel, cat, grid) while the player may still build;
	/// the screen goes grey.
	/// </summary>
	private void ApplyActivePause(bool pause)
	{
		// Bricks in the field and the brick in the hand are both paused, so a brick dropped during
		// the pause stays paused.
		isActivePause = pause;
		
		foreach (S_Brick brick in p_activeBrickArray)
		{
			if (brick)
			{
				brick.SetActivePause(pause);
			}
		}
		
		if (actualBrickScript)
		{
			actualBrickScript.SetActivePause(pause);
		}
		
		S_Reel.instance().ToggleActivePause(pause);
		S_Cat.instance().ChangeAnimationSpeed(pause);
		gridScript.SetGridAnimationSpeed(pause);
		
		S_PostProcessManager.instance().SetActivePauseEffectEnabled(pause);
	}
	
	#endregion
	
	#region Undo
	
	public int GetLevelStateCount() {return p_levelStates.Count;}
	
	/// <summary>
	/// Saves the level before a player action. When the action is the drop of the brick in hand,
	/// that brick still counts on its button (or, for a moving brick, in the hand).
	/// </summary>
	public void SaveCurrentLevelState()
	{
		// SaveCurrentLevelState looks for the button of the brick in the hand, or, for a moving
		// brick picked up from the field, the brick itself.
		S_BrickButton buttonOfBrickInHand = null;
		S_MovingBrick movingBrickInHand = null;
		
		if (actualBrickScript != null)
		{
			buttonOfBrickInHand = actualBrickScript.GetBrickOriginButton();
			
			if (buttonOfBrickInHand == null)
			{
				movingBrickInHand = actualBrickScript as S_MovingBrick;
			}
		}
		
		// Destroyed buttons are removed first, so the state holds only live references.
		CleanBrickButtons();
		
		List<S_Brick> bricks = new List<S_Brick>();
		foreach (S_Brick brick in p_activeBrickArray)
		{
			// Bricks with no tiles are left out, so undo does not rebuild empty bricks.
			if (brick != null && brick.p_brickTileList.Count > 0)
			{
				bricks.Add(brick);
			}
		}
		
		List<S_BrickButton> buttons = new List<S_BrickButton>();
		foreach (S_BrickButton button in brickButtons)
		{
			// Used-up buttons are left out, except the button of the brick in the hand, whose last
			// brick has not been spent yet.
			if (button.brickQuantity > 0 || button == buttonOfBrickInHand)
			{
				buttons.Add(button);
			}
		}
		
		S_LevelState levelState = new S_LevelState(bricks, p_starList, p_destroyList, p_miceList, buttons, p_destroyTimes, p_ratList, movingBrickInHand);
		levelState.brickInHand = movingBrickInHand != null;
		
		// The hand's brick goes back to its button's count, so a button at 0 with its last brick
		// in the hand is saved with 1.
		for (int i = 0; i < levelState.buttons.Length; i++)
		{
			if (buttonOfBrickInHand != null && levelState.buttons[i].button == buttonOfBrickInHand)
			{
				levelState.buttons[i].quantity++;
			}
		}
		
		p_levelStates.Add(levelState);
	}
	
	/// <summary>
	/// With a brick from the rail in hand, undo hands it back; otherwise the last saved level state
	/// is restored.
	/// </summary>
	public void UndoFromButton()
	{
		// Ignored before load and after the end.
		if (!p_levelLoaded || p_levelEnded)
		{
			return;
		}
		
		if (IsBrickInHand())
		{
			// When a brick from the rail is in the hand, returning it counts as the undo and no
			// state is popped.
			if (ReturnBrickFromActiveButton(true))
			{
				return;
			}
			
			// A moving brick in the hand is removed, and the popped state puts it back where it
			// was saved.
			CancelBrickBuilding();
		}
		
		if (p_levelStates.Count == 0)
		{
			return;
		}
		
		// Pops the newest state, so repeated undos walk back one action at a time.
		S_LevelState levelState = p_levelStates[p_levelStates.Count - 1];
		p_levelStates.RemoveAt(p_levelStates.Count - 1);
		
		LoadLevelState(levelState);
		
		S_InputManager inputManager = S_InputManager.instance();
		// The input manager runs its restart routine after every undo.
		inputManager.StartCoroutine(inputManager.StartRestartUpdate());
	}
	
	private void LoadLevelState(S_LevelState levelState)
	{
		// Stays set until FinishLoadingLevelState clears it two frames later.
		LoadingLastState = true;
		
		DisableDestroyMode();
		DisableMoveMode();
		
		// Bricks
		foreach (S_Brick brick in new List<S_Brick>(p_activeBrickArray))
		{
			if (brick)
			{
				brick.DeleteImmediately();
			}
		}
		
		// The lists are cleared outright, whatever the deleted bricks left in them.
		p_activeBrickArray.Clear();
		p_fallingBricks.Clear();
		
		// Only brick tiles are cleared. Walls stay, and every liquid cell's charge is reset so
		// restored voltage bricks can set it again.
		for (int x = 0; x < p_arrayWidth; x++)
		{
			for (int y = 0; y < ARRAY_HEIGHT; y++)
			{
				if (p_arrayElements[x, y] != null && p_arrayElements[x, y].elementType == S_ArrayElement.Type.BRICK_TILE)
				{
					p_arrayElements[x, y] = null;
				}
				
				if (liquidElements[x, y] != null)
				{
					liquidElements[x, y].ResetIsElectric();
				}
			}
		}
		
		// Mice and rats
		foreach (S_Mouse mouse in new List<S_Mouse>(p_miceList))
		{
			if (mouse)
			{
				mouse.DestroyObject(false, false);
			}
		}
		
		foreach (S_Rat rat in new List<S_Rat>(p_ratList))
		{
			if (rat)
			{
				rat.DestroyObject(false, false);
			}
		}
		
		// The lists are emptied before the recreated mice and rats register again.
		p_miceList.Clear();
		p_ratList.Clear();
		
		foreach (S_LevelState.MouseInfo mouseInfo in levelState.mice)
		{
			// Mice are recreated at their saved position and rotation and take the rest of their
			// state from the snapshot.
			GameObject mouseObject = Instantiate(mousePrefab, mouseInfo.absolutePosition, Quaternion.Euler(mouseInfo.absoluteEulerAngles)) as GameObject;
			mouseObject.GetComponent<S_Mouse>().SetUndoInfo(mouseInfo);
		}
		
		foreach (S_LevelState.MouseInfo ratInfo in levelState.rats)
		{
			GameObject ratObject = Instantiate(ratPrefab, ratInfo.absolutePosition, Quaternion.Euler(ratInfo.absoluteEulerAngles)) as GameObject;
			S_Rat rat = ratObject.GetComponent<S_Rat>();
			
			rat.SetIndexPosition(ratInfo.index);
			rat.SetUndoInfo(ratInfo);
		}
		
		// Anima shards and destroy tokens
		foreach (S_Star star in new List<S_Star>(p_starList))
		{
			if (star)
			{
				star.DeleteObject();
			}
		}
		
		p_starList.Clear();
		
		foreach (S_LevelState.StarInfo starInfo in levelState.stars)
		{
			// Restored shards appear at once, without the pop-in effect.
			SpawnStar(starInfo.index).ShowWithoutEffects();
		}
		
		// The collected count follows from the shards left. With 5 at the start and 2 left, it is
		// 3.
		p_numberOfCollectedAnima = p_numberOfAnimaAtStart - levelState.stars.Length;
		
		foreach (S_DestroyCollectible destroyCollectible in new List<S_DestroyCollectible>(p_destroyList))
		{
			if (destroyCollectible)
			{
				destroyCollectible.DeleteObject();
			}
		}
		
		p_destroyList.Clear();
		
		foreach (S_LevelState.DestroyInfo destroyInfo in levelState.destroys)
		{
			// Restored tokens are shown at full size, unlike at load.
			SpawnDestroyCollectible(destroyInfo.index).transform.localScale = Vector3.one;
		}
		
		p_destroyTimes = levelState.destroyTimes;
		UpdateDestroyTimesLabel();
		
		// Rail buttons: the ones still there get their count back, the ones used up come back
		LoadButtonsFromLevelState(levelState);
		
		// Cheese, reel and music
		S_Cheese cheese = S_Cheese.instance();
		// Read before the cheese is changed, to detect an undo past the play button.
		bool cheeseWasOut = cheese.p_cheeseOut;
		
		if (!levelState.cheese.cheeseOut)
		{
			cheese.HideCheese();
		}
		
		cheese.SetBulbsAndMachineState(levelState.cheese.cheeseState);
		cheese.SetMousePositionIndex(levelState.cheese.cheeseMousePosition);
		
		S_Reel.instance().LoadFromLevelState(levelState.reel.dumpingDuration);
		
		// Undoing past the cheese resets the release flag, fast-forward and time scale, so the
		// next play press starts the run again.
		if (cheeseWasOut && !levelState.cheese.cheeseOut)
		{
			p_miceReleased = false;
			p_fastForward = false;
			Time.timeScale = 1f;
			
			S_MusicController musicController = S_MusicController.instance();
			musicController.StartCoroutine(musicController.UndidCheeseOut());
		}
		
		ManageSpeedToggleState();
		
		// In-level stats
		S_StatsInLevel.instance().statsDictionaryInLevel = new Dictionary<S_StatsManager.StatTypes, int>(levelState.statsInLevel);
		
		// The saved bricks are rebuilt after the grid has been cleared of tiles, so each finds its
		// cells empty.
		foreach (S_LevelState.BrickInfo brickInfo in levelState.activeBricks)
		{
			LoadBrickFromLevelState(brickInfo);
		}
		
		// A prefab index of -999 marks a snapshot with no moving brick in the hand.
		if (levelState.movingBrickInHand.prefabIndex != -999)
		{
			S_Brick brick = SpawnBrick(levelState.movingBrickInHand.prefabIndex);
			S_MovingBrick movingBrick = brick as S_MovingBrick;
			
			brick.BrickID = levelState.movingBrickInHand.brickScriptID;
			brick.InstantRotate(levelState.movingBrickInHand.rotation);
			// Marks the brick as one already placed in the field, before it goes into the hand.
			movingBrick.AlreadyPlacedInLevel = true;
			
			SetBrickInHand(movingBrick, brick.gameObject);
			// The hand is restored without revealing the tools, as when the brick was first picked
			// up.
			HideToolsPanel();
		}
		
		S_Cat.instance().SetState(S_Cat.CatState.IDLE);
		
		// The rest of the restore waits for the new objects' first frames.
		StartCoroutine(FinishLoadingLevelState());
	}
	
	/// <summary>
	/// Buttons on the rail now are matched by reference against the saved ones.
	/// </summary>
	private void LoadButtonsFromLevelState(S_LevelState levelState)
	{
		CleanBrickButtons();
		
		S_BrickHolder brickHolder = S_BrickHolder.instance();
		
		foreach (S_BrickButton button in new List<S_BrickButton>(brickButtons))
		{
			// A returned info whose button is null means the button was not on the rail when the
			// state was saved.
			S_LevelState.BrickButtonInfo buttonInfo = levelState.GetButtonInfoFromReference(button);
			
			if (buttonInfo.button != null)
			{
				button.SetBrickQuantity(buttonInfo.quantity);
				button.UndoActions();
			}
			else
			{
				// Not on the rail when the state was saved: an undo since has brought it back.
				brickHolder.RemoveBrick(button.gameObject, false);
			}
		}
		
		// Saved buttons whose objects have since been destroyed are rebuilt from their shape, type
		// and count.
		foreach (S_LevelState.BrickButtonInfo buttonInfo in levelState.buttons)
		{
			if (buttonInfo.button == null && buttonInfo.quantity > 0)
			{
				brickHolder.StartCoroutine(brickHolder.RefillBrick(buttonInfo.shape, buttonInfo.type, buttonInfo.quantity));
			}
		}
	}
	
	/// <summary>
	/// Rebuilds one saved brick: identity, rotation and cell first, then the tiles as saved, then
	/// insertion into the field.
	/// </summary>
	private void LoadBrickFromLevelState(S_LevelState.BrickInfo brickInfo)
	{
		S_Brick brick = SpawnBrick(brickInfo.prefabIndex);
		
		brick.BrickID = brickInfo.brickScriptID;
		brick.InstantRotate(brickInfo.rotation);
		brick.SetMainTileIndexWithVector(brickInfo.index);
		
		// Works on a copy of the tile array, because removing gone tiles changes the brick's list.
		// Position i of the array matches position i of the saved tile data.
		S_BrickTile[] tiles = (S_BrickTile[])brick.p_brickTileArray.Clone();
		
		for (int i = 0; i < tiles.Length; i++)
		{
			S_BrickTile tile = tiles[i];
			
			// A value of -1 marks a tile destroyed before the state was saved.
			if (brickInfo.tiles[i] == -1)
			{
				// The tile was gone when the level was saved.
				brick.p_brickTileList.Remove(tile);
				// The tile is hidden, and its collider and component are removed. Its GameObject
				// stays under the brick.
				tile.renderer.enabled = false;
				Destroy(tile.collider);
				Destroy(tile);
				continue;
			}
			
			// For crumbling tiles the saved value also holds the touch count, restored with their
			// crumble timing.
			tile.SetTileDurability(brickInfo.tilesDurability[i]);
			
			S_CrumblingBrickTile crumblingTile = tile as S_CrumblingBrickTile;
			if (crumblingTile != null)
			{
				crumblingTile.currentTouchCount = brickInfo.tiles[i];
				crumblingTile.timeToCrumble = brickInfo.timeToCrumble[i];
				crumblingTile.crumbleSteps = new List<CrumbleStep>(brickInfo.tileCrumbleSteps[i]);
			}
		}
		
		S_MovingBrick movingBrick = brick as S_MovingBrick;
		if (movingBrick != null)
		{
			movingBrick.AlreadyPlacedInLevel = true;
		}
		
		// Inserted after its tiles are trimmed, so removed tiles take no cells.
		brick.InsertIntoActiveField(S_Brick.BrickStatus.ACTIVE, false);
		brick.CheckIfTilesInLiquid();
		brick.ResetGhost(false, Quaternion.identity);
		
		S_ExplodingBrick explodingBrick = brick as S_ExplodingBrick;
		// A negative x marks a snapshot taken with no countdown running.
		if (explodingBrick != null && brickInfo.explosiveBrickCountDown.x >= 0)
		{
			explodingBrick.p_explodeStep = (int)brickInfo.explosiveBrickCountDown.x;
			explodingBrick.elapsedTime = brickInfo.explosiveBrickCountDown.y;
		}
		
		// Rebuilt bricks join an active pause already in force.
		if (isActivePause)
		{
			brick.SetActivePause(true);
		}
	}
	
	/// <summary>
	/// The restored mice register in their Start; until then the level counts as loading.
	/// </summary>
	private IEnumerator FinishLoadingLevelState()
	{
		// Two frames pass before LoadingLastState is cleared, giving the recreated mice time to
		// register.
		yield return StartCoroutine(WaitForFrame());
		yield return StartCoroutine(WaitForFrame());
		
		LoadingLastState = false;
		
		if (isActivePause)
		{
			// Pause is applied again, so mice and rats recreated since the undo stop too.
			ApplyActivePause(true);
		}
	}
	
	#endregion
	
	#region End of level
	
	public bool GetLevelLoaded() {return p_levelLoaded;}
	public bool GetLevelEnded() {return p_levelEnded;}
	public bool GetGameOverCoroutineStarted() {return p_gameOverCoroutineStarted;}
	
	/// <summary>
	/// Ends the level once; the sequence runs on the manager, whoever started this.
	/// </summary>
	public IEnumerator GameOver(bool win = true)
	{
		// Starting the sequence on the manager keeps it running even when the caller's own
		// coroutine host is destroyed.
		if (!p_gameOverCoroutineStarted)
		{
			p_gameOverCoroutineStarted = true;
			
			StartCoroutine(GameOverCoroutine(win));
		}
		
		yield break;
	}
	
	private IEnumerator GameOverCoroutine(bool win)
	{
		// The pause is lifted first, so the end animations play.
		if (isActivePause)
		{
			ApplyActivePause(false);
		}
		
		p_levelEnded = true;
		
		// A brick from the rail goes back to its button without revealing the panels. Any other
		// brick in the hand is removed.
		if (IsBrickInHand() && !ReturnBrickFromActiveButton(false))
		{
			CancelBrickBuilding();
		}
		
		DisableDestroyMode();
		DisableMoveMode();
		
		p_fastForward = false;
		Time.timeScale = 1f;
		ManageSpeedToggleState();
		
		HideToolsPanel();
		S_BrickHolder brickHolder = S_BrickHolder.instance();
		brickHolder.StartCoroutine(brickHolder.HideBricks());
		
		// Stats are added to the totals here. PrepareToLeaveLevel then skips adding them again.
		S_StatsInLevel.instance().AddStatsToGlobal();
		
		S_LevelLoader levelLoader = S_LevelLoader.instance();
		// Progress is saved only for a win on a premade level.
		if (win && levelLoader.playingPremadeLevel)
		{
			S_SaveManager saveManager = S_SaveManager.instance;
			int world = GetWorldNumber();
			
			yield return StartCoroutine(saveManager.SavePuzzleLevel(this));
			
			// The world is marked completed once, when its finished count reaches 20.
			if (!saveManager.GetIfWorldCompletedInfo(world) && saveManager.GetFinishedLevelsInWorldNumber(world) == LEVELS_IN_WORLD)
			{
				yield return StartCoroutine(saveManager.SaveWorldCompleted(world));
			}
		}
		
		S_MusicController musicController = S_MusicController.instance();
		musicController.StartCoroutine(musicController.LevelEndedCoroutine(win));
		
		S_Cat.instance().SetState(win ? S_Cat.CatState.WIN : S_Cat.CatState.LOOSE);
		
		yield return StartCoroutine(WaitForTime(p_timeBeforeSummary));
		
		if (win)
		{
			GameObject summaryObject = Instantiate(p_summaryScreenPrefab) as GameObject;
			S_SummaryScreen summaryScreen = summaryObject.GetComponent<S_SummaryScreen>();
			// The summary shows the collected shards and the number of live mice.
			summaryScreen.SetLevelSummary(p_numberOfCollectedAnima, p_miceList.Count);
			summaryScreen.BringIn();
		}
		
		yield return StartCoroutine(WaitForTime(p_timeBeforeLevelEndPanel));
		
		GameObject levelEndPanel;
		
		// A level tried out from the editor gets the editor panel whether it was won or lost.
		if (levelLoader.playingFromEditor)
		{
			levelEndPanel = p_gameOverEditorPanel;
			p_levelEndMapping = p_gameOverEditorMapping;
		}
		else if (win)
		{
			levelEndPanel = p_winPanel;
			p_levelEndMapping = p_winMapping;
		}
		else
		{
			levelEndPanel = p_gameOverPanel;
			p_levelEndMapping = p_gameOverMapping;
		}
		
		levelEndPanel.SetActive(true);
		
		// With the pause menu up, the end mapping is applied when the menu closes.
		if (!p_pauseMenuShown)
		{
			p_levelEndMapping.SetThisButtonMapping();
		}
	}
	
	/// <summary>
	/// Back to where the level came from: the map for premade levels, the editor when the level is
	/// tried out from it, the menu for custom levels.
	/// </summary>
	public void ContinueFromButton()
	{
		LeaveLevel(GetReturnSceneName(), S_LevelLoader.instance().currentSceneName);
	}
	
	/// <summary>
	/// The next premade level of the world; after the last one, back to the map.
	/// </summary>
	public void NextLevelFromButton()
	{
		S_LevelLoader levelLoader = S_LevelLoader.instance();
		// With 0-based levels, finishing level 19 gives 20, which goes back to the map instead.
		int nextLevel = GetLevelNumber() + 1;
		
		if (!levelLoader.playingPremadeLevel || nextLevel >= LEVELS_IN_WORLD)
		{
			ContinueFromButton();
			return;
		}
		
		// A second press while a scene is already loading does nothing.
		if (p_leavingLevel || levelLoader.LoadingScene)
		{
			return;
		}
		
		PrepareToLeaveLevel();
		levelLoader.LoadPremadeLevel(GetWorldNumber(), nextLevel, S_LevelLoader.LoadType.PLAY);
	}
	
	/// <summary>
	/// Plays the level again from the start (the scene is loaded anew).
	/// </summary>
	public void RepeatLevelFromButton()
	{
		S_LevelLoader levelLoader = S_LevelLoader.instance();
		
		// Reloads the current scene, passing lastSceneName as the scene it loads from.
		// ContinueFromButton passes the current scene instead.
		LeaveLevel(levelLoader.currentSceneName, levelLoader.lastSceneName);
	}
	
	private string GetReturnSceneName()
	{
		S_LevelLoader levelLoader = S_LevelLoader.instance();
		
		if (levelLoader.playingFromEditor)
		{
			return levelLoader.GetLevelEditorSceneName();
		}
		
		if (levelLoader.playingPremadeLevel)
		{
			return levelLoader.GetMapSceneName();
		}
		
		return S_Settings.Instance.menuSceneName;
	}
	
	private void LeaveLevel(string sceneName, string sceneLoadingFrom)
	{
		S_LevelLoader levelLoader = S_LevelLoader.instance();
		
		// Only the first request loads a scene.
		if (p_leavingLevel || levelLoader.LoadingScene)
		{
			return;
		}
		
		PrepareToLeaveLevel();
		levelLoader.LoadScene(sceneName, sceneLoadingFrom);
	}
	
	/// <summary>
	/// Stats of an unfinished level still count; the level's music stops.
	/// </summary>
	private void PrepareToLeaveLevel()
	{
		p_leavingLevel = true;
		
		// Stats of a level left before its end are added once here.
		if (!p_gameOverCoroutineStarted)
		{
			S_StatsInLevel.instance().AddStatsToGlobal();
		}
		
		S_MusicController.instance().Clear(false);
		// The next scene starts at normal speed even when the level is left during fast-forward or
		// from the pause menu.
		Time.timeScale = 1f;
	}
	
	public int GetWorldNumber() {return S_LevelLoader.instance().GetWorldNumber();}
	public int GetLevelNumber() {return S_LevelLoader.instance().GetLevelNumber();}
	
	#endregion
	
	#region Panels and menus
	
	public void SetGameButtonMapping()
	{
		// The game's mapping takes the input again.
		p_gameMapping.SetThisButtonMapping();
	}
	
	public void RevealToolsPanel()
	{
		// After the end, the tools stay hidden whatever brick handling tries to reveal them.
		if (!p_levelEnded)
		{
			p_toolsPanel.SetActive(true);
		}
	}
	
	public void HideToolsPanel()
	{
		p_toolsPanel.SetActive(false);
	}
	
	/// <summary>
	/// The minimap is shown only for levels wider than the view.
	/// </summary>
	public void RevealMiniMapPanel()
	{
		// Narrow levels keep the minimap off whatever is called.
		p_miniMapPanel.SetActive(p_arrayWidth > VISIBLE_COLUMNS);
	}
	
	private void HideMiniMapPanel()
	{
		p_miniMapPanel.SetActive(false);
	}
	
	/// <summary>
	/// The game stops (time scale 0) while the pause menu is up.
	/// </summary>
	public void ShowPauseMenu()
	{
		// The menu cannot stack or open while the scene changes.
		if (p_pauseMenuShown || p_leavingLevel)
		{
			return;
		}
		
		p_pauseMenuShown = true;
		// The previous time scale is kept, so a fast-forward of 2 comes back as 2 when the menu
		// closes.
		p_timeScaleBeforePause = Time.timeScale;
		Time.timeScale = 0f;
		
		p_pauseMenuPanel.SetActive(true);
		p_pauseMenuMapping.SetThisButtonMapping();
	}
	
	public void HidePauseMenu()
	{
		if (!p_pauseMenuShown)
		{
			return;
		}
		
		p_pauseMenuShown = false;
		
		p_optionsPanel.SetActive(false);
		p_pauseMenuPanel.SetActive(false);
		Time.timeScale = p_timeScaleBeforePause;
		
		// After the end, the end panel's mapping comes back instead of the game's.
		if (p_levelEnded && p_levelEndMapping)
		{
			p_levelEndMapping.SetThisButtonMapping();
		}
		else
		{
			SetGameButtonMapping();
		}
	}
	
	public void ShowOptionsFromButton()
	{
		// Options replace the pause panel and take the input.
		p_pauseMenuPanel.SetActive(false);
		p_optionsPanel.SetActive(true);
		p_optionsMapping.SetThisButtonMapping();
	}
	
	public void HideOptionsFromButton()
	{
		p_optionsPanel.SetActive(false);
		p_pauseMenuPanel.SetActive(true);
		p_pauseMenuMapping.SetThisButtonMapping();
	}
	
	#endregion
	
	#region Cameras and scenery
	
	public Camera GetBrickCamera() {return p_brickCamera;}
	public Transform GetBrickCameraTransform() {return p_brickCamera.transform;}
	
	/// <summary>
	/// The camera shows 15 columns; on wider levels it moves between the view of the first 15 and
	/// the view of the last 15.
	/// </summary>
	public float GetCameraStartXPosition() {return gridScript.GetTransform().position.x - Mathf.Max(0, p_arrayWidth - VISIBLE_COLUMNS) / 2f;}
	/// <summary>
	/// With the grid at x 0, a width of 25 gives camera limits of -5 and 5. A width of 15 or less
	/// gives 0 for both, so the camera cannot move.
	/// </summary>
	public float GetCameraEndXPosition() {return gridScript.GetTransform().position.x + Mathf.Max(0, p_arrayWidth - VISIBLE_COLUMNS) / 2f;}
	
	/// <summary>
	/// Shortens a camera step so the camera stays between the start and end positions.
	/// </summary>
	public float CheckDragTranslation(float dragTranslation)
	{
		// With the camera at 4, an end of 5 and a step of 3, the step is cut to 1.
		float cameraX = p_mainCameraTransform.position.x;
		
		if (cameraX + dragTranslation < GetCameraStartXPosition())
		{
			return GetCameraStartXPosition() - cameraX;
		}
		
		if (cameraX + dragTranslation > GetCameraEndXPosition())
		{
			return GetCameraEndXPosition() - cameraX;
		}
		
		return dragTranslation;
	}
	
	/// <summary>
	/// The cat's material is kept and tinted with p_catMaterialColor.
	/// </summary>
	public void SetCatMaterialProperties(Material catMaterial)
	{
		p_catMaterial = catMaterial;
		p_catMaterial.SetColor("_Color", p_catMaterialColor);
	}
	
	/// <summary>
	/// The lab's machines follow the cheese machine: state -1 (no mouse in) stops them, 0..2 plays
	/// "machine0".."machine2".
	/// </summary>
	public void PlayMachineAnimations(int machineState)
	{
		// Every machine gets the same state, so all of them stop or play the same clip.
		foreach (Animation machineAnimation in p_machineAnimations)
		{
			if (machineState < 0)
			{
				machineAnimation.Stop();
			}
			else
			{
				machineAnimation.Play("machine" + machineState.ToString());
			}
		}
	}
	
	#endregion
	
	/// <summary>
	/// The manager set in Awake, or null before any manager has woken.
	/// </summary>
	public static S_Brick_Manager instance() {return Instance;}
}
