// The level scenes ("universalLevel1".."4", their "_Low" twins and the build names _Ouya/_WiiU/_Xbox): one lab, its cameras,
// grid, rail, cat, music, post-processing and the in-game panels; the level itself comes from the level XML.
using UnityEngine;

public static class SceneLevel
{
	/// <summary>
	/// The grid's 10-unit height fits inside the view: an orthographic size of 8.5 shows 8.5 units
	/// above and below the camera's centre, so y runs from -6.5 to 10.5 around CameraY 2, and the
	/// rail, RailY 6 above the centre, stays within the 8.5 half-height.
	/// </summary>
	public const float CameraY = 2f;          // the brick camera looks at (0, CameraY); the grid's cells span x -w/2..w/2, y -5..5
	public const float CameraSize = 8.5f;
	public const float RailY = 6f;            // rail height above the camera's centre

	/// <summary>
	/// Prefabs made on the first level build and reused by every later build, so reloading a level
	/// does not make another glasses or mini-map icon prefab.
	/// </summary>
	static GameObject s_glasses, s_icon;

	// universalLevel<n>, its _Low twin and the build names _Ouya, _WiiU, _Xbox (full effects), for labs 1 to 4.
	public static void Register()
	{
		// Four labs times five names each gives twenty registered scenes, all built by the same
		// method.
		for (int lab = 1; lab <= 4; lab++)
		{
			// The copy is needed: a C# for-loop variable is shared by every iteration, so lambdas
			// capturing lab directly would all see 5 once the loop ends.
			int n = lab;
			Engine.RegisterScene("universalLevel" + n, () => Build(n, false));
			Engine.RegisterScene("universalLevel" + n + "_Low", () => Build(n, true));
			foreach (string build in new[] { "_Ouya", "_WiiU", "_Xbox" }) Engine.RegisterScene("universalLevel" + n + build, () => Build(n, false));
		}
	}

