// Stand-in for the Unity engine (UnityEngine): SerializeField (a private field the serializer keeps; Instantiate copies it).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
