// Stand-in for the Unity engine (UnityEngine): HideInInspector (no effect at run time).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
