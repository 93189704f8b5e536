// Stand-in for the Unity 5.x engine (UnityEngine.dll): MonoBehaviour, coroutines (Coroutine, YieldInstruction,
// WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, WaitUntil, WaitWhile) and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method_name;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, end_of_frame;
		internal int resume_frame;
		internal float resume_time;
		internal object waiting;    // Coroutine or WWW

		internal bool ready()
		{
			if (done || end_of_frame || Time.frameCount < resume_frame || Time.time < resume_time) return false;
			if (waiting is Coroutine c) return c.done;
			if (waiting is WWW w) return w.wait();	// the next frame has the answer: runs don't hang on the machine's speed
			return true;
		}

		// Runs up to the next yield and records what it waits for.
		internal void step()
		{
			end_of_frame = false; waiting = null; resume_time = 0;
			while (!done)
			{
				var top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); finish(); return; }
				if (done) return;
				if (!moved) { stack.Pop(); if (stack.Count == 0) { finish(); return; } continue; }
				object y = top.Current;
				if (y is IEnumerator e2) { stack.Push(e2); continue; }
				if (y is Coroutine c) { if (c.done) continue; waiting = c; resume_frame = Time.frameCount + 1; return; }
				if (y is WaitForEndOfFrame) { end_of_frame = true; resume_frame = Time.frameCount + (Scene.in_end_of_frame ? 1 : 0); return; }
				if (y is WaitForSeconds s) resume_time = Time.time + s.seconds;
				if (y is WWW w) waiting = w;
				resume_frame = Time.frameCount + 1;
				return;
			}
		}
		internal void finish() { done = true; Scene.coroutines.Remove(this); }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enable_called;

		internal bool is_live() { return !destroyed && enabled && go != null && go.activeInHierarchy; }

		public Coroutine StartCoroutine(IEnumerator routine) { return start(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Scene.lookup(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
			return r == null ? null : start(r, methodName);
		}
		internal Coroutine start(IEnumerator routine, string method_name)
		{
			if (routine == null) return null;
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, root = routine, method_name = method_name };
			c.stack.Push(routine);
			Scene.coroutines.Add(c);
			c.step();
			return c;
		}
		public void StopCoroutine(IEnumerator routine) { stop_where(c => c.root == routine); }
		public void StopCoroutine(Coroutine routine) { stop_where(c => c == routine); }
		public void StopCoroutine(string methodName) { stop_where(c => c.method_name == methodName); }
		public void StopAllCoroutines() { stop_where(c => true); }
		void stop_where(Func<Coroutine, bool> which)
		{
			foreach (var c in Scene.coroutines.ToArray()) if (c.owner == this && which(c)) c.finish();
		}

		public void Invoke(string methodName, float time) { Scene.invokes.Add(new Scene.Invoke { owner = this, method = methodName, time = Time.time + time, rate = -1 }); }

		public static void print(object message) { Debug.Log(message); }
	}
}
