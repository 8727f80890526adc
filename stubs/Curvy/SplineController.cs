// Stand-in for FluffyUnderware Curvy 2.x controllers (CurvyController, SplineController) and DevTools' [Section], written from the game's calls.
using System;
using UnityEngine;

namespace FluffyUnderware.Curvy.Controllers
{
	// Moves its transform along the spline at Speed (world units per second), each frame while playing; stops at the end.
	public abstract class CurvyController : MonoBehaviour
	{
		private float mSpeed;
		private float mAbsolutePosition;
		private bool mIsPlaying;

		public float Speed
		{
			get { return mSpeed; }
			set { mSpeed = value; }
		}


		protected abstract CurvySplineBase SplineBase { get; }

		protected float Length
		{
			get { return SplineBase != null ? SplineBase.Length : 0f; }
		}

		public float AbsolutePosition
		{
			get { return mAbsolutePosition; }
			set { mAbsolutePosition = Mathf.Clamp(value, 0f, Length); }
		}

		// in world units: the game reads Position as a distance (RunnerController.UpdateDistance)
		public float Position
		{
			get { return AbsolutePosition; }
		}

		public virtual void Play()
		{
			mIsPlaying = true;
		}

		// places the transform at the current position
		public virtual void Prepare()
		{
			ApplyPosition();
		}

		protected virtual void Update()
		{
			if (!mIsPlaying || SplineBase == null || !SplineBase.IsInitialized)
				return;
			AbsolutePosition = mAbsolutePosition + mSpeed * Time.deltaTime;
			ApplyPosition();
		}

		void ApplyPosition()
		{
			CurvySpline spline = SplineBase as CurvySpline;
			if (spline == null || spline.ControlPointCount == 0)
				return;
			float tf = spline.DistanceToTF(mAbsolutePosition);
			transform.position = spline.Interpolate(tf);
			transform.rotation = spline.GetOrientationFast(tf);
		}
	}

	public class SplineController : CurvyController
	{
		private CurvySpline mSpline;

		public CurvySpline Spline
		{
			get { return mSpline; }
			set { mSpline = value; }
		}

		protected override CurvySplineBase SplineBase
		{
			get { return mSpline; }
		}
	}
}

namespace FluffyUnderware.DevTools
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SectionAttribute : Attribute
	{
		public SectionAttribute(string label, bool expanded = false, bool sort = false, int order = 100)
		{
		}
	}
}
