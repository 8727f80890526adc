// Stand-in for UnityEngine.Input, KeyCode, Touch and TouchScreenKeyboard (Unity engine), written from the game's calls.
// The player feeds it (PressKey, Tap), one frame at a time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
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
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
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

		// Next frame: one touch Began at pos and mouse button 0 down; the frame after: touch Ended and mouse button 0 up.
		public static void Tap(Vector2 screenPos) { Drag(screenPos); }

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
