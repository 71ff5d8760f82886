// Stand-in for the Unity engine (UnityEngine): Object, the base of engine objects (fake null, ids, Destroy, Instantiate with reference remapping, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal int m_id = Engine.NextId();
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }
		public int GetInstanceID() { return m_id; }
		public override int GetHashCode() { return m_id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object)) return false;
			return Compare(this, o);
		}

		static bool Compare(Object x, Object y)
		{
			bool xn = (object)x == null, yn = (object)y == null;
			if (xn && yn) return true;
			if (yn) return x.m_destroyed;
			if (xn) return y.m_destroyed;
			return ReferenceEquals(x, y);
		}

		public static bool operator ==(Object x, Object y) { return Compare(x, y); }
		public static bool operator !=(Object x, Object y) { return !Compare(x, y); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.m_destroyed; }

		public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component c ? c.m_go : null);
			// For a child object this marks its whole root hierarchy. Unity only honours
			// DontDestroyOnLoad on root objects and on components of root objects, and gives a
			// warning for others.
			if (go != null) go.m_transform.root.gameObject.m_dontDestroy = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.FindAll(type);
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = Engine.FindAll(type);
			return found.Count > 0 ? found[0] : null;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, true, position, rotation); }
	}

	// Instantiate: a deep copy following the serializer's rules, references into the copied hierarchy remapped.
	static class Cloner
	{
		static readonly Assembly s_engine = typeof(Object).Assembly;

		class Ctx
		{
			public Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefEq());
			public Dictionary<object, object> memo = new Dictionary<object, object>(new RefEq());
		}

		class RefEq : IEqualityComparer<object>, IEqualityComparer<Object>
		{
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		public static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.m_go;
			Ctx ctx = new Ctx();
			if (srcGo == null)
			{
				Object copy = (Object)NewInstance(original.GetType());
				CopyFields(original, copy, original.GetType(), ctx, true);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			List<GameObject> srcList = new List<GameObject>();
			Collect(srcGo, srcList);
			List<Component> created = new List<Component>();
			foreach (GameObject s in srcList)
			{
				GameObject c = new GameObject(s == srcGo ? s.name + "(Clone)" : s.name);
				c.tag = s.tag;
				c.layer = s.layer;
				c.m_activeSelf = s.m_activeSelf;
				ctx.map[s] = c;
				ctx.map[s.m_transform] = c.m_transform;
				if (s != srcGo) c.m_transform.SetParentRaw((Transform)ctx.map[s.m_transform.m_parent]);
				c.m_transform.m_localPosition = s.m_transform.m_localPosition;
				c.m_transform.m_localRotation = s.m_transform.m_localRotation;
				c.m_transform.m_localScale = s.m_transform.m_localScale;
				foreach (Component sc in s.m_components)
				{
					if (sc is Transform) continue;
					Component cc = (Component)NewInstance(sc.GetType());
					c.Attach(cc);
					ctx.map[sc] = cc;
				}
			}
			GameObject root = (GameObject)ctx.map[srcGo];
			if (place) { root.m_transform.m_localPosition = position; root.m_transform.m_localRotation = rotation; }
			else { root.m_transform.m_localPosition = srcGo.m_transform.position; root.m_transform.m_localRotation = srcGo.m_transform.rotation; }

			foreach (GameObject s in srcList)
				foreach (Component sc in s.m_components)
				{
					if (sc is Transform) continue;
					Component cc = (Component)ctx.map[sc];
					if (sc is Behaviour sb) ((Behaviour)cc).m_enabled = sb.m_enabled;
					CopyFields(sc, cc, sc.GetType(), ctx, false);
					created.Add(cc);
				}
			Engine.Created(root, created);
			return original is GameObject ? root : ctx.map[original];
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.m_transform.m_children) Collect(t.m_go, list);
		}

		internal static object NewInstance(Type t)
		{
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			object o = RuntimeHelpers.GetUninitializedObject(t);
			if (o is Object uo) uo.m_id = Engine.NextId();
			return o;
		}

		// Types whose fields are bookkeeping of this stand-in, not data to copy.
		static bool IsInfrastructure(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(GameObject);
		}

		// Fields declared by engine types are copied whole; fields of game/library types only if serialized.
		static void CopyFields(object src, object dst, Type type, Ctx ctx, bool all)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (IsInfrastructure(t)) continue;
				bool engineType = t.Assembly == s_engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (all || engineType)
						f.SetValue(dst, CopyAny(f.GetValue(src), ctx));
					else if (Engine.IsSerialized(f) && IsSerializableType(f.FieldType))
						f.SetValue(dst, CopySerialized(f.GetValue(src), f.FieldType, ctx));
				}
			}
		}

		static Object Remap(Object o, Ctx ctx)
		{
			if ((object)o == null) return null;
			if (ctx.map.TryGetValue(o, out Object m)) return m;
			GameObject go = o as GameObject ?? (o as Component)?.m_go;
			// A blank placeholder of a copied component is not shared: the copy gets its own.
			if (go != null && (object)go.m_placeholderOwner != null && ctx.map.ContainsKey(go.m_placeholderOwner)) return null;
			return o;
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.Assembly == s_engine) return !typeof(Delegate).IsAssignableFrom(t);
			if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) && !IsSystem(t);
		}

		static bool IsSystem(Type t)
		{
			string n = t.Namespace ?? "";
			return n == "System" || n.StartsWith("System.") || n.StartsWith("Microsoft.");
		}

		// Copy of a serialized value: new containers, [Serializable] classes deep-copied.
		static object CopySerialized(object v, Type declared, Ctx ctx)
		{
			// A null value of a [Serializable] class stays null in the copy. Unity's serializer
			// has no null for such classes and would give the clone a new blank instance there.
			if (v == null) return null;
			if (v is Object o) return Remap(o, ctx);
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopySerialized(a.GetValue(i), t.GetElementType(), ctx), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v;
				IList n = (IList)Activator.CreateInstance(t);
				Type et = t.GetGenericArguments()[0];
				foreach (object e in l) n.Add(CopySerialized(e, et, ctx));
				return n;
			}
			if (t.Assembly == s_engine) return CopyAny(v, ctx);
			// The copy is made with the value's runtime type. Unity's serializer writes such a
			// field by its declared type, so a subclass instance held there would come back as the
			// declared class.
			object copy = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : NewInstance(t);
			CopyFields(v, copy, t, ctx, false);
			return copy;
		}

		// Copy of an engine type's private state: Objects remapped, containers and engine helper classes copied.
		static object CopyAny(object v, Ctx ctx)
		{
			if (v == null) return null;
			if (v is Object o) return Remap(o, ctx);
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type) return v;
			if (ctx.memo.TryGetValue(v, out object done)) return done;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array n = (Array)a.Clone();
				ctx.memo[v] = n;
				if (t.GetArrayRank() == 1) for (int i = 0; i < a.Length; i++) n.SetValue(CopyAny(a.GetValue(i), ctx), i);
				return n;
			}
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
			{
				object n = Activator.CreateInstance(t);
				ctx.memo[v] = n;
				if (v is IDictionary d) foreach (DictionaryEntry e in d) ((IDictionary)n)[e.Key] = CopyAny(e.Value, ctx);
				else foreach (object e in (IList)v) ((IList)n).Add(CopyAny(e, ctx));
				return n;
			}
			if (t.Assembly != s_engine || t.IsValueType) return v;
			object copy = RuntimeHelpers.GetUninitializedObject(t);
			ctx.memo[v] = copy;
			CopyFields(v, copy, t, ctx, true);
			return copy;
		}
	}
}
