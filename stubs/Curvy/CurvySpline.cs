// Stand-in for FluffyUnderware Curvy 2.x splines (CurvySplineBase, CurvySpline, CurvySplineSegment), written from the game's calls.
// The spline is a polyline through its control points (world positions of the CurvySplineSegment children).
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
	public abstract class CurvySplineBase : MonoBehaviour
	{
		public bool IsInitialized { get; protected set; }

		public abstract float Length { get; }
		public abstract Vector3 Interpolate(float tf);
		public abstract Quaternion GetOrientationFast(float tf);
		public abstract void Refresh();
	}

	public class CurvySpline : CurvySplineBase
	{
		private List<CurvySplineSegment> mControlPoints;

		// the control points, in order; at first the CurvySplineSegment children the scene holds
		public List<CurvySplineSegment> ControlPoints
		{
			get
			{
				if (mControlPoints == null)
				{
					mControlPoints = new List<CurvySplineSegment>();
					foreach (Transform child in transform)
					{
						CurvySplineSegment cp = child.GetComponent<CurvySplineSegment>();
						if (cp != null)
						{
							cp.Spline = this;
							mControlPoints.Add(cp);
						}
					}
				}
				return mControlPoints;
			}
		}

		public int ControlPointCount { get { return ControlPoints.Count; } }

		public int Count { get { return ControlPoints.Count > 1 ? ControlPoints.Count - 1 : 0; } }

		void Start()
		{
			Refresh();
		}

		public override void Refresh()
		{
			ControlPoints.RemoveAll(cp => cp == null);
			IsInitialized = true;
		}

		// a control point after the given one (at the end for null), at its position
		public CurvySplineSegment InsertAfter(CurvySplineSegment controlPoint)
		{
			List<CurvySplineSegment> cps = ControlPoints;
			int index = controlPoint != null ? cps.IndexOf(controlPoint) + 1 : cps.Count;
			GameObject go = new GameObject("CP");
			go.transform.SetParent(transform, false);
			CurvySplineSegment cp = go.AddComponent<CurvySplineSegment>();
			cp.Spline = this;
			if (index > 0 && cps.Count > 0)
				cp.position = cps[index - 1].position;
			else
				cp.position = transform.position;
			cps.Insert(index, cp);
			return cp;
		}

		public void Delete(CurvySplineSegment controlPoint)
		{
			if (ControlPoints.Remove(controlPoint))
				Destroy(controlPoint.gameObject);
		}

		internal float SegmentLength(CurvySplineSegment controlPoint)
		{
			int i = ControlPoints.IndexOf(controlPoint);
			if (i < 0 || i >= ControlPoints.Count - 1)
				return 0f;
			return Distance(ControlPoints[i].position, ControlPoints[i + 1].position);
		}

		public override float Length
		{
			get
			{
				float length = 0f;
				for (int i = 0; i < ControlPoints.Count - 1; i++)
					length += Distance(ControlPoints[i].position, ControlPoints[i + 1].position);
				return length;
			}
		}

		static float Distance(Vector3 a, Vector3 b)
		{
			float x = b.x - a.x, y = b.y - a.y, z = b.z - a.z;
			return Mathf.Sqrt(x * x + y * y + z * z);
		}

		static Vector3 Lerp(Vector3 a, Vector3 b, float f)
		{
			return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
		}

		// TF: each segment takes an equal share of 0..1, as in Curvy
		void SegmentOf(float tf, out int segment, out float f)
		{
			int count = Count;
			tf = Mathf.Clamp01(tf);
			float s = tf * count;
			segment = Mathf.Min((int)s, count - 1);
			f = s - segment;
		}

		public override Vector3 Interpolate(float tf)
		{
			if (Count == 0)
				return ControlPoints.Count == 1 ? ControlPoints[0].position : transform.position;
			int segment;
			float f;
			SegmentOf(tf, out segment, out f);
			return Lerp(ControlPoints[segment].position, ControlPoints[segment + 1].position, f);
		}

		public Vector3 GetTangent(float tf)
		{
			if (Count == 0)
				return Vector3.forward;
			int segment;
			float f;
			SegmentOf(tf, out segment, out f);
			return Direction(ControlPoints[segment].position, ControlPoints[segment + 1].position);
		}

		public override Quaternion GetOrientationFast(float tf)
		{
			return LookRotation(GetTangent(tf));
		}

		public float DistanceToTF(float distance)
		{
			int count = Count;
			if (count == 0)
				return 0f;
			for (int i = 0; i < count; i++)
			{
				float l = Distance(ControlPoints[i].position, ControlPoints[i + 1].position);
				if (distance <= l || i == count - 1)
					return (i + (l > 0f ? Mathf.Clamp01(distance / l) : 0f)) / count;
				distance -= l;
			}
			return 1f;
		}

		internal static Vector3 Direction(Vector3 a, Vector3 b)
		{
			float d = Distance(a, b);
			if (d < 1e-6f)
				return Vector3.forward;
			return new Vector3((b.x - a.x) / d, (b.y - a.y) / d, (b.z - a.z) / d);
		}

		internal static Quaternion LookRotation(Vector3 dir)
		{
			return Quaternion.LookRotation(dir, Vector3.up);
		}
	}

	public class CurvySplineSegment : MonoBehaviour
	{
		public CurvySpline Spline { get; internal set; }

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		// length of the segment that starts at this control point (0 for the last one)
		public float Length
		{
			get { return Spline != null ? Spline.SegmentLength(this) : 0f; }
		}

		public void Delete()
		{
			if (Spline != null)
				Spline.Delete(this);
			else
				Destroy(gameObject);
		}
	}
}