	/// <summary>
	/// Builds one level scene, with lab naming the lab object and low choosing between camera image
	/// effects and planes. The brick manager is created before the GUI because every button and
	/// toggle targets it, and its fields are set last, once every panel, mapping and mesh exists.
	/// </summary>
	public static void Build(int lab, bool low)
	{
		GameObject root = Kit.Obj("Level");
		// Tuning values; the first copy is kept across loads (DontDestroyOnLoad keeps a whole root, so it is a root of its own).
		Kit.Add<S_GlobalVariables>(Kit.Obj("GlobalVariables"));
		// Unlike GlobalVariables, this object is a child of the level root.
		Kit.Add<S_StatsInLevel>(Kit.Obj("StatsInLevel", root));

		// Cameras: the main camera (moved by the camera drag) carries the brick camera and the rail.
		Camera mainCamera = Kit.OrthoCamera("MainCamera", root, CameraSize, -1, 0);
		// Placed at z -10 so the orthographic view looks along +z at the grid, the rail and the
		// lab, which all sit at z 0 or beyond.
		mainCamera.transform.localPosition = new Vector3(0, CameraY, -10);
		// As a child of the main camera, the brick camera follows the camera drag; its culling
		// mask takes in every layer except layer 8.
		Camera brickCamera = Kit.OrthoCamera("BrickCamera", mainCamera.gameObject, CameraSize, 0, ~(1 << 8), 0);

		// Grid: 1 x 1 collider scaled to the field (S_Grid.Init sets the width).
		GameObject gridGo = Kit.Obj("Grid", root);
		// Scaling the 1 x 1 collider by 15 x 10 gives a 15-unit-wide field spanning y -5..5; the z
		// scale keeps it thin.
		gridGo.transform.localScale = new Vector3(15, 10, 0.01f);
		BoxCollider field = Kit.Add<BoxCollider>(gridGo);
		Renderer fieldRenderer = Kit.Add<MeshRenderer>(gridGo);
		Animation stripe = Prefabs.Anim(gridGo, "stripes", 1f);
		// Setting the default clip lets a plain Play() with no clip name run the stripes
		// animation.
		stripe.clip = stripe.GetClip("stripes");
		Kit.Add<S_Grid>(gridGo, "p_thisTransform", gridGo.transform, "p_activeFieldCollider", field, "p_activeFieldRenderer", fieldRenderer, "p_stripeMaskAnimation", stripe);

		// The rail with its five button places; buttons come in from the right.
		GameObject railGo = Kit.Obj("Rail", brickCamera.gameObject, 0, RailY, 10);
		// The collider spans x -11..11, wide enough to cover the outermost place at x 8 plus half
		// of the 4-unit gap beyond it.
		Kit.Add<BoxCollider>(railGo, "center", new Vector3(0, 0, 1), "size", new Vector3(22, 3, 1));
		Prefabs.Anim(railGo, "railIn", 1f);
		Transform[] places = new Transform[5];
		// With i - 2 scaled by 4, the places sit at x -8, -4, 0, 4 and 8, matching brickDistance
		// below.
		for (int i = 0; i < 5; i++) places[i] = Kit.Obj("Place" + i, railGo, (i - 2) * 4f).transform;
		// New buttons spawn at x 30, off the right of the view, and start from the rightmost place
		// (x 8); the ease curve maps 0..1 to 0..1.
		Kit.Add<S_BrickHolder>(railGo, "positions", places, "p_thisTransform", railGo.transform, "p_brickPrefabs", Prefabs.RailButtons(), "brickDistance", 4f,
			"p_spawnPosition", new Vector3(30, 0, 0), "p_startPosition", places[4].localPosition, "hookDestroyPrefab", Prefabs.HookDebris(),
			"moveBricksCurve", AnimationCurve.EaseInOut(0, 0, 1, 1));

		Kit.Add<S_Camera_Drag>(Kit.Obj("CameraDrag", root), "p_cameraToDrag", mainCamera.transform);
		Kit.Add<S_MusicController>(Kit.Obj("Music", root));
		// Runs after the main camera exists because the high setting adds its image effects to
		// that camera.
		PostProcess(root, mainCamera.gameObject, low);

		// The lab: machines that follow the cheese machine, the extra animated objects and particles.
		GameObject labGo = Kit.Obj("Lab" + lab, root, 0, 0, 5);
		// All three machine clips share one Animation, and it is later handed to the manager as a
		// one-element array.
		Animation machines = Prefabs.Anim(Kit.Obj("Machines", labGo), "machine0", 1f, "machine1", 1f, "machine2", 1f);
		GameObject extra = Kit.Obj("MachineExtra", labGo);
		Kit.Add<S_CheeseAdditionalAnimations>(extra, "p_additionalAnimation", Prefabs.Anim(extra, "mouse0", 1f, "mouse1", 1f, "mouse2", 1f, "mouse3", 1f));
		Kit.Add<S_MachineParticles>(extra, "machineParticle", Kit.Add<ParticleSystem>(Kit.Obj("Particles", extra)));

		Cat(root);

		// In-game GUI, in the GUI camera's pixels (origin at the screen's centre, on the GUI layer): the tool column at the
		// left edge, the menus below the field. The field's own cameras do not see it.
		GameObject gui = Kit.Obj("LevelGUI");
		// Made here, before the tool column, because every button below names this manager as its
		// target.
		GameObject managerGo = Kit.Obj("BrickManager", root);
		S_Brick_Manager manager = Kit.Add<S_Brick_Manager>(managerGo);

		// The column starts at (-860, 420) and each button below is 60 pixels lower than the last.
		GameObject tools = Kit.Obj("Tools", gui, -860, 420);
		// A three-state toggle (Play, Normal, Fast) whose presses all go to the same manager
		// method.
		UIStateToggleBtn play = Kit.Toggle("Play", tools, manager, "PlayOrSpeedButtonPressed", 0, "Play", "Normal", "Fast");
		Kit.AddText(play.gameObject, "levelPlay");
		UIButton undo = Kit.Button("Undo", tools, manager, "UndoFromButton", 0, -60, "levelUndo");
		UIButton repeat = Kit.Button("Repeat", tools, manager, "RepeatLevelFromButton", 0, -120, "levelRepeat");
		UIButton pause = Kit.Button("Pause", tools, manager, "ShowPauseMenu", 0, -180, "levelPause");
		UIButton destroy = Kit.Button("Destroy", tools, manager, "DestroyModeFromButton", 0, -240, "levelDestroy");
		UIButton move = Kit.Button("MoveMode", tools, manager, "ChangeMoveMode", 0, -300, "levelMove");
		UIButton activePause = Kit.Button("ActivePause", tools, manager, "ToggleActivePause", 0, -360, "levelActivePause");
		// Sits on the Destroy button's row (y -240), 100 pixels to its right, starting at "00".
		TextMesh destroyTimes = Kit.Text3D("DestroyTimes", tools, "00", 100, -240);
		S_ButtonMapping gameMapping = Kit.ListMapping(Kit.Obj("GameMapping", tools), S_ButtonMapping.MappingType.GAME,
			new Component[] { play, undo, repeat, pause, destroy, move, activePause });
		// Set after the mapping is made, overriding whatever Kit.ListMapping leaves in this field.
		gameMapping.goToStartPositionOnStart = false;

		GameObject miniMapPanel = Kit.Obj("MiniMap", gui, 0, 480);
		// One cached icon prefab serves all five icon kinds on the mini-map.
		GameObject icon = s_icon != null ? s_icon : (s_icon = Engine.Prefab("MiniMapIcon"));
		Kit.Add<S_MiniMap>(miniMapPanel, "p_iconsParent", miniMapPanel.transform, "p_animaIconPrefab", icon, "p_destroyIconPrefab", icon, "p_mouseIconPrefab", icon,
			"p_ratIconPrefab", icon, "p_cheeseIconPrefab", icon, "p_highlight", Kit.Obj("Highlight", miniMapPanel));

		GameObject pausePanel = Kit.Obj("PauseMenu", gui, 0, -200);
		S_ButtonMapping pauseMapping = Kit.ListMapping(Kit.Obj("Mapping", pausePanel), S_ButtonMapping.MappingType.GAME_PAUSE, new Component[] {
			Kit.Button("Resume", pausePanel, manager, "HidePauseMenu", 0, 0, "levelResume"), Kit.Button("Options", pausePanel, manager, "ShowOptionsFromButton", 0, -60, "levelOptions"),
			Kit.Button("Repeat", pausePanel, manager, "RepeatLevelFromButton", 0, -120, "levelRepeat"), Kit.Button("Quit", pausePanel, manager, "ContinueFromButton", 0, -180, "levelQuit") });
		// The options panel comes from the shared Scenes.Options helper, which also returns its
		// mapping through the out parameter.
		GameObject optionsPanel = Scenes.Options(gui, manager, "HideOptionsFromButton", S_ButtonMapping.MappingType.GAME_PAUSE_OPTIONS, out S_ButtonMapping optionsMapping);
		// The win, game-over and editor panels all sit at (0, -400).
		GameObject winPanel = Kit.Obj("Win", gui, 0, -400);
		S_ButtonMapping winMapping = Kit.ListMapping(Kit.Obj("Mapping", winPanel), S_ButtonMapping.MappingType.WIN_PANEL, new Component[] {
			Kit.Button("Continue", winPanel, manager, "ContinueFromButton", -200, 0, "levelContinue"), Kit.Button("Next", winPanel, manager, "NextLevelFromButton", 0, 0, "levelNext"),
			Kit.Button("Repeat", winPanel, manager, "RepeatLevelFromButton", 200, 0, "levelRepeat") });
		GameObject gameOverPanel = Kit.Obj("GameOver", gui, 0, -400);
		S_ButtonMapping gameOverMapping = Kit.ListMapping(Kit.Obj("Mapping", gameOverPanel), S_ButtonMapping.MappingType.GAMEOVER_PANEL, new Component[] {
			Kit.Button("Repeat", gameOverPanel, manager, "RepeatLevelFromButton", -100, 0, "levelRepeat"), Kit.Button("Quit", gameOverPanel, manager, "ContinueFromButton", 100, 0, "levelQuit") });
		GameObject editorPanel = Kit.Obj("GameOverEditor", gui, 0, -400);
		S_ButtonMapping editorMapping = Kit.ListMapping(Kit.Obj("Mapping", editorPanel), S_ButtonMapping.MappingType.GAMEOVER_EDITOR_PANEL, new Component[] {
			Kit.Button("BackToEditor", editorPanel, manager, "ContinueFromButton", -100, 0, "levelBackToEditor"), Kit.Button("Repeat", editorPanel, manager, "RepeatLevelFromButton", 100, 0, "levelRepeat") });

		// Runs after every panel and button is under gui, so the whole tree moves to the GUI
		// layer; anything added to gui after this line would keep its old layer.
		S_Helper.MoveToLayerRecursively(gui.transform, LayerMask.NameToLayer("GUI"));

		// Merged meshes of walls, liquid frames, water and acid, and the 19 wall shapes.
		Mesh[] wallMeshes = new Mesh[19];
		// Nineteen empty meshes named wall0 to wall18, handed to the manager as its wall shapes.
		for (int i = 0; i < wallMeshes.Length; i++) wallMeshes[i] = new Mesh { name = "wall" + i };

		// The final wiring: the prefabs, merged-mesh filters, cameras, panels, mappings and labels
		// made above all go into the manager in one call.
		Kit.SetAll(manager, "p_brickPrefabs", Prefabs.Bricks(), "solidElementPrefab", Prefabs.StaticCell(), "waterElementPrefab", Prefabs.WaterCell(),
			"acidElementPrefab", Prefabs.AcidCell(), "starPrefab", Prefabs.Star(), "ratPrefab", Prefabs.Rat(), "destroyCollectiblePrefab", Prefabs.DestroyToken(),
			"reelPrefab", Prefabs.Reel(), "cheesePrefab", Prefabs.Cheese(), "mousePrefab", Prefabs.Mouse(), "p_invisibleWallPrefab", Prefabs.InvisibleWall(),
			"p_summaryScreenPrefab", Prefabs.SummaryScreen(), "p_staticMeshes", wallMeshes,
			"p_staticElementMergedMesh", Kit.Add<MeshFilter>(Kit.Obj("WallMesh", root)), "p_liquidFrameMergedMesh", Kit.Add<MeshFilter>(Kit.Obj("LiquidFrameMesh", root)),
			"p_waterMergedMesh", Kit.Add<MeshFilter>(Kit.Obj("WaterMesh", root)), "p_acidMergedMesh", Kit.Add<MeshFilter>(Kit.Obj("AcidMesh", root)),
			"p_mainCameraTransform", mainCamera.transform, "p_brickCamera", brickCamera,
			"p_toolsPanel", tools, "p_miniMapPanel", miniMapPanel, "p_pauseMenuPanel", pausePanel, "p_optionsPanel", optionsPanel, "p_winPanel", winPanel,
			"p_gameOverPanel", gameOverPanel, "p_gameOverEditorPanel", editorPanel, "p_gameMapping", gameMapping, "p_pauseMenuMapping", pauseMapping,
			"p_optionsMapping", optionsMapping, "p_winMapping", winMapping, "p_gameOverMapping", gameOverMapping, "p_gameOverEditorMapping", editorMapping,
			"p_playSpeedToggle", play, "p_destroyTimesLabel", destroyTimes, "p_machineAnimations", new[] { machines });
	}

