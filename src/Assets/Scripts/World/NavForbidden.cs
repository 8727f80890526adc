/*
 * Marks navigation as forbidden on the fake runner controller while a Player-tagged collider is
 * inside this trigger and clears it on exit; both changes are skipped while the avatar waits for a
 * retry.
 */
using UnityEngine;

public class NavForbidden : MonoBehaviour {

	public FakeRunnerController runnerController;

	void Start() {
		runnerController = RunnerController.Instance.FakeController;
	}

	void OnTriggerEnter(Collider coll) {

		if (runnerController != null
		    && coll.gameObject.tag.Equals("Player")
		    && !runnerController.AvatarController.WaitForRetry) {
			runnerController.SetNavForbidden (true);
		}
	}

	void OnTriggerExit(Collider coll) {

		if (runnerController != null
		    && coll.gameObject.tag.Equals("Player")
		    && !runnerController.AvatarController.WaitForRetry) {
			runnerController.SetNavForbidden (false);
		}
	}
}
