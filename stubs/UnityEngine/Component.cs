// Stand-in for the Unity engine (UnityEngine): Component, the base of everything attached to a GameObject.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_go;
		// lifecycle bookkeeping (Engine)
		internal bool m_awake, m_enabledState, m_started, m_dying;
		internal List<GameObject> m_placeholders;

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go != null ? m_go.m_transform : null; } }

		public override string name
		{
			get { return m_go != null ? m_go.name : base.name; }
			set { if (m_go != null) m_go.name = value; else base.name = value; }
		}

		public string tag { get { return m_go.tag; } set { m_go.tag = value; } }

		public Renderer renderer { get { return m_go.renderer; } }
		public Collider collider { get { return m_go.collider; } }
		public Rigidbody rigidbody { get { return m_go.rigidbody; } }
		public AudioSource audio { get { return m_go.audio; } }
		public Animation animation { get { return m_go.animation; } }

		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }

		/// <summary>
		/// Only the overloads that take an explicit SendMessageOptions exist here. Unity also lets
		/// the options, and the value, be left out, defaulting to RequireReceiver.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options) { m_go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_go.SendMessage(methodName, value, options); }
	}
}
