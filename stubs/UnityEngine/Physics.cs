// Stand-in for Unity's physics (Collider kinds, Rigidbody, Physics queries, trigger messages, LayerMask), written from the game's calls.
// Plainly: every collider is an axis-aligned box in world space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal float m_Distance;

		public Collider collider { get { return m_Collider; } }
	}

	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

		public bool Intersects(Bounds o)
		{
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}

		public Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 a = min, b = max;
			return new Vector3(Mathf.Clamp(p.x, a.x, b.x), Mathf.Clamp(p.y, a.y, b.y), Mathf.Clamp(p.z, a.z, b.z));
		}

		public void Encapsulate(Vector3 p)
		{
			Vector3 a = Vector3.Min(min, p), b = Vector3.Max(max, p);
			m_Center = (a + b) * 0.5f;
			m_Extents = (b - a) * 0.5f;
		}

		// Slab test; distance along the (normalized) ray, or false.
		public bool IntersectRay(Ray ray, out float distance)
		{
			float tmin = 0f, tmax = float.MaxValue;
			Vector3 o = ray.origin, dir = ray.direction, a = min, b = max;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1E-8f)
				{
					if (o[i] < a[i] || o[i] > b[i]) return false;
					continue;
				}
				float t1 = (a[i] - o[i]) / dir[i], t2 = (b[i] - o[i]) / dir[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			distance = tmin;
			return true;
		}
	}

	public struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName) { return Layers.NameToLayer(layerName); }
	}

	// The project's layers: Unity's built-in ones, and each other name gets the next free user layer (8..31) when first asked.
	internal static class Layers
	{
		static List<string> names;

		internal static void Reset()
		{
			names = new List<string>(new string[32]);
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
		}

		internal static int NameToLayer(string name)
		{
			if (names == null) Reset();
			int i = names.IndexOf(name);
			if (i >= 0) return i;
			for (i = 8; i < 32; i++)
				if (names[i] == null) { names[i] = name; return i; }
			return -1;
		}
	}

	public class Collider : Component
	{
		internal bool m_Enabled = true;
		internal bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
				{
					Rigidbody rb = t.m_GameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		public Bounds bounds { get { return WorldBox(LocalCenter(), LocalSize()); } }

		internal virtual Vector3 LocalCenter() { return Vector3.zero; }
		internal virtual Vector3 LocalSize() { return Vector3.one; }

		// The local box's eight corners in world space, boxed again along the world axes.
		internal Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Transform t = transform;
			Vector3 h = size * 0.5f;
			Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z);
				b.Encapsulate(t.TransformPoint(corner));
			}
			return b;
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float d;
			if (!bounds.IntersectRay(ray, out d) || d > maxDistance) return false;
			hitInfo.m_Collider = this;
			hitInfo.m_Distance = d;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		internal Vector3 m_Center = Vector3.zero;
		internal Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override Vector3 LocalCenter() { return m_Center; }
		internal override Vector3 LocalSize() { return m_Size; }
	}

	public class SphereCollider : Collider
	{
		internal Vector3 m_Center = Vector3.zero;
		internal float m_Radius = 0.5f;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		internal override Vector3 LocalCenter() { return m_Center; }
		internal override Vector3 LocalSize() { return Vector3.one * (m_Radius * 2f); }
	}

	public class CapsuleCollider : Collider
	{
		internal Vector3 m_Center = Vector3.zero;
		internal float m_Radius = 0.5f;
		internal float m_Height = 2f;
		internal int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public int direction { get { return m_Direction; } set { m_Direction = value; } }

		internal override Vector3 LocalCenter() { return m_Center; }

		internal override Vector3 LocalSize()
		{
			Vector3 s = Vector3.one * (m_Radius * 2f);
			s[Mathf.Clamp(m_Direction, 0, 2)] = Mathf.Max(m_Height, m_Radius * 2f);
			return s;
		}
	}

	public class Rigidbody : Component
	{
		internal bool m_IsKinematic;
		internal bool m_UseGravity = true;

		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
	}

	public static class Physics
	{
		public const int AllLayers = ~0;

		static bool InMask(Collider c, int layerMask) { return (layerMask & (1 << c.m_GameObject.m_Layer)) != 0; }

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> r = new List<Collider>();
			foreach (Collider c in Engine.LiveColliders())
			{
				if (!InMask(c, layerMask)) continue;
				if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) r.Add(c);
			}
			return r.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (Collider c in Engine.LiveColliders())
			{
				if (!InMask(c, layerMask)) continue;
				RaycastHit h;
				if (c.Raycast(ray, out h, maxDistance) && (!hit || h.m_Distance < hitInfo.m_Distance))
				{
					hitInfo = h;
					hit = true;
				}
			}
			return hit;
		}
	}

	public static partial class Engine
	{
		// Pairs of colliders overlapping at the last check, one of them a trigger.
		static Dictionary<long, KeyValuePair<Collider, Collider>> triggerPairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		static void ResetPhysics() { triggerPairs.Clear(); }
		static void ResetTriggerPairs() { triggerPairs.Clear(); }

		// Enabled colliders on active scene objects.
		internal static List<Collider> LiveColliders()
		{
			List<Collider> r = new List<Collider>();
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					Collider col = c as Collider;
					if (col != null && col.m_Enabled && !col.m_Destroyed) r.Add(col);
				}
			}
			return r;
		}

		static void RunTriggers()
		{
			List<Collider> cols = LiveColliders();
			int n = cols.Count;
			Bounds[] boxes = new Bounds[n];
			int[] order = new int[n];
			float[] minX = new float[n];
			for (int i = 0; i < n; i++) { boxes[i] = cols[i].bounds; order[i] = i; minX[i] = boxes[i].min.x; }
			Array.Sort(minX, order);
			Dictionary<long, KeyValuePair<Collider, Collider>> now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			for (int a = 0; a < n; a++)
			{
				int i = order[a];
				float maxX = boxes[i].max.x;
				for (int b = a + 1; b < n && minX[b] <= maxX; b++)
				{
					int j = order[b];
					Collider ci = cols[i], cj = cols[j];
					if (!ci.m_IsTrigger && !cj.m_IsTrigger) continue;
					if (ci.m_GameObject == cj.m_GameObject) continue;
					if (!boxes[i].Intersects(boxes[j])) continue;
					if (ci.m_InstanceID > cj.m_InstanceID) { Collider s = ci; ci = cj; cj = s; }
					now[((long)ci.m_InstanceID << 32) | (uint)cj.m_InstanceID] = new KeyValuePair<Collider, Collider>(ci, cj);
				}
			}
			Dictionary<long, KeyValuePair<Collider, Collider>> before = triggerPairs;
			triggerPairs = now;
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in now)
				if (!before.ContainsKey(p.Key)) SendTrigger("OnTriggerEnter", p.Value.Key, p.Value.Value);
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in before)
			{
				if (now.ContainsKey(p.Key)) continue;
				Collider a = p.Value.Key, b = p.Value.Value;
				// As Unity: no exit message when a collider was disabled, deactivated or destroyed.
				if (Live(a) && Live(b)) SendTrigger("OnTriggerExit", a, b);
			}
		}

		static bool Live(Collider c) { return !c.m_Destroyed && c.m_Enabled && c.m_GameObject != null && c.m_GameObject.activeInHierarchy; }

		static void SendTrigger(string message, Collider a, Collider b)
		{
			SendTriggerTo(message, a, b);
			SendTriggerTo(message, b, a);
		}

		// To the collider's object, and to the object of its Rigidbody if that is a parent (trigger messages reach disabled behaviours too).
		static void SendTriggerTo(string message, Collider self, Collider other)
		{
			if (self.m_Destroyed || self.m_GameObject == null) return;
			List<GameObject> targets = new List<GameObject>();
			targets.Add(self.m_GameObject);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.m_GameObject != self.m_GameObject) targets.Add(rb.m_GameObject);
			foreach (GameObject go in targets)
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_Destroyed && mb.m_Awoken) CallMessage(mb, message, other, true);
				}
		}
	}
}
