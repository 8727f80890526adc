// The game's own class (missing from the sources), written from its callers (AvatarController, RunnerController, ScoreGUIManager).
using UnityEngine;

// "Touch to continue" hint: shown and pulsing while the runner waits for a touch to start again
// (after a retry or a pause), hidden when the run goes on.
public class AwaitingTouchGUI : MonoBehaviour
{
	public GameObject touchEffect;
	public float pulseScale = 1.2f;
	public float pulseDuration = 0.5f;

	LTDescr pulseTween;

	void Awake()
	{
		touchEffect.SetActive(false);
	}

	public void StartEffect()
	{
		touchEffect.SetActive(true);

		if (pulseTween == null)
		{
			touchEffect.transform.localScale = new Vector3(1f, 1f, 1f);
			pulseTween = LeanTween.scale(touchEffect, new Vector3(pulseScale, pulseScale, pulseScale), pulseDuration).setLoopPingPong();
		}
	}

	public void StopEffect()
	{
		if (pulseTween != null)
		{
			pulseTween.cancel();
			pulseTween = null;
		}

		touchEffect.transform.localScale = new Vector3(1f, 1f, 1f);
		touchEffect.SetActive(false);
	}
}
