/*
 * Uses SendMessage to tell the parent of a Player-tagged collider which trigger it is inside on
 * entry, and clears that on exit.
 */
using UnityEngine;

public class SliddingTrigger : MonoBehaviour {

	void Start () {
	}
	
	void OnTriggerEnter (Collider coll)
    {
		if (coll.gameObject.tag == "Player")
        {
			coll.gameObject.transform.parent.SendMessage ("SetCurrentSliddingTrigger", gameObject);
		}
	}

	void OnTriggerExit (Collider coll) {
		if (coll.gameObject.tag == "Player") {
			coll.gameObject.transform.parent.SendMessage ("SetCurrentSliddingTriggerToNull");
		}
	}
}
