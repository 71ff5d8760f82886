// The prefabs the level code instantiates, built in code as assets (Engine.Prefab) and wired as the prefab files would be.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Prefabs
{
	// ---------------------------------------------------------------- brick shapes
	// The seven four-tile shapes, one row per shape (the shape number of the level XML and of the
	// prefab index shape + type * 7): tile offsets in cells (x right, y up) at rotation index 0.
	// Tile 0 is the brick's main tile (its cell is the brick's index). Rotation index r turns every
	// offset by r * -90 degrees about z, as S_Brick turns its transform.
	public static readonly Vector2[][] ShapeTiles =
	{
		new[] { new Vector2(0, 0), new Vector2(-1, 0), new Vector2(1, 0), new Vector2(2, 0) },   // 0 I: four in a row
		new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) },    // 1 O: 2 x 2 square
		new[] { new Vector2(0, 0), new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, 1) },   // 2 T
		new[] { new Vector2(0, 0), new Vector2(-1, 0), new Vector2(1, 0), new Vector2(1, 1) },   // 3 L
		new[] { new Vector2(0, 0), new Vector2(-1, 0), new Vector2(1, 0), new Vector2(-1, 1) },  // 4 J
		new[] { new Vector2(0, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(1, 1) },   // 5 S
		new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(-1, 1) },   // 6 Z
	};

	// The offset of a tile after rotation steps of -90 degrees: (x, y) -> (y, -x) per step.
	public static Vector2 Rotate(Vector2 offset, int rotationIndex)
	{
		for (int i = 0; i < ((rotationIndex % 4) + 4) % 4; i++) offset = new Vector2(offset.y, -offset.x);
		return offset;
	}

	// Brick and tile classes per brick type (S_Brick.BrickType order).
	static readonly Type[] s_brickClasses = { typeof(S_Brick), typeof(S_RubberBrick), typeof(S_CrumblingBrick), typeof(S_ExplodingBrick), typeof(S_VoltageBrick), typeof(S_MovingBrick), typeof(S_Brick) };
	static readonly Type[] s_tileClasses = { typeof(S_BrickTile), typeof(S_RubberBrickTile), typeof(S_CrumblingBrickTile), typeof(S_BrickTile), typeof(S_VoltageBrickTile), typeof(S_MovingBrickTile), typeof(S_BrickTile) };

	// ---------------------------------------------------------------- cache (prefabs are assets; Engine.Reset destroys them)
	static readonly Dictionary<string, GameObject> s_cache = new Dictionary<string, GameObject>();
	static GameObject[] s_bricks, s_railButtons;

	static GameObject Cached(string name, Action<GameObject> build)
	{
		if (s_cache.TryGetValue(name, out GameObject go) && go != null) return go;
		go = Engine.Prefab(name, build);
		s_cache[name] = go;
		return go;
	}

	// ---------------------------------------------------------------- bricks
	// The 49 brick prefabs, index shape + type * 7.
	public static GameObject[] Bricks()
	{
		if (s_bricks != null && s_bricks[0] != null) return s_bricks;
		GameObject ghost = BrickGhost(), debris = TileDebris(), particle = Particle("BrickParticle");
		s_bricks = new GameObject[49];
		for (int type = 0; type < 7; type++)
			for (int shape = 0; shape < 7; shape++)
			{
				int t = type, s = shape;
				s_bricks[shape + type * 7] = Engine.Prefab("Brick_" + (S_Brick.BrickType)type + "_" + shape, go => BuildBrick(go, s, t, ghost, debris, particle));
			}
		return s_bricks;
	}

	static void BuildBrick(GameObject go, int shape, int type, GameObject ghost, GameObject debris, GameObject particle)
	{
		S_Brick brick = (S_Brick)go.AddComponent(s_brickClasses[type]);
		S_BrickTile[] tiles = new S_BrickTile[4];
		Renderer[] renderers = new Renderer[4];
		for (int i = 0; i < 4; i++)
		{
			Vector2 o = ShapeTiles[shape][i];
			GameObject tileGo = Kit.Obj("Tile" + i, go, o.x, o.y);
			renderers[i] = Kit.Add<MeshRenderer>(tileGo);
			Kit.Add<MeshFilter>(tileGo).sharedMesh = new Mesh { name = "tile" };
			Kit.Add<BoxCollider>(tileGo);
			Vector2[] offsets = new Vector2[4];
			for (int r = 0; r < 4; r++) offsets[r] = Rotate(o, r);
			tiles[i] = (S_BrickTile)Kit.Add(tileGo, s_tileClasses[type], "p_Brick", brick, "p_TileOffsetArray", offsets, "p_brickDestroyObject", debris, "p_thisTransform", tileGo.transform);
		}
		Kit.SetAll(brick, "p_thisTransform", go.transform, "p_type", (S_Brick.BrickType)type, "p_brickTileArray", tiles, "p_ghostPrefab", ghost,
			"secondMaterial", new Material { name = "outline" }, "p_brickDestroyParticle", particle, "p_brickExplodeParticle", particle, "impactParticle", particle);
		switch ((S_Brick.BrickType)type)
		{
			case S_Brick.BrickType.RUBBER:
				Kit.Add<Animation>(go);
				Kit.Set(brick, "p_brickTileRenderers", renderers);
				foreach (S_BrickTile tile in tiles)
				{
					List<object> clips = new List<object>();
					for (int r = 0; r < 4; r++) { clips.Add("A_RubberBrickBounce" + r); clips.Add(0.5f); clips.Add("A_RubberBrickBounceMini" + r); clips.Add(0.3f); }
					Kit.Set(tile, "p_animation", Anim(tile.gameObject, clips.ToArray()));
				}
				break;
			case S_Brick.BrickType.CRUMBLING:
				Kit.Set(brick, "p_crumbleParticleObjects", new[] { particle, particle, particle });
				Kit.Set(brick, "p_crumblingMaterials", new[] { new Material { name = "crumble0" }, new Material { name = "crumble1" }, new Material { name = "crumble2" } });
				break;
			case S_Brick.BrickType.VOLTAGE:
				Kit.SetAll(brick, "p_plateTransform", Kit.Obj("Plate", go).transform, "p_touchParticle", particle);
				foreach (S_BrickTile tile in tiles)
					Kit.SetAll(tile, "p_voltageBrickScript", brick, "p_voltageParticleLoop", Kit.Obj("ParticleLoop", tile.gameObject));
				break;
			case S_Brick.BrickType.MOVING:
				GameObject plate = Kit.Obj("Plate", go);
				Kit.SetAll(brick, "shape", shape, "p_plateTransform", plate.transform, "p_plateGameObject", plate);
				foreach (S_BrickTile tile in tiles) Kit.Set(tile, "p_movingBrickScript", brick);
				break;
		}
	}

	// The landing ghost a brick instantiates (S_Brick.InitGhost); the brick hands itself over with SetBrick.
	public static GameObject BrickGhost()
	{
		return Cached("BrickGhost", go =>
		{
			Kit.Add<MeshRenderer>(go);
			Kit.Add<S_Brick_Ghost>(go, "p_thisTransform", go.transform);
		});
	}

	// Debris of a destroyed tile: two pieces that fly apart and shrink away.
	public static GameObject TileDebris()
	{
		return Cached("TileDebris", go =>
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<Renderer> renderers = new List<Renderer>();
			List<Transform> transforms = new List<Transform>();
			for (int i = 0; i < 2; i++)
			{
				GameObject piece = Kit.Obj("Piece" + i, go, i * 0.5f - 0.25f);
				bodies.Add(Kit.Add<Rigidbody>(piece, "isKinematic", true));
				renderers.Add(Kit.Add<MeshRenderer>(piece));
				transforms.Add(piece.transform);
			}
			Kit.Add<S_BrickTileDestroy>(go, "rigidbodies", bodies, "renderers", renderers, "transforms", transforms);
		});
	}

	// A particle effect (no art: a ParticleSystem that plays and keeps its values).
	public static GameObject Particle(string name)
	{
		return Cached(name, go => Kit.Add<ParticleSystem>(go));
	}

	// ---------------------------------------------------------------- rail buttons
	// The 49 rail buttons of S_BrickHolder.p_brickPrefabs, index shape + type * 7.
	public static GameObject[] RailButtons()
	{
		if (s_railButtons != null && s_railButtons[0] != null) return s_railButtons;
		s_railButtons = new GameObject[49];
		for (int type = 0; type < 7; type++)
			for (int shape = 0; shape < 7; shape++)
			{
				int t = type, s = shape;
				s_railButtons[shape + type * 7] = Engine.Prefab("RailButton_" + (S_Brick.BrickType)type + "_" + shape, go => BuildRailButton(go, s, t));
			}
		return s_railButtons;
	}

	static void BuildRailButton(GameObject go, int shape, int type)
	{
		Kit.Add<BoxCollider>(go, "size", new Vector3(3, 3, 1));
		GameObject rail = Kit.Obj("Rail", go, 0, 1);
		GameObject screw = Kit.Obj("Screw", rail);
		GameObject hook = Kit.Obj("Hook", go, 0, 0.5f);
		GameObject main = Kit.Obj("Main", hook, 0, -0.5f);
		main.transform.localRotation = Quaternion.Euler(-5, 0, 0);
		GameObject brickModel = Kit.Obj("Brick", main);
		Kit.Add<MeshRenderer>(brickModel);
		GameObject ghost = Kit.Obj("BrickGhost", main);
		Kit.Add<MeshRenderer>(ghost);
		TextMesh label = Kit.Text3D("Quantity", main, "00", 0, -1.2f);
		Animation anim = Anim(go, "reached", 0.25f, "hide", 1f, "moveLeft", 0.33f, "moveRight", 0.33f, "takeMore", 0.5f);
		anim.clip = anim.GetClip("reached");
		Kit.Add<S_BrickButton>(go, "brickShape", shape, "brickType", (S_Brick.BrickType)type, "mainTransform", main.transform, "railTransform", rail.transform,
			"hookTransform", hook.transform, "screwTransform", screw.transform, "brickObject", brickModel, "brickGhostObject", ghost,
			"p_brickQuantityLabel", label, "p_Animation", anim);
	}

	// Pieces of a rail hook that broke off (S_BrickButton.RemoveHook pushes each child's rigidbody).
	public static GameObject HookDebris()
	{
		return Cached("HookDebris", go =>
		{
			for (int i = 0; i < 2; i++) Kit.Add<Rigidbody>(Kit.Obj("Piece" + i, go, i - 0.5f));
		});
	}

	// ---------------------------------------------------------------- mice and rats
	// Tween time of each mouse state, S_Mouse.MouseState order up to FALLING (FALLING's slot takes the fall time).
	static readonly float[] s_mouseClipLengths = { 0.5f, 0.5f, 0.25f, 0.3f, 0.3f, 0.25f, 0.5f, 0.25f, 0.25f, 0.8f, 0.5f, 0.6f, 1f, 1f, 0.3f, 0.6f, 0.2f };

	public static GameObject Mouse() { return Cached("Mouse", go => BuildMouse(go, typeof(S_Mouse))); }

	public static GameObject Rat() { return Cached("Rat", go => BuildMouse(go, typeof(S_Rat))); }

	static void BuildMouse(GameObject go, Type mouseClass)
	{
		go.tag = "mouse";
		Kit.Add<BoxCollider>(go, "isTrigger", true, "size", new Vector3(0.5f, 0.5f, 1f));
		Kit.Add<Rigidbody>(go, "isKinematic", true);
		GameObject body = Kit.Obj("Body", go);
		MeshRenderer bodyRenderer = Kit.Add<MeshRenderer>(body);
		GameObject labels = Kit.Obj("Labels", go, 0, 1);
		AnimationClip[] clips = new AnimationClip[s_mouseClipLengths.Length];
		Animation anim = Kit.Add<Animation>(body);
		for (int i = 0; i < clips.Length; i++)
		{
			clips[i] = Kit.Anim(((S_Mouse.MouseState)i).ToString().ToLowerInvariant(), s_mouseClipLengths[i]);
			anim.AddClip(clips[i], clips[i].name);
		}
		Component mouse = Kit.Add(go, mouseClass, "p_mouseTransform", go.transform, "p_labelsTransform", labels.transform, "p_mouseRenderer", bodyRenderer,
			"p_mouseVoltageMaterial", new Material { name = "voltage" }, "p_mouseAnimation", anim, "animationClips", clips,
			"walkStartCurve", AnimationCurve.EaseInOut(0, 0, 1, 1), "universalLinearCurve", AnimationCurve.Linear(0, 0, 1, 1),
			"universalEscapeZCurve", AnimationCurve.Linear(0, 0, 1, 0), "jumpDownXCurve", AnimationCurve.Linear(0, 0, 1, 1),
			"jumpDownYCurve", AnimationCurve.EaseInOut(0, 0, 1, 1), "jumpUpXCurve", AnimationCurve.Linear(0, 0, 1, 1), "jumpUpYCurve", AnimationCurve.EaseInOut(0, 0, 1, 1));
		if (mouse is S_Rat) Kit.Set(mouse, "fightParticle", Particle("FightParticle"));
	}

	// ---------------------------------------------------------------- reel and cheese
	// The reel: 3 cells wide and 2 high from its cell (x-1..x+1, y..y+1); a click on it puts the cheese out.
	public static GameObject Reel()
	{
		return Cached("Reel", go =>
		{
			Kit.Add<BoxCollider>(go, "center", new Vector3(0, 0.5f, -0.5f), "size", new Vector3(3, 2, 2));
			GameObject wheel = Kit.Obj("Wheel", go, 0, 0.5f);
			Renderer r = Kit.Add<MeshRenderer>(wheel);
			Kit.Add<S_Reel>(go, "p_thisTransform", go.transform, "p_transformToSpin", wheel.transform, "p_renderers", new[] { r });
		});
	}

	// The cheese machine: its plate, rail, cheese, button, three mouse places, three bulbs and its clips.
	public static GameObject Cheese()
	{
		return Cached("Cheese", go =>
		{
			Animation anim = Anim(go, "cheeseIn", 0.5f, "cheeseOut", 1f, "buttonNotPushed", 0.5f, "pushButton0", 0.5f, "pushButton1", 0.5f, "pushButton2", 0.5f);
			GameObject plate = Kit.Obj("Plate", go, 0.5f, -1f);
			GameObject rail = Kit.Obj("Rail", go, 0.5f, 0.5f);
			GameObject cheese = Kit.Obj("CheeseBody", rail);
			GameObject button = Kit.Obj("Button", go, 0.5f, 1f);
			Transform[] places = new Transform[3];
			for (int i = 0; i < 3; i++) places[i] = Kit.Obj("MousePlace" + i, go, i * 0.5f, 1.5f).transform;
			Renderer[] bulbs = new Renderer[3];
			for (int i = 0; i < 3; i++) bulbs[i] = Kit.Add<MeshRenderer>(Kit.Obj("Bulb" + i, go, i * 0.5f, 2f));
			ParticleSystem particle = Kit.Add<ParticleSystem>(Kit.Obj("CheeseParticle", go, 0.5f, 0.5f));
			Kit.Add<S_Cheese>(go, "p_lightbulbs", bulbs, "p_mousePositions", places, "p_plateTransform", plate.transform, "p_railTransform", rail.transform,
				"p_cheeseTransform", cheese.transform, "p_buttonTransform", button.transform, "p_Animation", anim, "p_cheeseParticle", particle);
		});
	}

	// ---------------------------------------------------------------- collectibles and cells
	public static GameObject Star()
	{
		return Cached("Star", go =>
		{
			Kit.Add<BoxCollider>(go, "isTrigger", true, "size", new Vector3(0.5f, 0.5f, 1f));
			Renderer r = Kit.Add<MeshRenderer>(go);
			Kit.Add<S_Star>(go, "p_collectParticle", Particle("StarParticle"), "p_renderer", r, "p_thisTransform", go.transform);
		});
	}

	public static GameObject DestroyToken()
	{
		return Cached("DestroyToken", go =>
		{
			Kit.Add<BoxCollider>(go, "isTrigger", true, "size", new Vector3(0.5f, 0.5f, 1f));
			Kit.Add<MeshRenderer>(go);
			Kit.Add<S_DestroyCollectible>(go, "collectParticlePrefab", Particle("DestroyParticle"));
		});
	}

	public static GameObject StaticCell()
	{
		return Cached("StaticCell", go =>
		{
			Kit.Add<MeshRenderer>(go);
			MeshFilter mf = Kit.Add<MeshFilter>(go);
			Kit.Add<S_StaticElement>(go, "p_meshFilter", mf, "p_thisTransform", go.transform);
		});
	}

	public static GameObject WaterCell() { return Cached("WaterCell", go => BuildLiquid(go, typeof(S_WaterElement), S_ArrayElement.Type.WATER_ELEMENT)); }

	public static GameObject AcidCell() { return Cached("AcidCell", go => BuildLiquid(go, typeof(S_AcidElement), S_ArrayElement.Type.ACID_ELEMENT)); }

	static void BuildLiquid(GameObject go, Type liquidClass, S_ArrayElement.Type elementType)
	{
		GameObject surface = Kit.Obj("Liquid", go);
		MeshFilter mf = Kit.Add<MeshFilter>(surface);
		mf.sharedMesh = new Mesh { name = "liquid" };
		Renderer r = Kit.Add<MeshRenderer>(surface);
		Component liquid = Kit.Add(go, liquidClass, "elementType", elementType, "p_thisTransform", go.transform, "p_liquidTransform", surface.transform,
			"p_liquidMesh", mf, "p_liquidRenderer", r, "p_liquidParticle", Particle("SplashParticle"));
		if (liquid is S_WaterElement) Kit.Set(liquid, "p_electricParticlePrefab", Particle("ElectricParticle"));
	}

	// A short-lived wall just outside the grid (S_Brick_Manager.SpawnInvisibleWall).
	public static GameObject InvisibleWall()
	{
		return Cached("InvisibleWall", go => Kit.Add<S_InvisibleWall>(go, "lifeTime", 1f));
	}

	// ---------------------------------------------------------------- summary
	// The summary screen (an S_TutorialProjector) the manager instantiates after a won level.
	public static GameObject SummaryScreen()
	{
		return Cached("SummaryScreen", go =>
		{
			GameObject body = Kit.Obj("Body", go);
			GameObject propeller = Kit.Obj("Propeller", body, 0, 1.5f);
			GameObject frames = Kit.Obj("Frames", body);
			TextMesh stats = Kit.Text3D("Stats", frames, "", 0, 0.3f);
			TextMesh mark = Kit.Text3D("Mark", frames, "", 4, 0);
			Kit.Add<S_SummaryScreen>(go, "framesParent", frames.transform, "p_floatingTransform", body.transform, "p_propellerTransform", propeller.transform,
				"p_statsLabel", stats, "p_levelMarkLabel", mark);
		});
	}

	// ---------------------------------------------------------------- helpers
	// An Animation on go with clips given as name, length, name, length ...
	public static Animation Anim(GameObject go, params object[] nameLength)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		for (int i = 0; i + 1 < nameLength.Length; i += 2)
			anim.AddClip(Kit.Anim((string)nameLength[i], Convert.ToSingle(nameLength[i + 1])), (string)nameLength[i]);
		return anim;
	}
}
