// The game's own class (missing from the sources), written from its callers (LDChecker, SplineLDData).
using UnityEngine;

// Checkpoint trigger of a track section (SplineLDData.checker): tells the LDChecker that the player reached
// the next section. LDChecker sets ld when it spawns the section; SplineLDData.OnSetBakedLighting switches
// the collider off unless LDChecker.DebugLD is on.
public class CheckNextLDPartTrigger : MonoBehaviour
{
	private const string PLAYER_TAG = "Player";

	public LDChecker ld;

	Collider mCollider;

	public Collider MCollider
	{
		get
		{
			if (mCollider == null)
			{
				mCollider = GetComponent<Collider>();
			}
			return mCollider;
		}
	}

	void OnTriggerEnter(Collider coll)
	{
		if (ld != null && coll.gameObject.tag.Equals(PLAYER_TAG))
		{
			ld.OnPlayerReachNextLDCheckpoint(transform.root.name);
		}
	}
}
