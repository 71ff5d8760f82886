// Stand-in for the Unity engine (UnityEngine): Engine, the player loop and the host's hooks (scenes, prefabs, frames, input feed, inspection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		// ---------------------------------------------------------------- host API
		public static float FrameTime = 1f / 60f;
		public static bool QuitRequested;

		public static void RegisterScene(string name, Action build) { s_scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		public static void LoadFirstScene(string name)
		{
			int i = SceneIndex(name);
			if (i < 0) throw new ArgumentException("Scene not registered: " + name);
			DoLoad(i, false, null);
		}

		// An asset GameObject (a prefab): never wakes, is not in the scene, survives loads. Whatever is added
		// to it or parented under it is part of the asset. The build action runs with lifecycle deferred.
		public static GameObject Prefab(string name, Action<GameObject> build = null)
		{
			GameObject go = new GameObject(name);
			go.m_asset = true;
			if (build != null) Deferred(() => build(go));
			return go;
		}

		// One frame of the player loop with the fixed step FrameTime.
		public static void Frame()
		{
			// Every frame advances time by the fixed FrameTime times timeScale and runs
			// FixedUpdate exactly once. Unity bases deltaTime on the real time since the last
			// frame and runs FixedUpdate zero or more times per frame to keep its own fixed
			// timestep.
			Time.s_frameCount++;
			Time.s_deltaTime = FrameTime * Time.s_timeScale;
			Time.s_time += Time.s_deltaTime;
			Input.NewFrame();
			MouseEvents();
			StartPhase();
			CallAll("FixedUpdate");
			ResumeCoroutines(Phase.Fixed);
			CallAll("Update");
			ResumeCoroutines(Phase.Normal);
			RunInvokes();
			foreach (Component c in Live()) if (c is Animation a && c.m_enabledState) a.SendEvents();
			CallAll("LateUpdate");
			// Trigger overlaps are checked once per frame, after LateUpdate. Unity reports them
			// from its physics step, alongside FixedUpdate.
			Triggers();
			GuiTexts.Clear();
			// OnGUI runs once per frame here. Unity can call it several times in a frame, for
			// layout, repaint and each input event.
			CallAll("OnGUI");
			ResumeCoroutines(Phase.EndOfFrame);
			ProcessDestroys();
			ProcessLoads();
			ProcessDestroys(); // what a new scene's Awake destroyed never starts
			s_coroutines.RemoveAll(c => c.m_done);
		}

		public static void SetButton(string name, bool held) { if (held) Input.s_hostButtons.Add(name); else Input.s_hostButtons.Remove(name); }
		public static void SetAxis(string name, float value) { Input.s_hostAxes[name] = value; }
		public static void SetKey(KeyCode key, bool held)
		{
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6) SetMouseButton(key - KeyCode.Mouse0, held);
			else if (held) Input.s_hostKeys.Add(key); else Input.s_hostKeys.Remove(key);
		}
		public static void SetMouseButton(int button, bool held) { Input.s_hostMouse[button] = held; }
		public static void SetMousePosition(Vector3 position) { Input.s_hostMousePosition = position; }
		public static void TypeText(string text) { Input.s_hostTyped += text; }

		// Live root objects of the loaded scenes and the DontDestroyOnLoad ones, in creation order.
		public static List<GameObject> Roots()
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in Objects()) if (go.m_transform.m_parent == null && InScene(go)) l.Add(go);
			return l;
		}

		public static string PathOf(GameObject go)
		{
			string p = go.name;
			for (Transform t = go.m_transform.m_parent; t != null; t = t.m_parent) p = t.m_go.name + "/" + p;
			return p;
		}

		// Active scene object by hierarchy path "Root/Child/Grandchild", or by name alone.
		public static GameObject Find(string path)
		{
			if (path.IndexOf('/') < 0)
			{
				foreach (GameObject go in Objects()) if (go.name == path && InScene(go) && go.activeInHierarchy) return go;
				return null;
			}
			string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject r in Roots())
			{
				if (r.name != parts[0] || !r.m_activeSelf) continue;
				Transform t = r.m_transform.Find(parts[1]);
				if (t != null && t.m_go.activeInHierarchy) return t.m_go;
			}
			return null;
		}

		// Destroys everything and forgets scenes, prefabs, time, input and pending work.
		public static void Reset()
		{
			s_defer = 0;
			s_pending.Clear();
			// An OnDestroy may create objects (e.g. a singleton asked for on its way out): destroy those too.
			for (int pass = 0; pass < 10; pass++)
			{
				GameObject[] left = s_objects.FindAll(go => go && go.m_transform.m_parent == null).ToArray();
				if (left.Length == 0) break;
				foreach (GameObject go in left) DestroyNow(go);
			}
			s_objects.Clear();
			s_live.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroyQueue.Clear();
			s_loads.Clear();
			s_scenes.Clear();
			s_pairs.Clear();
			s_mouseOver = s_mouseDown = null;
			s_loadedLevelName = "";
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			ResetSettings();
		}

		// ---------------------------------------------------------------- registry
		static int s_nextId;
		internal static int NextId() { return ++s_nextId; }

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Component> s_live = new List<Component>();     // awakened components, in Awake order
		static readonly List<Component> s_pending = new List<Component>();  // created while deferred
		static int s_defer;
		static bool s_objectsDirty, s_liveDirty;

		internal static void Register(GameObject go) { s_objects.Add(go); }

		static List<GameObject> Objects()
		{
			if (s_objectsDirty) { s_objects.RemoveAll(g => g.m_destroyed); s_objectsDirty = false; }
			return s_objects;
		}

		static Component[] Live()
		{
			if (s_liveDirty) { s_live.RemoveAll(c => c.m_destroyed); s_liveDirty = false; }
			return s_live.ToArray();
		}

		internal static bool IsAsset(GameObject go) { return go.m_transform.root.m_go.m_asset; }

		// A scene object: not an asset, not a blank placeholder.
		static bool InScene(GameObject go) { return !go.m_destroyed && (object)go.m_placeholderOwner == null && !IsAsset(go); }

		internal static List<Object> FindAll(Type type)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject go in Objects().ToArray())
			{
				if (!InScene(go) || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) l.Add(go);
				foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}

		internal static void CollectHierarchy(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.m_transform.m_children) CollectHierarchy(t.m_go, list);
		}

		internal static T[] CastArray<T>(Component[] a)
		{
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i];
			return r;
		}

		static readonly Dictionary<string, Type> s_typeByName = new Dictionary<string, Type>();

		internal static Type FindComponentType(string name)
		{
			if (s_typeByName.TryGetValue(name, out Type found)) return found;
			List<Assembly> asms = new List<Assembly> { typeof(Object).Assembly };
			asms.AddRange(AppDomain.CurrentDomain.GetAssemblies());
			foreach (Assembly a in asms)
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			s_typeByName[name] = found;
			return found;
		}

		// ---------------------------------------------------------------- lifecycle
		static void Deferred(Action build)
		{
			s_defer++;
			try { build(); }
			catch (Exception e) { LogException(e); }
			finally { s_defer--; }
			if (s_defer == 0) FlushPending();
		}

		static void FlushPending()
		{
			List<Component> l = new List<Component>(s_pending);
			s_pending.Clear();
			Wake(l);
		}

		// New components (AddComponent, Instantiate): woken now unless a build is running.
		internal static void Created(GameObject go, List<Component> comps)
		{
			if (s_defer > 0) s_pending.AddRange(comps);
			else Wake(comps);
		}

		static bool CanWake(Component c)
		{
			return !c.m_destroyed && !c.m_awake && c.m_go != null && !c.m_go.m_destroyed && c.m_go.activeInHierarchy && !IsAsset(c.m_go);
		}

		// Awake for each (creation order), then OnEnable for each.
		static void Wake(List<Component> comps)
		{
			List<Component> woke = new List<Component>();
			foreach (Component c in comps)
			{
				if (!CanWake(c)) continue;
				c.m_awake = true;
				s_live.Add(c);
				woke.Add(c);
				FillPlaceholders(c);
				Call(c, "Awake");
			}
			foreach (Component c in woke) RefreshEnabled(c);
		}

		internal static void RefreshEnabled(Component c)
		{
			bool on = c.m_awake && !c.m_dying && !c.m_destroyed && c.m_go != null && c.m_go.activeInHierarchy
				&& (!(c is Behaviour b) || b.m_enabled);
			if (on == c.m_enabledState) return;
			c.m_enabledState = on;
			Call(c, on ? "OnEnable" : "OnDisable");
		}

		// After SetActive or a parent change: wake what became active, OnEnable/OnDisable, stop coroutines of inactive scripts.
		internal static void HierarchyChanged(GameObject go)
		{
			if (go == null) return;
			List<GameObject> all = new List<GameObject>();
			CollectHierarchy(go, all);
			List<Component> comps = new List<Component>();
			foreach (GameObject g in all) comps.AddRange(g.m_components);
			if (s_defer == 0) Wake(comps);
			foreach (Component c in comps)
			{
				RefreshEnabled(c);
				if (c is MonoBehaviour mb && !c.m_go.activeInHierarchy) StopCoroutines(mb);
			}
		}

		static void StartPhase()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				bool any = false;
				foreach (Component c in Live())
				{
					if (!c.m_enabledState || c.m_started || c.m_destroyed) continue;
					c.m_started = true;
					any = true;
					object r = Call(c, "Start");
					if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
				}
				if (!any) break;
			}
		}

		static void CallAll(string method)
		{
			foreach (Component c in Live())
				if (c.m_enabledState && c.m_started && !c.m_destroyed) Call(c, method);
		}

		// ---------------------------------------------------------------- messages by name
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_magic = new Dictionary<(Type, string, bool), MethodInfo>();
		static readonly Dictionary<(Type, string), List<MethodInfo>> s_named = new Dictionary<(Type, string), List<MethodInfo>>();
		const BindingFlags AllDeclared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Methods of that name with 0 or 1 parameter, most derived first, overrides counted once.
		static List<MethodInfo> Named(Type type, string name)
		{
			var key = (type, name);
			if (s_named.TryGetValue(key, out List<MethodInfo> l)) return l;
			l = new List<MethodInfo>();
			HashSet<MethodInfo> bases = new HashSet<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(AllDeclared))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && bases.Add(m.GetBaseDefinition()))
						l.Add(m);
			s_named[key] = l;
			return l;
		}

		static object Call(Component c, string name, object arg = null, bool hasArg = false)
		{
			if (!(c is MonoBehaviour)) return null;
			var key = (c.GetType(), name, hasArg);
			if (!s_magic.TryGetValue(key, out MethodInfo m))
			{
				m = null;
				foreach (MethodInfo x in Named(c.GetType(), name))
					if (x.GetParameters().Length == (hasArg ? 1 : 0)) { m = x; break; }
				s_magic[key] = m;
			}
			if (m == null) return null;
			return Run(c, m, hasArg ? new[] { arg } : null);
		}

		static object Run(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
			catch (Exception e) { LogException(e); }
			return null;
		}

		/// <summary>
		/// Script exceptions are printed through Debug.LogError, so they carry the Error: prefix
		/// and the full exception text. Unity reports them through Debug.LogException.
		/// </summary>
		internal static void LogException(Exception e) { Debug.LogError(e.ToString()); }

		static bool Accepts(Type p, object value)
		{
			if (value == null) return !p.IsValueType || Nullable.GetUnderlyingType(p) != null;
			return p.IsInstanceOfType(value) || (p.IsPrimitive && value.GetType().IsPrimitive);
		}

		static object[] ArgsFor(MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) return null;
			Type p = ps[0].ParameterType;
			if (value == null) return new[] { p.IsValueType ? Activator.CreateInstance(p) : null };
			if (!p.IsInstanceOfType(value) && p.IsPrimitive) value = Convert.ChangeType(value, p);
			return new[] { value };
		}

		// The method a message calls on one script: the argument decides between overloads; a parameterless method takes any call.
		static MethodInfo Pick(Type type, string name, object value, bool hasValue)
		{
			List<MethodInfo> l = Named(type, name);
			if (l.Count == 0) return null;
			if (hasValue) foreach (MethodInfo m in l) if (m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, value)) return m;
			foreach (MethodInfo m in l) if (m.GetParameters().Length == 0) return m;
			return l[0];
		}

		internal static object CallMethod(MonoBehaviour target, string name, object value, bool hasValue)
		{
			MethodInfo m = Pick(target.GetType(), name, value, hasValue);
			if (m == null) { Debug.LogError("Trying to call method " + target.GetType().Name + "." + name + ": no such method."); return null; }
			return Run(target, m, ArgsFor(m, value));
		}

		internal static bool SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool any = false;
			if (go && go.activeInHierarchy)
				foreach (Component c in go.m_components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.m_destroyed) continue;
					MethodInfo m = Pick(c.GetType(), name, value, hasValue);
					if (m == null) continue;
					any = true;
					object[] args;
					try { args = ArgsFor(m, value); }
					catch (Exception e) { LogException(e); continue; }
					Run(c, m, args);
				}
			if (!any && options == SendMessageOptions.RequireReceiver) NoReceiver(go, name);
			return any;
		}

		internal static void NoReceiver(GameObject go, string name)
		{
			Debug.LogError("SendMessage " + name + " has no receiver! (" + (go ? PathOf(go) : "null") + ")");
		}

		static void SendToAll(string name, object arg, bool hasArg)
		{
			foreach (Component c in Live())
				if (!c.m_destroyed && c.m_go.activeInHierarchy) Call(c, name, arg, hasArg);
		}

		// ---------------------------------------------------------------- blank placeholders
		static readonly Assembly s_engineAssembly = typeof(Object).Assembly;

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		static void FillPlaceholders(Component c) { FillFields(c, c.GetType(), c, 0); }

		static void FillFields(object target, Type type, Component owner, int depth)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				if (t.Assembly == s_engineAssembly) continue;
				foreach (FieldInfo f in t.GetFields(AllDeclared))
				{
					if (!IsSerialized(f)) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(target);
					if (v != null)
					{
						if (depth < 5 && !ft.IsValueType && !(v is Object) && !(v is string) && !ft.IsArray && !(v is IList) && Cloner.IsSerializableType(ft))
							FillFields(v, v.GetType(), owner, depth + 1);
						continue;
					}
					object nv = null;
					if (ft == typeof(string)) nv = "";
					else if (ft.IsArray) { if (ft.GetArrayRank() == 1) nv = Array.CreateInstance(ft.GetElementType(), 0); }
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) nv = Activator.CreateInstance(ft);
					// A scene can't set a [HideInInspector] field, so it gets no placeholder.
					else if (typeof(Object).IsAssignableFrom(ft)) { if (ft.Assembly == s_engineAssembly && !f.IsDefined(typeof(HideInInspector), true)) nv = Placeholder(owner, ft, f.Name); }
					else if (ft.IsClass && Cloner.IsSerializableType(ft) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					{
						nv = Activator.CreateInstance(ft, true);
						if (depth < 5) FillFields(nv, ft, owner, depth + 1);
					}
					if (nv != null) f.SetValue(target, nv);
				}
			}
		}

		/// <summary>
		/// An empty serialized reference to an engine type, such as GameObject, Transform, Collider
		/// (made as a BoxCollider) or an abstract Texture (made as a Texture2D), gets a new blank
		/// object named after the field. In Unity an unassigned reference stays null. Script types,
		/// Behaviour and other abstract types get nothing, and the blank GameObjects are kept out
		/// of the scene and destroyed with their owner.
		/// </summary>
		static object Placeholder(Component owner, Type ft, string fieldName)
		{
			if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
			{
				Type ct = ft;
				if (ct == typeof(Collider)) ct = typeof(BoxCollider);
				else if (ct == typeof(Renderer) && ct.IsAbstract) ct = typeof(MeshRenderer);
				if (ct != typeof(GameObject) && ct != typeof(Transform) && ct != typeof(Component) && (ct.IsAbstract || typeof(MonoBehaviour).IsAssignableFrom(ct) || ct == typeof(Behaviour)))
					return null;
				GameObject go = new GameObject(fieldName);
				go.m_placeholderOwner = owner;
				(owner.m_placeholders ?? (owner.m_placeholders = new List<GameObject>())).Add(go);
				if (ct == typeof(GameObject)) return go;
				if (ct == typeof(Transform) || ct == typeof(Component)) return go.m_transform;
				return go.AddComponent(ct);
			}
			Type at = ft == typeof(Texture) && ft.IsAbstract ? typeof(Texture2D) : ft;
			if (at.IsAbstract || at.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			Object o = (Object)Activator.CreateInstance(at, true);
			o.name = fieldName;
			return o;
		}

		// ---------------------------------------------------------------- destroy
		struct PendingDestroy { public Object obj; public double due; }
		static readonly List<PendingDestroy> s_destroyQueue = new List<PendingDestroy>();

		internal static void QueueDestroy(Object obj, float t)
		{
			if (!obj) return;
			GameObject go = obj as GameObject ?? (obj as Component)?.m_go;
			if (go != null && IsAsset(go)) { Debug.LogError("Destroying assets is not permitted (" + obj.name + ")."); return; }
			s_destroyQueue.Add(new PendingDestroy { obj = obj, due = Time.s_time + t });
		}

		static void ProcessDestroys()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				List<Object> due = new List<Object>();
				s_destroyQueue.RemoveAll(d =>
				{
					if (!d.obj) return true;
					if (d.due > Time.s_time) return false;
					due.Add(d.obj);
					return true;
				});
				if (due.Count == 0) break;
				foreach (Object o in due) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
			else if (obj is Component loose && loose.m_go == null) loose.m_destroyed = true; // made with new, never on an object
			else if (obj is Component c)
			{
				c.m_dying = true;
				RefreshEnabled(c);
				if (c.m_awake) Call(c, "OnDestroy");
				Kill(c);
				c.m_go.m_components.Remove(c);
			}
			else obj.m_destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			CollectHierarchy(go, all);
			List<Component> comps = new List<Component>();
			foreach (GameObject g in all) comps.AddRange(g.m_components);
			foreach (Component c in comps) { c.m_dying = true; RefreshEnabled(c); }
			foreach (Component c in comps) if (c.m_awake && !c.m_destroyed) Call(c, "OnDestroy");
			foreach (Component c in comps) Kill(c);
			foreach (GameObject g in all) g.m_destroyed = true;
			go.m_transform.SetParentRaw(null);
			s_objectsDirty = true;
		}

		static void Kill(Component c)
		{
			if (c.m_destroyed) return;
			if (c is MonoBehaviour mb) { StopCoroutines(mb); CancelInvoke(mb); }
			c.m_destroyed = true;
			s_liveDirty = true;
			if (c.m_placeholders != null) foreach (GameObject p in c.m_placeholders) DestroyNow(p);
		}

		// ---------------------------------------------------------------- coroutines
		enum Phase { Normal, Fixed, EndOfFrame }
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: the routine is null."); return null; }
			if (!owner || !owner.m_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = owner, m_routine = routine };
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.m_routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (co.m_done) return; // stopped while it ran
			if (!more) { Finish(co); return; }
			object y = co.m_routine.Current;
			if (y is IEnumerator nested) y = StartCoroutine(co.m_owner, nested);
			co.m_wait = y;
			co.m_waitFrame = Time.frameCount;
			if (y is WaitForSeconds w) co.m_waitUntil = Time.s_time + w.m_seconds;
		}

		// A finished coroutine (returned or failed) resumes whoever waits on it at once.
		static void Finish(Coroutine co)
		{
			co.m_done = true;
			foreach (Coroutine p in s_coroutines.ToArray())
				if (!p.m_done && ReferenceEquals(p.m_wait, co))
				{
					p.m_wait = null;
					Step(p);
				}
		}

		static bool Ready(Coroutine co, Phase phase)
		{
			object y = co.m_wait;
			bool later = co.m_waitFrame < Time.frameCount;
			if (y is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (y is WaitForFixedUpdate) return phase == Phase.Fixed;
			if (phase != Phase.Normal) return false;
			if (y is WaitForSeconds) return later && Time.s_time >= co.m_waitUntil;
			if (y is Coroutine c) return later && c.m_done;
			if (y is AsyncOperation op) return op.isDone;
			if (y != null)
			{
				PropertyInfo p = y.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
				if (p != null && p.PropertyType == typeof(bool)) return later && (bool)p.GetValue(y);
			}
			return later;
		}

		static void ResumeCoroutines(Phase phase)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (!co.m_owner) { co.m_done = true; continue; }
				if (Ready(co, phase)) Step(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines)
				if (!co.m_done && ReferenceEquals(co.m_owner, owner)) co.m_done = true;
		}

		// ---------------------------------------------------------------- Invoke
		class PendingInvoke { public MonoBehaviour owner; public string name; public double due; }
		static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();

		internal static void AddInvoke(MonoBehaviour owner, string name, float time)
		{
			s_invokes.Add(new PendingInvoke { owner = owner, name = name, due = Time.s_time + time });
		}

		internal static void CancelInvoke(MonoBehaviour owner)
		{
			s_invokes.RemoveAll(i => ReferenceEquals(i.owner, owner));
		}

		static void RunInvokes()
		{
			foreach (PendingInvoke i in s_invokes.ToArray())
			{
				if (!i.owner) { s_invokes.Remove(i); continue; }
				if (Time.s_time < i.due || !s_invokes.Contains(i)) continue;
				s_invokes.Remove(i);
				CallMethod(i.owner, i.name, null, false);
			}
		}

		// ---------------------------------------------------------------- scenes
		static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
		struct PendingLoad { public int index; public bool additive; public AsyncOperation op; }
		static readonly List<PendingLoad> s_loads = new List<PendingLoad>();
		internal static string s_loadedLevelName = "";

		static int SceneIndex(string name) { return s_scenes.FindIndex(s => s.Key == name); }

		internal static AsyncOperation RequestLoad(string name, bool additive)
		{
			int index = SceneIndex(name);
			AsyncOperation op = new AsyncOperation();
			if (index < 0)
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			else
				s_loads.Add(new PendingLoad { index = index, additive = additive, op = op });
			return op;
		}

		/// <summary>
		/// Every load requested during the frame runs here, at the end of that same frame, and its
		/// AsyncOperation is marked done at once. Unity's asynchronous loads progress over later
		/// frames.
		/// </summary>
		static void ProcessLoads()
		{
			PendingLoad[] loads = s_loads.ToArray();
			s_loads.Clear();
			foreach (PendingLoad l in loads) DoLoad(l.index, l.additive, l.op);
		}

		static void DoLoad(int index, bool additive, AsyncOperation op)
		{
			if (!additive)
			{
				foreach (GameObject go in Objects().ToArray())
					if (go && go.m_transform.m_parent == null && InScene(go) && !go.m_dontDestroy) DestroyNow(go);
				s_loadedLevelName = s_scenes[index].Key;
			}
			Deferred(s_scenes[index].Value);
			if (!additive) SendToAll("OnLevelWasLoaded", index, true);
			if (op != null) op.m_done = true;
		}

		internal static void Quit()
		{
			s_cancelQuit = false;
			SendToAll("OnApplicationQuit", null, false);
			if (!s_cancelQuit) QuitRequested = true;
		}

		internal static bool s_cancelQuit;

		// ---------------------------------------------------------------- colliders: mouse events and triggers
		static GameObject s_mouseOver, s_mouseDown;
		static HashSet<long> s_pairs = new HashSet<long>();

		internal static List<Collider> LiveColliders()
		{
			List<Collider> l = new List<Collider>();
			foreach (GameObject go in Objects())
			{
				if (!go.activeInHierarchy || !InScene(go)) continue;
				foreach (Component c in go.m_components) if (c is Collider col && col.enabled) l.Add(col);
			}
			return l;
		}

		internal static List<Camera> LiveCameras()
		{
			List<Camera> l = new List<Camera>();
			foreach (Object o in FindAll(typeof(Camera))) if (((Camera)o).enabled) l.Add((Camera)o);
			return l;
		}

		static GameObject UnderMouse()
		{
			List<Camera> cams = LiveCameras();
			cams.Sort((a, b) => b.depth.CompareTo(a.depth));
			foreach (Camera cam in cams)
			{
				Ray r = cam.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(r, out RaycastHit hit, cam.farClipPlane, cam.cullingMask & ~(1 << 2))) return hit.collider.gameObject;
			}
			return null;
		}

		static void MouseEvents()
		{
			GameObject hit = UnderMouse();
			if (!ReferenceEquals(hit, s_mouseOver))
			{
				if (s_mouseOver) SendMessage(s_mouseOver, "OnMouseExit", null, false, SendMessageOptions.DontRequireReceiver);
				if (hit) SendMessage(hit, "OnMouseEnter", null, false, SendMessageOptions.DontRequireReceiver);
				s_mouseOver = hit;
			}
			if (hit) SendMessage(hit, "OnMouseOver", null, false, SendMessageOptions.DontRequireReceiver);
			if (Input.GetMouseButtonDown(0))
			{
				s_mouseDown = hit;
				if (hit) SendMessage(hit, "OnMouseDown", null, false, SendMessageOptions.DontRequireReceiver);
			}
			else if (Input.GetMouseButtonUp(0))
			{
				if (s_mouseDown)
				{
					if (ReferenceEquals(hit, s_mouseDown)) SendMessage(s_mouseDown, "OnMouseUpAsButton", null, false, SendMessageOptions.DontRequireReceiver);
					SendMessage(s_mouseDown, "OnMouseUp", null, false, SendMessageOptions.DontRequireReceiver);
				}
				s_mouseDown = null;
			}
			else if (Input.GetMouseButton(0) && s_mouseDown)
				SendMessage(s_mouseDown, "OnMouseDrag", null, false, SendMessageOptions.DontRequireReceiver);
		}

		static bool Overlap(float amin, float amax, float bmin, float bmax)
		{
			if (amax > amin && bmax > bmin) return amin < bmax && bmin < amax;
			return amin <= bmax && bmin <= amax;
		}

		// OnTriggerEnter(other) once for each new overlapping pair of colliders where one is a trigger, to both objects.
		static void Triggers()
		{
			// Only OnTriggerEnter is ever sent, so overlaps that stay or end raise nothing; Unity
			// also sends OnTriggerStay and OnTriggerExit. Overlap is judged on the colliders'
			// axis-aligned bounds instead of their shapes. Neither object needs a Rigidbody here,
			// while Unity needs one on at least one of the pair, or a CharacterController, for
			// trigger messages.
			List<Collider> cols = LiveColliders();
			if (cols.Count == 0 && s_pairs.Count == 0) return;
			Vector3[] mins = new Vector3[cols.Count], maxs = new Vector3[cols.Count];
			for (int i = 0; i < cols.Count; i++) { Bounds bb = cols[i].bounds; mins[i] = bb.min; maxs[i] = bb.max; }
			HashSet<long> now = new HashSet<long>();
			List<KeyValuePair<Collider, Collider>> fresh = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < cols.Count; i++)
			{
				if (!cols[i].isTrigger) continue;
				Vector3 amin = mins[i], amax = maxs[i];
				for (int j = 0; j < cols.Count; j++)
				{
					if (i == j || (cols[j].isTrigger && j < i) || ReferenceEquals(cols[i].m_go, cols[j].m_go)) continue;
					Vector3 bmin = mins[j], bmax = maxs[j];
					if (!Overlap(amin.x, amax.x, bmin.x, bmax.x) || !Overlap(amin.y, amax.y, bmin.y, bmax.y) || !Overlap(amin.z, amax.z, bmin.z, bmax.z)) continue;
					int x = cols[i].m_id, y = cols[j].m_id;
					long key = ((long)Math.Min(x, y) << 32) | (uint)Math.Max(x, y);
					if (now.Add(key) && !s_pairs.Contains(key)) fresh.Add(new KeyValuePair<Collider, Collider>(cols[i], cols[j]));
				}
			}
			s_pairs = now;
			foreach (KeyValuePair<Collider, Collider> p in fresh)
			{
				if (p.Key && p.Value) SendMessage(p.Key.m_go, "OnTriggerEnter", p.Value, true, SendMessageOptions.DontRequireReceiver);
				if (p.Key && p.Value) SendMessage(p.Value.m_go, "OnTriggerEnter", p.Key, true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
