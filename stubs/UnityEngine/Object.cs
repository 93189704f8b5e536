// Stand-in for the Unity 5.x engine (UnityEngine.dll): Object, GameObject, Component, Behaviour.
// A working object model driven frame by frame by UnityHost (Host.cs, which also holds the prefab stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;
		public HideFlags hideFlags;
		public virtual string name { get { return _name; } set { _name = value ?? ""; } }

		static bool dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = dead(a), bn = dead(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !dead(o); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Scene.instantiate(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return place(Scene.instantiate(original, null), position, rotation); }
		public static Object Instantiate(Object original, Transform parent) { return Scene.instantiate(original, parent); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Scene.instantiate(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Scene.instantiate(original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)place(Scene.instantiate(original, null), position, rotation); }
		static Object place(Object o, Vector3 p, Quaternion r)
		{
			Transform t = o is GameObject g ? g.transform : (o as Component)?.transform;
			if (t != null) { t.position = p; t.rotation = r; }
			return o;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!dead(obj)) Scene.pending_destroy.Add((obj, Time.time + t)); }
		public static void DontDestroyOnLoad(Object target) { }
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (var g in Scene.objects.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
				{
					if (type.IsInstanceOfType(g)) list.Add(g);
					foreach (var c in g.components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
				}
			return list.ToArray();
		}
	}

	[Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active_self = true;
		internal bool in_scene = true;     // false for prefab assets given by Resources.Load
		internal bool from_prefab;         // prefab stand-in: children and components made on first ask
		internal string asset_path;        // Resources path of the prefab it came from (its prefab data: <path>.prefab.json)
		Transform _transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }
		internal GameObject(string name, bool in_scene)
		{
			this.name = name;
			this.in_scene = in_scene;
			_transform = (Transform)make_component(typeof(Transform));
			if (in_scene) Scene.objects.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active_self; } }
		public bool activeInHierarchy { get { return in_scene && !destroyed && active_self && (_transform.parent_t == null || _transform.parent_t.gameObject.activeInHierarchy); } }

		internal int shown_at;             // when it was last set active (UnityHost.shown_order)
		static int shown_count;
		public void SetActive(bool value)
		{
			if (active_self == value) return;
			var before = Scene.snapshot(this);
			active_self = value;
			if (value) shown_at = ++shown_count;
			Scene.apply_activation(before);
		}

		Component make_component(Type type)
		{
			var prev = Component.owner_in_ctor;
			Component.owner_in_ctor = this;
			try { var c = (Component)Activator.CreateInstance(type, true); c.go = this; components.Add(c); return c; }
			finally { Component.owner_in_ctor = prev; }
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return _transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (find(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = make_component(type);
			Prefab.fill_fields(c, from_prefab);
			Prefab.scene_values(c);
			if (c is MonoBehaviour mb)
			{
				Scene.behaviours.Add(mb);
				if (activeInHierarchy && !mb.destroyed) Scene.awake_and_enable(mb);
			}
			return c;
		}

		internal Component find(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			var c = find(type);
			if (c == null && from_prefab && Prefab.creatable(type)) c = AddComponent(type);
			return c;
		}
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			var c = in_children(type, false).FirstOrDefault();
			if (c == null && from_prefab && Prefab.creatable(type))
				c = transform.FindChild(type.Name).gameObject.AddComponent(type);
			return c;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = in_children(typeof(T), includeInactive).Cast<T>().ToArray();
			// prefab content: an engine or plug-in component the prefab would hold (the game's own lists stay as they are)
			bool engine = typeof(T).Assembly == typeof(Object).Assembly;
			return found.Length == 0 && from_prefab && engine && Prefab.creatable(typeof(T)) ? new[] { GetComponentInChildren<T>() } : found;
		}
		internal IEnumerable<Component> in_children(Type type, bool inactive)
		{
			if (!inactive && !activeInHierarchy && in_scene) yield break;
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
			foreach (var ch in _transform.children.ToArray())
				foreach (var c in ch.gameObject.in_children(type, inactive)) yield return c;
		}
		public T GetComponentInParent<T>()
		{
			for (var t = _transform; t != null; t = t.parent_t)
				if (t.gameObject.activeInHierarchy || !in_scene) { var c = t.gameObject.find(typeof(T)); if (c != null) return (T)(object)c; }
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			if (!Scene.send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string[] parts = name.TrimStart('/').Split('/');
			foreach (var g in Scene.objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy || g.name != parts[0]) continue;
				if (parts.Length == 1) return g;
				if (g.transform.parent_t != null) continue;
				var t = g.transform.find_existing(string.Join("/", parts.Skip(1)));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Scene.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		[ThreadStatic] internal static GameObject owner_in_ctor;
		internal GameObject go;
		public Component() { go = owner_in_ctor; }
		internal virtual void on_cloned() { }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				var mb = this as MonoBehaviour;
				bool was = mb != null && mb.is_live();
				_enabled = value;
				if (mb != null && mb.awoken && go.activeInHierarchy) Scene.enable_changed(mb, was);
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && go != null && go.activeInHierarchy; } }
	}
}
