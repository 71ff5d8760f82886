// The tutorials the level code spawns (S_TutorialManager slot world * 20 + level, 22 slots a set; set 0 mouse and
// keyboard, set 1 pad), on the world 1 levels built for them: the start (level 1), anima shards (4), rotating (11),
// water (14), voltage (16), the rail with more than five bricks (18) and charged water (20); the moving brick's
// presenter on the first level of the second lab.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// The tutorial prefabs of a tutorial manager's sets (set 0 mouse/keyboard, set 1 pad; 22 slots each).
	static void FillTutorials(List<S_TutorialSet> sets)
	{
		for (int s = 0; s < sets.Count; s++)
		{
			bool pad = s > 0;
			sets[s].SetTutorialPrefab(0, LevelTutorials.Start(pad));
			sets[s].SetTutorialPrefab(3, LevelTutorials.Anima());
			sets[s].SetTutorialPrefab(10, LevelTutorials.Rotate(pad));
			sets[s].SetTutorialPrefab(13, LevelTutorials.Water());
			sets[s].SetTutorialPrefab(15, LevelTutorials.Voltage());
			sets[s].SetTutorialPrefab(17, LevelTutorials.RailDrag(pad));
			sets[s].SetTutorialPrefab(19, LevelTutorials.WaterShock());
			sets[s].SetTutorialPrefab(20, LevelTutorials.MovingBrickPresenter());
		}
	}
}

public static class LevelTutorials
{
	static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
	static GameObject s_presenter;

	// Where the projector leaves to: off the screen, right of the field.
	static readonly Vector3 Away = new Vector3(30, 8, -3);

	// The centre of a cell of a level width cells wide, in front of the field (the grid is centred on 0, rows span y -5..5).
	public static Vector3 Cell(int width, float x, float y) { return new Vector3(-width / 2f + x + 0.5f, -5 + y + 0.5f, -3); }

	static GameObject Cached(string name, System.Action<GameObject> build)
	{
		if (s_prefabs.TryGetValue(name, out GameObject go) && go != null) return go;
		return s_prefabs[name] = Engine.Prefab(name, build);
	}

	// Level 1: the cheese, the play button (the reel), then the square brick into the hollow at columns 8 and 9; the
	// bricks come 8 s after the cheese is out. Path: 0 welcome (two frames), 1 the machine, 2 the cheese shown coming
	// out, 3 the play button, 4 the mice on their way, 5 take the brick, 6 drop it, 7 away; off the path, at Undo.
	public static GameObject Start(bool pad)
	{
		string p = pad ? "Pad" : "";
		return Cached("TutorialStart" + p, go =>
		{
			Kit.Add<S_TutorialStart>(go);
			Projector(go, new[] { new Vector3(0, 5, -3), Cell(15, 11, 8), Cell(15, 10.5f, 7.5f), Cell(15, 1, 5), Cell(15, 8.5f, 7), new Vector3(-5, 4.5f, -3), Cell(15, 8.5f, 7.5f), Away },
				new[] { "tutorialStart0", "tutorialStart1" },
				new[] { null, "tutorialStartMachine", "tutorialStartCheese", "tutorialStartPlay" + p, "tutorialStartGo", "tutorialStartTake" + p, "tutorialStartDrop" + p, null, "tutorialStartUndo" + p });
		});
	}

	// Level 4: the anima shards; away once a mouse reaches the first shard (column 7).
	public static GameObject Anima()
	{
		return Cached("TutorialAnima", go =>
		{
			Kit.Add<S_TutorialReachPoint>(go, "xPositionToReach", 7);
			Projector(go, new[] { Cell(15, 7, 7.5f), Away }, new[] { "tutorialAnima0" }, new[] { "tutorialAnima" });
		});
	}

	// Level 11: a pit one cell wide under a ceiling; away once the brick in hand is rotated.
	public static GameObject Rotate(bool pad)
	{
		return Cached("TutorialRotate" + (pad ? "Pad" : ""), go =>
		{
			Kit.Add<S_TutorialRotate>(go);
			Projector(go, new[] { Cell(15, 11, 11), Away }, new[] { "tutorialRotate0" }, new[] { "tutorialRotate" + (pad ? "Pad" : "") });
		});
	}

	// Level 14 (20 wide): a long pool; the next bubble once a mouse swims at column 8, away 2 s after one is at 15.
	public static GameObject Water()
	{
		return Cached("TutorialWater", go =>
		{
			Kit.Add<S_TutorialWater>(go);
			Projector(go, new[] { Cell(20, 6, 7), Cell(20, 12, 7), Away }, new[] { "tutorialWater0" }, new[] { "tutorialWater", "tutorialWaterSwim" });
		});
	}

	// Level 16: a pit four deep for the voltage brick and the plain one above it; away once a mouse is at column 11.
	public static GameObject Voltage()
	{
		return Cached("TutorialVoltage", go =>
		{
			Kit.Add<S_TutorialVoltage>(go);
			Projector(go, new[] { Cell(15, 6.5f, 8.5f), Away }, new[] { "tutorialVoltage0" }, new[] { "tutorialVoltage" });
		});
	}

