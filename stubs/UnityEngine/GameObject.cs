// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, tag/layer, messages by name).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_asset;               // a prefab root built by the host (Engine.Prefab)
		internal bool m_dontDestroy;
		internal Component m_placeholderOwner; // set on blank placeholder objects
		string m_tag = "Untagged";
		int m_layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_transform = new Transform();
			Attach(m_transform);
			Engine.Register(this);
			if (components != null) foreach (Type t in components) AddComponent(t);
		}

		internal void Attach(Component c)
		{
			c.m_go = this;
			m_components.Add(c);
		}

		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// Any tag string is stored in this stub, and null becomes "Untagged"; Unity throws for a
		/// tag that is not defined in the project.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
		/// <summary>
		/// Any int is stored in this stub; Unity accepts only layers 0 to 31 and logs an error for
		/// any other value.
		/// </summary>
		public int layer { get { return m_layer; } set { m_layer = value; } }

		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent) if (!t.m_go.m_activeSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			Engine.HierarchyChanged(this);
		}

		public Component AddComponent(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: " + type + " is not a component type that can be added.");
				return null;
			}
			if (type == typeof(Transform)) return m_transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			Component c = (Component)Cloner.NewInstance(type);
			Attach(c);
			Engine.Created(this, new List<Component> { c });
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Engine.FindComponentType(className)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type)
		{
			List<Component> l = new List<Component>();
			foreach (Component c in m_components) if (type.IsInstanceOfType(c)) l.Add(c);
			return l.ToArray();
		}

		public T[] GetComponents<T>() { return Engine.CastArray<T>(GetComponents(typeof(T))); }

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform ch in m_transform.m_children)
			{
				c = ch.m_go.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> l = new List<Component>();
			CollectInChildren(type, includeInactive, l);
			return l.ToArray();
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> l)
		{
			if (!includeInactive && !m_activeSelf) return;
			foreach (Component c in m_components) if (type.IsInstanceOfType(c)) l.Add(c);
			foreach (Transform ch in m_transform.m_children) ch.m_go.CollectInChildren(type, includeInactive, l);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Engine.CastArray<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		// Unity 4 shortcuts
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options); }

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = m_transform; t != null; t = t.m_parent)
				any |= Engine.SendMessage(t.m_go, methodName, null, false, SendMessageOptions.DontRequireReceiver);
			if (!any && options == SendMessageOptions.RequireReceiver) Engine.NoReceiver(this, methodName);
		}
	}
}
