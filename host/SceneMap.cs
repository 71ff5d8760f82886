// The world map scene ("mapa", and the build names mapa_wiiu / mapa_xbox): four worlds of cogs, map features, the blueprint card.
using UnityEngine;

public static class SceneMap
{
	public const float WorldSpacing = 40f;   // world w sits at x = w * WorldSpacing
	public const float CogSpacing = 3f;

	// Local position of the cog of level l (0..19) in its world: five cogs a row, rows snake down.
	public static Vector3 CogPosition(int level)
	{
		int row = level / 5, col = level % 5;
		if (row % 2 == 1) col = 4 - col;
		return new Vector3((col - 2) * CogSpacing, 4.5f - row * CogSpacing, 0);
	}

	public static void Register()
	{
		foreach (string name in new[] { "mapa", "mapa_wiiu", "mapa_xbox" }) Engine.RegisterScene(name, Build);
	}

	public static void Build()
	{
		GameObject root = Kit.Obj("Map");
		Camera cam = Kit.OrthoCamera("MapCamera", root, 8f, 0, ~(1 << 8));
		GameObject cogPrefab = Cog();

		S_WorldMap[] worlds = new S_WorldMap[4];
		for (int w = 0; w < 4; w++)
		{
			GameObject worldGo = Kit.Obj("World" + (w + 1), root, w * WorldSpacing);
			Vector3[] cogPositions = new Vector3[20];
			for (int l = 0; l < 20; l++) cogPositions[l] = CogPosition(l);
			worlds[w] = Kit.Add<S_WorldMap>(worldGo, "p_worldNumber", w, "p_cogPrefab", cogPrefab, "p_cogPositions", cogPositions);
			// Two features a world: the first opens after its world's 5th level, the second after the 10th.
			MapFeature(worldGo, "Feature1", 4, -10f, "wikiFeature" + (w * 2));
			MapFeature(worldGo, "Feature2", 9, 10f, "wikiFeature" + (w * 2 + 1));
		}

		GameObject managerGo = Kit.Obj("MapManager", root);
		S_ButtonMappingMap mapMapping = Kit.Add<S_ButtonMappingMap>(Kit.Obj("MapMapping", managerGo), "thisMapping", S_ButtonMapping.MappingType.MAP);

		// The blueprint card (its close button and mapping) and the map buttons, in the GUI camera's pixels (origin at the screen's
		// centre, on the GUI layer, which the map camera does not see): the buttons at the bottom left.
		GameObject gui = Kit.Obj("MapGUI");
		GameObject card = Kit.Obj("BluePrint", gui);
		TextMesh title = Kit.Text3D("Title", card, "", 0, 200);
		TextMesh desc = Kit.Text3D("Description", card, "", 0, 100);
		GameObject holder = Kit.Obj("Holder", card, 0, -100);
		S_MapManager manager = Kit.Add<S_MapManager>(managerGo, "worldMaps", worlds, "mainCamera", cam, "p_mapButtonMapping", mapMapping,
			"p_bluePrintPanel", card, "p_bluePrintTitle", title, "p_bluePrintDescription", desc, "p_bluePrintHolder", holder.transform);
		UIButton close = Kit.Button("Close", card, manager, "HideBluePrint", 0, -300, "mapClose");
		Kit.Set(manager, "p_bluePrintButtonMapping", Kit.ListMapping(Kit.Obj("BluePrintMapping", card), S_ButtonMapping.MappingType.BLUE_PRINT, new Component[] { close }));
		Kit.Button("Back", gui, manager, "ReturnToMainMenu", -860, -360, "mapBack");
		Kit.Button("PreviousWorld", gui, manager, "PreviousWorld", -860, -420, "mapPrevious");
		Kit.Button("NextWorld", gui, manager, "NextWorldPressed", -860, -480, "mapNext");
		S_Helper.MoveToLayerRecursively(gui.transform, LayerMask.NameToLayer("GUI"));
	}

	// A cog of the map (S_WorldMap.p_cogPrefab): UIButton3D, collider, renderer, its "ShowCog" clip, level label and "new" particles.
	static GameObject s_cog, s_bluePrint;

	public static GameObject Cog()
	{
		if (s_cog != null) return s_cog;
		return s_cog = Engine.Prefab("Cog", go =>
		{
			Kit.Add<BoxCollider>(go, "size", new Vector3(2, 2, 1));
			UIButton3D button = Kit.Add<UIButton3D>(go);
			Renderer r = Kit.Add<MeshRenderer>(go);
			Prefabs.Anim(go, "ShowCog", 0.5f);
			GameObject label = Kit.Obj("Label", go, 0, 0, -0.5f);
			SpriteText text = Kit.Add<SpriteText>(label);
			Renderer labelRenderer = Kit.Add<MeshRenderer>(label);
			GameObject particle = Kit.Obj("NewParticle", go);
			ParticleSystem ps = Kit.Add<ParticleSystem>(particle);
			Kit.Add<S_Cog>(go, "buttonScript", button, "levelNumberSpriteText", text, "thisTransform", go.transform, "levelNumberSpriteTextTransform", label.transform,
				"thisRenderer", r, "levelNumberSpriteTextRenderer", labelRenderer, "p_CogNewParticleSystem", ps);
		});
	}

	static void MapFeature(GameObject world, string name, int unlockAfterLevel, float x, string key)
	{
		GameObject go = Kit.Obj(name, world, x, -7);
		Kit.Add<BoxCollider>(go, "size", new Vector3(3, 3, 1));
		GameObject feature = Kit.Obj("Feature", go);
		GameObject unknown = Kit.Obj("Unknown", go);
		Animation featureAnim = Prefabs.Anim(feature, "Feature_Float", 2f);
		Animation unknownAnim = Prefabs.Anim(unknown, "Feature_Float", 2f);
		Renderer featureRenderer = Kit.Add<MeshRenderer>(feature);
		Renderer unknownRenderer = Kit.Add<MeshRenderer>(unknown);
		if (s_bluePrint == null) s_bluePrint = Engine.Prefab("FeatureBluePrint", bp => Kit.Add<MeshRenderer>(bp));
		Kit.Add<S_MapFeature>(go, "unlockAfterLevel", unlockAfterLevel, "rotateTime", 4f, "featureTransform", feature.transform, "unknownFeatureTransform", unknown.transform,
			"featureRenderers", new[] { featureRenderer }, "unknownFeatureRenderer", unknownRenderer, "featureAnimation", featureAnim, "unknownFeatureAnimation", unknownAnim,
			"titleKey", key, "descKey", key + "Desc", "featureBluePrintPrefab", s_bluePrint);
	}
}
