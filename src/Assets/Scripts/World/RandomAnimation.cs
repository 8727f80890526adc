/*
 * Sets the integer animator parameter to a random value on Start and on each respawn; e.g.
 * MinRandom 0 and MaxRandom 3 give 0, 1 or 2.
 */
using UnityEngine;

public class RandomAnimation : MonoBehaviour {

	public Animator mAnim;
	public string IntTrigger_Name;
	public int MinRandom;
	public int MaxRandom;

	void Start () {
		mAnim.SetInteger (IntTrigger_Name, Random.Range (MinRandom, MaxRandom));
	}
	void OnSpawned() {
		mAnim.SetInteger (IntTrigger_Name, Random.Range (MinRandom, MaxRandom));
	}
}
