/*
 * Reports the player's arrival to the LDChecker singleton as soon as a Player-tagged collider
 * enters, then activates every fxs object after delay seconds.
 */
using System.Collections;
using UnityEngine;

public class EndOfLevel : MonoBehaviour
{
	private const string PLAYER_TAG = "Player";

	public GameObject[] fxs;
	public float delay;

	public LDChecker ld;

	void Awake ()
    {
		ld = LDChecker.GetInstance ();
	}

	void OnTriggerEnter (Collider coll)
    {
		if (coll.gameObject.tag.Equals (PLAYER_TAG)) {
			ld.OnPlayerReachedEndOfLevel ();
			StartCoroutine (PlayFx ());
		}
	}

	private IEnumerator PlayFx ()
    {
		yield return new WaitForSeconds (delay);
		for (int i = 0; i < fxs.Length; i++) {
			fxs[i].SetActive (true);
		}
	}
}
