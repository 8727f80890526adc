// Stand-in for Prime31 TransitionKit (TransitionKit, TransitionKitDelegate, WindTransition), written from the game's calls.
using System;
using System.Collections;
using UnityEngine;

namespace Prime31.TransitionKit
{
	public interface TransitionKitDelegate
	{
		IEnumerator onScreenObscured(TransitionKit transitionKit);
	}

	// The screen is grabbed at the end of the frame (onScreenObscured), then the delegate's effect runs
	// over its duration and the transition ends (onTransitionComplete).
	public class TransitionKit : MonoBehaviour
	{
		public static event Action onScreenObscured;
		public static event Action onTransitionComplete;

		private static TransitionKit _instance;

		public static TransitionKit instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject obj = new GameObject("TransitionKit");
					_instance = obj.AddComponent<TransitionKit>();
					DontDestroyOnLoad(obj);
				}
				return _instance;
			}
		}

		public void transitionWithDelegate(TransitionKitDelegate transitionKitDelegate)
		{
			StartCoroutine(setupCameraAndTexture(transitionKitDelegate));
		}

		IEnumerator setupCameraAndTexture(TransitionKitDelegate transitionKitDelegate)
		{
			yield return new WaitForEndOfFrame();

			raise(onScreenObscured);

			yield return StartCoroutine(transitionKitDelegate.onScreenObscured(this));

			raise(onTransitionComplete);
		}

		// handlers of objects destroyed without unsubscribing (a world reset by the host) are skipped
		static void raise(Action e)
		{
			if (e == null)
				return;
			foreach (Action a in e.GetInvocationList())
			{
				UnityEngine.Object target = a.Target as UnityEngine.Object;
				if (ReferenceEquals(target, null) || target != null)
					a();
			}
		}

		public IEnumerator tickProgressPropertyInMaterial(float duration)
		{
			float elapsed = 0f;
			while (elapsed < duration)
			{
				elapsed += Time.deltaTime;
				yield return null;
			}
		}
	}

	public class WindTransition : TransitionKitDelegate
	{
		public float duration = 0.5f;
		public float size = 0.3f;
		public float windVerticalSegments = 100f;

		public IEnumerator onScreenObscured(TransitionKit transitionKit)
		{
			yield return transitionKit.StartCoroutine(transitionKit.tickProgressPropertyInMaterial(duration));
		}
	}
}
