// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, the base of scripts (coroutines, Invoke, print).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { Engine.CancelInvoke(this); }

		public static void print(object message) { Debug.Log(message); }
	}
}
