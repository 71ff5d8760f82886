// The tutorials the level code spawns (S_TutorialManager slot world * 20 + level, 22 slots a set): a welcome on the
// first level, the rotation tutorial on the first level that needs a rotated brick, and the moving brick's presenter
// on the first level of the second lab.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static partial void FillTutorials(string languageKey, List<S_TutorialSet> sets)
	{
		foreach (S_TutorialSet set in sets)
		{
			set.SetTutorialPrefab(0, LevelTutorials.Welcome());
			set.SetTutorialPrefab(10, LevelTutorials.Rotate());
			set.SetTutorialPrefab(20, LevelTutorials.MovingBrickPresenter());
		}
	}
}

public static class LevelTutorials
{
	static GameObject s_welcome, s_rotate, s_presenter;

	// Plain steps: the projector flies in and stays, showing its frames in turn.
	public static GameObject Welcome()
	{
		if (s_welcome == null) s_welcome = Engine.Prefab("TutorialWelcome", go => { Kit.Add<S_Tutorial>(go); Projector(go, "tutorialWelcome0", "tutorialWelcome1"); });
		return s_welcome;
	}

	// Waits for the brick in hand to be rotated.
	public static GameObject Rotate()
	{
		if (s_rotate == null) s_rotate = Engine.Prefab("TutorialRotate", go => { Kit.Add<S_TutorialRotate>(go); Projector(go, "tutorialRotate0"); });
		return s_rotate;
	}

	// The flying screen: a body that floats, its propeller and the frames side by side (4 units apart), entering from the right.
	static void Projector(GameObject root, params string[] frameKeys)
	{
		GameObject go = Kit.Obj("Projector", root);
		GameObject body = Kit.Obj("Body", go);
		GameObject propeller = Kit.Obj("Propeller", body, 0, 1.5f);
		GameObject frames = Kit.Obj("Frames", body);
		for (int i = 0; i < frameKeys.Length; i++) Kit.Label("Frame" + i, frames, frameKeys[i], i * 4f);
		Kit.Add<S_TutorialProjector>(go, "framesParent", frames.transform, "pathPositions", new[] { new Vector3(25, 8, -3), new Vector3(4, 8, -3) },
			"p_floatingTransform", body.transform, "p_propellerTransform", propeller.transform, "p_frameWidth", 4f, "p_frameTime", 4f);
	}

	// A new brick kind dropped beside the cheese: picked up (click it, or Select) it flies up and its card fades in; OK dismisses it.
	public static GameObject MovingBrickPresenter()
	{
		if (s_presenter != null) return s_presenter;
		return s_presenter = Engine.Prefab("PresenterMovingBrick", go =>
		{
			Kit.Add<BoxCollider>(go, "size", new Vector3(2, 2, 1));
			Renderer brick = Kit.Add<MeshRenderer>(Kit.Obj("Brick", go));
			GameObject glare = Kit.Obj("Glare", go, 0, 0, 0.5f);
			Renderer glareRenderer = Kit.Add<MeshRenderer>(glare);
			S_GUI_SpriteElement box = Kit.Sprite("Dialogue", go, 8, 5, 0, -4);
			Renderer title = Kit.Label("Title", box.gameObject, "wikiFeature2", 0, 1.5f).GetComponent<Renderer>();
			Renderer desc = Kit.Label("Description", box.gameObject, "wikiFeature2Desc", 0, 0.5f).GetComponent<Renderer>();
			title.enabled = desc.enabled = false;
			S_BrickPresenter presenter = Kit.Add<S_BrickPresenter>(go);
			UIButton ok = Kit.Button("Ok", box.gameObject, presenter, "StartHideCoroutine", 0, -1.5f, "editorOk");
			ok.GetComponent<BoxCollider>().size = new Vector3(2, 1, 1);   // world units here, not pixels
			ok.transform.localScale = Vector3.zero;
			box.gameObject.SetActive(false);
			Kit.SetAll(presenter, "presenterMapping", Kit.ListMapping(Kit.Obj("PresenterMapping", go), S_ButtonMapping.MappingType.BRICK_PRESENTER, new Component[] { go.transform }),
				"bluePrintMapping", Kit.ListMapping(Kit.Obj("BluePrintMapping", box.gameObject), S_ButtonMapping.MappingType.BLUE_PRINT, new Component[] { ok }),
				"featureNumber", 1, "thisType", S_BrickPresenter.FeatureType.MOVING, "thisTransform", go.transform, "impactParticle", Prefabs.Particle("BrickParticle"),
				"glareRenderer", glareRenderer, "glareTransform", glare.transform, "brickRenderer", brick, "dialogueBoxSpriteScript", box,
				"okButtonTransform", ok.transform, "labelRenderers", new[] { title, desc }, "p_Animation", Prefabs.Anim(go, "idle", 1f), "dismissButton", ok);
		});
	}
}