	// The cat: its clips (named as S_Cat plays them), a two-material body, whiskers, accessories and glasses.
	static void Cat(GameObject root)
	{
		GameObject go = Kit.Obj("Cat", root);
		GameObject body = Kit.Obj("Body", go);
		SkinnedMeshRenderer mesh = Kit.Add<SkinnedMeshRenderer>(body);
		// Two shared materials, one per submesh, named for the body and the accessories.
		mesh.sharedMaterials = new[] { new Material { name = "catBody" }, new Material { name = "catAccessories" } };
		Renderer whiskers = Kit.Add<MeshRenderer>(Kit.Obj("Whiskers", go));
		Renderer hat = Kit.Add<MeshRenderer>(Kit.Obj("Hat", go));
		GameObject glassesParent = Kit.Obj("GlassesPlace", go);
		// Built once and cached in s_glasses; later cats reuse it.
		if (s_glasses == null) s_glasses = Engine.Prefab("CatGlasses", g => Kit.Add<MeshRenderer>(g));
		Animation anim = Prefabs.Anim(go, "idle0", 2f, "idle1", 2f, "idle2", 2f, "idle3", 2f, "show0", 1.5f, "anima0", 1f, "anima1", 1f, "anima2", 1f, "anima3", 1f, "anima4", 1f,
			"mouse_death0", 1f, "mouse_death1", 1f, "win0", 2f, "win1", 2f, "defeat0Start", 1f, "defeat0Loop", 1f, "defeat1", 2f);
		// Only the defeat loop repeats; every other clip keeps its default wrap mode.
		anim.GetClip("defeat0Loop").wrapMode = WrapMode.Loop;
		// Each reaction's clips end with the event that leaves it.
		string[] ends = { "show", "OnShowAnimationEnd", "anima", "OnAnimaCollectedAnimationEnd", "mouse_death", "OnMouseDeathAnimationEnd", "win", "OnWinAnimationEnd", "idle", "OnIdleAnimationEnd" };
		// For each clip, the name is checked against each prefix in ends; e.g. "anima3" starts
		// with "anima", so it gets OnAnimaCollectedAnimationEnd at its 1 s end. No prefix starts
		// another, so a clip gets at most one event, and the defeat clips get none.
		foreach (AnimationState state in anim)
			for (int i = 0; i < ends.Length; i += 2)
				if (state.name.StartsWith(ends[i])) state.clip.AddEvent(new AnimationEvent { time = state.length, functionName = ends[i + 1] });
		// The loss list holds defeat0Start and defeat1; defeat0Loop is not in any list given to
		// S_Cat.
		Kit.Add<S_Cat>(go, "catRootTransform", go.transform, "catAnimations", anim, "meshRenderer", mesh, "catWibrysy", whiskers, "glassesPrefab", s_glasses,
			"glassesParent", glassesParent.transform, "accessoresRenderers", new[] { hat },
			"p_showAnimations", Clips(anim, "show0"), "p_idleAnimations", Clips(anim, "idle0", "idle1", "idle2", "idle3"),
			"p_animaCollectAnimations", Clips(anim, "anima0", "anima1", "anima2", "anima3", "anima4"), "p_mouseDeathAnimations", Clips(anim, "mouse_death0", "mouse_death1"),
			"p_winAnimations", Clips(anim, "win0", "win1"), "p_looseAnimations", Clips(anim, "defeat0Start", "defeat1"));
	}

