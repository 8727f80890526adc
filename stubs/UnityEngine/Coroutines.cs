// Stand-in for Unity's coroutines and Invoke timers (Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation, WWW), written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_WaitFrame;
		internal float m_WaitUntil;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
	}

	// The device is online (the store lists its products), but nothing is fetched here: every request is answered at once
	// with an empty page (a coroutine yielding it goes on next frame).
	public class WWW : IDisposable
	{
		public WWW(string url) { }

		public string error { get { return null; } }
		public string data { get { return ""; } }
		public void Dispose() { }
	}

	public static partial class Engine
	{
		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float rate;
		}

		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<InvokeEntry> invokes = new List<InvokeEntry>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy || owner.m_GameObject.m_IsAsset)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_MethodName = methodName;
			co.m_Stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void FinishCoroutine(Coroutine co)
		{
			co.m_Done = true;
			co.m_Stack.Clear();
			coroutines.Remove(co);
		}

		// Runs the coroutine up to its next wait.
		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					FinishCoroutine(co);
					return;
				}
				if (co.m_Done) return;
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) { FinishCoroutine(co); return; }
					continue;
				}
				object y = top.Current;
				co.m_Wait = y;
				co.m_WaitFrame = frameCount;
				WaitForSeconds ws = y as WaitForSeconds;
				if (ws != null) { co.m_WaitUntil = Time.time + ws.m_Seconds; return; }
				Coroutine inner = y as Coroutine;
				if (inner != null) { if (inner.m_Done) continue; return; }
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { co.m_Wait = null; co.m_Stack.Push(nested); continue; }
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.m_Wait;
			if (w is WaitForEndOfFrame) return false;
			if (w is WaitForSeconds) return frameCount > co.m_WaitFrame && Time.time >= co.m_WaitUntil;
			Coroutine inner = w as Coroutine;
			if (inner != null) return inner.m_Done;
			AsyncOperation op = w as AsyncOperation;
			if (op != null) return op.m_Done;
			return frameCount > co.m_WaitFrame;
		}

		static bool OwnerAlive(Coroutine co)
		{
			MonoBehaviour o = co.m_Owner;
			return !o.m_Destroyed && o.m_GameObject != null && o.m_GameObject.activeInHierarchy;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (!OwnerAlive(co)) { FinishCoroutine(co); continue; }
				bool ready = endOfFrame ? co.m_Wait is WaitForEndOfFrame : Ready(co);
				if (ready) Step(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.m_Owner != owner) continue;
				if ((routine != null && co.m_Routine == routine) || (methodName != null && co.m_MethodName == methodName))
					FinishCoroutine(co);
			}
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.m_Owner == owner) FinishCoroutine(co);
		}

		// StartCoroutine("Name", arg): calls the method and returns its IEnumerator.
		internal static IEnumerator CallForRoutine(MonoBehaviour owner, string methodName, object value)
		{
			System.Reflection.MethodInfo m = FindMethod(owner.GetType(), methodName, value != null ? 1 : -1);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : new object[0];
			try { return m.Invoke(owner, args) as IEnumerator; }
			catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float rate)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.method = methodName;
			e.time = Time.time + time;
			e.rate = rate;
			invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			invokes.RemoveAll(e => e.owner == (object)owner && e.method == methodName);
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			return invokes.Exists(e => e.owner == (object)owner && e.method == methodName);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (!invokes.Contains(e)) continue;
				if (e.owner.m_Destroyed) { invokes.Remove(e); continue; }
				if (Time.time < e.time) continue;
				if (e.rate > 0f) e.time += e.rate;
				else invokes.Remove(e);
				if (!CallMessage(e.owner, e.method, null, false))
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
			}
		}
	}
}
