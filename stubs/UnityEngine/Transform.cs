// Stand-in for the Unity 5.x engine (UnityEngine.dll): Transform, with hierarchy, local/world position,
// rotation and scale; Find/FindChild make blank children on objects that came from a prefab.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parent_t;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parent_t; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while (t.parent_t != null) t = t.parent_t; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parent_t)) return;
			for (var t = p; t != null; t = t.parent_t) if (t == this) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			var before = Scene.snapshot(gameObject);
			parent_t?.children.Remove(this);
			parent_t = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(div(ws.x, ps.x), div(ws.y, ps.y), div(ws.z, ps.z));
			}
			Scene.apply_activation(before);
		}
		static float div(float a, float b) { return b == 0 ? a : a / b; }

		public Vector3 position
		{
			get { return parent_t == null ? localPosition : parent_t.TransformPoint(localPosition); }
			set { localPosition = parent_t == null ? value : parent_t.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parent_t == null ? localRotation : parent_t.rotation * localRotation; }
			set { localRotation = parent_t == null ? value : Quaternion.Inverse(parent_t.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parent_t == null ? localScale : Vector3.Scale(parent_t.lossyScale, localScale); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(div(v.x, s.x), div(v.y, s.y), div(v.z, s.z));
		}

		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(Vector3 euler, Space space) { rotate(Quaternion.Euler(euler), space); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space space) { rotate(Quaternion.AngleAxis(angle, axis), space); }
		void rotate(Quaternion q, Space space)
		{
			if (space == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 p) { if (p != position) rotation = Quaternion.LookRotation(p - position, Vector3.up); }

		// Find / FindChild: a plain lookup; on an object from a prefab, a missing child is made blank.
		public Transform Find(string name) { return find(name, true); }
		public Transform FindChild(string name) { return find(name, true); }
		internal Transform find_existing(string path) { return find(path, false); }
		Transform find(string path, bool create)
		{
			if (path == null) return null;
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (var c in t.children) if (c.gameObject.name == part && !c.destroyed) { next = c; break; }
				if (next == null)
				{
					if (!create || !t.gameObject.from_prefab) return null;
					next = Prefab.blank_child(t, part);
				}
				t = next;
			}
			return t;
		}
	}
}
