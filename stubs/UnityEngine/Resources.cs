// Stand-in for the Unity engine (UnityEngine): Resources, assets loaded by path from the host's folder (Engine.ResourcesFolder).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		// The file is the path itself or the path plus one extension ("X.avi" -> "X.avi.bytes", "Levels/l1" -> "Levels/l1.xml"),
		// names matched without regard to case as Unity does; a missing file gives null.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			string key = type.FullName + "|" + path.ToLowerInvariant();
			Object cached;
			if (s_cache.TryGetValue(key, out cached) && cached) return cached;
			string file = FindFile(path);
			if (file == null) return null;
			Object asset = Create(file, type);
			if (asset == null) return null;
			asset.name = Path.GetFileName(path);
			s_cache[key] = asset;
			return asset;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> e in s_cache) if (ReferenceEquals(e.Value, assetToUnload)) keys.Add(e.Key);
			foreach (string k in keys) s_cache.Remove(k);
		}

		internal static void ClearCache() { s_cache.Clear(); }

		static Object Create(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
			if (type == typeof(Object)) type = image ? typeof(Texture2D) : typeof(TextAsset);
			if (type == typeof(TextAsset)) return new TextAsset(File.ReadAllBytes(file), null);
			if (type == typeof(Texture2D) || type == typeof(Texture))
			{
				Texture2D tex = new Texture2D(2, 2);
				return tex.LoadImage(File.ReadAllBytes(file)) ? tex : null;
			}
			if (type == typeof(MovieTexture)) return MovieTexture.FromFile(file);
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
			// Any other concrete asset type gets a new blank instance, whatever the file holds.
			// Unity gives null when the asset at that path is not of the requested type.
			return (Object)Activator.CreateInstance(type, true);
		}

		static string FindFile(string path)
		{
			if (string.IsNullOrEmpty(Engine.ResourcesFolder) || string.IsNullOrEmpty(path)) return null;
			string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
			string dir = Engine.ResourcesFolder;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				dir = Match(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i], false);
				if (dir == null) return null;
			}
			return Match(Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0], parts[parts.Length - 1], true);
		}

		static string Match(string[] entries, string name, bool withExtension)
		{
			Array.Sort(entries, StringComparer.Ordinal);
			// A path that names the file with its extension also loads here. Unity wants the
			// extension left out and gives null for such a path.
			foreach (string e in entries) if (string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase)) return e;
			if (!withExtension) return null;
			foreach (string e in entries)
			{
				string f = Path.GetFileName(e);
				if (f.Length > name.Length + 1 && f.StartsWith(name + ".", StringComparison.OrdinalIgnoreCase) && f.IndexOf('.', name.Length + 1) < 0) return e;
			}
			return null;
		}
	}
}
