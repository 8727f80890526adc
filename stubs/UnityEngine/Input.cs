// Stand-in for UnityEngine.Input, KeyCode, Touch and TouchScreenKeyboard (Unity engine), written from the game's calls.
// The player feeds it (PressKey, Drag), one frame at a time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Ended = 3
	}

	public struct Touch
	{
		internal Vector2 m_Position;
		internal TouchPhase m_Phase;

		public Vector2 position { get { return m_Position; } set { m_Position = value; } }
		public TouchPhase phase { get { return m_Phase; } set { m_Phase = value; } }
	}

	public enum KeyCode
	{
		Escape = 27,
		F = 102, I = 105, M = 109, S = 115, T = 116, X = 120, Z = 122,
		Mouse0 = 323
	}

	public static class Input
	{
		static List<KeyCode> queuedKeys = new List<KeyCode>();
		static List<Vector2[]> queuedGestures = new List<Vector2[]>();
		static Vector2[] gesture;
		static int gestureStep;
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static HashSet<KeyCode> up = new HashSet<KeyCode>();
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static List<Touch> touchList = new List<Touch>();

		// --- host feeding (not Unity's)

		// GetKeyDown(k) during the next frame, GetKeyUp the frame after.
		public static void PressKey(KeyCode k) { queuedKeys.Add(k); }

		// A finger put down at the first point, moved through the others a frame each, lifted the frame after the last.
		public static void Drag(params Vector2[] points) { queuedGestures.Add(points); }

		internal static void ResetState()
		{
			queuedKeys.Clear();
			queuedGestures.Clear();
			gesture = null;
			down.Clear();
			up.Clear();
			held.Clear();
			touchList.Clear();
		}

		internal static void BeginFrame()
		{
			up.Clear();
			foreach (KeyCode k in down) if (k != KeyCode.Mouse0) up.Add(k);
			held.ExceptWith(up);
			down.Clear();
			List<Touch> next = new List<Touch>();
			if (gesture == null && queuedGestures.Count > 0)
			{
				gesture = queuedGestures[0];
				queuedGestures.RemoveAt(0);
				gestureStep = 0;
			}
			if (gesture != null)
			{
				Touch t = new Touch();
				t.m_Position = gesture[Math.Min(gestureStep, gesture.Length - 1)];
				t.m_Phase = gestureStep == 0 ? TouchPhase.Began : gestureStep < gesture.Length ? TouchPhase.Moved : TouchPhase.Ended;
				next.Add(t);
				if (t.m_Phase == TouchPhase.Began)
				{
					down.Add(KeyCode.Mouse0);
					held.Add(KeyCode.Mouse0);
				}
				else if (t.m_Phase == TouchPhase.Ended)
				{
					up.Add(KeyCode.Mouse0);
					held.Remove(KeyCode.Mouse0);
					gesture = null;
				}
				gestureStep++;
			}
			touchList = next;
			if (queuedKeys.Count > 0)
			{
				foreach (KeyCode k in queuedKeys)
				{
					down.Add(k);
					held.Add(k);
				}
				queuedKeys.Clear();
			}
		}

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		public static bool anyKey { get { return held.Count > 0; } }

		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

		public static int touchCount { get { return touchList.Count; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static Touch GetTouch(int index) { return touchList[index]; }
	}

	public class TouchScreenKeyboard
	{
		public static bool hideInput { get; set; }
	}
}
