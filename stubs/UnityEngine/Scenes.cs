// Stand-in for UnityEngine.SceneManagement (Scene, SceneManager) and Unity's scene loading, written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal int m_Index;

		public int buildIndex { get { return m_Index; } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			Scene s = new Scene();
			s.m_Index = Engine.activeSceneIndex;
			return s;
		}

		public static void LoadScene(string sceneName) { Engine.RequestLoad(Engine.SceneIndex(sceneName), sceneName, null); }
		public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex, "#" + sceneBuildIndex, null); }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestLoad(Engine.SceneIndex(sceneName), sceneName, op);
			return op;
		}	}
}

namespace UnityEngine
{
	public static partial class Engine
	{
		static List<string> sceneNames = new List<string>();
		static List<Action> sceneBuilders = new List<Action>();
		internal static int activeSceneIndex = -1;
		static int pendingLoad = -1;
		static AsyncOperation pendingOp;

		public static void RegisterScene(string name, Action build)
		{
			sceneNames.Add(name);
			sceneBuilders.Add(build);
		}

		// Loads build index 0, as Unity's player does at start. Runs no frame.
		public static void Boot()
		{
			LoadNow(0, false);
		}

		static void ResetScenes()
		{
			sceneNames.Clear();
			sceneBuilders.Clear();
			activeSceneIndex = -1;
			pendingLoad = -1;
			pendingOp = null;
		}

		internal static int SceneIndex(string name) { return sceneNames.IndexOf(name); }

		// The load happens at the start of the next frame.
		internal static void RequestLoad(int index, string asked, AsyncOperation op)
		{
			if (index < 0 || index >= sceneNames.Count)
			{
				Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			pendingLoad = index;
			pendingOp = op;
		}

		static void RunPendingLoad()
		{
			if (pendingLoad < 0) return;
			int index = pendingLoad;
			AsyncOperation op = pendingOp;
			pendingLoad = -1;
			pendingOp = null;
			LoadNow(index, true);
			if (op != null) op.m_Done = true;
		}

		static void LoadNow(int index, bool sendLevelWasLoaded)
		{
			// Unload: every scene object not kept by DontDestroyOnLoad.
			foreach (GameObject root in RootObjects())
				if (!root.m_DontDestroy) DestroyNow(root);
			ResetTriggerPairs();
			activeSceneIndex = index;
			ActiveSceneName = sceneNames[index];
			Build(sceneBuilders[index]);
			if (sendLevelWasLoaded)
			{
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (mb.m_EnabledState && !mb.m_Destroyed) CallMessage(mb, "OnLevelWasLoaded", index, true);
			}
			RunDestroyQueue();
		}

		// Runs a builder with Awake/OnEnable deferred, fills the empty serialized fields of what it made,
		// then Awake/OnEnable for every active object in hierarchy order.
		internal static void Build(Action build)
		{
			List<GameObject> before = createdWhileBuilding;
			createdWhileBuilding = new List<GameObject>();
			buildDepth++;
			try
			{
				build();
				foreach (GameObject go in createdWhileBuilding.ToArray())
					if (!go.m_Destroyed) FillComponents(go);
			}
			finally
			{
				buildDepth--;
				List<GameObject> made = createdWhileBuilding;
				createdWhileBuilding = before;
				if (buildDepth > 0) createdWhileBuilding.AddRange(made);
			}
			if (buildDepth == 0)
				foreach (GameObject root in RootObjects())
					if (root.activeInHierarchy) Activate(root);
		}

		static void FillComponents(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (!IsEngineType(c.GetType())) FillFields(c, go, 0);
		}
	}
}
