/*
 * Runs the level editor on top of the brick manager: it builds the 10-row grid, places and removes
 * bricks, solid blocks, water and acid pools, stars, rats, destroy collectibles, cheese and reel,
 * and moves and zooms the editor cameras. A level enters either as a blank grid through Init or as
 * XML text through InitFromXmlString, which fills the arrays and then calls Init so the same
 * rebuild runs. Init calls InitArrays, which on a resize copies the surviving cells, bricks and
 * pickups into new arrays and destroys whatever falls outside. Input handlers call
 * InsertNewElements and the camera update methods each frame. SendDataToXml pushes the current
 * state to S_MouseCraftEditor in a fixed order for saving.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using Holoville.HOTween;

public class S_Brick_ManagerEditor : S_Brick_Manager
{
	/// <summary>
	/// Editor UI controller, fetched in Start; most mode checks and panel calls go through it.
	/// </summary>
	private S_LevelEditor                 levelEditorScript;
	[HideInInspector]
	public S_ReelEditor                   reelEditorScript;
	[HideInInspector]
	public S_CheeseEditor                 cheeseEditorScript;
	/// <summary>
	/// Set and cleared inside InsertStar; it only holds the new star between instantiation and
	/// being added to starList.
	/// </summary>
	private S_StarEditor                  currentStarToInsert             = null;
	private S_RatEditor                   currentRatToInsert              = null;
	private S_DestroyEditor               currentDestroyToInsert          = null;
	
	/// <summary>
	/// Editor-side pickups, each carrying its own arrayIndex; lookups, resize relocation and export
	/// all walk these lists.
	/// </summary>
	private List<S_StarEditor>            starList                        = new List<S_StarEditor>();
	private List<S_RatEditor>             ratList                         = new List<S_RatEditor>();
	private List<S_DestroyEditor>         destroyList                     = new List<S_DestroyEditor>();
	
	/// <summary>
	/// Lab number read from the level node's second attribute; ClearAll resets it to 1.
	/// </summary>
	private int                           labNumber                       = 1;
	
	/// <summary>
	/// Grid index of the cheese and reel; both start at (-666, -666) in Awake and change only
	/// through loading, MoveCheese or MoveReel.
	/// </summary>
	public Vector2                        currentCheesePosition;
	public Vector2                        currentReelPosition;
	
	/// <summary>
	/// Mouse count written to the XML; Init overwrites it with S_MouseCraftEditor's count, so a
	/// loaded value survives only until then.
	/// </summary>
	[HideInInspector]
	public int                            currentMiceNumber;
	[HideInInspector]
	public int                            currentDestroyTimes;
	
	/// <summary>
	/// Every Camera under the main camera transform; zoom and reset change only the orthographic
	/// ones.
	/// </summary>
	private Camera[]                      allCameras;
	public Camera                         cameraLayer2;
	public Camera                         dragCamera;
	
	/// <summary>
	/// A negative value means SetCameraSizes has not picked a size for the aspect ratio yet.
	/// </summary>
	private float                         minCamerasSize                  = -1;
	/// <summary>
	/// Zoom-out limit, the orthographic size at which the whole level width fits; it grows with
	/// p_arrayWidth.
	/// </summary>
	private float                         maxCameraSize;
	private float                         cameraSizeDenominator;
	/// <summary>
	/// Zoom position from 0 at minCamerasSize to 1 at maxCameraSize; it narrows how far
	/// ProcessCameraInput lets the camera pan.
	/// </summary>
	private float                         sizeRatio;
	/// <summary>
	/// Size and position saved by ResetCameras() so ReturnCamerasToPreResetState can put the view
	/// back.
	/// </summary>
	private float                         lastOrtoSize;
	
	/// <summary>
	/// Solid block objects whose meshes are merged into one shared mesh; rebuild, removal and
	/// ClearAll keep it in step with the grid.
	/// </summary>
	private List<GameObject>              staticElementsList              = new List<GameObject>();
	/// <summary>
	/// False until the first Init; InitArrays only relocates old content when this is true.
	/// </summary>
	private bool                          initiated                       = false;
	
	/// <summary>
	/// Pan reach for each extra 15 columns of width; ProcessCameraInput scales it by zoom.
	/// </summary>
	private float                         diffDelta                       = 8f;
	
	/// <summary>
	/// Liquids already given a top row by AssignToPool; nothing here clears it, so an element
	/// assigned once is skipped on later passes.
	/// </summary>
	private List<S_LiquidElement>         checkedLiquids                  = new List<S_LiquidElement>();
	private List<S_LiquidElement>         lquidPoolToRemove               = new List<S_LiquidElement>();
	/// <summary>
	/// Width of the arrays before the current rebuild; InitArrays walks the old liquid array and
	/// copies cells up to the smaller of the two widths.
	/// </summary>
	private int                           oldArrayWidth                   = 0;
	
	/// <summary>
	/// Top row of the pool that AssignToPool is filling; AssignStartYRecursive sets it before each
	/// pool.
	/// </summary>
	private int                           currentMaxY                     = 0;
	
	private int                           lastMouseXPosition;
	/// <summary>
	/// Cursor world x, cut to whole units, from the previous drag frame; the difference drives
	/// panning.
	/// </summary>
	private int                           lastCursorWorldPosX             = -9999;
	private int                           currentCursorWorldPosX          = -9999;
	
	private Vector3                       lastMainCameraPos               = Vector3.zero;
	
	/// <summary>
	/// Keeps the first manager as S_Brick_Manager.Instance. Destroy on a duplicate takes effect at
	/// the end of the frame, so the prefab load and position setup below still run for it.
	/// </summary>
	protected override void Awake()
	{
		if (S_Brick_Manager.Instance == null)
		{
			S_Brick_Manager.Instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
		
		LoadPrefabsForCurrentWorld();
		
		currentCheesePosition = new Vector2(-666, -666);
		currentReelPosition = new Vector2(-666, -666);
	}
	
	/// <summary>
	/// Needs the grid and editor singletons before any array work, and the cameras before Init,
	/// because Init resets camera sizes. A new level gets a blank 15-wide grid with arcade brick
	/// type 0 enabled; otherwise the stored XML is loaded. Either way the editor ends in Puzzle
	/// mode with fresh puzzle lists, a normal time scale and destroys shown at full scale at once.
	/// </summary>
	protected override void Start()
	{
		gridScript = S_Grid.instance();
		levelEditorScript = S_LevelEditor.instance();
		InitAllCameras();

		if (S_LevelLoader.instance().creatingNewLevel)
		{
			//first init arrays
			Init();

			levelEditorScript.brickTypesArcade[0] = true;
			S_MouseCraftEditor.instance.AddArcadeBrickType(0);
			S_LevelLoader.instance().creatingNewLevel = false;
			levelEditorScript.ShowArcadePanel(false);
			levelEditorScript.modeToggle.SetToggleState("Puzzle");
		}
		else
		{
			levelEditorScript.ShowPuzzlePanel(false);
			levelEditorScript.ShowArcadePanel(false);
			//in this case we first load the level, inside InitFromXmlString() we also init editor lists
			InitFromXmlString(S_LevelLoader.instance().currentLevelToLoadXmlString);
			levelEditorScript.ShowPuzzlePanel(true);
			levelEditorScript.modeToggle.SetToggleState("Puzzle");
		}

		levelEditorScript.ResetPuzzleBricksList(true);
		levelEditorScript.InitPuzzleList();
		levelEditorScript.InitToggles();

		Time.timeScale = 1f;
		
		ShowDestroys(0f);
	}

	/// <summary>
	/// Collects the cameras and sets the zoom limits, then applies a zero change so each
	/// orthographic size is clamped into range and sizeRatio is computed.
	/// </summary>
	protected void InitAllCameras()
	{
		allCameras = p_mainCameraTransform.GetComponentsInChildren<Camera>();
		SetCameraSizes();
		
		ChangeCamerasSize(0f);
	}
	
	/// <summary>
	/// Reads attributes by position, not by name, so each node's attribute order in the XML decides
	/// which value goes where. Order matters: the header sets the width, InitArrays builds empty
	/// arrays (initiated is still false, so nothing is relocated), then pickups, solids and liquids
	/// go in. Liquid pools get their top rows before meshes are built, and the static mesh is
	/// merged before bricks are inserted. The closing Init rebuilds at the same width so coroutines
	/// and cameras start as for a new level.
	/// </summary>
	public void InitFromXmlString(string xmlData)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xmlData);

		XmlNode levelNode = xmlDoc.GetElementsByTagName("level")[0];
		// A level node with a single attribute has no lab number and falls back to 1.
		if(levelNode.Attributes.Count>1)
		{
			labNumber = int.Parse(levelNode.Attributes[1].Value);
		}
		else
		{
			labNumber = 1;
		}
		levelEditorScript.StartCoroutine(levelEditorScript.SetLabNumberToggleBtn(labNumber));

		XmlNode levelWidth = xmlDoc.GetElementsByTagName("width")[0];
		p_arrayWidth = int.Parse(levelWidth.Attributes[0].Value);
		
		XmlNode destroyTimesNode = xmlDoc.GetElementsByTagName("destroyTimes")[0];
		currentDestroyTimes = int.Parse(destroyTimesNode.Attributes[0].Value);
		
		XmlNode miceNode = xmlDoc.GetElementsByTagName("mice")[0];
		currentMiceNumber = int.Parse(miceNode.Attributes[0].Value);
		
		// Must come before any element is placed, because every insert below writes into the
		// arrays built here.
		InitArrays(false);
		
		XmlNodeList reelXmlNodeList = xmlDoc.GetElementsByTagName("reel");
		// Only the first reel and cheese node is used; a missing node leaves the position at its
		// Awake value and creates nothing.
		if (reelXmlNodeList.Count > 0)
		{
			XmlNode reelNode = reelXmlNodeList[0];
			currentReelPosition.x = float.Parse(reelNode.Attributes[0].Value);
			currentReelPosition.y = float.Parse(reelNode.Attributes[1].Value);
			InstantiateReel(currentReelPosition, true);
		}

		XmlNodeList cheeseXmlNodeList = xmlDoc.GetElementsByTagName("cheese");
		if (cheeseXmlNodeList.Count > 0)
		{
			XmlNode cheeseNode = cheeseXmlNodeList[0];
			currentCheesePosition.x = float.Parse(cheeseNode.Attributes[0].Value);
			currentCheesePosition.y = float.Parse(cheeseNode.Attributes[1].Value);
			InstantiateCheese(currentCheesePosition, true);
		}
		
		//load stars
		XmlNodeList starsXmlNodeList = xmlDoc.GetElementsByTagName("star");
		foreach (XmlNode node in starsXmlNodeList)
		{
			Vector2 currentPosition = Vector2.zero;
			currentPosition.x = float.Parse(node.Attributes[0].Value);
			currentPosition.y = float.Parse(node.Attributes[1].Value);
			
			InsertStar(currentPosition);
		}
		
		//load rats
		XmlNodeList ratXmlNodeList = xmlDoc.GetElementsByTagName("rat");
		foreach (XmlNode node in ratXmlNodeList)
		{
			Vector2 currentPosition = Vector2.zero;
			currentPosition.x = float.Parse(node.Attributes[0].Value);
			currentPosition.y = float.Parse(node.Attributes[1].Value);

			InsertRat(currentPosition);
		}

		//load destroys
		XmlNodeList destroyXmlNodeList = xmlDoc.GetElementsByTagName("destroy");
		foreach (XmlNode node in destroyXmlNodeList)
		{
			Vector2 currentPosition = Vector2.zero;
			currentPosition.x = float.Parse(node.Attributes[0].Value);
			currentPosition.y = float.Parse(node.Attributes[1].Value);
			
			InsertDestroyCollectible(currentPosition);
		}
		
		XmlNodeList solidElementXmlNodeList = xmlDoc.GetElementsByTagName("solidElement");
		XmlNodeList waterElementXmlNodeList = xmlDoc.GetElementsByTagName("waterElement");
		XmlNodeList acidElementXmlNodeList = xmlDoc.GetElementsByTagName("acidElement");
		
		//load solid elements
		foreach (XmlNode node in solidElementXmlNodeList)
		{
			Vector2 currentPosition = Vector2.zero;
			currentPosition.x = float.Parse(node.Attributes[0].Value);
			currentPosition.y = float.Parse(node.Attributes[1].Value);
			
			AddStaticElementFromFile(currentPosition);
		}
		
		//load water elements
		foreach (XmlNode node in waterElementXmlNodeList)
		{
			Vector2 currentPosition = Vector2.zero;
			currentPosition.x = float.Parse(node.Attributes[0].Value);
			currentPosition.y = float.Parse(node.Attributes[1].Value);
			
			AddWaterElementFromFile(currentPosition);
		}
		
		//load acid elements
		foreach (XmlNode node in acidElementXmlNodeList)
		{
			Vector2 currentPosition = Vector2.zero;
			currentPosition.x = float.Parse(node.Attributes[0].Value);
			currentPosition.y = float.Parse(node.Attributes[1].Value);
			
			AddAcidElementFromFile(currentPosition);
		}
		
		// Each loaded liquid gets its pool's top row, which FillStep and RefillWithLiquid use
		// later as the fill limit.
		AssignStartYRecursive();
		SetLiquidMeshes();
		CombineStaticElements();

		XmlNodeList brickXmlNodeList = xmlDoc.GetElementsByTagName("brick");
		
		//load bricks
		foreach (XmlNode node in brickXmlNodeList)
		{
			Vector2 currentPosition = Vector2.zero;
			currentPosition.x = float.Parse(node.Attributes[0].Value);
			currentPosition.y = float.Parse(node.Attributes[1].Value);
			// Brick attributes are x, y, shape number, brick type and rotation steps, in that
			// order.
			int prefabNum = int.Parse(node.Attributes[2].Value);
			int brickType = int.Parse(node.Attributes[3].Value);
			int rotation = int.Parse(node.Attributes[4].Value);
			
			AddBrickFromFile(currentPosition, prefabNum, brickType, rotation);
		}

		XmlNodeList brickTypesArcadeXmlNodeList = xmlDoc.GetElementsByTagName("brickType");
		
		// Each brickType value indexes brickTypesArcade directly, so it must lie within that
		// array.
		foreach (XmlNode node in brickTypesArcadeXmlNodeList)
		{
			int brType = int.Parse(node.Attributes[0].Value);
			levelEditorScript.brickTypesArcade[brType] = true;
			S_MouseCraftEditor.instance.AddArcadeBrickType(brType);
		}

		XmlNodeList puzzleXmlNodeList = xmlDoc.GetElementsByTagName("puzzleBrick");
		
		foreach (XmlNode node in puzzleXmlNodeList)
		{
			int brShape = int.Parse(node.Attributes[0].Value);
			int brType = int.Parse(node.Attributes[1].Value);
			int brQuantity = int.Parse(node.Attributes[2].Value);

			levelEditorScript.bricksPuzzle.Add(new PUZZLEBRICK_INFO(brShape, (S_Brick.BrickType)brType, brQuantity));
		}
		
		
		// Set before Init so Init takes the rebuild path, copying the just-loaded content into the
		// arrays it makes.
		initiated = true;
		Init(p_arrayWidth);
	}	
	
	/// <summary>
	/// On the first call it only records the width. Later calls stop every brick coroutine, the
	/// gravity check and this component's coroutines first, so nothing keeps using the old arrays
	/// while InitArrays replaces them. The global fall coroutine is then restarted and the cameras
	/// are reset to fit the new width.
	/// </summary>
	public void Init(int newArrayWidth = 15)
	{
		if (!initiated)
		{
			oldArrayWidth = newArrayWidth;
		}
		else
		{
			foreach (S_Brick brick in p_activeBrickArray)
			{
				brick.StopAllCoroutines();
			}
			oldArrayWidth = p_arrayWidth;
			checkingGravity = false;
			StopAllCoroutines();
		}
		
		
		p_arrayWidth = newArrayWidth;
		
		// Takes the mouse count from S_MouseCraftEditor, replacing any value set before this call.
		currentMiceNumber = S_MouseCraftEditor.instance.GetNumberOfMice();
		InitArrays(false);
		
		S_Grid.instance().SetGridVisible(true);
		
		if (!initiated)
		{
			initiated = true;
		}
		
		StartCoroutine(Update_GlobalFall());
		ResetCameras();
		SetCameraSizes();
	}
	
	/// <summary>
	/// Rebuilds the element and liquid arrays at p_arrayWidth by 10 rows. When initiated, content
	/// from the old arrays is carried across: out-of-range bricks and pickups are destroyed, the
	/// rest are re-indexed. Cells with x below the smaller of the old and new widths are copied,
	/// and static blocks left beyond that are destroyed. Example: shrinking from 20 to 15 copies
	/// columns 0 to 14 and drops the static blocks in 15 to 19. The repeat argument is not read
	/// here.
	/// </summary>
	protected override void InitArrays(bool repeat)
	{
		gridScript.Init(this);

		// The height is always 10, so the half height is fixed at 5; with width 15 the half width
		// is 7.5 and the grid origin sits 7.5 units left of the grid transform.
		arrayHalfWidth = p_arrayWidth / 2f;
		arrayHalfHeight = 5f;
		gridHalfXpos = gridScript.GetTransform().position.x - arrayHalfWidth;
		gridHalfYpos = gridScript.GetTransform().position.y - arrayHalfHeight;
		levelEditorScript.levelSizeTexMesh.text = p_arrayWidth + string.Empty;

		// backup oldArray, then create new one
		S_ArrayElement[,] oldElementsArray = p_arrayElements;
		p_arrayElements = new S_ArrayElement[p_arrayWidth, 10];
		// copy and clean array
		for (int x = 0; x < p_arrayWidth; x++)
		{
			for (int y = 0; y < 10; y++)
			{
				p_arrayElements[x,y] = null;
			}		
		}


		S_LiquidElement[,] oldLiquidElementsArray = liquidElements;
		
		// delete all old liquids
		if (liquidElements != null)
		{
			for (int x = 0; x < oldArrayWidth; x++)
			{
				for (int y = 0; y < 10; y++)
				{
					if (liquidElements[x, y] != null)
					{
						if (CheckIfIndexOutOfBounds(new Vector2(x, y)))
						{
							Destroy(liquidElements[x, y].gameObject);
						}
					}
				}			
			}
		}
		
		liquidElements = new S_LiquidElement[p_arrayWidth, 10];
		// copy and clean array
		for (int x = 0; x < p_arrayWidth; x++)
		{
			for (int y = 0; y < 10; y++)
			{
				if (liquidElements[x,y])
				{
					liquidElements[x, y] = null;
				}
			}		
		}


		// The relocation branch; on a first build there is nothing to relocate, so the branch
		// below only starts empty lists.
		if (initiated)
		{
			// Static blocks start in a fresh list and are moved back one by one as their cells are
			// copied; whatever is left in the old list is destroyed later.
			List<GameObject> oldStaticElements = new List<GameObject>();
			oldStaticElements = staticElementsList;
			
			staticElementsList = new List<GameObject>();
			p_staticElementMeshes = new List<CombineInstance>();
			p_liquidFrameElementMeshes = new List<CombineInstance>();		
			
			int minX = Mathf.Min(p_arrayWidth, oldArrayWidth);
			
			// A copy is taken because the loop below destroys bricks or clears their cells while
			// walking p_activeBrickArray from the end; destroyed bricks leave the copy.
			List<S_Brick> oldBrickArray = new List<S_Brick>(p_activeBrickArray);
			
			// Walks backwards by index; out-of-range bricks are destroyed, and the rest have their
			// tiles cleared so they can be reinserted into the new array.
			for (int i = p_activeBrickArray.Count - 1; i > -1; i--)
			{
				if (CheckIfBrickOutOfBounds(p_activeBrickArray[i]))
				{
					oldBrickArray.Remove(p_activeBrickArray[i]);
					p_activeBrickArray[i].DestroyBrick(S_BrickTile.TileDestroyType.DESTROY);
				}
				else
				{
					DeleteBrickFromArray(p_activeBrickArray[i].p_brickTileList);
				}
			}
			
			// Reverse walk because RemoveStar takes the star out of starList; kept stars are
			// repositioned for the new grid origin.
			for (int i = starList.Count - 1; i >= 0; i--)
			{
				S_StarEditor star = starList[i];
				
				if (CheckIfIndexOutOfBounds(star.arrayIndex))
				{
					RemoveStar(star);
				}
				else
				{
					star.transform.position = CalculateBrickPosition(star.arrayIndex, star.transform);
				}
			}
			
			for (int i = ratList.Count - 1; i >= 0; i--)
			{
				S_RatEditor rat = ratList[i];
				
				if (CheckIfIndexOutOfBounds(rat.arrayIndex))
				{
					RemoveRat(rat);
				}
				else
				{
					rat.transform.position = CalculateBrickPosition(rat.arrayIndex, rat.transform);
				}
			}
			
			for (int i = destroyList.Count - 1; i >= 0; i--)
			{
				S_DestroyEditor destroy = destroyList[i];
				
				if (CheckIfIndexOutOfBounds(destroy.arrayIndex))
				{
					RemoveDestroy(destroy);
				}
				else
				{
					destroy.transform.position = CalculateBrickPosition(destroy.arrayIndex, destroy.transform);
				}
			}

			// The active list is emptied before reinsertion because InsertIntoActiveField
			// registers each surviving brick again.
			p_activeBrickArray.Clear();
			p_activeBrickArray = new List<S_Brick>();
			
			for (int i = 0; i < oldBrickArray.Count; i++)
			{
				oldBrickArray[i].InsertIntoActiveField(S_Brick.BrickStatus.ACTIVE, false);
			}
			
			oldBrickArray.Clear();
			
			for (int x = 0; x < minX; x++)
			{
				for (int y = 0; y < 10; y++)
				{
					// Brick tiles are skipped here; their bricks were already reinserted above.
					if (oldElementsArray[x, y] != null)
					{
						GameObject mycurrentElement = oldElementsArray[x, y].gameObject;
						
						// A static block is moved into the new list and gets a fresh mesh; other
						// non-brick elements only get Init with their index.
						if (oldStaticElements.Contains(mycurrentElement))
						{
							oldStaticElements.Remove(mycurrentElement);
							
							mycurrentElement.SendMessage("Init", new Vector2(x, y));
							staticElementsList.Add(mycurrentElement);
							mycurrentElement.SendMessage("SetMesh", true);
						}
						else if (oldElementsArray[x, y].elementType != S_ArrayElement.Type.BRICK_TILE)
						{
							mycurrentElement.SendMessage("Init", new Vector2(x, y));
						}
					}

					// Liquids are copied by reference; Init gives each its index again in the new
					// array.
					liquidElements[x, y] = oldLiquidElementsArray[x, y];
					
					if (liquidElements[x,y] != null)
					{
						liquidElements[x, y].Init(new Vector2(x, y));
					}
				}		
			}

			// Merges the meshes of the kept blocks before the leftovers are destroyed.
			CombineStaticElements();
			
			for (int i = oldStaticElements.Count - 1; i > -1; i--)
			{
				Destroy(oldStaticElements[i]);
			}

			if (cheeseEditorScript != null)
			{
				// Cheese and reel stay only while their x is below width minus one, the same bound
				// MoveCheese and MoveReel use; otherwise they are reset and removed.
				if (currentCheesePosition.x < p_arrayWidth-1)
				{
					cheeseEditorScript.MoveToIndex(currentCheesePosition);
				}
				else
				{
					cheeseEditorScript.ResetIndex();
					cheeseEditorScript.DestroyMovableObject();
				}
			}

			if (reelEditorScript != null)
			{
				if (currentReelPosition.x < p_arrayWidth-1)
				{
					reelEditorScript.MoveToIndex(currentReelPosition);
				}
				else
				{
					reelEditorScript.ResetIndex();
					reelEditorScript.DestroyMovableObject();
				}
			}

			// Spreads the kept liquids into cells the resize opened up, then rebuilds their
			// meshes.
			RefillWithLiquid();
			
			SetLiquidMeshes();
		}
		else
		{
			staticElementsList = new List<GameObject>();
			p_staticElementMeshes = new List<CombineInstance>();
			p_liquidFrameElementMeshes = new List<CombineInstance>();
			
			p_activeBrickArray = new List<S_Brick>();
		}
	}
	
	/// <summary>
	/// The first call creates the reel. A loaded level places it at arrayIndex at once; otherwise
	/// it is flagged to be picked up when it starts. Later calls pick the existing reel up unless
	/// the editor is already in MOVE, in which case they only switch back to INTERACT. Levels wider
	/// than 15 first snap the camera to the reel, and the cursor is centred so the pickup starts on
	/// screen.
	/// </summary>
	public override void InstantiateReel(Vector2 arrayIndex, bool loadedLevel = false)
	{
		if (reelEditorScript == null)
		{
			GameObject newReel = Instantiate(reelPrefab) as GameObject;
			reelEditorScript = newReel.GetComponent<S_ReelEditor>();
			
			if (!loadedLevel)
			{
				reelEditorScript.SetPickUpAtStartFlag(true);
			}
			else
			{
				reelEditorScript.SetPickUpAtStartFlag(false);
				
				reelEditorScript.MoveToIndex(arrayIndex);
			}
		}
		else if (levelEditorScript.currentEditorStatus != S_LevelEditor.EditorStatus.MOVE)
		{
			if (p_arrayWidth > 15)
			{
				SnapCameraToIndex(currentReelPosition);
			}
			
			// For mouse input the cursor is locked around the move to the screen centre and the
			// pickup, then released.
			if (S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse)
			{
				Screen.lockCursor = true;
				
				S_CursorManager.instance().MoveCursorToScreenPos(new Vector2(Screen.width / 2, Screen.height / 2));
				
				reelEditorScript.PickUp(levelEditorScript);
				
				Screen.lockCursor = false;
			}
			else
			{
				S_CursorManager.instance().MoveCursorToScreenPos(new Vector2(Screen.width / 2, Screen.height / 2));
				
				reelEditorScript.PickUp(levelEditorScript);
			}
		}
		else
		{
			levelEditorScript.SetCurrentEditorStatus(S_LevelEditor.EditorStatus.INTERACT);
		}
	}
	
	/// <summary>
	/// Works the same way as InstantiateReel, for the cheese.
	/// </summary>
	public override void InstantiateCheese(Vector2 arrayIndex, bool loadedLevel = false)
	{
		if (cheeseEditorScript == null)
		{
			GameObject newCheese = Instantiate(cheesePrefab) as GameObject;
			cheeseEditorScript = newCheese.GetComponent<S_CheeseEditor>();
			
			if (!loadedLevel)
			{
				cheeseEditorScript.SetPickUpAtStartFlag(true);
			}
			else
			{
				cheeseEditorScript.SetPickUpAtStartFlag(false);
				
				cheeseEditorScript.MoveToIndex(arrayIndex);
			}
		}
		else if (levelEditorScript.currentEditorStatus != S_LevelEditor.EditorStatus.MOVE)
		{
			if (p_arrayWidth > 15)
			{
				SnapCameraToIndex(currentCheesePosition);
			}
			
			if (S_InputManager.instance().CurrentInputType == S_InputManager.InputType.Mouse)
			{
				Screen.lockCursor = true;
				
				S_CursorManager.instance().MoveCursorToScreenPos(new Vector2(Screen.width / 2, Screen.height / 2));
				
				cheeseEditorScript.PickUp(levelEditorScript);
				
				Screen.lockCursor = false;
			}
			else
			{
				S_CursorManager.instance().MoveCursorToScreenPos(new Vector2(Screen.width / 2, Screen.height / 2));
				
				cheeseEditorScript.PickUp(levelEditorScript);
			}
		}
		else
		{
			levelEditorScript.SetCurrentEditorStatus(S_LevelEditor.EditorStatus.INTERACT);
		}
	}

	/// <summary>
	/// Moves only if the target stays inside the grid, with x below width minus one. Example: width
	/// 20, reel at x 18, move +1 gives 19, which is not below 19, so nothing moves.
	/// </summary>
	public void MoveReel(Vector2 moveVector)
	{
		Vector2 target = currentReelPosition + moveVector;
		
		if (target.x < p_arrayWidth - 1 && target.x >= 0 && target.y < 10 && target.y >= 0)
		{
			currentReelPosition += moveVector;
			reelEditorScript.Move(moveVector);
		}
	}

	public void MoveCheese(Vector2 moveVector)
	{
		Vector2 target = currentCheesePosition + moveVector;
		
		if (target.x < p_arrayWidth - 1 && target.x >= 0 && target.y < 10 && target.y >= 0)
		{
			currentCheesePosition += moveVector;
			cheeseEditorScript.Move(moveVector);
		}
	}
	
	/// <summary>
	/// Turns the cursor into a world point on the brick camera at air depth, then acts by editor
	/// mode. Press-only modes (interact, star, rat, destroy) act once per click. Build modes act
	/// every frame the button is held, and on release rebuild the liquid meshes (and the merged
	/// static mesh for solids). Insertions are skipped while the cursor is over the GUI.
	/// </summary>
	public void InsertNewElements(S_InputManager.InputType inputType, bool selectButtonDown, bool selectButtonHold, bool selectButtonUp)
	{
		if (!levelEditorScript.CanInteract()) return;
		
		Vector3 mousePosInWorld = Vector3.zero;
		Vector3 cursorPos = S_CursorManager.instance().GetCursorScreenPos();
		Vector3 cursorPosInPixels = new Vector3(cursorPos.x, cursorPos.y, S_GlobalVariables.instance().airZ);
		mousePosInWorld = p_brickCamera.ScreenToWorldPoint(cursorPosInPixels);
		mousePosInWorld.z = S_GlobalVariables.instance().airZ;
		
		switch (levelEditorScript.GetCurrentEditorStatus())
		{
		case S_LevelEditor.EditorStatus.INTERACT:
			if (selectButtonDown )
			{
				// Cursor grid cell; each cheese and reel cell offset is added to the object's
				// start position and rounded before the whole-number compare.
				Vector2 mousePositionInIndex = CalculateIndex(mousePosInWorld);
				Vector2 startPosition = Vector2.zero;
				
				if (cheeseEditorScript != null)
				{
					mousePositionInIndex = CalculateIndex(mousePosInWorld);
					startPosition = cheeseEditorScript.GetArrayPosition();
					
					foreach (Vector2 arrayIndex in cheeseEditorScript.GetAllIndexes())
					{
						if (Mathf.RoundToInt(arrayIndex.x + startPosition.x) == Mathf.RoundToInt(mousePositionInIndex.x) && 
						    Mathf.RoundToInt(arrayIndex.y + startPosition.y) == Mathf.RoundToInt(mousePositionInIndex.y))
						{
							cheeseEditorScript.PickUp(levelEditorScript);
							break;
						}
					}
				}
				
				if (reelEditorScript != null)
				{
					startPosition = reelEditorScript.GetArrayPosition();
					
					foreach (Vector2 arrayIndex in reelEditorScript.GetAllIndexes())
					{
						if (Mathf.RoundToInt(arrayIndex.x + startPosition.x) == Mathf.RoundToInt(mousePositionInIndex.x) && 
						    Mathf.RoundToInt(arrayIndex.y + startPosition.y) == Mathf.RoundToInt(mousePositionInIndex.y))
						{
							// The reel switches the editor to MOVE before the pickup; the cheese
							// pickup leaves the status alone.
							levelEditorScript.SetCurrentEditorStatus(S_LevelEditor.EditorStatus.MOVE);
							
							reelEditorScript.PickUp(levelEditorScript);
							break;
						}
					}
				}
			}
			break;
		case S_LevelEditor.EditorStatus.BUILD_STATIC:
			if (selectButtonHold)
			{
				if (!levelEditorScript.IsCursorOnGUI())
				{
					// Called each held frame; mesh merging waits for the release so dragging does
					// not rebuild the mesh every frame.
					AddStaticElement(mousePosInWorld);
				}
				
				S_InputManager.instance().ChangeInputType(inputType, false);
			}
			else if (selectButtonUp)
			{
				SetLiquidMeshes();
				CombineStaticElements();
				
				S_InputManager.instance().ChangeInputType(inputType, false);
			}
			break;
		case S_LevelEditor.EditorStatus.BUILD_ACID:
			if (selectButtonHold)
			{
				if (!levelEditorScript.IsCursorOnGUI())
				{
					InsertLiquid(mousePosInWorld, S_ArrayElement.Type.ACID_ELEMENT);
				}
			}
			else if (selectButtonUp)
			{
				SetLiquidMeshes();
			}
			break;
		case S_LevelEditor.EditorStatus.BUILD_WATER:
			if (selectButtonHold)
			{
				if (!levelEditorScript.IsCursorOnGUI())
				{
					InsertLiquid(mousePosInWorld, S_ArrayElement.Type.WATER_ELEMENT);
				}
			}
			else if (selectButtonUp)
			{
				SetLiquidMeshes();
			}
			break;
		case S_LevelEditor.EditorStatus.INSERT_STAR:
			if (selectButtonDown)
			{
				if (!levelEditorScript.IsCursorOnGUI())
				{
					Vector2 arrayIndex = CalculateIndex(mousePosInWorld);
					InsertStar(arrayIndex);
				}
			}
			break;
		case S_LevelEditor.EditorStatus.INSERT_RAT:
			if (selectButtonDown)
			{
				if (!levelEditorScript.IsCursorOnGUI())
				{
					Vector2 arrayIndex = CalculateIndex(mousePosInWorld);
					InsertRat(arrayIndex);
				}
			}
			break;
		case S_LevelEditor.EditorStatus.INSERT_DESTROYS:
			if (selectButtonDown)
			{
				if (!levelEditorScript.IsCursorOnGUI())
				{
					Vector2 arrayIndex = CalculateIndex(mousePosInWorld);
					InsertDestroyCollectible(arrayIndex);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Checks bounds and registers the block with S_MouseCraftEditor. The merged mesh is built
	/// later by InitFromXmlString.
	/// </summary>
	private void AddStaticElementFromFile(Vector2 arrayIndex)
	{		
		if (arrayIndex.x > -1 && arrayIndex.y > -1 && arrayIndex.y < GetArrayHeight() && arrayIndex.x < GetArrayWidth())
		{
			GameObject newStaticElement = Instantiate(solidElementPrefab) as GameObject;
			
			newStaticElement.SendMessage("Init", arrayIndex);
			staticElementsList.Add(newStaticElement);
			newStaticElement.SendMessage("SetMesh", false);	
			
			S_MouseCraftEditor.instance.InsertSolidElementAtPosition((int)arrayIndex.x, (int)arrayIndex.y);
		}
	}
	
	/// <summary>
	/// Unlike solids, liquids from a file are not bounds-checked here.
	/// </summary>
	private void AddWaterElementFromFile(Vector2 arrayIndex)
	{
		GameObject newLiquidElement = Instantiate(waterElementPrefab) as GameObject;		
		newLiquidElement.SendMessage("Init", arrayIndex);
		
		S_MouseCraftEditor.instance.InsertWaterElementAtPosition((int)arrayIndex.x, (int)arrayIndex.y);
	}
	
	private void AddAcidElementFromFile(Vector2 arrayIndex)
	{		
		GameObject newLiquidElement = Instantiate(acidElementPrefab) as GameObject;		
		newLiquidElement.SendMessage("Init", arrayIndex);
		
		S_MouseCraftEditor.instance.InsertAcidElementAtPosition((int)arrayIndex.x, (int)arrayIndex.y);
	}
	
	/// <summary>
	/// Out-of-range cells and cells holding a static block are ignored. A destroy collectible on
	/// the same cell is removed first, so the star replaces it.
	/// </summary>
	private void InsertStar(Vector2 arrayIndex)
	{
		if (arrayIndex.x > -1 && arrayIndex.y > -1 && arrayIndex.y < GetArrayHeight() && arrayIndex.x < GetArrayWidth())
		{
			S_ArrayElement element = GetArrayIndex(arrayIndex);
			if (element != null && element.elementType == S_ArrayElement.Type.STATIC_ELEMENT)
			{
				return;
			}
			
			foreach (S_DestroyEditor destroy in destroyList)
			{				
				if (destroy.arrayIndex == arrayIndex)
				{
					RemoveDestroy(destroy);
					break;
				}					
			}
			
			currentStarToInsert = (Instantiate(starPrefab) as GameObject).GetComponent<S_StarEditor>();
			
			SetPositionWithIndex(arrayIndex, currentStarToInsert.transform);
			currentStarToInsert.arrayIndex = arrayIndex;
			
			starList.Add(currentStarToInsert);			
			currentStarToInsert = null;
		}
	}
	
	/// <summary>
	/// Same bounds and static-block checks as InsertStar, without clearing other pickups on the
	/// cell.
	/// </summary>
	private void InsertRat(Vector2 arrayIndex)
	{
		if (arrayIndex.x > -1 && arrayIndex.y > -1 && arrayIndex.y < GetArrayHeight() && arrayIndex.x < GetArrayWidth())
		{
			S_ArrayElement element = GetArrayIndex(arrayIndex);
			if (element != null && element.elementType == S_ArrayElement.Type.STATIC_ELEMENT)
			{
				return;
			}
			
			currentRatToInsert = (Instantiate(ratPrefab) as GameObject).GetComponent<S_RatEditor>();
			
			SetPositionWithIndex(arrayIndex, currentRatToInsert.transform);
			currentRatToInsert.arrayIndex = arrayIndex;
			
			ratList.Add(currentRatToInsert);			
			currentRatToInsert = null;
		}
	}
	
	/// <summary>
	/// Mirror of InsertStar: a star on the same cell is removed so the destroy collectible replaces
	/// it.
	/// </summary>
	private void InsertDestroyCollectible(Vector2 arrayIndex)
	{
		if (arrayIndex.x > -1 && arrayIndex.y > -1 && arrayIndex.y < GetArrayHeight() && arrayIndex.x < GetArrayWidth())
		{
			S_ArrayElement element = GetArrayIndex(arrayIndex);
			if (element != null && element.elementType == S_ArrayElement.Type.STATIC_ELEMENT)
			{
				return;
			}
			
			foreach (S_StarEditor star in starList)
			{				
				if (star.arrayIndex == arrayIndex)
				{
					RemoveStar(star);
					break;
				}					
			}
			
			currentDestroyToInsert = (Instantiate(destroyCollectiblePrefab) as GameObject).GetComponent<S_DestroyEditor>();
			
			SetPositionWithIndex(arrayIndex, currentDestroyToInsert.transform);
			currentDestroyToInsert.arrayIndex = arrayIndex;
			
			destroyList.Add(currentDestroyToInsert);			
			currentDestroyToInsert = null;
		}
	}
	
	/// <summary>
	/// Finishes any running tweens tagged "scaleDestroys" before starting new ones, so tweens don't
	/// stack. Each destroy is scaled to one over time seconds; zero snaps them at once.
	/// </summary>
	public void ShowDestroys(float time = 0f)
	{
		Vector3 destroyScaleVector = Vector3.one;
		HOTween.Complete("scaleDestroys");
		
		foreach (S_DestroyEditor destroy in destroyList)
		{
			HOTween.To(destroy.transform, time, new TweenParms().Prop("localScale", destroyScaleVector).Id("scaleDestroys"));
		}
	}
	
	/// <summary>
	/// Clears the grid cell in S_MouseCraftEditor's list, then drops the star from starList and
	/// destroys its object; the same order holds for rats and destroys below.
	/// </summary>
	public void RemoveStar(S_StarEditor star)
	{
		Vector2 index = star.arrayIndex;
		S_MouseCraftEditor.instance.RemoveElementFromList((int)index.x, (int)index.y);
		starList.Remove(star);
		Destroy(star.gameObject);
	}
	
	public void RemoveRat(S_RatEditor rat)
	{
		Vector2 index = rat.arrayIndex;
		S_MouseCraftEditor.instance.RemoveElementFromList((int)index.x, (int)index.y);
		ratList.Remove(rat);
		Destroy(rat.gameObject);
	}
	
	public void RemoveDestroy(S_DestroyEditor destroy)
	{
		Vector2 index = destroy.arrayIndex;
		S_MouseCraftEditor.instance.RemoveElementFromList((int)index.x, (int)index.y);
		destroyList.Remove(destroy);
		Destroy(destroy.gameObject);
	}
	
	/// <summary>
	/// Rebuilds the mesh of every liquid cell in the current width; called after any change to
	/// liquids.
	/// </summary>
	public void SetLiquidMeshes()
	{
		for (int x = 0; x < p_arrayWidth; x++)
		{
			for (int y = 0; y < 10; y++)
			{
				if (liquidElements[x, y] != null)
				{
					liquidElements[x, y].SetMesh(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Converts the cell to a solid block: an existing block stops it, and a brick on the cell is
	/// destroyed as a whole. A liquid, star, destroy or rat there is removed. The new block's mesh
	/// is not merged until CombineStaticElements runs.
	/// </summary>
	private void AddStaticElement(Vector3 mousePosInWorld)
	{
		Vector2 arrayIndex = CalculateIndex(mousePosInWorld);
		
		if (arrayIndex.x > -1 && arrayIndex.y > -1 && arrayIndex.y < GetArrayHeight() && arrayIndex.x < GetArrayWidth())
		{
			S_ArrayElement myElement = p_arrayElements[(int)arrayIndex.x, (int)arrayIndex.y];
			
			if (p_arrayElements[(int)arrayIndex.x, (int)arrayIndex.y] != null && p_arrayElements[(int)arrayIndex.x, (int)arrayIndex.y].elementType == S_ArrayElement.Type.STATIC_ELEMENT)
			{
				return;
			}
			
			if (myElement != null)
			{
				if (myElement.elementType == S_ArrayElement.Type.BRICK_TILE)
				{
					(myElement as S_BrickTile).GetBrick().DestroyBrick(S_BrickTile.TileDestroyType.DESTROY);
				}
			}

			if (liquidElements[(int)arrayIndex.x, (int)arrayIndex.y] != null)
			{
				liquidElements[(int)arrayIndex.x, (int)arrayIndex.y].RemoveFromArray();
			}

			S_StarEditor currentStar = GetStarFromIndex(arrayIndex);
			if (currentStar)
			{
				RemoveStar(currentStar);
			}
			
			S_DestroyEditor currentDestroy = GetDestroyFromIndex(arrayIndex);
			if (currentDestroy)
			{
				RemoveDestroy(currentDestroy);
			}
			
			S_RatEditor currentRat = GetRatFromIndex(arrayIndex);
			if (currentRat)
			{
				RemoveRat(currentRat);
			}
			
			// create new static element
			GameObject newStaticElement = Instantiate(solidElementPrefab) as GameObject;
			
			newStaticElement.SendMessage("Init", arrayIndex);
			staticElementsList.Add(newStaticElement);
			newStaticElement.SendMessage("SetMesh", false);	
		}
	}
	
	/// <summary>
	/// Removes one thing per call, in this order: a grid element, then a star, destroy, rat and
	/// finally a liquid. A liquid is removed with its whole connected pool.
	/// </summary>
	public void RemoveFromArray(Vector3 mousePosInWorld)
	{		
		Vector2 arrayIndex = CalculateIndex(mousePosInWorld);
		
		if (arrayIndex.x > -1 && arrayIndex.y > -1 && arrayIndex.y < GetArrayHeight() && arrayIndex.x < GetArrayWidth())
		{
			S_StarEditor currentStar = GetStarFromIndex(arrayIndex);
			S_DestroyEditor currentDestroy = GetDestroyFromIndex(arrayIndex);
			S_RatEditor currentRat = GetRatFromIndex(arrayIndex);
			
			S_ArrayElement currentArrayElement = p_arrayElements[(int)arrayIndex.x, (int)arrayIndex.y];
			S_LiquidElement currentLiquidElement = liquidElements[(int)arrayIndex.x, (int)arrayIndex.y];

			if (currentArrayElement)
			{
				RemoveFromArrayOnIndex(arrayIndex);		
			}
			else if (currentStar)
			{
				RemoveStar(currentStar);
			}
			else if (currentDestroy)
			{
				RemoveDestroy(currentDestroy);
			}
			else if (currentRat)
			{
				RemoveRat(currentRat);
			}
			else if (currentLiquidElement)
			{
				RemoveLiquidPool(liquidElements[(int)arrayIndex.x, (int)arrayIndex.y]);			
			}
		}
	}
	
	/// <summary>
	/// The cell is cleared first so the fill can start from it. The clicked row becomes the fill
	/// ceiling, so the liquid spreads only into connected cells whose row index does not exceed it.
	/// </summary>
	private void InsertLiquid(Vector3 mousePosInWorld, S_ArrayElement.Type liquidType)
	{
		Vector2 arrayIndex = CalculateIndex(mousePosInWorld);
		
		if (arrayIndex.x > -1 && arrayIndex.y > -1 && arrayIndex.y < GetArrayHeight() && arrayIndex.x < GetArrayWidth())
		{
			RemoveFromArray(mousePosInWorld);
			FillStep(arrayIndex, (int)arrayIndex.y, liquidType);
		}
	}
	
	/// <summary>
	/// Spreads each liquid into the neighbouring cells, up to the top row stored for its pool; used
	/// after a resize opens new cells.
	/// </summary>
	public void RefillWithLiquid()
	{
		for (int x = 0; x < p_arrayWidth; x++)
		{
			for (int y = 0; y < 10; y++)
			{
				if (liquidElements[x, y] != null)
				{
					Vector2 startIndex = new Vector2(x, y);
					
					int startY = liquidElements[x, y].GetMaxY();

					FillStep(startIndex - Vector2.right, startY, liquidElements[x, y].elementType);
					FillStep(startIndex + Vector2.right, startY, liquidElements[x, y].elementType);
					FillStep(startIndex - Vector2.up, startY, liquidElements[x, y].elementType);
					FillStep(startIndex - Vector2.up, startY, liquidElements[x, y].elementType);
				}
			}
		}
	}
	
	/// <summary>
	/// Recursive flood fill. A cell is filled when it is in range, not above startY and not a solid
	/// block. A cell that already holds this liquid type stops the spread and works as the visited
	/// mark; the other liquid type is replaced. The stop depends on the Init message putting the
	/// new element into liquidElements before the neighbour calls run. Example: startY 4 fills a
	/// connected open area only through rows 0 to 4.
	/// </summary>
	private void FillStep(Vector2 index, int startY, S_ArrayElement.Type liquidType)
	{
		if (index.x >= 0 && index.y >= 0 && index.y < GetArrayHeight() && index.x < GetArrayWidth() && index.y <= startY)
		{
			GameObject liquidPrefabToUse;
			
			if (liquidType == S_ArrayElement.Type.WATER_ELEMENT)
			{
				liquidPrefabToUse = waterElementPrefab;
			}
			else
			{
				liquidPrefabToUse = acidElementPrefab;
			}

			if (p_arrayElements[(int)index.x, (int)index.y] == null || p_arrayElements[(int)index.x, (int)index.y].elementType != S_ArrayElement.Type.STATIC_ELEMENT)
			{
				if (liquidElements[(int)index.x, (int)index.y] == null || liquidElements[(int)index.x, (int)index.y].elementType != liquidType)
				{
					if (liquidElements[(int)index.x, (int)index.y] != null)
					{
						liquidElements[(int)index.x, (int)index.y].RemoveFromArray();
					}

					GameObject newLiquidElement = Instantiate(liquidPrefabToUse) as GameObject;
					
					newLiquidElement.SendMessage("Init", index);
					newLiquidElement.SendMessage("SetMaxY", startY);

					FillStep(index - Vector2.right, startY, liquidType);
					FillStep(index + Vector2.right, startY, liquidType);
					FillStep(index - Vector2.up, startY, liquidType);
					FillStep(index + Vector2.up, startY, liquidType);
				}
			}
		}
	}
	
	/// <summary>
	/// Non-brick elements leave the array, drop out of the merged static mesh and list, and are
	/// destroyed; for a brick tile the whole brick is destroyed.
	/// </summary>
	private void RemoveFromArrayOnIndex(Vector2 arrayIndex)
	{
		S_ArrayElement myElement = p_arrayElements[(int)arrayIndex.x, (int)arrayIndex.y];
		
		if (myElement != null)
		{
			if (myElement.elementType != S_ArrayElement.Type.BRICK_TILE)
			{
				myElement.RemoveFromArray();
				
				if (staticElementsList.Contains(myElement.gameObject))
				{
					myElement.gameObject.SendMessage("RemoveFromCombinedMesh");
					staticElementsList.Remove(myElement.gameObject);
				}
				
				Destroy(myElement.gameObject);
			}
			else
			{
				(myElement as S_BrickTile).GetBrick().DestroyBrick(S_BrickTile.TileDestroyType.DESTROY);
			}
		}
	}
	
	/// <summary>
	/// Replaces any brick in hand. The prefab index is shape plus type times 7: shape 2 of type 1
	/// gives 9. The same index is stored on the brick so SendAllBricksToXml can split it back.
	/// </summary>
	public void InstantiateEditorBrick(int brickNum, int brickTypeInt, S_BrickButton brickBtn = null, int rotation = 0)
	{
		if (IsBrickInHand()) Destroy(actualBrick);
		
		actualBrick = Instantiate(p_brickPrefabs[brickNum + brickTypeInt * 7]) as GameObject;
		
		actualBrickScript = actualBrick.GetComponent<S_Brick>();
		actualBrickScript.SetPrefabIndex(brickNum + brickTypeInt * 7);
		actualBrickScript.Init(this);
		
		if (rotation != 0)
		{
			actualBrickScript.InstantRotate(rotation);
		}
		
		S_Grid.instance().SetBrickCircleMask();
	}
	
	/// <summary>
	/// Uses the same shape plus type times 7 index. Rotation is applied one single step per count
	/// before the brick is placed at arrayIndex.
	/// </summary>
	public void AddBrickFromFile(Vector2 arrayIndex, int brickNum, int brickType, int rotation)
	{
		GameObject newActualBrick = Instantiate(p_brickPrefabs[brickNum + brickType * 7]) as GameObject;
		S_Brick newActualBrickScript = newActualBrick.GetComponent<S_Brick>();
		newActualBrickScript.SetPrefabIndex(brickNum + brickType * 7);
		newActualBrickScript.Init(this);
		
		for (int i = 0; i < rotation; i++)
		{
			newActualBrickScript.RotateTransform(false, 1);
		}
		
		newActualBrickScript.SetMainTileIndexWithVector(arrayIndex);
		newActualBrickScript.InsertIntoActiveFieldFromEditor();
	}

	/// <summary>
	/// Clears the cell of each tile; a tile whose x lies at or beyond the current width is left
	/// alone, which happens after a shrink.
	/// </summary>
	public override void DeleteBrickFromArray(List<S_BrickTile> p_brickTileList)
	{
		foreach (S_BrickTile brickTile in p_brickTileList)
		{
			Vector2 index = brickTile.GetArrayIndex();
			int x = (int)index.x;
			int y = (int)index.y;
			
			if (x < p_arrayWidth)
			{
				p_arrayElements[x, y] = null;
			}
		}		
	}
	
	/* 
	 * ----------------------------DESTROY BUTTON ---------------------------
	 */
	public void ClearAll()
	{
		// Bricks leave the active list before DestroyBrick runs, so the list is never walked while
		// a brick is being destroyed. The cheese and reel are not touched here.
		S_MouseCraftEditor.instance.ClearAll();
		
		labNumber = 1;
		
		for (int i = p_activeBrickArray.Count - 1; i > -1; i--)
		{
			S_Brick brick = p_activeBrickArray[i];
			p_activeBrickArray.RemoveAt(i);
			brick.DestroyBrick(S_BrickTile.TileDestroyType.REMOVE);
		}
		
		for (int x = 0; x < p_arrayWidth; x++)
		{
			for (int y = 0; y < 10; y++)
			{
				if (p_arrayElements[x,y] != null)
				{
					// Solid blocks also leave staticElementsList and are destroyed; all elements
					// are then taken out of the array.
					if (p_arrayElements[x,y].elementType == S_ArrayElement.Type.STATIC_ELEMENT)
					{
						staticElementsList.Remove(p_arrayElements[x,y].gameObject);
						Destroy(p_arrayElements[x,y].gameObject);
					}
					p_arrayElements[x,y].RemoveFromArray();
				}
				
				if (liquidElements[x,y] != null)
				{
					liquidElements[x,y].RemoveFromArray();
				}
				
			}
		}
		
		for (int i = starList.Count - 1; i >= 0; i--)
		{
			Destroy(starList[i].gameObject);
			starList.RemoveAt(i);
		}
		
		for (int i = ratList.Count - 1; i >= 0; i--)
		{
			Destroy(ratList[i].gameObject);
			ratList.RemoveAt(i);
		}
		
		for (int i = destroyList.Count - 1; i >= 0; i--)
		{
			Destroy(destroyList[i].gameObject);
			destroyList.RemoveAt(i);
		}
		
		// Rebuilds the merged mesh from what remains, so removed blocks stop showing.
		CombineStaticElements();
	}
	
	/// <summary>
	/// Asks each block for its mesh, hides the separate renderers, and replaces the shared merged
	/// mesh. The old mesh is destroyed because a mesh is not freed when no longer referenced.
	/// CombineMeshes merges submeshes and applies each block's transform.
	/// </summary>
	public void CombineStaticElements()
	{
		foreach (GameObject staticElement in staticElementsList)
		{
			staticElement.SendMessage("SetMesh", false);	
		}

		foreach (GameObject staticElement in staticElementsList)
		{
			staticElement.renderer.enabled = false;
		}

		Destroy(p_staticElementMergedMesh.sharedMesh);
		p_staticElementMergedMesh.sharedMesh = new Mesh();
		p_staticElementMergedMesh.sharedMesh.CombineMeshes(p_staticElementMeshes.ToArray(), true, true);
		p_staticElementMergedMesh.sharedMesh.Optimize();
	}
	
	/// <summary>
	/// Same steps as CombineStaticElements, applied to the liquid frame merged mesh.
	/// </summary>
	public void CombineLiquidFrameElements()
	{
		foreach (GameObject staticElement in staticElementsList)
		{
			staticElement.SendMessage("SetMesh", false);	
		}
		
		foreach (GameObject staticElement in staticElementsList)
		{
			staticElement.renderer.enabled = false;
		}
		
		Destroy(p_liquidFrameMergedMesh.sharedMesh);
		p_liquidFrameMergedMesh.sharedMesh = new Mesh();
		p_liquidFrameMergedMesh.sharedMesh.CombineMeshes(p_liquidFrameElementMeshes.ToArray(), true, true);
		p_liquidFrameMergedMesh.sharedMesh.Optimize();
	}
	
	/// <summary>
	/// The placed brick is no longer in hand, and the editor returns to interact mode.
	/// </summary>
	public override void OnInsertBrickToArray(S_Brick insertedBrick)
	{
		actualBrick = null;
		actualBrickScript = null;
		
		levelEditorScript.SetCurrentEditorStatus(S_LevelEditor.EditorStatus.INTERACT);
	}
	
	/// <summary>
	/// Pushes the whole level to S_MouseCraftEditor and forces puzzle mode; the width, mouse count,
	/// destroy count, cheese and reel go last through SendOptionsToXml.
	/// </summary>
	public void SendDataToXml()
	{
		SendLabNumberToXml();
		S_MouseCraftEditor.instance.SetGameMode(S_Brick_Manager.GameMode.Puzzle);
		SendAllSolidElementsToXml();
		SendAllLiquidElementsToXml();
		SendAllBricksToXml();
		SendAllStarsToXml();
		SendAllRatsToXml();
		SendAllDestroysToXml();
		SendPuzzleBricksAndArcadeTypesToXml();
		SendOptionsToXml();
	}

	public void SendPuzzleBricksAndArcadeTypesToXml()
	{
		foreach (PUZZLEBRICK_INFO i in levelEditorScript.bricksPuzzle) {
			S_MouseCraftEditor.instance.SetPuzzleBrick(i.shape, (int) i.type, i.quantity);
		}

		for (int i = 0; i < levelEditorScript.brickTypesArcade.Length; i++) {
			if (levelEditorScript.brickTypesArcade[i]) {
				S_MouseCraftEditor.instance.AddArcadeBrickType(i);
			}
		}
	}
	
	public void SendAllBricksToXml()
	{
		foreach (S_Brick brick in p_activeBrickArray)
		{
			int x = (int)brick.p_mainTileIndex.x;
			int y = (int)brick.p_mainTileIndex.y;
			int brickType = (int) brick.p_type;
			// Undoes the prefab index: index 9 with type 1 gives shape 2.
			int prefabIndex = brick.GetPrefabIndex() - brickType * 7;
			int rotationIndex = brick.p_rotationIndex;

			S_MouseCraftEditor.instance.InsertBrickElementAtPosition(x, y, prefabIndex, brickType, rotationIndex);
		}
	}
	
	public void SendAllSolidElementsToXml()
	{
		for (int x = 0; x < p_arrayElements.GetLength(0); x++)
		{
			for (int y = 0; y < p_arrayElements.GetLength(1); y++)
			{
				// Scans the full allocated array and writes only cells holding a solid block.
				if (p_arrayElements[x,y] && p_arrayElements[x,y].elementType == S_ArrayElement.Type.STATIC_ELEMENT)
				{
					S_MouseCraftEditor.instance.InsertSolidElementAtPosition(x, y);
				}
			}
		}
	}
	
	public void SendAllLiquidElementsToXml()
	{
		for (int x = 0; x < liquidElements.GetLength(0); x++)
		{
			for (int y = 0; y < liquidElements.GetLength(1); y++)
			{
				if (liquidElements[x, y])
				{
					S_LiquidElement currentLiquid = liquidElements[x, y];
					
					switch (currentLiquid.elementType)
					{
					case S_ArrayElement.Type.ACID_ELEMENT:
						S_MouseCraftEditor.instance.InsertAcidElementAtPosition(x, y);
						break;
					case S_ArrayElement.Type.WATER_ELEMENT:
						S_MouseCraftEditor.instance.InsertWaterElementAtPosition(x, y);
						break;
					}
				}
			}
		}
	}

	public void SendLabNumberToXml()
	{
		S_MouseCraftEditor.instance.SetLabNumber(labNumber);
	}

	public void SendAllStarsToXml()
	{
		foreach (S_StarEditor star in starList)
		{
			int x = (int)star.arrayIndex.x;
			int y = (int)star.arrayIndex.y;
			
			S_MouseCraftEditor.instance.InsertStarAtPosition(x, y);
		}
	}
	
	public void SendAllRatsToXml()
	{
		foreach (S_RatEditor rat in ratList)
		{
			int x = (int)rat.arrayIndex.x;
			int y = (int)rat.arrayIndex.y;
			
			S_MouseCraftEditor.instance.InsertRatAtPosition(x, y);
		}
	}
	
	public void SendAllDestroysToXml()
	{
		foreach (S_DestroyEditor destroy in destroyList)
		{
			int x = (int)destroy.arrayIndex.x;
			int y = (int)destroy.arrayIndex.y;
			
			S_MouseCraftEditor.instance.InsertDestroyAtPosition(x, y);
		}
	}

	public void SendOptionsToXml()
	{		
		// Cheese and reel are written only when they exist, at their whole-number cell.
		if (cheeseEditorScript != null)
		{
			S_MouseCraftEditor.instance.InsertCheeseAtPosition((int)currentCheesePosition.x, (int)currentCheesePosition.y);
		}
		
		if (reelEditorScript != null)
		{
			S_MouseCraftEditor.instance.InsertReelAtPosition((int)currentReelPosition.x, (int)currentReelPosition.y);
		}
		
		S_MouseCraftEditor.instance.SetLevelWidth(p_arrayWidth);
		S_MouseCraftEditor.instance.SetNumberOfMice(currentMiceNumber);
		S_MouseCraftEditor.instance.SetDestroyTimes(currentDestroyTimes);
	}

	/// <summary>
	/// Hides the base accessor; the as-cast returns null when the base instance is not an editor
	/// manager.
	/// </summary>
	public static new S_Brick_ManagerEditor instance()
	{
		return S_Brick_Manager.instance() as S_Brick_ManagerEditor;
	}	
	
	/// <summary>
	/// Returns the first star whose index equals arrayIndex exactly, or null; the two destroy and
	/// rat lookups below work the same way.
	/// </summary>
	public S_StarEditor GetStarFromIndex(Vector2 arrayIndex)
	{
		S_StarEditor star = null;
		
		foreach (S_StarEditor aux in starList)
		{
			if (aux.arrayIndex.Equals(arrayIndex))
			{
				star = aux;
				break;
			}
		}
		
		return star;
	}
	
	public S_DestroyEditor GetDestroyFromIndex(Vector2 arrayIndex)
	{
		S_DestroyEditor destroy = null;
		
		foreach (S_DestroyEditor aux in destroyList)
		{
			if (aux.arrayIndex.Equals(arrayIndex))
			{
				destroy = aux;
				break;
			}
		}
		
		return destroy;
	}
	
	public S_RatEditor GetRatFromIndex(Vector2 arrayIndex)
	{
		S_RatEditor rat = null;
		
		foreach (S_RatEditor aux in ratList)
		{
			if (aux.arrayIndex.Equals(arrayIndex))
			{
				rat = aux;
				break;
			}
		}
		
		return rat;
	}
	
	/// <summary>
	/// Scans rows from the top index down and columns left to right for the first liquid not yet
	/// checked. That row becomes the pool's top, the pool is filled through AssignToPool, and the
	/// scan repeats until no unchecked liquid remains. Example: two separate pools with tops at
	/// rows 7 and 3 get maxY 7 and 3.
	/// </summary>
	public void AssignStartYRecursive()
	{
		bool foundStart = false;
		
		S_LiquidElement currentLiquidPool = null;
		
		for (int i = liquidElements.GetLength(1) - 1; i >= 0; i--)
		{
			for (int j = 0; j < liquidElements.GetLength(0); j++)
			{
				if (liquidElements[j, i] && !checkedLiquids.Contains(liquidElements[j, i]))
				{
					currentLiquidPool = liquidElements[j, i];
					currentMaxY = i;
					
					foundStart = true;					
					break;
				}
			}
			
			if (foundStart) 
			{
				break;
			}
		}
		
		if (currentLiquidPool)
		{
			AssignToPool(currentLiquidPool);
			AssignStartYRecursive();
		}
	}
	
	/// <summary>
	/// Depth-first walk over the four neighbours; checkedLiquids acts as the visited set, so each
	/// element gets currentMaxY once.
	/// </summary>
	public void AssignToPool(S_LiquidElement liquidElement)
	{
		Vector2[] arrayNeighbours = new Vector2[]{liquidElement.arrayIndex + Vector2.up, liquidElement.arrayIndex - Vector2.up, liquidElement.arrayIndex + Vector2.right, liquidElement.arrayIndex - Vector2.right};
		
		if (!checkedLiquids.Contains(liquidElement))
		{
			checkedLiquids.Add(liquidElement);
			liquidElement.SetMaxY(currentMaxY);
			
			for (int i = 0; i < arrayNeighbours.GetLength(0); i++)
			{
				if (!CheckIfIndexOutOfBounds(arrayNeighbours[i]) && liquidElements[(int)arrayNeighbours[i].x, (int)arrayNeighbours[i].y])
				{
					AssignToPool(liquidElements[(int)arrayNeighbours[i].x, (int)arrayNeighbours[i].y]);
				}
			}
		}
	}
	
	/// <summary>
	/// Removes and destroys the whole connected pool. The walk stops because RemoveFromLiquidArray
	/// clears each cell before its neighbours are visited, so it is not reached again.
	/// </summary>
	public void RemoveLiquidPool(S_LiquidElement liquidElement)
	{
		Vector2[] arrayNeighbours = new Vector2[]{liquidElement.arrayIndex + Vector2.up, liquidElement.arrayIndex - Vector2.up, liquidElement.arrayIndex + Vector2.right, liquidElement.arrayIndex - Vector2.right};
		
		if (!lquidPoolToRemove.Contains(liquidElement))
		{
			RemoveFromLiquidArray(liquidElement.arrayIndex);
			Destroy(liquidElement.gameObject);
			
			for (int i = 0; i < arrayNeighbours.GetLength(0); i++)
			{
				if (!CheckIfIndexOutOfBounds(arrayNeighbours[i]) && liquidElements[(int)arrayNeighbours[i].x, (int)arrayNeighbours[i].y])
				{
					RemoveLiquidPool(liquidElements[(int)arrayNeighbours[i].x, (int)arrayNeighbours[i].y]);
				}
			}
		}
	}
	
	/// <summary>
	/// Picks the smallest size once per aspect ratio, making the denominator such that width 15
	/// fits exactly. On 16:9 the minimum is 6.6 and the denominator 15 / 6.6 ≈ 2.27, so width 30
	/// gives a maximum of 13.2; width 15 gives a maximum equal to the minimum.
	/// </summary>
	private void SetCameraSizes()
	{
		if (minCamerasSize < 0)
		{
			switch (S_GUIManager.instance().gameRatio)
			{
			case S_GUIManager.aspectRatio.ratio_16_10:
				minCamerasSize = 7f;
				break;
			case S_GUIManager.aspectRatio.ratio_16_9:
				minCamerasSize = 6.6f;
				break;
			case S_GUIManager.aspectRatio.ratio_4_3:
			default:
				minCamerasSize = 7.3f;
				break;
			}
			
			cameraSizeDenominator = 15f / minCamerasSize;
		}
		
		maxCameraSize = p_arrayWidth / cameraSizeDenominator;
	}

	/// <summary>
	/// Works only with no panel open. Dragging pans only on levels wider than 15. Cursor x is cut
	/// to whole world units, so moves under one unit are ignored. Moving from x 3 to 5 while held
	/// sends -10 × (3 − 5) = 20, which ProcessCameraInput turns into one unit of pan. A press only
	/// records the start x.
	/// </summary>
	public void CameraUpdate_Mouse(S_CursorManager cursorManager, bool moveEditorCameraButtonDown, bool moveEditorCameraButtonHold, float mouseScrollWheel)
	{
		if (cameraLayer2 == null) return;
		
		Vector3 cursorPos = cursorManager.GetCursorScreenPos();
		
		cursorPos.z = S_GlobalVariables.instance().airZ;
		Vector3 mousePosInWorld = dragCamera.ScreenToWorldPoint(cursorPos);
		
		if (levelEditorScript.currentDisplayedPanel == null)
		{
			if (cursorManager.CursorMoved && p_arrayWidth > 15)
			{	
				currentCursorWorldPosX = (int)mousePosInWorld.x;
				
				if (lastMouseXPosition < -9000)
				{
					lastMouseXPosition = currentCursorWorldPosX;
				}
				
				if (moveEditorCameraButtonDown)
				{
					lastCursorWorldPosX = currentCursorWorldPosX;
				}
				else if (moveEditorCameraButtonHold)
				{
					ProcessCameraInput(-10 * (lastCursorWorldPosX - currentCursorWorldPosX));
					lastCursorWorldPosX = currentCursorWorldPosX;
				}
				else
				{
					lastCursorWorldPosX = currentCursorWorldPosX;
				}
			}
			
			if (Mathf.Abs(mouseScrollWheel) > 0)
			{				
				// The wheel value is scaled by 0.000001 before being subtracted from the size.
				ChangeCamerasSize(mouseScrollWheel * 0.000001f);
			}
		}
	}

	/// <summary>
	/// Axis input for levels wider than 15 with no panel open: the vertical axis zooms, the
	/// horizontal axis pans, and the focus button eases back to the full view over 0.3 s.
	/// </summary>
	public void CameraUpdate(S_CursorManager cursorManager, float mapMoveHorizontal, float mapMoveVertical, bool focusCameraButtonDown)
	{
		if (cameraLayer2 == null)
		{
			return;
		}
		
		if (levelEditorScript.currentDisplayedPanel == null && p_arrayWidth > 15)
		{
			ChangeCamerasSize(mapMoveVertical * 0.05f);
			
			ProcessCameraInput(mapMoveHorizontal);
			
			if (focusCameraButtonDown)
			{
				ResetCameras(0.3f);
			}
		}
	}
	
	/// <summary>
	/// Moves the camera by five hundredths of deltaX, then clamps x on the side it moved toward.
	/// The limit is (width / 15 − 1) × 8 × (1 − sizeRatio): width 30 fully zoomed in allows ±8, and
	/// full zoom-out allows none. When clamped, the position is set to (limit, 1, 0).
	/// </summary>
	private void ProcessCameraInput(float deltaX)
	{
		Vector3 deltaVector = new Vector3(deltaX, 0, 0);
		deltaVector *= 0.05f;
		
		float clampX = ((p_arrayWidth / 15f) - 1f) * diffDelta * (1 - sizeRatio);
		
		if (clampX < 0)
		{
			clampX = 0;
		}
		
		p_mainCameraTransform.position += deltaVector;
		
		if (deltaX < 0)
		{
			clampX *= -1;
			
			if (p_mainCameraTransform.position.x < clampX)
			{
				deltaVector.x = clampX;
				deltaVector.y = 1;
				p_mainCameraTransform.position = deltaVector;
			}
		}
		else
		{
			if (p_mainCameraTransform.position.x > clampX)
			{
				deltaVector.x = clampX;
				deltaVector.y = 1;
				p_mainCameraTransform.position = deltaVector;
			}
		}
	}

	/// <summary>
	/// Subtracts delta from every orthographic size, clamping between the minimum and the
	/// width-based maximum. sizeRatio is then taken from cameraLayer2's size, and panning depends
	/// on it.
	/// </summary>
	private void ChangeCamerasSize(float delta)
	{
		foreach (Camera myCamera in allCameras)
		{
			if (myCamera.isOrthoGraphic)
			{
				myCamera.orthographicSize -= delta;
				
				if (myCamera.orthographicSize < minCamerasSize)
				{
					myCamera.orthographicSize = minCamerasSize;
				}								
				else if (myCamera.orthographicSize > maxCameraSize)
				{
					myCamera.orthographicSize = maxCameraSize;
				}
			}
		}
		
		sizeRatio = (cameraLayer2.orthographicSize - minCamerasSize) / (maxCameraSize - minCamerasSize);
	}
	
	/// <summary>
	/// Saves the current size and position, then fits the full width and centres at (0, 1, 0) at
	/// once. lastOrtoSize ends as the size of the last orthographic camera visited.
	/// </summary>
	public void ResetCameras()
	{
		foreach (Camera myCamera in allCameras)
		{
			if (myCamera.isOrthoGraphic)
			{
				lastOrtoSize = myCamera.orthographicSize;
				myCamera.orthographicSize = p_arrayWidth / cameraSizeDenominator;
			}
		}
		
		lastMainCameraPos = p_mainCameraTransform.position;
		p_mainCameraTransform.position = new Vector3(0f, 1f, 0f);
	}
	
	public void ResetCameras(float time)
	{
		StartCoroutine( ResetCamerasCoroutine(time) );
	}

	/// <summary>
	/// Eases position and size from the current values to the full view with SmoothStep, one step
	/// per frame, then sets the exact end values. With time zero the loop is skipped and the end
	/// values apply at once.
	/// </summary>
	private IEnumerator ResetCamerasCoroutine(float time)
	{
		float currentTime = 0f;
		
		Vector3 startPos = p_mainCameraTransform.position;
		Vector3 endPos = new Vector3(0f, 1f, 0f);
		Vector3 currentPos = Vector3.zero;
		
		float startCameraSize = cameraLayer2.orthographicSize;
		float targetCameraSize = p_arrayWidth / cameraSizeDenominator;
		float currentCameraSize = 0;
		
		while (currentTime < time)
		{
			currentPos = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0f, 1f, currentTime / time));
			currentCameraSize = Mathf.Lerp(startCameraSize, targetCameraSize, Mathf.SmoothStep(0f, 1f, currentTime / time));
			
			p_mainCameraTransform.position = currentPos;
			
			foreach (Camera cam in allCameras)
			{
				if (cam.isOrthoGraphic)
				{
					cam.orthographicSize = currentCameraSize;
				}
			}
			
			currentTime += Time.deltaTime;
			
			yield return StartCoroutine( WaitForFrame() );
		}
		
		p_mainCameraTransform.position = endPos;
		
		foreach (Camera cam in allCameras)
		{
			if (cam.isOrthoGraphic)
			{
				cam.orthographicSize = targetCameraSize;
			}
		}
	}

	/// <summary>
	/// Undoes ResetCameras() using the saved size and position.
	/// </summary>
	public void ReturnCamerasToPreResetState()
	{
		foreach (Camera cam in allCameras)
		{
			if (cam.isOrthoGraphic)
			{
				cam.orthographicSize = lastOrtoSize;
			}
		}
		
		p_mainCameraTransform.position = lastMainCameraPos;
	}

	/// <summary>
	/// Centres the camera on the cell's x only, with y fixed at 1; the pan limits are not applied
	/// here.
	/// </summary>
	private void SnapCameraToIndex(Vector2 arrayIndex)
	{
		Vector3 brickPosition = CalculateBrickPosition(arrayIndex, null);
		
		float positionX = brickPosition.x;
		
		p_mainCameraTransform.position = new Vector3(positionX, 1f, 0f);
	}

	public int LabNumber
	{
		get {
			return labNumber;
		}
		set {
			labNumber = value;
		}
	}
}
