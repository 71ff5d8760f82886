// Stand-in for the Unity engine (UnityEngine): PlayerPrefs; the game only clears them, and nothing is kept.
namespace UnityEngine
{
	public static class PlayerPrefs
	{
		public static void DeleteAll() { }
	}
}
