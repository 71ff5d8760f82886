// Stand-in for the Unity engine (UnityEngine): texture enums (TextureFormat, FilterMode, TextureWrapMode).
namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

	public enum FilterMode { Point, Bilinear, Trilinear }

	public enum TextureWrapMode { Repeat, Clamp }
}
