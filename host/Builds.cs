// The build variants: a build name puts its subclasses in place of the base classes when the scenes are built.
using System;
using System.Collections.Generic;

public static class Builds
{

	// build name -> the classes its scenes hold instead of their bases
	static readonly Dictionary<string, Type[]> s_table = new Dictionary<string, Type[]>
	{
		{ "steam", new[] { typeof(S_Settings_Steam), typeof(S_SaveManager_Steam) } },
		{ "casual", new[] { typeof(S_Settings_Casual), typeof(S_LoaderCasual) } },
		{ "mac", new[] { typeof(S_Settings_MacAppStore) } },
		{ "dalvetra", new[] { typeof(S_Loader_Dalvetra), typeof(S_LevelLoader_Dalvetra) } },
		{ "ouya", new[] { typeof(S_Settings_Ouya), typeof(S_LevelLoader_Ouya), typeof(S_InputManager_Ouya), typeof(S_VideoManager_Ouya), typeof(S_InputImagesManager_Ouya) } },
		{ "wiiu", new[] { typeof(S_Settings_WiiU), typeof(S_LevelLoader_WiiU), typeof(S_InputManager_WiiU), typeof(S_SaveManager_WiiU) } },
		{ "xbox", new[] { typeof(S_Settings_Xbox), typeof(S_LevelLoader_Xbox), typeof(S_InputManager_Xbox), typeof(S_SaveManager_Xbox), typeof(S_VideoManager_Xbox) } },
	};

	// the current build; null or "" means the base classes
	public static string Current;

	public static bool IsBuild(string name) { return s_table.ContainsKey(name); }

	// A console build (its own input manager, which takes no launcher input) has no launcher: it starts on the logo scene.
	public static bool HasLauncher { get { return Map(typeof(S_InputManager)) == typeof(S_InputManager); } }

	// The class a scene of the current build holds for this one: a replacement derived from it (the
	// input images manager of Ouya replaces the base images manager's usual subclass), else the type itself.
	public static Type Map(Type type)
	{
		if (string.IsNullOrEmpty(Current) || !s_table.TryGetValue(Current, out Type[] replacements)) return type;
		foreach (Type r in replacements)
			if (type.IsAssignableFrom(r) && r != type) return r;
		if (type == typeof(S_InputImagesManager))
			foreach (Type r in replacements)
				if (r == typeof(S_InputImagesManager_Ouya)) return r;
		return type;
	}
}
