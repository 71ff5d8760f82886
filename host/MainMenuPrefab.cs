// The main menu prefab (S_Settings.menuGUIPrefab): the main panel and its sub-menus, every button wired by name.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the main menu prefab. The main panel's buttons are made first, then each sub-menu,
	/// and everything is handed to S_MainMenu in one SetAll call.
	/// </summary>
	static GameObject MainMenuPrefab()
	{
		return Engine.Prefab("MainMenu", root =>
		{
			S_MainMenu menu = Kit.Add<S_MainMenu>(root);

			GameObject main = Kit.Obj("Main", root);
			// Each row holds the object name, the S_MainMenu method the button calls, and its
			// label key. Row order sets both the vertical stacking and the order the buttons go
			// into the MAIN_MENU mapping.
			string[][] items =
			{
				new[] { "Play", "PlayPressed", "menuPlay" }, new[] { "Options", "OptionsPressed", "menuOptions" },
				new[] { "Editor", "LevelEditorPressed", "menuEditor" }, new[] { "Videos", "VideosPressed", "menuVideos" },
				new[] { "Achievements", "AchievementsPressed", "menuAchievements" }, new[] { "Leaderboards", "LeaderboardsPressed", "menuLeaderboards" },
				new[] { "Credits", "CreditsPressed", "menuCredits" }, new[] { "Quit", "QuitPressed", "menuQuit" },
			};
			UIButton[] mainButtons = new UIButton[items.Length];
			// Buttons step 80 down from y 300, so Play sits at 300 and Quit, the eighth, at 300 -
			// 7 * 80 = -260.
			for (int i = 0; i < items.Length; i++) mainButtons[i] = Kit.Button(items[i][0], main, menu, items[i][1], 0, 300 - i * 80, items[i][2]);

			// The options panel is the one shared with the pause menu. Here its Back calls
			// GoToMainMenuFromOptions on the main menu.
			GameObject options = Options(root, menu, "GoToMainMenuFromOptions", S_ButtonMapping.MappingType.OPTIONS_MENU, out S_ButtonMapping optionsMapping);
			GameObject editor = CustomLevels(root, menu, out S_ButtonMapping editorMapping);
			GameObject videos = Videos(root, menu, out S_ButtonMapping videosMapping);
			GameObject achievements = Achievements(root, menu, out S_ButtonMapping achievementsMapping);
			GameObject leaderboards = Leaderboards(root, menu, out S_ButtonMapping leaderboardsMapping);
			GameObject credits = Credits(root, menu, out S_ButtonMapping creditsMapping);

			// The keys are S_MainMenu field names matched by string. A rename on either side has
			// to be made in both places, and each value has to fit its field's type.
			Kit.SetAll(menu, "p_mainPanel", main, "p_optionsPanel", options, "p_levelEditorMenuPanel", editor, "p_videosPanel", videos,
				"p_achievementsPanel", achievements, "p_leaderboardsPanel", leaderboards, "p_creditsPanel", credits,
				"mainMenuUIMapping", Kit.ListMapping(main, S_ButtonMapping.MappingType.MAIN_MENU, mainButtons),
				"optionsUIMapping", optionsMapping, "levelEditorMenuUIMapping", editorMapping, "videosUIMapping", videosMapping,
				"achievementsUIMapping", achievementsMapping, "leaderboardsUIMapping", leaderboardsMapping, "creditsUIMapping", creditsMapping);
		});
	}

	// A sub-menu panel, hidden until S_MainMenu shows it, with its title.
	static GameObject SubPanel(GameObject root, string name, string titleKey)
	{
		GameObject panel = Kit.Obj(name, root);
		Kit.Label("Title", panel, titleKey, 0, 400);
		// The title label is added before the panel is deactivated, so it is hidden along with the
		// panel.
		panel.SetActive(false);
		return panel;
	}

	// The options panel; its Back calls backMethod on back (the main menu, or the level manager in the pause menu).
	internal static GameObject Options(GameObject root, MonoBehaviour back, string backMethod, S_ButtonMapping.MappingType type, out S_ButtonMapping mapping)
	{
		GameObject panel = SubPanel(root, "Options", "optionsTitle");
		S_OptionsController options = Kit.Add<S_OptionsController>(panel);
		Kit.Label("SfxTitle", panel, "optionsSfx", -400, 250);
		UISlider sfx = Kit.Slider("Sfx", panel, 0.6f, 100, 250);
		Kit.Label("MusicTitle", panel, "optionsMusic", -400, 150);
		UISlider music = Kit.Slider("Music", panel, 0.6f, 100, 150);
		Kit.Label("TooltipsTitle", panel, "optionsTooltips", -400, 50);
		// State index 0 starts the toggle on its first state, On. The tool toggles of the level
		// editor pass 1 to start on Off.
		UIStateToggleBtn tooltips = Kit.Toggle("Tooltips", panel, options, "TooltipsToggleBtnPressed", 0, "On", "Off");
		// Kit.Toggle takes no position, so the toggle is placed afterwards on its title's row (y
		// 50).
		tooltips.transform.localPosition = new Vector3(100, 50, 0);
		Kit.Label("TutorialsTitle", panel, "optionsTutorials", -400, -50);
		UIStateToggleBtn tutorials = Kit.Toggle("Tutorials", panel, options, "TutorialsToggleBtnPressed", 0, "On", "Off");
		tutorials.transform.localPosition = new Vector3(100, -50, 0);
		Kit.Label("LanguageTitle", panel, "optionsLanguage", -400, -150);
		UIButton left = Kit.Button("LanguageLeft", panel, options, "ChangeLanguageLeft", -50, -150, "menuLeft");
		// The language name starts empty. The label is handed to the controller as languageLabel.
		TextMesh language = Kit.Label("Language", panel, "", 100, -150);
		UIButton right = Kit.Button("LanguageRight", panel, options, "ChangeLanguageRight", 250, -150, "menuRight");
		UIButton backButton = Kit.Button("Back", panel, back, backMethod, 0, -300, "menuBack");
		// The language buttons go in as GameObjects, while the sliders and toggles go in as
		// components. Each value has to match the type of the field it is set on.
		Kit.SetAll(options, "sfxVolumeSlider", sfx, "musicVolumeSlider", music, "tooltipsToggleBtn", tooltips, "tutorialsToggleBtn", tutorials,
			"leftLanguageButton", left.gameObject, "rightLanguageButton", right.gameObject, "languageLabel", language);
		// The flag array runs parallel to the component list and must have the same length, seven.
		// The two true entries mark the volume sliders.
		mapping = Kit.ListMapping(panel, type, new Component[] { sfx, music, tooltips, tutorials, left, right, backButton },
			new[] { true, true, false, false, false, false, false });
		return panel;
	}

	/// <summary>
	/// The custom levels panel holds the mode filter, the scrolling level list and the action row.
	/// It also builds the delete, share and offline pop-ups.
	/// </summary>
	static GameObject CustomLevels(GameObject root, S_MainMenu menu, out S_ButtonMapping mapping)
	{
		GameObject panel = SubPanel(root, "Editor", "editorTitle");
		S_CustomLevelsMenu custom = Kit.Add<S_CustomLevelsMenu>(panel);
		UIButton all = Kit.Button("All", panel, custom, "ModeSelectedBoth", -700, 250, "editorAll");
		UIButton puzzle = Kit.Button("Puzzle", panel, custom, "ModeSelectedPuzzle", -700, 170, "editorPuzzle");
		UIButton arcade = Kit.Button("Arcade", panel, custom, "ModeSelectedArcade", -700, 90, "editorArcade");
		// The indicator is level with the All button (y 250), 120 to its left.
		S_GUI_SpriteElement indicator = Kit.Sprite("Indicator", panel, 40, 40, -820, 250);
		UIScrollList list = Kit.Control<UIScrollList>("List", panel, null, null, 0, 0);
		// With 250 between items and each item's collider 220 high, neighbouring items leave a 30
		// gap.
		list.itemSpacing = 250;
		// The slider stands at x 450, between the Up button at y 250 and the Down button at y
		// -250.
		UISlider slider = Kit.Slider("Slider", panel, 0, 450, 0);
		UIButton up = Kit.Button("Up", panel, custom, "SliderUp", 450, 250, "menuUp");
		UIButton down = Kit.Button("Down", panel, custom, "SliderDown", 450, -250, "menuDown");

		UIBistateInteractivePanel buttons = Kit.Panel<UIBistateInteractivePanel>("Buttons", panel, 0.3f, true, 0, -350);
		UIButton play = Kit.Button("Play", buttons.gameObject, custom, "PlayButtonPressed", -400, 0, "editorPlay");
		UIButton edit = Kit.Button("Edit", buttons.gameObject, custom, "EditButtonPressed", -200, 0, "editorEdit");
		UIButton create = Kit.Button("Create", buttons.gameObject, custom, "CreateButtonPressed", 0, 0, "editorCreate");
		UIButton delete = Kit.Button("Delete", buttons.gameObject, custom, "DeleteButtonPressed", 200, 0, "editorDelete");
		UIButton share = Kit.Button("Share", buttons.gameObject, custom, "SubmitButtonPressed", 400, 0, "editorShare");

		UIBistateInteractivePanel confirm = Kit.Panel<UIBistateInteractivePanel>("DeleteConfirm", panel, 0.3f, false);
		Kit.Label("Question", confirm.gameObject, "editorDeleteQuestion", 0, 60);
		UIButton yes = Kit.Button("Yes", confirm.gameObject, custom, "DeleteConfirmed", -120, -40, "editorYes");
		UIButton no = Kit.Button("No", confirm.gameObject, custom, "CancelDeleteAndSetNormalMapping", 120, -40, "editorNo");
		// The delete pop-up gets its own mapping, handed to the menu as deletePanelButtonMapping.
		// Its No handler is the one that returns to the normal mapping.
		S_ButtonMapping deleteMapping = Kit.ListMapping(confirm.gameObject, S_ButtonMapping.MappingType.LEVEL_EDITOR_MENU_DELETE, new Component[] { yes, no });

		UIBistateInteractivePanel shareConfirm = Kit.Panel<UIBistateInteractivePanel>("ShareConfirm", panel, 0.3f, false);
		Kit.Label("Info", shareConfirm.gameObject, "editorShareInfo", 0, 60);
		Kit.Button("Cancel", shareConfirm.gameObject, custom, "ShareCancelled", 0, -40, "editorCancel");
		UIBistateInteractivePanel offline = Kit.Panel<UIBistateInteractivePanel>("Offline", panel, 0.3f, false);
		Kit.Label("Info", offline.gameObject, "editorOffline", 0, 60);
		Kit.Button("Ok", offline.gameObject, custom, "InternetDownNotificationOkClicked", 0, -40, "editorOk");

		UIButton back = Kit.Button("Back", panel, menu, "GoBack", -700, -450, "menuBack");
		// The mode buttons' own TextMesh components are handed over together with the two mode
		// colours.
		Kit.SetAll(custom, "levelList", list, "levelObjectInListPrefab", LevelItemPrefab(), "listSlider", slider, "backButton", back.gameObject,
			"deletePanelButtonMapping", deleteMapping, "bothTextMesh", all.GetComponent<TextMesh>(), "arcadeTextMesh", arcade.GetComponent<TextMesh>(),
			"puzzleTextMesh", puzzle.GetComponent<TextMesh>(), "selectedModeColor", Color.white, "idleModeColor", Color.gray, "indicator", indicator,
			"confirmLevelDeletePanel", confirm, "playToShareConfirmPanel", shareConfirm, "levelEditorButtonsPanel", buttons, "internetDownPanel", offline);
		// This order is the navigation order: the mode filter, the list arrows, the action row,
		// then Back.
		mapping = Kit.ListMapping(panel, S_ButtonMapping.MappingType.LEVEL_EDITOR_MENU,
			new Component[] { all, puzzle, arcade, up, down, play, edit, create, delete, share, back });
		return panel;
	}

	// One custom level in the list: clicking it selects it.
	static GameObject LevelItemPrefab()
	{
		// The collider and the preview are both 300 x 220. The Back sprite at 306 x 228 shows a
		// 3-unit border at each side and 4 at top and bottom.
		return Engine.Prefab("LevelItem", go =>
		{
			Kit.Add<BoxCollider>(go, "size", new Vector3(300, 220, 10));
			S_LevelItem item = Kit.Add<S_LevelItem>(go);
			// Clicking the item in the list calls LevelButtonPressed on its S_LevelItem.
			UIListItemContainer container = Kit.Add<UIListItemContainer>(go, "scriptWithMethodToInvoke", item, "methodToInvoke", "LevelButtonPressed");
			// There are two name labels: the normal one at y -130 and a larger one at y -300, used
			// when the item is snapped.
			TextMesh name = Kit.Label("Name", go, "", 0, -130);
			TextMesh nameBig = Kit.Label("NameBig", go, "", 0, -300);
			S_GUI_SpriteElement preview = Kit.Sprite("Preview", go, 300, 220);
			// GetComponent returns null when a label has no S_GUI_TextMeshElement, so these two
			// fields depend on Kit.Label adding one.
			Kit.SetAll(item, "levelNameTextMeshUnsnapped", name, "textMeshScriptUnsnapped", name.GetComponent<S_GUI_TextMeshElement>(),
				"levelNameTextMeshSnapped", nameBig, "textMeshScriptSnapped", nameBig.GetComponent<S_GUI_TextMeshElement>(),
				"bgElement", Kit.Sprite("Back", go, 306, 228), "overlayElement", Kit.Sprite("Overlay", go, 300, 220),
				"previewRenderer", preview.GetComponent<Renderer>(), "previewSprite_packed", preview);
		});
	}

	static GameObject Videos(GameObject root, S_MainMenu menu, out S_ButtonMapping mapping)
	{
		GameObject panel = SubPanel(root, "Videos", "menuVideos");
		S_VideoView view = Kit.Add<S_VideoView>(panel);
		UIButton[] buttons = new UIButton[4];
		S_Tooltip[] tooltips = new S_Tooltip[4];
		S_GUI_TextMeshElement[] labels = new S_GUI_TextMeshElement[4];
		// The four video buttons sit 300 apart, at x -450, -150, 150 and 450. Each starts with the
		// locked label.
		for (int i = 0; i < 4; i++)
		{
			buttons[i] = Kit.Button("Video" + i, panel, view, "", -450 + i * 300, 100, "videoLocked");
			tooltips[i] = Kit.Add<S_Tooltip>(buttons[i].gameObject);
			labels[i] = buttons[i].GetComponent<S_GUI_TextMeshElement>();
		}
		UIButton back = Kit.Button("Back", panel, menu, "GoBack", 0, -300, "menuBack");
		// PRE_INTRO and INTRO are open from the start (world 0 level 0 counts as finished); CUTSCENE after the
		// last level of world 1, OUTRO after the last level of world 4.
		Kit.SetAll(view, "videoButtons", buttons, "buttonsTooltips", tooltips, "videoLabelsScripts", labels,
			"unlockVideosAfterLevelCompleted", new[] { -1, 0, 19, 19 }, "unlockVideosAfterWorldCompleted", new[] { -1, 0, 0, 3 });
		// Navigation runs through the four videos in order, then Back.
		mapping = Kit.ListMapping(panel, S_ButtonMapping.MappingType.VIDEOS, new Component[] { buttons[0], buttons[1], buttons[2], buttons[3], back });
		return panel;
	}

	static GameObject Achievements(GameObject root, S_MainMenu menu, out S_ButtonMapping mapping)
	{
		GameObject panel = SubPanel(root, "Achievements", "menuAchievements");
		S_AchievementView view = Kit.Add<S_AchievementView>(panel);
		PackedSprite[] icons = new PackedSprite[6];
		S_Tooltip[] tooltips = new S_Tooltip[6];
		// The six slots step 200 from x -500 to 500. Each slot's 150 x 150 collider matches its
		// icon, so the tooltip covers the whole icon.
		for (int i = 0; i < 6; i++)
		{
			GameObject slot = Kit.Obj("Slot" + i, panel, -500 + i * 200, 100);
			Kit.Add<BoxCollider>(slot, "size", new Vector3(150, 150, 10));
			tooltips[i] = Kit.Add<S_Tooltip>(slot);
			icons[i] = Kit.Sprite("Icon", slot, 150, 150).GetComponent<PackedSprite>();
		}
		UIButton up = Kit.Button("Up", panel, view, "UpButtonClicked", 0, 250, "menuUp");
		UIButton down = Kit.Button("Down", panel, view, "DownButtonClicked", 0, -100, "menuDown");
		UIButton back = Kit.Button("Back", panel, menu, "GoBack", 0, -300, "menuBack");
		// The Up and Down arrows go in as GameObjects, not as buttons.
		Kit.SetAll(view, "downButtonObject", down.gameObject, "upButtonObject", up.gameObject, "achievementIcons", icons, "achievementTooltips", tooltips);
		mapping = Kit.ListMapping(panel, S_ButtonMapping.MappingType.ACHIEVEMENTS, new Component[] { up, down, back });
		return panel;
	}

	static GameObject Leaderboards(GameObject root, S_MainMenu menu, out S_ButtonMapping mapping)
	{
		GameObject panel = SubPanel(root, "Leaderboards", "menuLeaderboards");
		S_Leaderboards_View view = Kit.Add<S_Leaderboards_View>(panel);
		GameObject entries = Kit.Obj("Entries", panel);
		TextMesh[] desc = new TextMesh[10], score = new TextMesh[10];
		// Ten rows step 50 down from y 250 to 250 - 9 * 50 = -200. The Up arrow lines up with the
		// first row and the Down arrow with the last.
		for (int i = 0; i < 10; i++)
		{
			desc[i] = Kit.Text3D("Row" + i, entries, "", -300, 250 - i * 50);
			score[i] = Kit.Text3D("Score" + i, entries, "", 300, 250 - i * 50);
		}
		// The loading panel is a sibling of the entries, not a child, so it can show while the
		// entries are hidden.
		GameObject loading = Kit.Obj("Loading", panel);
		Kit.Label("Text", loading, "leaderboardsLoading");
		PackedSprite spinner = Kit.Sprite("Spinner", loading, 64, 64, 0, -80).GetComponent<PackedSprite>();
		// Cancel while a page loads: before the first page it leaves the view, later it shows the last page again.
		Kit.Button("Cancel", loading, view, "ExitLeaderboardView", 0, -180, "editorCancel");
		// The board type label sits at y 330, between the Left and Right arrows at x -300 and 300.
		TextMesh type = Kit.Text3D("Type", panel, "", 0, 330);
		UIButton left = Kit.Button("Left", panel, view, "GoLeft", -300, 330, "menuLeft");
		UIButton right = Kit.Button("Right", panel, view, "GoRight", 300, 330, "menuRight");
		UIButton up = Kit.Button("Up", panel, view, "GoUp", 600, 250, "menuUp");
		UIButton down = Kit.Button("Down", panel, view, "GoDown", 600, -200, "menuDown");
		UIButton back = Kit.Button("Back", panel, menu, "GoBack", 0, -350, "menuBack");
		Kit.SetAll(view, "leaderBoardEntryDesc", desc, "leaderBoardEntryScore", score, "entriesPanel", entries, "loadingPanel", loading,
			"loader", spinner, "leaderboardTypeLabel", type, "upArrowObject", up.gameObject, "downArrowObject", down.gameObject);
		// The Cancel button on the loading panel is not part of this mapping.
		mapping = Kit.ListMapping(panel, S_ButtonMapping.MappingType.LEADERBOARDS, new Component[] { left, right, up, down, back });
		return panel;
	}

	static GameObject Credits(GameObject root, S_MainMenu menu, out S_ButtonMapping mapping)
	{
		GameObject panel = SubPanel(root, "Credits", "menuCredits");
		S_CreditsView view = Kit.Add<S_CreditsView>(panel);
		// The credit labels are parented to this 1600 x 1000 frame, which is also handed over as
		// the panel transform.
		PackedSprite frame = Kit.Sprite("Frame", panel, 1600, 1000).GetComponent<PackedSprite>();
		UIButton next = Kit.Button("Next", panel, view, "ShowNextView", 600, -450, "menuNext");
		UIButton prev = Kit.Button("Previous", panel, view, "ShowPreviousView", -600, -450, "menuPrevious");
		foreach (UIButton b in new[] { next, prev })
			Kit.SpriteElement(b.gameObject, b);
		UIButton back = Kit.Button("Back", panel, menu, "GoBack", 0, -450, "menuBack");
		// Each label prefab is built separately and differs only in its name.
		Kit.SetAll(view, "teamLabelPrefab", CreditsLabelPrefab("TeamLabel"), "positionLabelPrefab", CreditsLabelPrefab("PositionLabel"),
			"peopleLabelPrefab", CreditsLabelPrefab("PeopleLabel"), "parentForLabels", frame, "panelTransform", frame.transform,
			"nextButton", next.gameObject, "prevButton", prev.gameObject);
		mapping = Kit.ListMapping(panel, S_ButtonMapping.MappingType.CREDITS, new Component[] { prev, next, back });
		return panel;
	}

	// A credits line: placed by its y position within the frame sprite.
	static GameObject CreditsLabelPrefab(string name)
	{
		return Engine.Prefab(name, go =>
		{
			Kit.AddText(go, "");
			Kit.SetAll(go.GetComponent<S_GUI_TextMeshElement>(), "dontSetPosition", false, "setLocal", true);
		});
	}
}
