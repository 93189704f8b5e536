// Stand-in for the Unity 5.x engine (UnityEngine.dll): Time (the host's frame clock), Debug (to standard error),
// Application, Screen, SystemInfo, SleepTimeout, PlayerPrefs (a JSON file under persistentDataPath),
// Resources (text files under the resources root; blank prefabs otherwise), TextAsset, ScriptableObject, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		internal static void advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt; unscaledTime += dt;
			deltaTime = dt * timeScale; time += deltaTime;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public static class Application
	{
		static string data_path;
		public static string persistentDataPath
		{
			get { return data_path ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".homerunking"); }
			set { data_path = value; PlayerPrefs.reset(); }
		}
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string version = "1.0";
		public static int targetFrameRate = -1;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); Console.Out.Flush(); }
		public static void Quit() { UnityHost.quit_requested = true; Scene.application_message("OnApplicationQuit", null); }
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "stand-in"; } }
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	// Kept in <persistentDataPath>/playerprefs.json, written through on every change.
	public static class PlayerPrefs
	{
		class Store { public Dictionary<string, int> ints { get; set; } = new(); public Dictionary<string, string> strings { get; set; } = new(); }
		static Store store;
		static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
		internal static void reset() { store = null; }
		static Store prefs
		{
			get
			{
				if (store == null)
				{
					try { store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : null; }
					catch (Exception e) { Debug.LogException(e); }
					store = store ?? new Store();
				}
				return store;
			}
		}
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}
		static void remove(string key) { prefs.ints.Remove(key); prefs.strings.Remove(key); }
		public static void SetString(string key, string value) { remove(key); prefs.strings[key] = value ?? ""; Save(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return prefs.ints.TryGetValue(key, out var v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return prefs.strings.TryGetValue(key, out var v) ? v : defaultValue; }
		public static bool HasKey(string key) { return prefs.ints.ContainsKey(key) || prefs.strings.ContainsKey(key); }
		public static void DeleteAll() { store = new Store(); Save(); }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return data; } }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			o.name = type.Name;
			return o;
		}
	}

	public static class Resources
	{
		static string _root;
		static readonly Dictionary<(string, Type), Object> assets = new Dictionary<(string, Type), Object>();
		internal static string root
		{
			get
			{
				if (_root != null) return _root;
				foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
					for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
					{
						var p = Path.Combine(d.FullName, "src", "Assets", "Resources");
						if (Directory.Exists(p)) return _root = p;
					}
				return _root = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
			}
			set { _root = value; assets.Clear(); }
		}

		static string file_for(string path)
		{
			string full = Path.Combine(root, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir, stem + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
		}

		public static Object Load(string path) { return file_for(path) != null ? Load(path, typeof(TextAsset)) : Load(path, typeof(GameObject)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (type == typeof(Object)) return Load(path);
			if (type == typeof(TextAsset))
			{
				var f = file_for(path);
				return f == null ? null : new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) };
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type)) return scriptable(path, type);
			if (assets.TryGetValue((path, type), out var cached) && cached != null) return cached;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object o;
			if (type == typeof(GameObject)) Prefab.make_children((GameObject)(o = new GameObject(name, false) { from_prefab = true, asset_path = path }));
			else if (typeof(Component).IsAssignableFrom(type)) o = ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
			else { o = (Object)Activator.CreateInstance(type, true); o.name = name; }
			return assets[(path, type)] = o;
		}

		// A ScriptableObject asset: fields set by name from <root>/<path>.json.
		static Object scriptable(string path, Type type)
		{
			var o = ScriptableObject.CreateInstance(type);
			o.name = path.Substring(path.LastIndexOf('/') + 1);
			var f = Path.Combine(root, path + ".json");
			if (!File.Exists(f)) return o;
			using var doc = JsonDocument.Parse(File.ReadAllText(f));
			foreach (var p in doc.RootElement.EnumerateObject())
			{
				FieldInfo fi = null;
				for (var t = type; t != null && fi == null; t = t.BaseType)
					fi = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (fi == null || !fi.IsPublic && !fi.IsDefined(typeof(SerializeField), false)) continue;
				try { fi.SetValue(o, json_value(p.Value, fi.FieldType)); }
				catch (Exception e) { Debug.LogError(type.Name + " field " + p.Name + ": " + e.Message); }
			}
			return o;
		}
		static object json_value(JsonElement v, Type t)
		{
			if (t.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt64()) : Enum.Parse(t, v.GetString(), true);
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.GetBoolean();
			var text = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			return Convert.ChangeType(text, t, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
}