	/// <summary>
	/// Looks up each clip by name on the Animation and returns them in the order the names were
	/// given.
	/// </summary>
	static AnimationClip[] Clips(Animation anim, params string[] names)
	{
		AnimationClip[] clips = new AnimationClip[names.Length];
		for (int i = 0; i < names.Length; i++) clips[i] = anim.GetClip(names[i]);
		return clips;
	}

	// High: image effects on the main camera; Low: planes and an animation instead.
	static void PostProcess(GameObject root, GameObject cameraGo, bool low)
	{
		GameObject go = Kit.Obj("PostProcess", root);
		if (!low)
		{
			// Bloom is left at its default state, while the grayscale, sun-shafts and overlay
			// effects start disabled.
			Kit.Add<S_PostProcessManager_High>(go, "bloomEffect", Kit.Add<Bloom>(cameraGo), "activePauseEffect", Kit.Add<GrayscaleEffect>(cameraGo, "enabled", false),
				"sunShaftsScript", Kit.Add<SunShafts>(cameraGo, "enabled", false), "screenOverlayScript", Kit.Add<ScreenOverlay>(cameraGo, "enabled", false));
			// The high setting stops here, so it builds none of the low setting's planes.
			return;
		}
		GameObject shafts = Kit.Obj("SunShafts", go);
		GameObject overlay = Kit.Obj("Overlay", go);
		GameObject pausePlane = Kit.Obj("ActivePausePlane", go);
		Kit.Add<S_PostProcessManager_Low>(go, "sunShaftAnimation", Prefabs.Anim(shafts, "A_SunShaftShow", 0.5f, "A_SunShaftHide", 0.5f), "sunShaftPlane", shafts,
			"activePausePlane", pausePlane, "screenOverlayRenderer", Kit.Add<MeshRenderer>(overlay), "screenOverlayPlane", overlay);
		// The planes are hidden only after the low manager has been given its references to them.
		shafts.SetActive(false);
		overlay.SetActive(false);
		pausePlane.SetActive(false);
	}
}
