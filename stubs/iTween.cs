// Stand-in for iTween (Pixelplacement), with iTweenEvent and iTweenPath, as the pitch uses them (CBall.cs,
// CPlayManager.cs): iTweenEvent.Play() moves its object along the named iTweenPath over Values["time"] seconds
// on the frame clock (an iTween component added to the object; Catmull-Rom through the nodes as iTween does),
// then sends Values["oncomplete"] if one is set. Destroying the iTween component stops the move; iTween.Pause
// holds it. Paths are scene data: src/Assets/Resources/paths/itween_paths.json ({"name": [[x,y,z], ...]}).
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// Only the default (first) ease is ever in play: CPlayManager's pitching_easetype is a scene value.
	public enum EaseType { linear }

	private Vector3[] points;          // path with iTween's two extrapolated control points
	private float time;
	private float running_time;
	private bool is_paused;
	private string oncomplete;
	private GameObject oncompletetarget;
	private object oncompleteparams;

	public static void Pause(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.is_paused = true;
		}
	}

	internal void move_along(Vector3[] path, float time, string oncomplete, GameObject oncompletetarget, object oncompleteparams)
	{
		points = new Vector3[path.Length + 2];
		Array.Copy(path, 0, points, 1, path.Length);
		points[0] = path[0] + (path[0] - path[1]);
		points[points.Length - 1] = path[path.Length - 1] + (path[path.Length - 1] - path[path.Length - 2]);
		this.time = time;
		this.oncomplete = oncomplete;
		this.oncompletetarget = oncompletetarget;
		this.oncompleteparams = oncompleteparams;
		running_time = 0f;
		transform.position = path[0];
	}

	internal void stop_now()
	{
		points = null;
	}

	private void Update()
	{
		if (points == null || is_paused)
		{
			return;
		}

		running_time += Time.deltaTime;
		float t = time <= 0f ? 1f : Mathf.Clamp01(running_time / time);
		transform.position = interp(points, t);
		if (t < 1f)
		{
			return;
		}

		points = null;
		if (!string.IsNullOrEmpty(oncomplete))
		{
			GameObject target = oncompletetarget != null ? oncompletetarget : gameObject;
			target.SendMessage(oncomplete, oncompleteparams, SendMessageOptions.DontRequireReceiver);
		}
		Destroy(this);
	}

	// iTween's CRSpline interpolation: every section between two nodes takes an equal share of the time.
	private static Vector3 interp(Vector3[] pts, float t)
	{
		int sections = pts.Length - 3;
		int current = Mathf.Min(Mathf.FloorToInt(t * sections), sections - 1);
		float u = t * sections - current;
		Vector3 a = pts[current], b = pts[current + 1], c = pts[current + 2], d = pts[current + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}
}

public class iTweenEvent : MonoBehaviour
{
	public bool playAutomatically = true;
	public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

	// Moves this object along the path named by Values["path"] over Values["time"] seconds.
	public void Play()
	{
		foreach (iTween old in GetComponents<iTween>())
		{
			old.stop_now();
			Destroy(old);
		}

		Vector3[] path = iTweenPath.GetPath((string)Values["path"]);
		float time = Values.TryGetValue("time", out object t) ? Convert.ToSingle(t) : 1f;
		gameObject.AddComponent<iTween>().move_along(path, time, value("oncomplete") as string, value("oncompletetarget") as GameObject, value("oncompleteparams"));
	}

	private object value(string key)
	{
		return Values.TryGetValue(key, out object v) ? v : null;
	}
}

public static class iTweenPath
{
	private static Dictionary<string, Vector3[]> paths;

	// The nodes of the named path (names match case-insensitively, as in iTween); null if there is none.
	public static Vector3[] GetPath(string requestedName)
	{
		if (paths == null)
		{
			paths = new Dictionary<string, Vector3[]>(StringComparer.OrdinalIgnoreCase);
			TextAsset asset = Resources.Load<TextAsset>("paths/itween_paths");
			foreach (KeyValuePair<string, float[][]> entry in JsonSerializer.Deserialize<Dictionary<string, float[][]>>(asset.text))
			{
				paths[entry.Key] = Array.ConvertAll(entry.Value, p => new Vector3(p[0], p[1], p[2]));
			}
		}
		return paths.TryGetValue(requestedName, out Vector3[] nodes) ? nodes : null;
	}
}
