// Not part of Unity's API: the host side of the engine stand-in (scenes, the frame loop, settings, input),
// driven by player/ and tests/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingLevel;
		internal static int frame, defer;
		internal static double time, levelLoadTime;
		internal static float dt = 1f / 30, timeScale = 1;

		public static int frameRate = 30;
		public static bool editMode;
		public static string prefsPath = "playerprefs.txt";
		public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static SystemLanguage language = SystemLanguage.English;
		public static int screenWidth = 480, screenHeight = 800;
		public static Vector3 mousePosition;
		public static bool fire1Down, fire1Up, escapeDown;
		public static bool quit { get; internal set; }
		public static string sceneName { get; private set; }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		internal static bool HasScene(string name) { return scenes.ContainsKey(name); }

		// Destroys the scene objects not kept, then builds the scene with Awake deferred to its end.
		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) throw new ArgumentException("no scene registered as " + name);
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.par == null && !g.kept && !g.prefab) DestroyNow(g);
			sceneName = name;
			levelLoadTime = time;
			defer++;
			try { build(); }
			finally { defer--; }
			SyncAll();
		}

		public static GameObject CreatePrefab(string name)
		{
			GameObject g = new GameObject(name);
			g.prefab = true;
			return g;
		}

		public static List<GameObject> sceneObjects
		{
			get { return objects.FindAll(g => !g.destroyed && !g.IsAsset); }
		}

		/// <summary>
		/// Each frame runs Start, then Update, then coroutines, then queued destroys. Unity's
		/// FixedUpdate, LateUpdate and OnGUI passes do not exist here, so the frame loop never
		/// calls those methods on game scripts.
		/// </summary>
		public static void Frame()
		{
			frame++;
			dt = timeScale / frameRate;
			SyncAll();
			Component[] snap = comps.ToArray();
			foreach (Component c in snap)
				if (c is MonoBehaviour m && !m.started && Running(m))
				{
					m.started = true;
					if (Call(m, "Start") is IEnumerator e) m.StartCoroutine(e);
				}
			foreach (Component c in snap)
				if (c is MonoBehaviour m && m.started && Running(m)) Call(m, "Update");
			if (!editMode)
				foreach (Coroutine co in routines.ToArray())
					if (!co.done && co.frame != frame && co.Ready) co.Step();
			while (destroyQueue.Count > 0)
			{
				Object[] q = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in q) DestroyNow(o);
			}
			fire1Down = fire1Up = escapeDown = false;
			time += dt;
			if (pendingLevel != null)
			{
				string n = pendingLevel;
				pendingLevel = null;
				LoadScene(n);
			}
			routines.RemoveAll(r => r.done);
			comps.RemoveAll(x => x.destroyed);
			objects.RemoveAll(x => x.destroyed);
		}

		static bool Running(MonoBehaviour m) { return m.running && (!editMode || EditRuns(m)); }
		static bool EditRuns(Component c) { return c.GetType().IsDefined(typeof(ExecuteInEditMode), true); }

		public static void SendApplicationPause(bool paused)
		{
			foreach (Component c in comps.ToArray())
				if (!c.destroyed && c.awoken && c.wasAct) Call(c, "OnApplicationPause", paused);
		}
		internal static void SendQuit()
		{
			foreach (Component c in comps.ToArray())
				if (!c.destroyed && c.awoken && c.wasAct) Call(c, "OnApplicationQuit");
			quit = true;
		}

		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
			objects.Clear();
			comps.Clear();
			routines.Clear();
			destroyQueue.Clear();
			pendingLevel = null;
			sceneName = null;
			frame = defer = 0;
			time = levelLoadTime = 0;
			timeScale = 1;
			dt = 1f / frameRate;
			quit = false;
			PlayerPrefs.Forget();
			mousePosition = Vector3.zero;
			fire1Down = fire1Up = escapeDown = false;
		}

		// Brings a component in line with its object's state: Awake when first active (unless a scene
		// builder is running), running or not, coroutines stopped when its object goes inactive.
		internal static void Sync(Component c)
		{
			if (c.destroyed) return;
			bool act = c.go.activeInHierarchy && !c.go.IsAsset;
			if (act && !c.awoken && defer == 0 && (!editMode || EditRuns(c)))
			{
				c.awoken = true;
				Call(c, "Awake");
				if (c.destroyed) return;
				act = c.go.activeInHierarchy;
			}
			c.running = act && c.awoken && (!(c is Behaviour b) || b.on);
			if (!act && c.wasAct) StopRoutines(c);
			c.wasAct = act;
		}
		internal static void SyncTree(GameObject g)
		{
			foreach (Component c in g.comps.ToArray()) Sync(c);
			foreach (Transform k in g.transform.kids.ToArray()) SyncTree(k.go);
		}
		static void SyncAll() { foreach (Component c in comps.ToArray()) Sync(c); }
		static void StopRoutines(Component c) { foreach (Coroutine r in routines) if (r.owner == c) r.done = true; }

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject g)
			{
				g.transform.par?.kids.Remove(g.transform);
				DestroyTree(g);
			}
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component c) { DestroyComp(c); c.go.comps.Remove(c); }
			else o.destroyed = true;
		}
		static void DestroyTree(GameObject g)
		{
			foreach (Component c in g.comps.ToArray()) DestroyComp(c);
			foreach (Transform k in g.transform.kids.ToArray()) DestroyTree(k.go);
			g.destroyed = true;
		}
		static void DestroyComp(Component c)
		{
			if (c.destroyed) return;
			c.running = false;
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
			StopRoutines(c);
		}

		// ---- messages by reflection (any visibility, most derived first)
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			var key = (t, name, args);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type k = t; k != null && found == null; k = k.BaseType)
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
			return methods[key] = found;
		}
		// An exception in a message is logged and the frame goes on, as in Unity.
		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException x) { Console.Error.WriteLine(x.InnerException); return null; }
		}
		static object Call(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			return m == null ? null : Invoke(m, c, args);
		}

		// ---- Instantiate (of a GameObject or component): a copy of the object's tree, fields copied the way
		// Unity serializes them
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.go;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = position ?? src.transform.position;
			copy.transform.localRotation = rotation ?? src.transform.rotation;
			foreach (var kv in map)
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, c.GetType(), map);
			SyncTree(copy);
			return (Object)map[original];
		}
		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name);
			map[src] = g;
			map[src.transform] = g.transform;
			g.tag = src.tag;
			g.layer = src.layer;
			g.isStatic = src.isStatic;
			g.self = src.self;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			if (parent != null) { g.transform.par = parent; parent.kids.Add(g.transform); }
			foreach (Component c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = g.Attach(c.GetType());
				if (c is Behaviour b) ((Behaviour)n).on = b.on;
				map[c] = n;
			}
			foreach (Transform k in src.transform.kids) CopyTree(k.go, g.transform, map);
			return g;
		}
		// Game scripts: public fields; the stand-ins' own classes: all their fields.
		// [NonSerialized], readonly and fields of kinds Unity does not serialize keep the new object's initial value.
		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool stub = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serialized(f.FieldType)) continue;
					if (!stub && !f.IsPublic) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}
		static bool Serialized(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Element(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}
		static bool Element(Type t) { return !t.IsArray && !t.IsGenericType && Serialized(t); }
		/// <summary>
		/// A null field of a [Serializable] class type stays null in the copy. Unity's serializer
		/// gives the copy a new instance of that class instead.
		/// </summary>
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) { object m; return map.TryGetValue(o, out m) ? m : o; }
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList l)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(CopyValue(e, map));
				return n;
			}
			object d = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, d, v.GetType(), map);
			return d;
		}
	}
}
