// Stand-in for UnityEngine.Object, Component, Behaviour and GameObject: Unity's null semantics for destroyed
// objects, components on game objects, active state, Find, SendMessage, Instantiate and Destroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName;

		public string name
		{
			get { return this is Component c ? c.go.objName : objName; }
			set { if (this is Component c) c.go.objName = value; else objName = value; }
		}

		// A destroyed object equals null and is false, as in Unity.
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null) return (object)b == null || b.destroyed;
			if ((object)b == null) return a.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object x ? this == x : o == null && destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
		// At the end of the frame.
		public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			GameObject g = obj as GameObject ?? (obj as Component)?.go;
			if (g != null && g.IsAsset && !allowDestroyingAssets) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
			Engine.DestroyNow(obj);
		}
		// Keeps the root object (and all under it) through scene loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.go;
			if (g == null) return;
			if (g.transform.par != null) Debug.Log("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			g.kept = true;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, running, wasAct;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		public bool enabled { get { return on; } set { if (on != value) { on = value; Engine.Sync(this); } } }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, prefab, kept;
		readonly Transform tr;
		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			tr = (Transform)Attach(typeof(Transform));
		}

		public Transform transform { get { return tr; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return !destroyed && self && (tr.par == null || tr.par.go.activeInHierarchy); } }
		// Unity's old `active`: reads as activeInHierarchy, writes as SetActive.
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		internal bool IsAsset { get { Transform r = tr; while (r.par != null) r = r.par; return r.go.prefab; } }

		public void SetActive(bool value)
		{
			if (self == value) return;
			self = value;
			Engine.SyncTree(this);
		}
		public void SetActiveRecursively(bool state)
		{
			SetAll(this, state);
			Engine.SyncTree(this);
		}
		static void SetAll(GameObject g, bool state)
		{
			g.self = state;
			foreach (Transform c in g.tr.kids) SetAll(c.go, state);
		}

		internal Component Attach(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			comps.Add(c);
			Engine.comps.Add(c);
			return c;
		}
		public Component AddComponent(Type componentType)
		{
			Component c = Attach(componentType);
			Engine.Sync(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public T GetComponent<T>()
		{
			foreach (Component c in comps) if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in comps) if (c is T t && !c.destroyed) l.Add(t);
			return l.ToArray();
		}
		// The object's own component, else the first found depth first on an active child.
		public T GetComponentInChildren<T>()
		{
			T t = GetComponent<T>();
			if (t != null) return t;
			foreach (Transform k in tr.kids)
				if (k.go.activeInHierarchy && (t = k.go.GetComponentInChildren<T>()) != null) return t;
			return default(T);
		}

		// The first active scene object of that name.
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.objects) if (g.name == name && g.activeInHierarchy && !g.IsAsset) return g;
			return null;
		}
		/// <summary>
		/// Here any tag without a matching object gives null. Unity throws for a tag that is not
		/// defined in the project and returns null only for a defined tag with no match.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.objects) if (g.tag == tag && g.activeInHierarchy && !g.IsAsset) return g;
			return null;
		}

		// Calls the method on every component of an active object that has it (a coroutine is started).
		public void SendMessage(string methodName) { Send(methodName, null, false); }
		public void SendMessage(string methodName, object value) { Send(methodName, value, true); }
		void Send(string methodName, object value, bool withValue)
		{
			if (!activeInHierarchy) return;
			bool found = false;
			foreach (Component c in comps.ToArray())
			{
				if (c.destroyed) continue;
				var m = Engine.FindMethod(c.GetType(), methodName, 0);
				object[] args = null;
				if (m == null || withValue) { var m1 = Engine.FindMethod(c.GetType(), methodName, 1); if (m1 != null) { m = m1; args = new[] { value }; } }
				if (m == null) continue;
				found = true;
				if (Engine.Invoke(m, c, args) is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
