// Stand-in for UnityEngine.Resources and the asset types (TextAsset, Sprite, Texture, Material, AudioClip, Mesh...), written from the game's calls.
// Resources come from src/Resources (copied to the output), the prefabs the player registered, or blank placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		internal Color m_Color = Color.white;
		internal Texture m_MainTexture;
		internal Vector2 m_MainTextureScale = Vector2.one;
		[NonSerialized] internal Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Material() { }

		public Material(Material source)
		{
			m_Name = source.m_Name;
			m_Color = source.m_Color;
			m_MainTexture = source.m_MainTexture;
			m_MainTextureScale = source.m_MainTextureScale;
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
		}

		public Color color { get { return m_Color; } set { m_Color = value; } }
		public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
		public Vector2 mainTextureScale { get { return m_MainTextureScale; } set { m_MainTextureScale = value; } }

		public void SetTexture(string name, Texture value) { if (name == "_MainTex") m_MainTexture = value; else m_Textures[name] = value; }
	}

	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}

	public class Mesh : Object
	{
	}

	public class Avatar : Object
	{
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.LoadResource(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance) { return Engine.LoadResource(path, systemTypeInstance); }
		public static T Load<T>(string path) where T : Object { return Engine.LoadResource(path, typeof(T)) as T; }

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<Object> all = Engine.LoadAllResources(path, typeof(T));
			List<T> r = new List<T>();
			foreach (Object o in all)
				if (o is T) r.Add((T)o);
			return r.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_Done = true;
			return op;
		}
	}

	public static partial class Engine
	{
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };

		static void ResetResources()
		{
			prefabs.Clear();
			loaded.Clear();
			scriptableObjects.Clear();
		}

		public static void RegisterPrefab(string resourcesPath, GameObject prefab)
		{
			if (!prefab.m_IsAsset) MakeAsset(prefab);
			FillTree(prefab);
			prefabs[resourcesPath] = prefab;
		}

		static string FindFile(string path, string[] extensions)
		{
			foreach (string ext in extensions)
			{
				string f = Path.Combine(resourcesRoot, path + ext);
				if (File.Exists(f)) return f;
			}
			return null;
		}

		internal static Object LoadResource(string path, Type type)
		{
			string key = path + "|" + type.FullName;
			Object o;
			if (loaded.TryGetValue(key, out o) && o != null) return o;
			o = LoadUncached(path, type);
			if (o != null) loaded[key] = o;
			return o;
		}

		static Object LoadUncached(string path, Type type)
		{
			GameObject prefab;
			if (prefabs.TryGetValue(path, out prefab) && prefab != null)
			{
				if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
				if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
			}
			string name = Path.GetFileName(path);
			if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
			{
				string file = FindFile(path, new string[] { ".json", ".asset" });
				return file != null ? LoadScriptableObject(type, File.ReadAllText(file), name) : null;
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = FindFile(path, textExtensions);
				if (file != null)
				{
					TextAsset t = new TextAsset();
					t.m_Bytes = File.ReadAllBytes(file);
					t.m_Name = name;
					return t;
				}
				if (type == typeof(TextAsset)) return null;
			}
			// Art that does not ship here: a blank placeholder named after the path.
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = NewPrefab(name);
				if (typeof(Component).IsAssignableFrom(type) && type != typeof(Transform) && !type.IsAbstract) return AddComponent(go, type);
				return type == typeof(Transform) ? (Object)go.m_Transform : go;
			}
			if (IsEngineType(type) && !type.IsAbstract)
			{
				Object asset = (Object)NewInstance(type);
				asset.m_Name = name;
				return asset;
			}
			return null;
		}

		static ScriptableObject LoadScriptableObject(Type type, string json, string name)
		{
			ScriptableObject so = NewScriptableObject(type, o => ReadJsonFields(o, json));
			so.m_Name = name;
			return so;
		}

		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

		// Fields by name from a JSON object (references to engine objects are left for the fill).
		static void ReadJsonFields(object target, string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					FieldInfo f = null;
					for (Type t = target.GetType(); f == null && t != null && t != typeof(Object); t = t.BaseType)
						f = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
					if (f == null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
					try { f.SetValue(target, JsonSerializer.Deserialize(p.Value.GetRawText(), f.FieldType, jsonOptions)); }
					catch (Exception e) { Debug.LogError("Resources: field " + p.Name + " of " + target.GetType().Name + ": " + e.Message); }
				}
			}
		}

		internal static List<Object> LoadAllResources(string folder, Type type)
		{
			List<Object> r = new List<Object>();
			string prefix = folder.TrimEnd('/');
			prefix = prefix.Length > 0 ? prefix + "/" : "";
			List<string> paths = new List<string>(prefabs.Keys);
			paths.Sort(StringComparer.Ordinal);
			foreach (string p in paths)
			{
				if (!p.StartsWith(prefix) && p != folder) continue;
				Object o = LoadResource(p, type);
				if (o != null && type.IsInstanceOfType(o)) r.Add(o);
			}
			string dir = Path.Combine(resourcesRoot, folder);
			if (Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					string rel = Path.GetRelativePath(resourcesRoot, file).Replace('\\', '/');
					string ext = Path.GetExtension(rel);
					if (ext == ".meta") continue;
					string p = rel.Substring(0, rel.Length - ext.Length);
					if (prefabs.ContainsKey(p)) continue;
					bool isText = Array.IndexOf(textExtensions, ext) >= 0;
					Object o = null;
					if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject) && (ext == ".json" || ext == ".asset"))
						o = LoadResource(p, type);
					else if ((type == typeof(Object) || type == typeof(TextAsset)) && isText)
						o = LoadResource(p, typeof(TextAsset));
					if (o != null) r.Add(o);
				}
			}
			return r;
		}
	}
}
