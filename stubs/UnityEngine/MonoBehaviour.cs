// Stand-ins for UnityEngine.MonoBehaviour (script component: lifecycle messages found by reflection,
// coroutines, Invoke) and the coroutine yield types. The frame loop itself is in EngineHost.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_isEnabled; // OnEnable called, OnDisable not yet
		internal bool m_started;

		public static void print(object message) { Debug.Log(message); }

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineHost.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			IEnumerator routine;
			try { routine = (IEnumerator)m.Invoke(this, args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
			return Begin(routine, methodName);
		}

		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (m_go == null || !m_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			EngineHost.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, methodName); }

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in EngineHost.coroutines) if (c.owner == this && c.Contains(routine)) c.done = true;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }

		public void StopAllCoroutines() { EngineHost.StopCoroutines(this, null); }

		// ---- invoke ----
		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.invokes.Add(new EngineHost.InvokeEntry { target = this, method = methodName, time = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke() { EngineHost.invokes.RemoveAll(e => e.target == this); }

		public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(e => e.target == this && e.method == methodName); }

		public bool IsInvoking() { return EngineHost.invokes.Exists(e => e.target == this); }

		public bool IsInvoking(string methodName) { return EngineHost.invokes.Exists(e => e.target == this && e.method == methodName); }
	}

	public class YieldInstruction
	{
	}

	/// <summary>Waits the given seconds of scaled game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Resumes at the end of the frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A running coroutine: a stack of iterators (nested ones on top) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal bool done;
		readonly System.Collections.Generic.List<IEnumerator> stack = new System.Collections.Generic.List<IEnumerator>();
		object wait;
		float waitUntil;
		int waitFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Add(routine);
		}

		internal bool Contains(IEnumerator routine) { return stack.Contains(routine); }

		/// <summary>Whether what it waits for is over; endOfFrame: the end-of-frame pass.</summary>
		internal bool Ready(bool endOfFrame)
		{
			if (owner == null) { done = true; return false; }
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (wait is WaitForSeconds) return Time.time >= waitUntil;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is WWW) return ((WWW)wait).isDone;
			if (wait is AssetBundleRequest) return ((AssetBundleRequest)wait).isDone;
			return Time.frameCount > waitFrame;
		}

		/// <summary>Runs the top iterator to its next yield.</summary>
		internal void Step()
		{
			while (!done)
			{
				if (owner == null) { done = true; return; }
				IEnumerator top = stack[stack.Count - 1];
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					done = true; // an exception ends the whole coroutine
					EngineHost.Report(e);
					return;
				}
				if (done) return;
				if (!more)
				{
					stack.RemoveAt(stack.Count - 1);
					if (stack.Count == 0)
					{
						done = true;
						// a coroutine that yielded this one goes on in the same frame
						foreach (Coroutine c in EngineHost.coroutines.ToArray()) if (c.wait == this && !c.done) c.Step();
						return;
					}
					continue; // the parent goes on at once
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					stack.Add((IEnumerator)y);
					continue;
				}
				wait = y;
				waitFrame = Time.frameCount;
				if (y is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}
	}
}
