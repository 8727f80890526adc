// The game's own class (missing from the sources), written from its callers (RunnerSmoothFollow).
using UnityEngine;
using System.Collections;

// Framing shown while the run camera takes one of its scene views (end of level, special sections):
// RunnerSmoothFollow calls RunEndingSceneView each time it switches to such a view.
public class CameraEndingView : MonoBehaviour
{
	public GameObject endingView;
	public float viewDuration = 2f;

	void Awake()
	{
		endingView.SetActive(false);
	}

	public void RunEndingSceneView()
	{
		StopCoroutine("EndingSceneView");
		StartCoroutine("EndingSceneView");
	}

	IEnumerator EndingSceneView()
	{
		endingView.SetActive(true);

		yield return new WaitForSeconds(viewDuration);

		endingView.SetActive(false);
	}
}
