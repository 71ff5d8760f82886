// Stand-in for the Unity engine (UnityEngine): AsyncOperation, the handle of an asynchronous scene load (done after the load at the end of the frame).
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		public bool isDone { get { return m_done; } }
	}
}
