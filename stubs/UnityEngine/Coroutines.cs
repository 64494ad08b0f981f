// Stand-in for the Unity engine: coroutines, yield instructions and Invoke, run by EngineHost's frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Time here is EngineHost's stepped clock, not real time: each frame adds 1/60 s times
	/// timeScale, so at timeScale 1 a WaitForSeconds(0.5f) resumes on the first stepped frame whose
	/// Time.time is at or past its deadline, about 30 frames later, however long those frames
	/// really took.
	/// </summary>
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object waitingFor;   // what the coroutine yielded last
		internal float resumeAt;      // for WaitForSeconds
		internal int yieldFrame;      // the frame it yielded in
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
	}

	internal static class Coroutines
	{
		internal static List<Coroutine> running = new List<Coroutine>();
		class Invocation { public MonoBehaviour mb; public string method; public float at, repeat; }
		static List<Invocation> invokes = new List<Invocation>();

		internal static void Clear() { running.Clear(); invokes.Clear(); }

		internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!mb.gameObject.activeInHierarchy)
			{
				EngineHost.LogError($"Coroutine couldn't be started because the game object '{mb.name}' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = mb };
			co.stack.Push(routine);
			running.Add(co);
			Step(co);
			return co;
		}

		// Runs the coroutine until it yields something to wait for, or ends.
		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				if (co.stack.Count == 0) { Finish(co); return; }
				var e = co.stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex) { EngineHost.LogException(ex); Finish(co); return; }
				if (!moved) { co.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator sub && !(y is CustomYieldInstruction)) { co.stack.Push(sub); continue; }
				co.waitingFor = y;
				co.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
				else if (y is Coroutine other && !other.done) other.waiters.Add(co);
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			running.Remove(co);
			foreach (var w in co.waiters.ToArray())
				if (!w.done && w.waitingFor == co) Step(w);
			co.waiters.Clear();
		}

		static bool Ready(Coroutine co)
		{
			if (co.yieldFrame >= Time.frameCount) return false;
			switch (co.waitingFor)
			{
				case WaitForSeconds _: return Time.time >= co.resumeAt;
				case WaitForEndOfFrame _: return false;
				case Coroutine other: return other.done;
				case CustomYieldInstruction c: return !c.keepWaiting;
				default: return true;
			}
		}

		// The frame's coroutine pass (after Update), or its end-of-frame pass.
		internal static void Resume(bool endOfFrame)
		{
			foreach (var co in running.ToArray())
			{
				if (co.done || co.owner.destroyed) continue;
				bool ready = endOfFrame ? co.waitingFor is WaitForEndOfFrame : Ready(co);
				if (ready) Step(co);
			}
		}

		internal static void Stop(Coroutine co)
		{
			if (co == null) return;
			co.done = true;
			running.Remove(co);
		}

		internal static void StopAll(MonoBehaviour mb)
		{
			foreach (var co in running.ToArray()) if (co.owner == (object)mb) Stop(co);
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) =>
			invokes.Add(new Invocation { mb = mb, method = method, at = Time.time + time, repeat = repeat });

		internal static void CancelInvoke(MonoBehaviour mb, string method) =>
			invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));

		internal static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv) || Time.time < inv.at) continue;
				if (inv.mb.destroyed) { invokes.Remove(inv); continue; }
				if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
				if (!MessageSender.Send(inv.mb, inv.method, null, false))
					EngineHost.LogError($"Trying to Invoke method: {inv.mb.GetType().Name}.{inv.method} couldn't be called.");
			}
		}
	}
}
