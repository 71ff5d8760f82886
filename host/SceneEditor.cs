// The level editor scenes (levelEditor, levelEditor_Low): the editor's brick manager, grid, cameras, tool bars,
// panels and modal windows, with every button wired by name to S_LevelEditor, as the scene file would hold them.
// The editor's controls sit under EditorGUI, away from the workspace, and are pressed with `click PATH`; the
// workspace (the grid, 15 x 10 cells around the origin) is used with `cursor X Y` and `press Mouse_Select`.
using UnityEngine;

public static class SceneEditor
{
	/// <summary>
	/// Both scene names map to the same Build, so the low variant gets the same scene as the
	/// regular one.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("levelEditor", Build);
		Engine.RegisterScene("levelEditor_Low", Build);
	}

	/// <summary>
	/// The state names shared by every On/Off toggle. Index 0 is On and index 1 is Off, which is
	/// why the tool and arcade toggles pass 1 as their starting state.
	/// </summary>
	static readonly string[] s_onOff = { "On", "Off" };

	/// <summary>
	/// The build order matters. The builder and globals come first, then the grid, cameras and
	/// merged meshes, which the brick manager takes as fields. The editor comes last because
	/// BuildGui targets its buttons at it and then fills the rest of its fields in one SetAll.
	/// </summary>
	static void Build()
	{
		// The level XML builder and the tuning values survive loads: on a later visit the first ones stay and these copies go.
		Kit.New<S_MouseCraftEditor>("LevelXmlBuilder", null);
		Kit.New<S_GlobalVariables>("GlobalVariables", null);

		// The grid: 10 rows, as wide as the level (S_Grid.Init scales x), centred on the origin.
		GameObject grid = Kit.Obj("Grid", (GameObject)null);
		// A width of 15 matches the starting width shown by the level size label further down. The
		// thin z scale keeps the grid a flat plate.
		grid.transform.localScale = new Vector3(15, 10, 0.01f);
		// Each Kit.Add returns the component it adds, so the collider, renderer and animation are
		// created and handed to S_Grid in the same call.
		Kit.Add<S_Grid>(grid, "p_thisTransform", grid.transform, "p_activeFieldCollider", Kit.Add<BoxCollider>(grid),
			"p_activeFieldRenderer", Kit.Add<MeshRenderer>(grid), "p_stripeMaskAnimation", Kit.Add<Animation>(grid));

		// The workspace cameras move and zoom together under one transform (the editor resets it to (0, 1, 0)).
		GameObject cameras = Kit.Obj("Cameras", (GameObject)null, 0, 1, 0);
		// The four cameras are children of Cameras, which goes to the brick manager as
		// p_mainCameraTransform, so moving that one transform moves all four.
		Camera background = Kit.OrthoCamera("Background", cameras, 7.3f, -2);
		Camera workspace = Kit.OrthoCamera("Workspace", cameras, 7.3f, -1);
		// Layer2 is handed over twice below, as both p_brickCamera and cameraLayer2.
		Camera layer2 = Kit.OrthoCamera("Layer2", cameras, 7.3f, 0);
		Camera drag = Kit.OrthoCamera("Drag", cameras, 7.3f, -3);

		GameObject meshes = Kit.Obj("MergedMeshes", (GameObject)null);
		// Each merged mesh gets its own GameObject and its own new Mesh, so the four meshes never
		// share geometry.
		MeshFilter staticMerged = MergedMesh("StaticElements", meshes);
		MeshFilter frameMerged = MergedMesh("LiquidFrames", meshes);

		// The brick and cell prefabs are the game's shared ones from Prefabs. The star, rat,
		// destroy token, reel and cheese are replaced by the editor-only prefabs built at the end
		// of this file.
		Kit.New<S_Brick_ManagerEditor>("BrickManager", null, "isEditor", true, "p_brickPrefabs", Prefabs.Bricks(),
			"solidElementPrefab", Prefabs.StaticCell(), "waterElementPrefab", Prefabs.WaterCell(), "acidElementPrefab", Prefabs.AcidCell(),
			"starPrefab", EditorStar(), "ratPrefab", EditorRat(), "destroyCollectiblePrefab", EditorDestroy(),
			"reelPrefab", EditorReel(), "cheesePrefab", EditorCheese(),
			"p_staticElementMergedMesh", staticMerged, "p_liquidFrameMergedMesh", frameMerged,
			"p_waterMergedMesh", MergedMesh("Water", meshes), "p_acidMergedMesh", MergedMesh("Acid", meshes),
			"p_mainCameraTransform", cameras.transform, "p_brickCamera", layer2, "cameraLayer2", layer2, "dragCamera", drag);

		// The editor gets only the ghost prefab and two cameras here; BuildGui sets every other
		// field it needs.
		S_LevelEditor editor = Kit.New<S_LevelEditor>("LevelEditor", null, "tileGhostPrefab", TileGhost(),
			"workSpaceCamera", workspace, "backgroundCamera", background);
		BuildGui(editor);
	}

	static MeshFilter MergedMesh(string name, GameObject parent)
	{
		GameObject go = Kit.Obj(name, parent);
		Kit.Add<MeshRenderer>(go);
		MeshFilter mf = Kit.Add<MeshFilter>(go);
		mf.sharedMesh = new Mesh { name = name };
		return mf;
	}

	// ---------------------------------------------------------------- the editor's controls
	static void BuildGui(S_LevelEditor editor)
	{
		// Every control below is placed by offsets from this root, so a button at (0, 8) under Top
		// ends up near (10000, 16, 0).
		GameObject gui = Kit.Obj("EditorGUI", (GameObject)null, 10000, 0, 0);

		// top bar
		GameObject top = Kit.Obj("Top", gui, 0, 8);
		// Info is kept in a variable because it is the only element of the top bar's button
		// mapping.
		UIButton info = Kit.Button("Info", top, editor, "PresentInfoWindow", -4, 0, "leHelp");
		Kit.Button("Save", top, editor, "PresentSaveWindow", -2, 0, "leSave");
		Kit.Button("Play", top, editor, "PresentPlayWindow", 0, 0, "editorPlay");
		Kit.Button("Quit", top, editor, "PresentQuitToMenuWindow", 2, 0, "menuQuit");
		Kit.Button("ClearAll", top, editor, "PresentClearAllWindow", 4, 0, "leClearAll");
		S_ButtonMapping editorMapping = Kit.ListMapping(Kit.Obj("Mapping", gui), S_ButtonMapping.MappingType.LEVEL_EDITOR, new Component[] { info });
		// The editor later reads this label's S_GUI_TextMeshElement as helpText, not the TextMesh
		// itself.
		TextMesh help = Kit.Label("Help", gui, "editorInfo", 0, 10);

		// tool bar: walls, liquids, collectibles, rats, cheese, reel and the lab background
		GameObject tools = Kit.Obj("Tools", gui, -10, 0);
		// Rows 0 to 8 go through ToolToggle, which places them at y = 8 - row * 2. Static lands at
		// 8 and Background at -8.
		UIStateToggleBtn staticBtn = ToolToggle("Static", tools, editor, "StaticIconPressed", 0, "leWalls");
		UIStateToggleBtn waterBtn = ToolToggle("Water", tools, editor, "WaterIconPressed", 1, "leWater");
		UIStateToggleBtn acidBtn = ToolToggle("Acid", tools, editor, "AcidIconPressed", 2, "leAcid");
		UIStateToggleBtn animaBtn = ToolToggle("Anima", tools, editor, "StarIconPressed", 3, "leAnima");
		UIStateToggleBtn ratBtn = ToolToggle("Rat", tools, editor, "RatIconPressed", 4, "leRat");
		UIStateToggleBtn destroyBtn = ToolToggle("Destroy", tools, editor, "DestroyIconPressed", 5, "leDestroyToken");
		// Cheese and Reel call spawn-and-snap methods, while the other tools call icon-pressed
		// handlers.
		UIStateToggleBtn cheeseBtn = ToolToggle("Cheese", tools, editor, "SpawnCheeseAndSnap", 6, "leCheese");
		UIStateToggleBtn reelBtn = ToolToggle("Reel", tools, editor, "SpawnReelAndSnap", 7, "leReel");
		UIStateToggleBtn backgroundBtn = ToolToggle("Background", tools, editor, "LabChoosePressed", 8, "leLab");
		// The lab icon sits on the background tool button and is passed to the editor as
		// labBackgroundIcon.
		PackedSprite labIcon = Kit.Add<PackedSprite>(Kit.Obj("LabIcon", backgroundBtn.gameObject, 1));

		// lab (background) choice
		UIBistateInteractivePanel labs = Kit.Panel<UIBistateInteractivePanel>("Labs", gui, 0.3f, false, -7, -8);
		UIRadioBtn[] labButtons = new UIRadioBtn[4];
		// For i from 0 to 3 this makes Lab1..Lab4 at x 0, 2, 4 and 6, each calling the matching
		// LabNButtonPressed and using the key leLabN.
		for (int i = 0; i < 4; i++)
			labButtons[i] = Kit.Control<UIRadioBtn>("Lab" + (i + 1), labs.gameObject, editor, "Lab" + (i + 1) + "ButtonPressed", i * 2, 0, "leLab" + (i + 1));

		// brick shapes A..G; a shape opens the type menu, a type takes that brick into the hand
		GameObject bricks = Kit.Obj("Bricks", gui, 0, -8);
		S_GUI_SpriteElement[] brickButtons = new S_GUI_SpriteElement[7];
		for (int i = 0; i < 7; i++)
		{
			// For i = 2 the letter is C, giving BrickC at x = -2 with BrickCButtonPressed and
			// leShapeC. The seven buttons span x from -6 to 6.
			string letter = ((char)('A' + i)).ToString();
			UIButton b = Kit.Button("Brick" + letter, bricks, editor, "Brick" + letter + "ButtonPressed", i * 2 - 6, 0, "leShape" + letter);
			brickButtons[i] = Kit.SpriteElement(b.gameObject, b);
		}
		GameObject typeMenu = Kit.Obj("TypeMenu", gui, 0, -6);
		S_GUI_SpriteElement typeMenuElement = Kit.SpriteElement(typeMenu, Kit.Add<PackedSprite>(typeMenu));
		Kit.Add<S_BrickTypesBackground>(typeMenu);
		// The order of these names is also used below for the arcade toggle labels, so its first
		// five entries must stay aligned with arcadeNames.
		string[] typeNames = { "Normal", "Jelly", "Crumbling", "Exploding", "Voltage", "Moving", "Indestructible" };
		// Each type button calls the method named after it, such as JellyBrickTypeSelected. Seven
		// buttons at x = i * 1.5 - 4.5 run from -4.5 to 4.5.
		for (int i = 0; i < typeNames.Length; i++)
			Kit.Button(typeNames[i], typeMenu, editor, typeNames[i] + "BrickTypeSelected", i * 1.5f - 4.5f, 1, "le" + typeNames[i]);

		// mode toggle: the puzzle panel (brick allowance, destroy count) or the arcade panel (brick types)
		UIStateToggleBtn mode = Labelled(Kit.Toggle("Mode", gui, editor, "TogglePanels", 0, "Puzzle", "Arcade"), "leMode");
		mode.transform.localPosition = new Vector3(10, 8, 0);

		UIBistateInteractivePanel puzzle = Kit.Panel<UIBistateInteractivePanel>("Puzzle", gui, 0.3f, true, 10, 4);
		S_PuzzleBrickListItem[] listItems = new S_PuzzleBrickListItem[4];
		// Four items at x = i * 2 - 3, that is -3, -1, 1 and 3, sit between the Left and Right
		// buttons at -5 and 5.
		for (int i = 0; i < listItems.Length; i++)
			listItems[i] = ListItem("Item" + i, puzzle.gameObject, i * 2 - 3);
		Kit.Button("Left", puzzle.gameObject, editor, "PuzzleLeftButtonPressed", -5, 0, "menuLeft");
		Kit.Button("Right", puzzle.gameObject, editor, "PuzzleRightButtonPressed", 5, 0, "menuRight");

		UIPanel destroys = Kit.Panel<UIPanel>("Destroys", gui, 0.3f, true, 10, 1);
		Kit.Label("Title", destroys.gameObject, "leDestroyUses", 0, 1);
		UIButton destroysPlus = Kit.Button("Plus", destroys.gameObject, editor, "PlusPressedDestroyTimes", 1, 0, "lePlus");
		UIButton destroysMinus = Kit.Button("Minus", destroys.gameObject, editor, "MinusPressedDestroyTimes", -1, 0, "leMinus");
		// The destroy count starts at "0" between Minus at -1 and Plus at +1.
		TextMesh destroysLabel = Kit.Text3D("Count", destroys.gameObject, "0");

		UIBistateInteractivePanel arcade = Kit.Panel<UIBistateInteractivePanel>("Arcade", gui, 0.3f, true, 10, -2);
		string[] arcadeNames = { "Normal", "Jelly", "Crumbling", "Explosive", "Voltage" };
		UIStateToggleBtn[] arcadeToggles = new UIStateToggleBtn[arcadeNames.Length];
		for (int i = 0; i < arcadeNames.Length; i++)
		{
			// The label key comes from typeNames, not arcadeNames. The Explosive toggle therefore
			// reads leExploding. Each toggle starts Off, at x from -4 to 4.
			arcadeToggles[i] = Labelled(Kit.Toggle(arcadeNames[i], arcade.gameObject, editor, arcadeNames[i] + "Toggle", 1, s_onOff), "le" + typeNames[i]);
			arcadeToggles[i].transform.localPosition = new Vector3(i * 2 - 4, 0, 0);
		}

		// level width (15..99)
		GameObject size = Kit.Obj("Size", gui, 10, -5);
		Kit.Label("Title", size, "leWidth", 0, 1);
		UIButton sizePlus = Kit.Button("Plus", size, editor, "PlusPressedLevelSize", 1, 0, "lePlus");
		UIButton sizeMinus = Kit.Button("Minus", size, editor, "MinusPressedLevelSize", -1, 0, "leMinus");
		// The width label starts at "15", the same width the grid is scaled to.
		TextMesh sizeLabel = Kit.Text3D("Width", size, "15");

		// modal windows, in the order the editor indexes them: Info, Quit, QuitAndSave, Save, ClearAll, Overwrite, Warning
		GameObject windows = Kit.Obj("Windows", gui, 0, 20);
		// The fade panel is not one of the seven modal panels and is handed to the editor on its
		// own.
		UIBistateInteractivePanel fade = Kit.Panel<UIBistateInteractivePanel>("Fade", windows, 0.3f, false);
		UIPanel[] panels = new UIPanel[7];
		// mappings[i] is the button mapping of panels[i]; both arrays follow the same order.
		S_ButtonMapping[] mappings = new S_ButtonMapping[7];

		panels[0] = Window("Info", windows, "leHelp");
		Kit.Label("Text", panels[0].gameObject, "editorInfo", 0, 1);
		// Info has only an Ok button, and it calls the shared cancel handler that closes any
		// window.
		mappings[0] = WindowMapping(panels[0], S_ButtonMapping.MappingType.LE_WINDOW_INFO,
			Kit.Button("Ok", panels[0].gameObject, editor, "CancelButtonPressedFromAnyWindow", 0, 0, "editorOk"));

		panels[1] = Window("Quit", windows, "leQuitQuestion");
		mappings[1] = WindowMapping(panels[1], S_ButtonMapping.MappingType.LE_WINDOW_QUIT,
			Kit.Button("Ok", panels[1].gameObject, editor, "OkButtonPressedFromQuitToMenuWindow", -2, 0, "editorOk"),
			Kit.Button("Save", panels[1].gameObject, editor, "SaveButtonPressedFromQuitWindow", 0, 0, "leSave"),
			Kit.Button("Cancel", panels[1].gameObject, editor, "CancelButtonPressedFromAnyWindow", 2, 0, "editorCancel"));

		// QuitAndSave's Save button calls the same handler as the Save button in Quit.
		panels[2] = Window("QuitAndSave", windows, "leQuitGameQuestion");
		mappings[2] = WindowMapping(panels[2], S_ButtonMapping.MappingType.LE_WINDOW_QUITSAVE,
			Kit.Button("Ok", panels[2].gameObject, editor, "OkButtonPressedFromQuitGameWindow", -2, 0, "editorOk"),
			Kit.Button("Save", panels[2].gameObject, editor, "SaveButtonPressedFromQuitWindow", 0, 0, "leSave"),
			Kit.Button("Cancel", panels[2].gameObject, editor, "CancelButtonPressedFromAnyWindow", 2, 0, "editorCancel"));

		panels[3] = Window("Save", windows, "leLevelName");
		// The name field has no target or method. The editor reads it through levelNameTextField.
		UITextField nameField = Kit.Control<UITextField>("Name", panels[3].gameObject, null, null, 0, 1);
		UIButton saveBtn = Kit.Button("Save", panels[3].gameObject, editor, "SaveButtonPressedFromSaveWindow", -1, 0, "leSave");
		UIButton saveCancel = Kit.Button("Cancel", panels[3].gameObject, editor, "CancelButtonPressedFromAnyWindow", 1, 0, "editorCancel");
		// The save window is the only one with a text field, so it uses the text-field mapping
		// instead of WindowMapping.
		mappings[3] = TextFieldMapping(panels[3].gameObject, nameField, saveBtn, saveCancel);

		panels[4] = Window("ClearAll", windows, "leClearQuestion");
		mappings[4] = WindowMapping(panels[4], S_ButtonMapping.MappingType.LE_WINDOW_CLEAR,
			Kit.Button("Ok", panels[4].gameObject, editor, "OkButtonPressedFromClearAllWindow", -1, 0, "editorOk"),
			Kit.Button("Cancel", panels[4].gameObject, editor, "CancelButtonPressedFromAnyWindow", 1, 0, "editorCancel"));

		panels[5] = Window("Overwrite", windows, "leOverwriteQuestion");
		mappings[5] = WindowMapping(panels[5], S_ButtonMapping.MappingType.LE_WINDOW_OVERWRITE,
			Kit.Button("Ok", panels[5].gameObject, editor, "OkButtonPressedFromOverwriteWarningWindow", -1, 0, "editorOk"),
			Kit.Button("Cancel", panels[5].gameObject, editor, "CancelPressedFromOverwriteWarningWindow", 1, 0, "editorCancel"));

		// A null title key makes Window skip the title. The warning text starts empty and is
		// handed to the editor as warningsTextMesh.
		panels[6] = Window("Warning", windows, null);
		TextMesh warningText = Kit.Text3D("Text", panels[6].gameObject, "", 0, 1);
		mappings[6] = WindowMapping(panels[6], S_ButtonMapping.MappingType.LE_WINDOW_UNIVERSAL,
			Kit.Button("Ok", panels[6].gameObject, editor, "OkButtonPressedFromUniversalWarningWindow", 0, 0, "editorOk"));

		// Fields are set by name, so each string must match a field of S_LevelEditor exactly. The
		// size and destroy plus and minus buttons go over as GameObjects, the other controls as
		// components. The whole GUI root is the one object to hide on scene load.
		Kit.SetAll(editor, "levelEditorButtonMapping", editorMapping, "objectsToHideOnSceneLoad", new[] { gui },
			"normalToggle", arcadeToggles[0], "jellyToggle", arcadeToggles[1], "crumblingToggle", arcadeToggles[2],
			"explosiveToggle", arcadeToggles[3], "voltageToggle", arcadeToggles[4], "modeToggle", mode,
			"fadePanel", fade, "arcadeTypesPanel", arcade, "puzzleBricksPanel", puzzle, "destroyCounterPanel", destroys,
			"increaseLevelSizeButton", sizePlus.gameObject, "decreaseLevelSizeButton", sizeMinus.gameObject,
			"increaseDestroyQuantityButton", destroysPlus.gameObject, "decreaseDestroyQuantityButton", destroysMinus.gameObject,
			"listItems", listItems, "helpText", help.GetComponent<S_GUI_TextMeshElement>(), "destroyNumberLabel", destroysLabel,
			"modalPanels", panels, "modalPanelsMappings", mappings, "levelNameTextField", nameField, "warningsTextMesh", warningText,
			"acidButton", acidBtn, "cheeseButton", cheeseBtn, "reelButton", reelBtn, "animaButton", animaBtn, "waterButton", waterBtn,
			"staticButton", staticBtn, "destroyButton", destroyBtn, "ratButton", ratBtn, "levelSizeTexMesh", sizeLabel,
			"backgroundButton", backgroundBtn, "labBackgroundIcon", labIcon,
			"lab1RadioBtn", labButtons[0], "lab2RadioBtn", labButtons[1], "lab3RadioBtn", labButtons[2], "lab4RadioBtn", labButtons[3],
			"labChoosePanel", labs, "modalWindowsRoot", windows.transform, "contextTypeMenu", typeMenuElement, "brickButtons", brickButtons);
	}

	// A tool toggle of the side bar (states On/Off, Off at the start), one row per index.
	static UIStateToggleBtn ToolToggle(string name, GameObject parent, MonoBehaviour target, string method, int row, string labelKey)
	{
		UIStateToggleBtn t = Labelled(Kit.Toggle(name, parent, target, method, 1, s_onOff), labelKey);
		// Row 3, Anima, lands at y = 8 - 6 = 2.
		t.transform.localPosition = new Vector3(0, 8 - row * 2, 0);
		return t;
	}

	// One row of the puzzle brick list: its own button opens the plus/minus menu.
	static S_PuzzleBrickListItem ListItem(string name, GameObject parent, float x)
	{
		// The button is created without a target. The list item component can only be added once
		// the button's GameObject exists, so the callback is wired afterwards.
		UIButton main = Kit.Control<UIButton>(name, parent, null, null, x);
		S_PuzzleBrickListItem item = Kit.Add<S_PuzzleBrickListItem>(main.gameObject);
		main.scriptWithMethodToInvoke = item;
		main.methodToInvoke = "MainPressed";
		// The plus and minus buttons sit one unit above the item, at x +0.5 and -0.5. Their
		// targets are the item, not the editor.
		GameObject plusMinus = Kit.Obj("PlusMinus", main.gameObject, 0, 1);
		Kit.Button("Plus", plusMinus, item, "PlusPressed", 0.5f, 0, "lePlus");
		Kit.Button("Minus", plusMinus, item, "MinusPressed", -0.5f, 0, "leMinus");
		Kit.SetAll(item, "typeSprite", Kit.Add<PackedSprite>(Kit.Obj("Type", main.gameObject)), "shapeSprite", Kit.Add<PackedSprite>(Kit.Obj("Shape", main.gameObject)),
			"quantityText", Kit.Text3D("Quantity", main.gameObject, "", 0, -0.6f), "plusMinusMenu", plusMinus,
			"puzzleItemCollider", main.GetComponent<BoxCollider>());
		return item;
	}

	static UIPanel Window(string name, GameObject parent, string titleKey)
	{
		UIPanel p = Kit.Panel<UIPanel>(name, parent, 0.3f, false);
		// Only windows given a title key get a Title label, placed two units up.
		if (titleKey != null) Kit.Label("Title", p.gameObject, titleKey, 0, 2);
		return p;
	}

	static S_ButtonMapping WindowMapping(UIPanel window, S_ButtonMapping.MappingType type, params Component[] buttons)
	{
		return Kit.ListMapping(window.gameObject, type, buttons);
	}

	// ---------------------------------------------------------------- editor-only prefabs
	// The cursor ghost: six cell tiles, the reel's footprint (the first one alone is the normal ghost, two the cheese).
	static GameObject TileGhost()
	{
		// This file keeps no cache, unlike the getters in Prefabs, so every build of the editor
		// scene asks Engine.Prefab for these prefabs again.
		return Engine.Prefab("TileGhost", go =>
		{
			// The cell itself comes first, then right and left, then the three cells above. The
			// first two, (0, 0) and (1, 0), are the cell and the column to its right that the
			// cheese reaches.
			Vector2[] cells = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(-1, 1) };
			Transform[] tiles = new Transform[cells.Length];
			for (int i = 0; i < cells.Length; i++)
			{
				GameObject tile = Kit.Obj("Tile" + i, go, cells[i].x, cells[i].y);
				Kit.Add<MeshRenderer>(tile);
				tiles[i] = tile.transform;
			}
			Kit.Add<S_TileGhost>(go, "ghostTileTransforms", tiles);
		});
	}

	static GameObject EditorCheese() { return Movable<S_CheeseEditor>("EditorCheese", S_MovableObject.ObjectType.CHEESE); }

	static GameObject EditorReel() { return Movable<S_ReelEditor>("EditorReel", S_MovableObject.ObjectType.REEL); }

	// The cheese and the reel reach one column right of their cell (p_moveOffset).
	static GameObject Movable<T>(string name, S_MovableObject.ObjectType type) where T : S_MovableObject
	{
		return Engine.Prefab(name, go =>
		{
			Kit.Add<MeshRenderer>(Kit.Obj("Body", go));
			// A move offset of 1 is the one extra column these objects cover, matching the ghost's
			// second tile at (1, 0).
			Kit.Add<T>(go, "p_thisTransform", go.transform, "p_moveOffset", 1, "type", type);
		});
	}

	static GameObject EditorStar() { return Marker<S_StarEditor>("EditorStar"); }

	static GameObject EditorRat() { return Marker<S_RatEditor>("EditorRat"); }

	static GameObject EditorDestroy() { return Marker<S_DestroyEditor>("EditorDestroy"); }

	// A one-cell marker with a collider for the clicks that remove it.
	static GameObject Marker<T>(string name) where T : Component
	{
		return Engine.Prefab(name, go =>
		{
			// A collider of 0.8 by 0.8 stays inside its one-unit cell, so a click on a
			// neighbouring cell does not hit it.
			Kit.Add<BoxCollider>(go, "size", new Vector3(0.8f, 0.8f, 1f));
			Kit.Add<MeshRenderer>(go);
			Kit.Add<T>(go);
		});
	}

	#region Small helpers of this file
	// A toggle's text from the localisation table.
	static UIStateToggleBtn Labelled(UIStateToggleBtn toggle, string key)
	{
		// Setting useLocals and localsKey makes the toggle's text come from the localisation key
		// instead of fixed text.
		Kit.SetAll(toggle.GetComponent<S_GUI_TextMeshElement>(), "useLocals", true, "localsKey", key);
		return toggle;
	}

	// The save window's navigation (S_ButtonMappingTextField): the name field first, then the buttons, in a row.
	static S_ButtonMappingTextField TextFieldMapping(GameObject go, UITextField field, params Component[] buttons)
	{
		// The field is element 0 and the buttons follow. For the save window that gives n = 3:
		// field, Save, Cancel.
		int n = buttons.Length + 1;
		Transform[] e = new Transform[n];
		e[0] = field.transform;
		for (int i = 1; i < n; i++) e[i] = buttons[i - 1].transform;
		// There are four neighbour slots per element, indexed by MappingMovement. Only LEFT and
		// RIGHT are filled. With n = 3, Save gets the field on its left and Cancel on its right.
		// The field has no left neighbour and Cancel has no right one.
		Transform[] neighbours = new Transform[n * 4];
		for (int i = 0; i < n; i++)
		{
			if (i > 0) neighbours[i * 4 + (int)S_ButtonMapping.MappingMovement.LEFT] = e[i - 1];
			if (i < n - 1) neighbours[i * 4 + (int)S_ButtonMapping.MappingMovement.RIGHT] = e[i + 1];
		}
		// The secondary and third neighbour arrays are left all null, and isSlider is all false,
		// so no element acts as a slider.
		return Kit.Add<S_ButtonMappingTextField>(go, "thisMapping", S_ButtonMapping.MappingType.LE_WINDOW_SAVE, "textFields", new[] { field },
			"uiElements", e, "isSlider", new bool[n], "uiElementsNeighbours", neighbours,
			"secondaryUIElementsNeighbours", new Transform[n * 4], "thirdlyUIElementsNeighbours", new Transform[n * 4]);
	}
	#endregion
}
