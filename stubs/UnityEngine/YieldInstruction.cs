// Stand-in for the Unity engine (UnityEngine): YieldInstruction, the base of the objects a coroutine yields.
namespace UnityEngine
{
	public class YieldInstruction { }
}
