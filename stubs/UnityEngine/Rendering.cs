// Stand-in for UnityEngine.Camera, Renderer kinds, TextMesh, RenderSettings and GUI (Unity engine), written from the game's calls.
// The camera maps screen points to world rays and back orthographically.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal bool m_Orthographic;
		internal float m_OrthographicSize = 5f;
		internal float m_Depth;
		internal Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		// Screen points map orthographically whatever this says.
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (go.m_Tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.m_Enabled) return c;
				}
				return null;
			}
		}

		// Screen pixels to the camera's plane (camera space x, y).
		Vector2 ScreenToPlane(Vector3 p)
		{
			float half = Screen.height / 2f;
			return new Vector2((p.x - Screen.width / 2f) / half * m_OrthographicSize, (p.y - half) / half * m_OrthographicSize);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			Vector2 q = ScreenToPlane(position);
			Quaternion r = t.rotation;
			return new Ray(t.position + r * new Vector3(q.x, q.y, 0f), r * Vector3.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 l = Quaternion.Inverse(t.rotation) * (position - t.position);
			float half = Screen.height / 2f;
			return new Vector3(Screen.width / 2f + l.x / m_OrthographicSize * half, half + l.y / m_OrthographicSize * half, l.z);
		}
	}

	public class Renderer : Component
	{
		internal bool m_Enabled = true;
		internal Material[] m_Materials = new Material[0];

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// This renderer's own material (made on first use, as Unity instantiates it).
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0) m_Materials = new Material[] { new Material() };
				if (m_Materials[0] == null) m_Materials[0] = new Material();
				return m_Materials[0];
			}
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material[] materials
		{
			get
			{
				if (m_Materials.Length == 0) m_Materials = new Material[] { new Material() };
				return (Material[])m_Materials.Clone();
			}
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public enum SkinQuality
	{
		Bone4 = 4
	}

	public class SkinnedMeshRenderer : Renderer
	{
		internal Transform[] m_Bones = new Transform[0];
		internal SkinQuality m_Quality;
		internal Mesh m_SharedMesh;

		public Transform[] bones { get { return m_Bones; } set { m_Bones = value ?? new Transform[0]; } }
		public SkinQuality quality { get { return m_Quality; } set { m_Quality = value; } }
		public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		internal Sprite m_Sprite;
		internal Color m_Color = Color.white;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class TextMesh : Component
	{
		internal string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value; } }
	}

	public enum FogMode
	{
		Linear = 1
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static float fogDensity;
		public static float fogStartDistance;
		public static float fogEndDistance;
	}

	public class GUI
	{
		public static void Label(Rect position, string text) { }
	}
}
