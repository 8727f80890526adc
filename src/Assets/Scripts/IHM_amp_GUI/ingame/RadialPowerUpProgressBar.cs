// The game's own class (missing from the sources), written from its callers (BonusGUIManager).
using UnityEngine;
using UnityEngine.UI;

// Radial timer of the current power-up (on a radial-filled Image): full when the power-up starts,
// empty when its duration is over.
public class RadialPowerUpProgressBar : MonoBehaviour
{
	Image radialImage;

	float duration;
	float startTime = -1;

	void Awake()
	{
		radialImage = GetComponent<Image>();
	}

	public void BeginRadialProgress(float _duration)
	{
		duration = _duration;
		startTime = Time.time;

		radialImage.enabled = true;
		radialImage.fillAmount = 1f;
	}

	public void StopRadialProgress()
	{
		startTime = -1;

		radialImage.fillAmount = 0f;
	}

	void Update()
	{
		if (startTime == -1)
		{
			return;
		}

		if (duration <= 0 || Time.time - startTime >= duration)
		{
			radialImage.fillAmount = 0f;
			startTime = -1;
			return;
		}

		radialImage.fillAmount = 1f - (Time.time - startTime) / duration;
	}
}
