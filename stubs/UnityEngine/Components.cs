// Stand-in for the Unity 5.x engine (UnityEngine.dll): rendering, camera, animation, audio, particles, physics
// and layers. Plain: they keep what is set on them and do nothing visible; the camera maps points with a simple
// perspective (or orthographic) projection; Physics.Raycast finds nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		public float fieldOfView = 60f;
		public float orthographicSize = 5f;
		public bool orthographic;
		public float depth;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				foreach (var g in Scene.objects)
					if (g.tag == "MainCamera" && g.activeInHierarchy && g.find(typeof(Camera)) is Camera c && c.enabled) return c;
				return null;
			}
		}
		public float aspect { get { return Screen.width * rect.width / Mathf.Max(1f, Screen.height * rect.height); } }
		public void Render() { }

		// Half size of the view at distance z (orthographic: fixed).
		Vector2 half(float z)
		{
			float h = orthographic ? orthographicSize : Mathf.Max(Mathf.Abs(z), 1e-5f) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var t = transform;
			var v = Quaternion.Inverse(t.rotation) * (p - t.position);
			var h = half(v.z);
			return new Vector3(0.5f + v.x / (2f * h.x), 0.5f + v.y / (2f * h.y), v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			var h = half(p.z);
			var v = new Vector3((p.x - 0.5f) * 2f * h.x, (p.y - 0.5f) * 2f * h.y, p.z);
			return transform.position + transform.rotation * v;
		}
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
	}

	public class Renderer : Component
	{
		Material[] mats;
		public bool enabled = true;
		public Material material { get { return materials[0]; } set { materials = new[] { value }; } }
		public Material[] materials
		{
			get { return mats ?? (mats = new[] { new Material((Shader)null) { name = (go?.name ?? "") + " (Instance)" } }); }
			set { mats = value; }
		}
	}
	public class MeshRenderer : Renderer { }

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; name = source.name; offsets = new Dictionary<string, Vector2>(source.offsets); }
		public void SetTextureOffset(string name, Vector2 offset) { offsets[name] = offset; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public readonly TextureFormat format;
		Texture2D() { } // a texture asset (Resources.Load): blank
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		// A blank (black, opaque) PNG of this size.
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(1, width), h = Math.Max(1, height);
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = 0; y < h; y++) z.Write(new byte[1 + w * 3], 0, 1 + w * 3);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			chunk(png, "IHDR", be(w).Concat(be(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
			chunk(png, "IDAT", raw.ToArray());
			chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static byte[] be(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
		static void chunk(Stream s, string type, byte[] data)
		{
			var td = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			s.Write(be(data.Length), 0, 4); s.Write(td, 0, td.Length);
			uint c = 0xFFFFFFFF;
			foreach (var b in td) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
			s.Write(be((int)~c), 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public readonly int depth;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
	}

	// ---- animation ----
	public class AnimationClip : Object
	{
		public float length = 1f;
	}
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float speed = 1f;
		public float time;
	}
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationClip default_clip;
		internal override void on_cloned() { states = new Dictionary<string, AnimationState>(); }
		float started_at = float.NegativeInfinity;
		string playing;
		public AnimationClip clip
		{
			get { return default_clip ?? (default_clip = new AnimationClip { name = gameObject != null ? gameObject.name.Replace("(Clone)", "") : "clip" }); }
			set { default_clip = value; }
		}
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out var s))
					states[name] = s = new AnimationState { name = name, clip = clip.name == name ? clip : new AnimationClip { name = name } };
				return s;
			}
		}
		public bool isPlaying { get { return playing != null && Time.time - started_at < this[playing].length; } }
		public bool Play() { return Play(clip.name); }
		public bool Play(string animation) { playing = animation; started_at = Time.time; return true; }
		public void Rewind() { started_at = Time.time; }
		public void Stop() { playing = null; }
	}

	public class RuntimeAnimatorController : Object { }
	public struct AnimatorStateInfo
	{
		internal int hash;
		public float length { get; internal set; }
		public float normalizedTime { get; internal set; }
	}
	public class Animator : Behaviour
	{
		string state;
		float state_since;
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; state_since = Time.time; }
		public void Stop() { state = null; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			// Every state stands for a clip of one second.
			return state == null ? new AnimatorStateInfo() : new AnimatorStateInfo { hash = state.GetHashCode(), length = 1f, normalizedTime = (Time.time - state_since) * speed };
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
	}

	// ---- audio ----
	public class AudioClip : Object
	{
		public float length;
	}
	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
	public class AudioSource : Behaviour
	{
		float play_at = float.PositiveInfinity;
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool playOnAwake = true, loop, mute;
		public bool isPlaying
		{
			get { return clip != null && Time.unscaledTime >= play_at && (loop || Time.unscaledTime <= play_at + clip.length); }
		}
		public void Play() { play_at = Time.unscaledTime; }
		public void PlayDelayed(float delay) { play_at = Time.unscaledTime + delay; }
		public void Pause() { play_at = float.PositiveInfinity; }
		public void Stop() { play_at = float.PositiveInfinity; }
	}

	// ---- particles ----
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	// ---- physics ----
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public float mass = 1f;
		public Vector3 velocity;
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			float m = Mathf.Max(mass, 1e-5f);
			velocity += mode == ForceMode.VelocityChange ? force : mode == ForceMode.Impulse ? force / m
				: mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force * Time.fixedDeltaTime / m;
		}
	}
	public class Collider : Component
	{
		public bool enabled = true;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider?.transform; } }
	}
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
	}

	// The layers of the game's project; Unity's built-in ones keep their numbers.
	public struct LayerMask
	{
		static readonly string[] names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"character", "Char", "ball", "BG_a", "homerun", "fense", "adballoon", "LayerApp", "UI_FOR_CAPTURE", "ui_for_capture" };
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (var n in layerNames ?? new string[0]) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	// ---- device ----
	public static class Handheld
	{
		public static void Vibrate() { }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}
	public class Text : Graphic
	{
		public string text = "";
	}
}

namespace UnityEngine.Rendering
{
	// Imported by CCameraCapture; nothing in it is referenced.
	internal enum UsingOnly { }
}
