// Stand-in for the Unity 5.x engine's player loop: the scene lists, lifecycle messages, coroutine/Invoke
// scheduling, destroy, Instantiate and the prefab stand-in. UnityHost is this stand-in's own host-facing API
// (not Unity's), used by host/ and tests to set up paths and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class UnityHost
	{
		public static bool quit_requested;

		public static void Setup(string resources_root, string persistent_data_path)
		{
			if (resources_root != null) Resources.root = resources_root;
			if (persistent_data_path != null) Application.persistentDataPath = persistent_data_path;
		}

		// the order in which objects were last set active, for showing what is open in the order shown
		public static int shown_order(GameObject g) { return g.shown_at; }

		public static IEnumerable<GameObject> root_objects()
		{
			return Scene.objects.Where(g => !g.destroyed && g.transform.parent_t == null).ToArray();
		}

		public static void set_mouse_button(int button, bool pressed) { Input.set_button(button, pressed); }
		public static void press_key(KeyCode key) { Input.press(key); }

		public static void Frame(float dt) { Scene.frame(dt); }
	}

	internal static class Scene
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, float at)> pending_destroy = new List<(Object, float)>();
		internal static readonly List<Invoke> invokes = new List<Invoke>();
		internal static bool in_end_of_frame;
		internal class Invoke { internal MonoBehaviour owner; internal string method; internal float time, rate; }

		// ---- reflection ----
		static readonly Dictionary<(Type, string, bool), MethodInfo> message_cache = new Dictionary<(Type, string, bool), MethodInfo>();
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The most derived method of that name: with one parameter preferred when an argument is given.
		static MethodInfo find_method(Type type, string name, bool has_arg)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var ms = t.GetMethods(ALL).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToArray();
				if (ms.Length == 0) continue;
				return ms.FirstOrDefault(m => m.GetParameters().Length == (has_arg ? 1 : 0)) ?? ms[0];
			}
			return null;
		}
		internal static MethodInfo lookup(Type type, string name, bool has_arg = false)
		{
			var key = (type, name, has_arg);
			if (!message_cache.TryGetValue(key, out var m)) message_cache[key] = m = find_method(type, name, has_arg);
			return m;
		}
		// Calls a method by name; an IEnumerator result is started as a coroutine. Exceptions are logged.
		internal static bool call(MonoBehaviour mb, MethodInfo m, object arg)
		{
			if (m == null) return false;
			try
			{
				var ps = m.GetParameters();
				object a = ps.Length == 0 ? null : arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
				var r = m.Invoke(mb, ps.Length == 0 ? null : new[] { a });
				if (r is IEnumerator e) mb.start(e, null);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}
		internal static void message(MonoBehaviour mb, string name, object arg = null) { call(mb, lookup(mb.GetType(), name), arg); }
		internal static bool send(GameObject g, string name, object arg)
		{
			bool any = false;
			foreach (var c in g.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
					any |= call(mb, lookup(mb.GetType(), name, arg != null), arg);
			return any;
		}

		// ---- lifecycle ----
		internal static void awake_and_enable(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; message(mb, "Awake"); }
			if (!mb.enable_called && mb.is_live()) { mb.enable_called = true; message(mb, "OnEnable"); }
		}
		internal static void enable_changed(MonoBehaviour mb, bool was)
		{
			bool now = mb.is_live();
			if (now && !mb.enable_called) { mb.enable_called = true; message(mb, "OnEnable"); }
			else if (!now && mb.enable_called) { mb.enable_called = false; message(mb, "OnDisable"); }
		}
		static void disable(MonoBehaviour mb)
		{
			if (mb.enable_called) { mb.enable_called = false; message(mb, "OnDisable"); }
			foreach (var c in coroutines.ToArray()) if (c.owner == mb) c.finish();
		}
		internal static List<(GameObject, bool)> snapshot(GameObject root)
		{
			var list = new List<(GameObject, bool)>();
			void walk(Transform t) { list.Add((t.gameObject, t.gameObject.activeInHierarchy)); foreach (var ch in t.children) walk(ch); }
			walk(root.transform);
			return list;
		}
		internal static void apply_activation(List<(GameObject, bool)> before)
		{
			foreach (var (g, was) in before)
			{
				bool now = g.activeInHierarchy;
				if (now == was) continue;
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed)
					{
						if (now) { if (g.activeInHierarchy) awake_and_enable(mb); }
						else disable(mb);
					}
			}
		}

		// ---- destroy ----
		internal static void destroy_now(Object o)
		{
			if (o == null) return;
			if (o is GameObject g)
			{
				var t = g.transform;
				foreach (var ch in t.children.ToArray()) destroy_now(ch.gameObject);
				foreach (var c in g.components.ToArray()) destroy_component(c);
				t.parent_t?.children.Remove(t);
				t.parent_t = null;
				objects.Remove(g);
				g.destroyed = true;
			}
			else if (o is Transform tr) destroy_now(tr.gameObject);
			else if (o is Component c) { destroy_component(c); c.go?.components.Remove(c); }
			else o.destroyed = true;
		}
		static void destroy_component(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				disable(mb);
				invokes.RemoveAll(i => i.owner == mb);
				if (mb.awoken) message(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		// ---- the frame ----
		internal static void frame(float dt)
		{
			Time.advance(dt);
			Input.begin_frame();
			sweep();
			foreach (var mb in behaviours.ToArray())
				if (mb.is_live() && !mb.started)
				{
					mb.started = true;
					var m = lookup(mb.GetType(), "Start");
					if (m != null) call(mb, m, null);
				}
			each("FixedUpdate");
			each("Update");
			foreach (var i in invokes.ToArray())
				if (Time.time >= i.time && invokes.Contains(i))
				{
					if (i.rate > 0) i.time += Math.Max(i.rate, 1e-4f); else invokes.Remove(i);
					if (!i.owner.destroyed) call(i.owner, lookup(i.owner.GetType(), i.method), null);
				}
			foreach (var c in coroutines.ToArray()) if (c.ready()) c.step();
			each("LateUpdate");
			// as Unity: what was Destroy'd this frame is gone before the end-of-frame coroutines run
			foreach (var d in pending_destroy.ToArray())
				if (Time.time >= d.at) { pending_destroy.Remove(d); destroy_now(d.obj); }
			in_end_of_frame = true;
			foreach (var c in coroutines.ToArray()) if (!c.done && c.end_of_frame && Time.frameCount >= c.resume_frame) c.step();
			in_end_of_frame = false;
			Input.end_frame();
		}
		static void each(string name)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.started && mb.is_live()) { var m = lookup(mb.GetType(), name); if (m != null) call(mb, m, null); }
		}
		static void sweep() { behaviours.RemoveAll(b => b.destroyed); }

		internal static void application_message(string name, object arg)
		{
			foreach (var mb in behaviours.ToArray()) if (mb.is_live()) message(mb, name, arg);
		}

		// ---- Instantiate ----
		internal static Object instantiate(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject g) return clone_root(g, parent);
			if (original is Component c)
			{
				clone_root(c.gameObject, parent, out var map);
				return map[c];
			}
			var o = (Object)clone_object(original);
			o.name = original.name + "(Clone)";
			return o;
		}
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object clone_object(object o) { return memberwise.Invoke(o, null); }

		static GameObject clone_root(GameObject src, Transform parent) { return clone_root(src, parent, out _); }
		static GameObject clone_root(GameObject src, Transform parent, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var copy = clone_tree(src, map, src.from_prefab || !src.in_scene);
			copy.name = src.name + "(Clone)";
			if (parent != null) { copy.transform.parent_t = parent; parent.children.Add(copy.transform); }
			foreach (var kv in map) if (kv.Value is Component cc && !(cc is Transform)) remap(cc, map);
			foreach (var kv in map.ToArray())
				if (kv.Value is GameObject cg && cg.activeInHierarchy)
					foreach (var comp in cg.components.ToArray())
						if (comp is MonoBehaviour mb && !mb.destroyed && cg.activeInHierarchy) awake_and_enable(mb);
			return copy;
		}
		static GameObject clone_tree(GameObject src, Dictionary<Object, Object> map, bool prefab)
		{
			var g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, active_self = src.active_self, from_prefab = prefab, asset_path = src.asset_path };
			map[src] = g;
			var st = src.transform;
			g.transform.localPosition = st.localPosition; g.transform.localRotation = st.localRotation; g.transform.localScale = st.localScale;
			map[st] = g.transform;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var cc = (Component)clone_object(c);
				cc.go = g;
				cc.on_cloned();
				if (cc is MonoBehaviour mb) { mb.awoken = mb.started = mb.enable_called = false; behaviours.Add(mb); }
				g.components.Add(cc);
				map[c] = cc;
			}
			foreach (var ch in st.children)
			{
				var cg = clone_tree(ch.gameObject, map, prefab);
				cg.transform.parent_t = g.transform;
				g.transform.children.Add(cg.transform);
			}
			return g;
		}
		// Field references into the cloned hierarchy point to the clones; arrays and lists are copied.
		static void remap(Component c, Dictionary<Object, Object> map)
		{
			for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(ALL))
				{
					if (f.IsInitOnly || f.IsLiteral) continue;
					object v = f.GetValue(c);
					if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(c, n); }
					else if (v is Array a)
					{
						var na = (Array)a.Clone();
						for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object e && map.TryGetValue(e, out var n)) na.SetValue(n, i);
						f.SetValue(c, na);
					}
					else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						var nl = (IList)Activator.CreateInstance(v.GetType());
						foreach (var e in l) nl.Add(e is Object eo && map.TryGetValue(eo, out var n) ? n : e);
						f.SetValue(c, nl);
					}
				}
		}
	}

	// The prefab stand-in: objects from Resources.Load / Instantiate of a prefab make children and components on first ask.
	internal static class Prefab
	{
		[ThreadStatic] static List<Type> filling;

		internal static bool creatable(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform)
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		internal static Transform blank_child(Transform parent, string name)
		{
			var g = new GameObject(name, parent.gameObject.in_scene) { from_prefab = true, layer = parent.gameObject.layer };
			g.transform.parent_t = parent;
			parent.children.Add(g.transform);
			return g.transform;
		}

		// Unity's serializer leaves no serialized array, list, [Serializable] class or string null;
		// on a prefab object, unset GameObject/Component fields also get a blank child named after the field (before Awake).
		internal static void fill_fields(Component c, bool from_prefab)
		{
			filling = filling ?? new List<Type>();
			if (filling.Count >= 4 || filling.Contains(c.GetType())) return;
			filling.Add(c.GetType());
			try { fill_object(c, c.GetType(), c.transform, "", from_prefab); }
			finally { filling.Remove(c.GetType()); }
		}

		// Prefab data that the code needs (plainest form): <Resources>/<asset path>.prefab.json,
		// {"children": ["a/b/1", ...], "CType": {"field": value, ...}}: children made in that order, and the serialized
		// values of a component of that type added to the prefab's root object.
		// read once a file: every object cloned from a prefab carries its asset path
		static readonly Dictionary<string, System.Text.Json.JsonElement?> data_cache = new Dictionary<string, System.Text.Json.JsonElement?>();
		static System.Text.Json.JsonElement? data(string asset_path)
		{
			if (asset_path == null) return null;
			string file = System.IO.Path.Combine(Resources.root, asset_path + ".prefab.json");
			if (!data_cache.TryGetValue(file, out var d))
				data_cache[file] = d = System.IO.File.Exists(file) ? System.Text.Json.JsonDocument.Parse(System.IO.File.ReadAllText(file)).RootElement : (System.Text.Json.JsonElement?)null;
			return d;
		}
		internal static void make_children(GameObject asset) { make(asset, data(asset.asset_path)); }
		// a child is a path, or {"path": "a/b", "tag": "t", "position": [x, y, z], "components": [...]} for what it holds;
		// "components": ["TypeName", ...]: scripts the object holds (added in that order)
		static void make(GameObject g, System.Text.Json.JsonElement? data)
		{
			if (!(data is System.Text.Json.JsonElement d)) return;
			if (d.TryGetProperty("tag", out var tag)) g.tag = tag.GetString();
			if (d.TryGetProperty("position", out var p)) g.transform.localPosition = new Vector3(p[0].GetSingle(), p[1].GetSingle(), p[2].GetSingle());
			if (d.TryGetProperty("children", out var children))
				foreach (var c in children.EnumerateArray())
					if (c.ValueKind == System.Text.Json.JsonValueKind.String) g.transform.FindChild(c.GetString());
					else make(g.transform.FindChild(c.GetProperty("path").GetString()).gameObject, c);
			if (d.TryGetProperty("components", out var components))
				foreach (var n in components.EnumerateArray())
					g.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n.GetString())).First(t => t != null));
		}
		internal static void scene_values(Component c)
		{
			if (!(data(c.gameObject.asset_path) is System.Text.Json.JsonElement d) || !d.TryGetProperty(c.GetType().Name, out var values)) return;
			var options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
			foreach (var p in values.EnumerateObject())
				for (var t = c.GetType(); t != null; t = t.BaseType)
					if (t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
					{
						f.SetValue(c, System.Text.Json.JsonSerializer.Deserialize(p.Value.GetRawText(), f.FieldType, options));
						break;
					}
		}

		static void fill_object(object target, Type type, Transform owner, string prefix, bool from_prefab)
		{
			for (var t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					var ft = f.FieldType;
					object v = f.GetValue(target);
					if (v is Object o ? o != null : v != null) continue;
					string name = prefix + f.Name;
					if (ft.IsArray && from_prefab && blank(owner, name + "_0", ft.GetElementType()) is object one)
					{
						var a = Array.CreateInstance(ft.GetElementType(), 1);
						a.SetValue(one, 0);
						f.SetValue(target, a);
					}
					else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
					else if (ft == typeof(string)) f.SetValue(target, "");
					else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object inner = Activator.CreateInstance(ft);
						f.SetValue(target, inner);
						if (prefix.Length < 40) fill_object(inner, ft, owner, name + "_", from_prefab);
					}
					else if (from_prefab && blank(owner, name, ft) is object b) f.SetValue(target, b);
				}
		}

		// A blank object of a GameObject/Component type, on a child named after the field (null for other types).
		static object blank(Transform owner, string name, Type t)
		{
			if (t == typeof(GameObject)) return owner.FindChild(name).gameObject;
			if (t == typeof(Transform)) return owner.FindChild(name);
			// network objects come only from PhotonNetwork.Instantiate, never from prefab data
			if (creatable(t) && !typeof(Photon.MonoBehaviour).IsAssignableFrom(t)) return owner.FindChild(name).gameObject.GetComponent(t);
			return null;
		}
	}
}
