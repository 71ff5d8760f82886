// The logo scene: the kept input object that reads the chosen input type (and in a build without a launcher, the kept
// objects the launcher holds), and the intro logo panel that fades in with its sound, then leads to the menu.
using UnityEngine;

public static partial class Scenes
{
	static void BuildLogo()
	{
		Camera cam = Kit.OrthoCamera("Camera", null, Screen.height / 2f);
		cam.gameObject.tag = "MainCamera";
		if (!Builds.HasLauncher) KeptObjects(cam);
		InputObject();
		// S_Logo destroys its parent when it is done.
		GameObject logo = Kit.Obj("Logo");
		GameObject intro = Kit.Obj("Intro", logo);
		UIPanel panel = Kit.Panel("Panel", intro, 1f, false);
		Kit.Sprite("Picture", panel.gameObject, 800, 400);
		UIPanel overlay = Kit.Panel("Overlay", intro, 1f, false);
		Kit.Sprite("Black", overlay.gameObject, 2880, 1800);
		Kit.Add<S_Logo>(intro, "logoPanel", panel, "overlayPanel", overlay);
	}
}
