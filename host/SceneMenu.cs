// The menu scene (build index 2): the GUI camera that holds the main menu, the level loader with its loading
// panel and the premade levels, and the kept managers (save, stats, achievements, tooltips, videos ...).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// One achievement per goal: the stat it counts, the amount, its name key (also its icon's animation; the
	// description key is the name key + "Desc").
	static readonly object[][] s_achievements =
	{
		new object[] { S_StatsManager.StatTypes.LEVELS_COMPLETED, 1, "achLevels1" },
		new object[] { S_StatsManager.StatTypes.LEVELS_COMPLETED, 20, "achLevels20" },
		new object[] { S_StatsManager.StatTypes.LEVELS_COMPLETED, 80, "achLevels80" },
		new object[] { S_StatsManager.StatTypes.LEVELS_DESIGNED, 1, "achDesigner" },
		new object[] { S_StatsManager.StatTypes.ANIMA_SHARDS, 50, "achAnima50" },
		new object[] { S_StatsManager.StatTypes.GOLDEN_COGS, 10, "achGoldenCogs10" },
		new object[] { S_StatsManager.StatTypes.FEATURES_UNLOCKED, 3, "achFeatures3" },
		new object[] { S_StatsManager.StatTypes.BRICKS_BUILDED, 100, "achBuilder100" },
		new object[] { S_StatsManager.StatTypes.BRICKS_ROTATED, 100, "achRotator100" },
		new object[] { S_StatsManager.StatTypes.BRICKS_CRUMBLING_BUILDED, 20, "achCrumbling20" },
		new object[] { S_StatsManager.StatTypes.BRICKS_ELECTRIC_BUILDED, 20, "achElectric20" },
		new object[] { S_StatsManager.StatTypes.BRICKS_JELLY_BUILDED, 20, "achJelly20" },
		new object[] { S_StatsManager.StatTypes.BRICKS_MOVING_BUILDED, 20, "achMoving20" },
		new object[] { S_StatsManager.StatTypes.RATS_KILLED, 10, "achRats10" },
		new object[] { S_StatsManager.StatTypes.RATS_KILLED_ACID, 1, "achRatsAcid" },
		new object[] { S_StatsManager.StatTypes.RATS_KILLED_BRICK, 1, "achRatsBrick" },
		new object[] { S_StatsManager.StatTypes.RATS_KILLED_ELECTRIC, 1, "achRatsElectric" },
		new object[] { S_StatsManager.StatTypes.RATS_KILLED_HEIGHT, 1, "achRatsHeight" },
		new object[] { S_StatsManager.StatTypes.RATS_KILLED_TNT, 1, "achRatsTnt" },
		new object[] { S_StatsManager.StatTypes.RATS_KILLED_WATER, 1, "achRatsWater" },
	};

	static void BuildMenu()
	{
		// The GUI camera (kept): 1 unit = 1 pixel; the main menu prefab is made under it.
		GameObject camGo = Kit.Obj("GUICamera", null, 0, 0, -10);
		camGo.tag = "MainCamera";
		Camera cam = Kit.Add<Camera>(camGo, "orthographic", true, "depth", 5f);
		Kit.Add<S_GUICamera_MouseCraft>(camGo, "orthoCamera", cam, "dontDestroyOnLoad", true, "p_thisTransform", camGo.transform,
			"menuGUIObject", Kit.None<GameObject>());
		if (!S_GUIManager.instance().guiCamera) S_GUIManager.instance().guiCamera = cam; // the kept GUI camera replaces the launcher's, gone with its scene
		// The cursor camera, sized from the launcher's camera before the launch set the resolution, takes the GUI camera's scale
		// (S_GUI_Camera: a unit a pixel), so the cursor that keyboard navigation sends to a button is drawn on it.
		S_CursorManager.instance().CursorCamera.orthographicSize = Screen.height / 2;

		// The level loader (kept) with its loading panel, logo and tip panels and the tooltip it lends.
		GameObject ll = Kit.Obj("LevelLoader");
		UIBistateInteractivePanel loading = Kit.Panel<UIBistateInteractivePanel>("Loading", ll, 0.5f);
		Kit.Add<MeshRenderer>(loading.gameObject);
		UIBistateInteractivePanel logo = Kit.Panel<UIBistateInteractivePanel>("Logo", loading.gameObject, 0.5f);
		Kit.Sprite("Picture", logo.gameObject, 600, 300, 0, 200);
		UIBistateInteractivePanel tipPanel = Kit.Panel<UIBistateInteractivePanel>("Tip", loading.gameObject, 0.5f, true, 0, -300);
		TextMesh tip = Kit.Label("Text", tipPanel.gameObject, "");
		GameObject tooltip = Kit.Obj("Tooltip", ll, 0, -450);
		MeshRenderer tooltipBack = Kit.Add<MeshRenderer>(tooltip);
		TextMesh tooltipLabel = Kit.Text3D("Label", tooltip);
		S_TooltipStatic tooltipStatic = Kit.Add<S_TooltipStatic>(tooltip, "p_tooltipRenderer", tooltipBack,
			"p_labelRenderer", tooltipLabel.GetComponent<Renderer>(), "p_label", tooltipLabel);
		Kit.Add<S_LevelLoader>(ll, "loadingPanel", loading, "panelLogo", logo, "panelTooltip", tipPanel, "tipTextMesh", tip,
			"tooltipStatic", tooltipStatic, "p_puzzleXmls", PuzzleXmls());

		Kit.Add<S_SaveManager>(Kit.Obj("SaveManager"));
		Kit.Add<S_StatsManager>(Kit.Obj("StatsManager"));
		List<S_Achievement> achievements = new List<S_Achievement>();
		foreach (object[] a in s_achievements)
			achievements.Add(new S_Achievement { achievementType = (S_StatsManager.StatTypes)a[0], quantityToComplete = (int)a[1],
				achievementNameLocalsKey = (string)a[2], achievementDescLocalsKey = (string)a[2] + "Desc" });
		Kit.Add<S_AchievementManager>(Kit.Obj("AchievementManager"), "achievementList", achievements, "showAchievementNotification", true);

		GameObject popUp = Kit.Obj("AchievementPopUp", null, 0, -600);
		S_GUI_SpriteElement popUpFrame = Kit.Sprite("Frame", popUp, 800, 150);
		PackedSprite icon = Kit.Sprite("Icon", popUp, 120, 120, -300).GetComponent<PackedSprite>();
		Kit.Add<S_AchievementPopUp>(popUp, "popUpSpriteScript", popUpFrame, "iconSprite", icon, "achievementNameLabel", Kit.Label("Name", popUp, ""));

		GameObject tooltips = Kit.Obj("TooltipManager");
		UIBistateInteractivePanel tooltipPanel = Kit.Panel<UIBistateInteractivePanel>("Panel", tooltips, 0.2f);
		S_GUI_SpriteElement tooltipSprite = Kit.Sprite("Back", tooltipPanel.gameObject, 300, 80);
		TextMesh tooltipText = Kit.Label("Label", tooltipPanel.gameObject, "");
		Kit.Add<S_TooltipManager>(tooltips, "tooltipPanel", tooltipPanel, "tooltipRenderer", tooltipSprite.GetComponent<Renderer>(),
			"tooltipLabelRenderer", tooltipText.GetComponent<Renderer>(), "tooltipSprite", tooltipSprite,
			"tooltipTextMesh", tooltipText.GetComponent<S_GUI_TextMeshElement>());

		Kit.Add<S_VideoManager>(Kit.Obj("VideoManager"));
		Kit.Add<S_OpenLink_Manager>(Kit.Obj("OpenLink"));
		Kit.Add<S_BreakingBadController>(Kit.Obj("BreakingBad"));
		Kit.Add<S_AssetsLoader>(Kit.Obj("AssetsLoader"));
		Kit.Add(Kit.Obj("InputImages"), typeof(S_InputImagesManager));
	}

	// The 80 premade levels by the agreed names (see the top of Scenes.cs).
	static TextAsset[] PuzzleXmls()
	{
		TextAsset[] xmls = new TextAsset[80];
		for (int w = 1; w <= 4; w++)
			for (int l = 1; l <= 20; l++)
				xmls[(w - 1) * 20 + l - 1] = Kit.Text("Levels/world" + w + "_level" + l.ToString("00") + ".xml");
		return xmls;
	}
}