	// Level 18: six bricks on the rail, the needed one hidden left of it; away once the rail shows a sixth brick.
	public static GameObject RailDrag(bool pad)
	{
		return Cached("TutorialRailDrag" + (pad ? "Pad" : ""), go =>
		{
			Kit.Add<S_TutorialRailDrag>(go);
			Projector(go, new[] { new Vector3(-5, 4.5f, -3), Away }, new[] { "tutorialRailDrag0" }, new[] { "tutorialRailDrag" + (pad ? "Pad" : "") });
		});
	}

	// Level 20: charged water under the bridge; the next bubble once a mouse is on the bridge (column 5), away once one
	// is past the pool (column 9).
	public static GameObject WaterShock()
	{
		return Cached("TutorialWaterShock", go =>
		{
			Kit.Add<S_TutorialWaterShock>(go, "x1PositionToReach", 5, "x2PositionToReach", 9);
			Projector(go, new[] { Cell(15, 6.5f, 7.5f), Cell(15, 10, 7.5f), Away }, new[] { "tutorialWaterShock0" }, new[] { "tutorialWaterShock", "tutorialWaterShockBridge" });
		});
	}

	// The flying screen: a body that floats, its propeller, the frames side by side (4 units apart) and a text bubble
	// under it for each path position (null: none), the last one for a move off the path.
	static void Projector(GameObject root, Vector3[] path, string[] frameKeys, string[] bubbleKeys)
	{
		GameObject go = Kit.Obj("Projector", root);
		GameObject body = Kit.Obj("Body", go);
		GameObject propeller = Kit.Obj("Propeller", body, 0, 1.5f);
		GameObject frames = Kit.Obj("Frames", body);
		for (int i = 0; i < frameKeys.Length; i++) Kit.Label("Frame" + i, frames, frameKeys[i], i * 4f);
		GameObject bubbles = Kit.Obj("Bubbles", body, 0, -1.5f);
		GameObject[] bubble = new GameObject[bubbleKeys.Length];
		for (int i = 0; i < bubbleKeys.Length; i++)
			bubble[i] = bubbleKeys[i] != null ? Kit.Label("Bubble" + i, bubbles, bubbleKeys[i]).gameObject : Kit.Obj("Bubble" + i, bubbles);
		Kit.Add<S_TutorialProjector>(go, "framesParent", frames.transform, "pathPositions", path, "p_floatingTransform", body.transform,
			"p_propellerTransform", propeller.transform, "p_frameWidth", 4f, "p_frameTime", 4f, "p_pathBubbles", bubble);
	}

	// A new brick kind dropped beside the cheese: picked up (click it, or Select) it flies up and its card fades in; OK dismisses it.
	// The card is GUI (pixels, GUI layer) and waits 1000 below the brick: PickUp's "+1000" brings it next to the GUI camera's
	// centre (the level's field and the GUI both sit around the origin), where the cursor can be sent to its OK.
	public static GameObject MovingBrickPresenter()
	{
		if (s_presenter != null) return s_presenter;
		return s_presenter = Engine.Prefab("PresenterMovingBrick", go =>
		{
			Kit.Add<BoxCollider>(go, "size", new Vector3(2, 2, 1));
			Renderer brick = Kit.Add<MeshRenderer>(Kit.Obj("Brick", go));
			GameObject glare = Kit.Obj("Glare", go, 0, 0, 0.5f);
			Renderer glareRenderer = Kit.Add<MeshRenderer>(glare);
			S_GUI_SpriteElement box = Kit.Sprite("Dialogue", go, 800, 500, 0, -1000);
			Renderer title = Kit.Label("Title", box.gameObject, "wikiFeature2", 0, 150).GetComponent<Renderer>();
			Renderer desc = Kit.Label("Description", box.gameObject, "wikiFeature2Desc", 0, 50).GetComponent<Renderer>();
			title.enabled = desc.enabled = false;
			S_BrickPresenter presenter = Kit.Add<S_BrickPresenter>(go);
			UIButton ok = Kit.Button("Ok", box.gameObject, presenter, "StartHideCoroutine", 0, -150, "editorOk");
			ok.transform.localScale = Vector3.zero;
			S_Helper.MoveToLayerRecursively(box.transform, LayerMask.NameToLayer("GUI"));
			box.gameObject.SetActive(false);
			Kit.SetAll(presenter, "presenterMapping", Kit.ListMapping(Kit.Obj("PresenterMapping", go), S_ButtonMapping.MappingType.BRICK_PRESENTER, new Component[] { go.transform }),
				"bluePrintMapping", Kit.ListMapping(Kit.Obj("BluePrintMapping", box.gameObject), S_ButtonMapping.MappingType.BLUE_PRINT, new Component[] { ok }),
				"featureNumber", 1, "thisType", S_BrickPresenter.FeatureType.MOVING, "thisTransform", go.transform, "impactParticle", Prefabs.Particle("BrickParticle"),
				"glareRenderer", glareRenderer, "glareTransform", glare.transform, "brickRenderer", brick, "dialogueBoxSpriteScript", box,
				"okButtonTransform", ok.transform, "labelRenderers", new[] { title, desc }, "p_Animation", Prefabs.Anim(go, "idle", 1f), "dismissButton", ok);
		});
	}
}
