// Not a Unity type: what Unity's runtime does for a built game (objects, behaviour lifecycle, frames), driven by player/ and tests/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		public static float FrameStep = 1f / 30f;
		public static bool QuitRequested;
		public static string ActiveSceneName = "";
		public static Action<string> Log = Console.WriteLine;

		internal static int frameCount;
		internal static int buildDepth;
		internal static string resourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

		static List<GameObject> objects = new List<GameObject>();		// scene objects, creation order
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();	// every live MonoBehaviour, creation order
		static List<GameObject> createdWhileBuilding = new List<GameObject>();
		static List<Object> destroyQueue = new List<Object>();
		static List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();

		// --- host API

		public static void Reset(string resourcesRoot, string persistentDataPath)
		{
			foreach (GameObject go in objects.ToArray()) MarkDestroyed(go);
			objects.Clear();
			behaviours.Clear();
			createdWhileBuilding.Clear();
			destroyQueue.Clear();
			delayedDestroys.Clear();
			coroutines.Clear();
			invokes.Clear();
			ResetScenes();
			ResetResources();
			ResetPhysics();
			Time.ResetClock();
			Input.ResetState();
			Layers.Reset();
			frameCount = 0;
			buildDepth = 0;
			QuitRequested = false;
			ActiveSceneName = "";
			Engine.resourcesRoot = resourcesRoot;
			Directory.CreateDirectory(persistentDataPath);
			Application.s_PersistentDataPath = persistentDataPath;
		}

		public static void Frame()
		{
			Input.BeginFrame();
			RunPendingLoad();
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.m_EnabledState && !mb.m_Started && !mb.m_Destroyed)
				{
					mb.m_Started = true;
					CallMessage(mb, "Start", null, false);
				}
			}
			CallAll("Update");
			ResumeCoroutines(false);
			RunInvokes();
			CallAll("LateUpdate");
			RunTriggers();
			ResumeCoroutines(true);
			RunDestroyQueue();
			Time.Advance(FrameStep);
			frameCount++;
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !QuitRequested; i++) Frame();
		}

		public static void RunSeconds(float s)
		{
			RunFrames(Mathf.CeilToInt(s / FrameStep - 0.0001f));
		}

		public static List<GameObject> RootObjects()
		{
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject go in objects)
				if (go.m_Transform.m_Parent == null && !go.m_Destroyed) r.Add(go);
			return r;
		}

		public static GameObject FindPath(string path)
		{
			string first = path, rest = null;
			int slash = path.IndexOf('/');
			if (slash >= 0) { first = path.Substring(0, slash); rest = path.Substring(slash + 1); }
			foreach (GameObject root in RootObjects())
			{
				if (root.m_Name != first) continue;
				if (rest == null) return root;
				Transform t = root.m_Transform.Find(rest);
				if (t != null) return t.m_GameObject;
			}
			return null;
		}

		public static string PathOf(GameObject go)
		{
			string p = go.m_Name;
			for (Transform t = go.m_Transform.m_Parent; t != null; t = t.m_Parent) p = t.m_GameObject.m_Name + "/" + p;
			return p;
		}

		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			MakeAsset(go);
			return go;
		}

		// --- registry

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (buildDepth > 0) createdWhileBuilding.Add(go);
		}

		internal static List<GameObject> SceneObjects() { return objects; }

		internal static void MakeAsset(GameObject go)
		{
			go.m_IsAsset = true;
			objects.Remove(go);
			foreach (Transform c in go.m_Transform.m_Children) MakeAsset(c.m_GameObject);
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).m_GameObject;
			if (go != null) go.m_Transform.root.m_GameObject.m_DontDestroy = true;
		}

		// GameObject.Find: an active object by name, or by path "A/B" (from a root when it starts with '/').
		internal static GameObject FindActive(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach (GameObject go in objects)
			{
				if (go.m_Name != parts[0] || (fromRoot && go.m_Transform.m_Parent != null)) continue;
				Transform t = parts.Length > 1 ? go.m_Transform.Find(parts[1]) : go.m_Transform;
				if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}

		// The first active object of the type (FindObjectOfType).
		internal static Object FindFirst(Type type)
		{
			if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
			{
				foreach (GameObject go in objects)
				{
					if (!go.activeInHierarchy) continue;
					foreach (Component c in go.m_Components)
						if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
				}
			}
			else if (type == typeof(GameObject))
			{
				foreach (GameObject go in objects)
					if (go.activeInHierarchy) return go;
			}
			else
			{
				foreach (ScriptableObject so in scriptableObjects)
					if (type.IsInstanceOfType(so)) return so;
			}
			return null;
		}

		// --- components

		internal static bool IsUIType(Type t)
		{
			string ns = t.Namespace ?? "";
			return ns == "UnityEngine.UI" || t == typeof(Canvas) || t == typeof(CanvasGroup) || ns == "UnityEngine.EventSystems";
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform)) return go.m_Transform;
			if (type == typeof(RectTransform) || IsUIType(type))
			{
				MakeRectTransform(go);
				if (type == typeof(RectTransform)) return go.m_Transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				behaviours.Add(mb);
				if (!go.m_IsAsset && buildDepth == 0 && go.activeInHierarchy) AwakeAndEnable(mb);
			}
			return c;
		}

		// The GameObject's Transform becomes a RectTransform, keeping parent, children and local values.
		internal static void MakeRectTransform(GameObject go)
		{
			Transform old = go.m_Transform;
			if (old is RectTransform) return;
			RectTransform rt = new RectTransform();
			rt.m_GameObject = go;
			rt.m_LocalPosition = old.m_LocalPosition;
			rt.m_LocalRotation = old.m_LocalRotation;
			rt.m_LocalScale = old.m_LocalScale;
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			foreach (Transform c in old.m_Children)
			{
				c.m_Parent = rt;
				rt.m_Children.Add(c);
			}
			old.m_Children.Clear();
			old.m_Parent = null;
			old.m_Destroyed = true;
			go.m_Components[0] = rt;
			go.m_Transform = rt;
		}

		// --- lifecycle

		static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				CallMessage(mb, "Awake", null, false);
			}
			RefreshEnabled(mb);
		}

		// Calls OnEnable or OnDisable when the behaviour's state changed.
		internal static void RefreshEnabled(MonoBehaviour mb)
		{
			GameObject go = mb.m_GameObject;
			if (go == null || go.m_IsAsset || buildDepth > 0 || !mb.m_Awoken) return;
			bool should = mb.m_Enabled && !mb.m_Destroyed && go.activeInHierarchy;
			if (should && !mb.m_EnabledState)
			{
				mb.m_EnabledState = true;
				CallMessage(mb, "OnEnable", null, false);
			}
			else if (!should && mb.m_EnabledState)
			{
				mb.m_EnabledState = false;
				CallMessage(mb, "OnDisable", null, false);
			}
		}

		// The object became active in the hierarchy: Awake and OnEnable for its behaviours and active children.
		internal static void Activate(GameObject go)
		{
			if (go.m_IsAsset || buildDepth > 0 || go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed) AwakeAndEnable(mb);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy) Activate(child.m_GameObject);
		}

		// The object went inactive: OnDisable, and its coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			if (go.m_IsAsset) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				StopAllCoroutines(mb);
				RefreshEnabled(mb);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				Deactivate(child.m_GameObject);
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.m_EnabledState && mb.m_Started && !mb.m_Destroyed) CallMessage(mb, message, null, false);
		}

		// --- messages by reflection (private methods too, as Unity does)

		static Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

		// argCount: 0 = no argument, 1 = one argument (else none), -1 = either (no argument preferred).
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			(Type, string, int) key = (type, name, argCount);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				MethodInfo one = null, none = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && none == null) none = m;
					if (n == 1 && one == null) one = m;
				}
				if (argCount == 1) found = one ?? none;
				else if (argCount == 0) found = none;
				else found = none ?? one;
			}
			methodCache[key] = found;
			return found;
		}

		// Calls a message method if the behaviour has one; false when it has none.
		internal static bool CallMessage(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, hasArg ? 1 : 0);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 1 ? new object[] { arg } : new object[0];
			if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
			{
				try { args[0] = Convert.ChangeType(arg, ps[0].ParameterType); }
				catch (Exception) { Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": wrong argument type"); return true; }
			}
			try
			{
				object result = m.Invoke(mb, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine, null);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return true;
		}

		internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options, bool broadcast)
		{
			bool received = false;
			List<GameObject> targets = new List<GameObject>();
			if (broadcast) CollectActive(go, targets);
			else targets.Add(go);
			foreach (GameObject target in targets)
			{
				foreach (Component c in target.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_Destroyed && CallMessage(mb, name, value, true)) received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static void CollectActive(GameObject go, List<GameObject> into)
		{
			if (!go.activeInHierarchy) return;
			into.Add(go);
			foreach (Transform c in go.m_Transform.m_Children.ToArray()) CollectActive(c.m_GameObject, into);
		}

		// --- destruction

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj == null) return;
			if (t > 0f) delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void RunDestroyQueue()
		{
			foreach (KeyValuePair<Object, float> d in delayedDestroys.ToArray())
			{
				if (Time.time + Time.deltaTime < d.Value) continue;
				delayedDestroys.Remove(d);
				if (!destroyQueue.Contains(d.Key)) destroyQueue.Add(d.Key);
			}
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.m_Dying || go.m_Destroyed) return;
				bool wasActive = go.activeInHierarchy;
				go.m_Dying = true;
				if (wasActive) Deactivate(go);
				CallOnDestroy(go);
				if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
				MarkDestroyed(go);
				return;
			}
			Transform tr = obj as Transform;
			if (tr != null)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					if (mb.m_Destroyed) return;
					RefreshEnabledForDestroy(mb);
					if (mb.m_Awoken) CallMessage(mb, "OnDestroy", null, false);
					StopAllCoroutines(mb);
					behaviours.Remove(mb);
				}
				c.m_Destroyed = true;
				if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
				return;
			}
			ScriptableObject so = obj as ScriptableObject;
			if (so != null)
			{
				CallScriptableObjectMessage(so, "OnDisable");
				CallScriptableObjectMessage(so, "OnDestroy");
				scriptableObjects.Remove(so);
			}
			obj.m_Destroyed = true;
		}

		static void RefreshEnabledForDestroy(MonoBehaviour mb)
		{
			if (mb.m_EnabledState)
			{
				mb.m_EnabledState = false;
				CallMessage(mb, "OnDisable", null, false);
			}
		}

		static void CallOnDestroy(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Awoken && !mb.m_Destroyed) CallMessage(mb, "OnDestroy", null, false);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) CallOnDestroy(child.m_GameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.m_Components)
			{
				c.m_Destroyed = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					mb.m_EnabledState = false;
					StopAllCoroutines(mb);
					behaviours.Remove(mb);
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) MarkDestroyed(child.m_GameObject);
		}

		// Awake/OnEnable/OnDisable/OnDestroy of a ScriptableObject.
		internal static void CallScriptableObjectMessage(ScriptableObject so, string name)
		{
			MethodInfo m = FindMethod(so.GetType(), name, 0);
			if (m == null) return;
			try { m.Invoke(so, new object[0]); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}
	}
}
