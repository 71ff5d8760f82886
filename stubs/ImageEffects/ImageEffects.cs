// Stand-in for the engine's image-effect scripts (Standard Assets): components that keep their settings and draw nothing.
using UnityEngine;

public class Bloom : MonoBehaviour
{
}

public class GrayscaleEffect : MonoBehaviour
{
}

public class SunShafts : MonoBehaviour
{
	public float sunShaftIntensity = 1f;
}

public class ScreenOverlay : MonoBehaviour
{
	public float intensity = 1f;
}
