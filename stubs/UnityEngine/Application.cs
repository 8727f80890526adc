// Stand-in for UnityEngine.Application, RuntimePlatform, Screen, Time and Debug (Unity engine), written from the game's calls.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");

		public static string persistentDataPath { get { return s_PersistentDataPath; } }

		// the player stands in for the Android device (AndroidJavaObject answers, Escape is the back key)
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static void LoadLevel(int index) { UnityEngine.SceneManagement.SceneManager.LoadScene(index); }
		public static void LoadLevel(string name) { UnityEngine.SceneManagement.SceneManager.LoadScene(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(levelName); }

		public static void OpenURL(string url) { Engine.Log("OpenURL: " + url); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public enum RuntimePlatform
	{
		Android = 11
	}

	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Time
	{
		static float s_Time, s_UnscaledTime, s_TimeScale = 1f;
		static float s_DeltaTime = 1f / 30f, s_UnscaledDeltaTime = 1f / 30f;

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float unscaledTime { get { return s_UnscaledTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = Math.Max(0f, value); }
		}

		internal static void ResetClock()
		{
			s_Time = s_UnscaledTime = 0f;
			s_DeltaTime = s_UnscaledDeltaTime = Engine.FrameStep;
			s_TimeScale = 1f;
		}

		// End of a frame: the next frame's deltas, and the clocks moved on by them.
		internal static void Advance(float step)
		{
			s_UnscaledDeltaTime = step;
			s_DeltaTime = step * s_TimeScale;
			s_Time += s_DeltaTime;
			s_UnscaledTime += step;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message != null ? message.ToString() : "Null"); }
		public static void LogError(object message) { Engine.Log("Error: " + (message != null ? message.ToString() : "Null")); }
		public static void LogException(Exception exception) { Engine.Log("Exception: " + exception); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
