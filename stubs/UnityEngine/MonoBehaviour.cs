// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, the base of scripts (coroutines, Invoke, print).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_routine == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
