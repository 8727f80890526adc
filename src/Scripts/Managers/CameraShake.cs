// The game's own class (missing from the sources), written from its callers (AvatarController, RunnerSmoothFollow).
using UnityEngine;
using System.Collections;

// Shakes the run camera (on the camera object under the follow rig: RunnerSmoothFollow moves the rig,
// the shake moves the camera around its local rest position).
public class CameraShake : MonoBehaviour
{
	public float shakeDuration = 0.5f;
	public float shakeAmount = 0.3f;

	public float smallShakeDuration = 0.25f;
	public float smallShakeAmount = 0.1f;

	Transform mTransform;
	Vector3 restLocalPosition;
	IEnumerator currentShake;

	void Awake()
	{
		mTransform = transform;
		restLocalPosition = mTransform.localPosition;
	}

	public void OnShake()
	{
		Shake(shakeDuration, shakeAmount);
	}

	public void OnSmallShake()
	{
		Shake(smallShakeDuration, smallShakeAmount);
	}

	void Shake(float duration, float amount)
	{
		if (currentShake != null)
		{
			StopCoroutine(currentShake);
			mTransform.localPosition = restLocalPosition;
		}

		currentShake = DoShake(duration, amount);
		StartCoroutine(currentShake);
	}

	IEnumerator DoShake(float duration, float amount)
	{
		float startTime = Time.time;

		while (Time.time - startTime < duration)
		{
			// the shake fades out over its duration
			float currentAmount = amount * (1f - (Time.time - startTime) / duration);

			mTransform.localPosition = restLocalPosition + new Vector3(Random.Range(-1f, 1f) * currentAmount, Random.Range(-1f, 1f) * currentAmount, 0f);

			yield return null;
		}

		mTransform.localPosition = restLocalPosition;
		currentShake = null;
	}
}
