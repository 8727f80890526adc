// Stand-in for ScreenWipe (Unify community wiki script, global namespace), written from the game's calls.
// CrossFadePro shows the second camera over the given time, then the first camera's object is switched off.
using System.Collections;
using UnityEngine;

public class ScreenWipe : MonoBehaviour
{
	private static ScreenWipe _use;

	public static ScreenWipe use
	{
		get
		{
			if (_use == null)
			{
				GameObject obj = new GameObject("ScreenWipe");
				_use = obj.AddComponent<ScreenWipe>();
			}
			return _use;
		}
	}

	void Awake()
	{
		_use = this;
	}

	public IEnumerator CrossFadePro(Camera cam1, Camera cam2, float time)
	{
		cam2.gameObject.SetActive(true);
		float t = 0f;
		while (t < time)
		{
			t += Time.deltaTime;
			yield return null;
		}
		cam1.gameObject.SetActive(false);
	}
}
