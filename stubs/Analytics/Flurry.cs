// Stand-in for the Flurry Analytics Unity wrapper (Analytics: IAnalytics, Flurry, FlurryAndroid, MonoSingleton<T>), written from the game's calls.
// Flurry prints what it is told.
using UnityEngine;

namespace Analytics
{
	public interface IAnalytics
	{
		void StartSession(string apiKeyIOS, string apiKeyAndroid);
		void LogEvent(string eventName);
		void BeginLogEvent(string eventName);
		void EndLogEvent(string eventName);
	}

	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject obj = new GameObject(typeof(T).Name);
					instance = obj.AddComponent<T>();
					DontDestroyOnLoad(obj);
				}
				return instance;
			}
		}
	}

	public class Flurry : MonoSingleton<Flurry>, IAnalytics
	{
		public void StartSession(string apiKeyIOS, string apiKeyAndroid)
		{
			Debug.Log("Flurry: session started");
		}

		public void LogEvent(string eventName)
		{
			Debug.Log("Flurry: event " + eventName);
		}

		public void BeginLogEvent(string eventName)
		{
			Debug.Log("Flurry: timed event " + eventName + " begins");
		}

		public void EndLogEvent(string eventName)
		{
			Debug.Log("Flurry: timed event " + eventName + " ends");
		}
	}

	public static class FlurryAndroid
	{
		public static void SetLogEnabled(bool enabled)
		{
		}
	}
}
