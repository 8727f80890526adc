/*
 * On a Player-tagged trigger entry, drops Data's old spline parts through LdChecker and despawns
 * ponton into the "LD" pool.
 */
using UnityEngine;

public class DespawnSection : MonoBehaviour {

	public GameObject ponton;
	public LDChecker LdChecker;
	public SplineLDData Data;

	void OnTriggerEnter (Collider coll) {
		if (coll.gameObject != null && coll.gameObject.tag == "Player") {
			LdChecker.RemoveOldSplineParts (Data);
			PathologicalGames.PoolManager.Pools["LD"].Despawn(ponton.transform);
		}
	}
}
