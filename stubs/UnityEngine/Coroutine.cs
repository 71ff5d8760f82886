// Stand-in for the Unity engine (UnityEngine): Coroutine, a running IEnumerator hosted by a MonoBehaviour (scheduled by Engine).
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal bool m_done;
		internal object m_wait;       // what it yielded last
		internal int m_waitFrame;     // frame of that yield
		internal double m_waitUntil;   // for WaitForSeconds, in scaled time

		internal Coroutine() { }
	}
}
