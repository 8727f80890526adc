/*
 * When any collider enters, a START trigger sets the avatar's MoveStop and a STOP trigger clears
 * it, optionally resetting the tutorial fault count.
 */
using UnityEngine;

public class StartStopTutoTrigger : MonoBehaviour {

	AvatarController avatarController;

	public StartStopTutoTriggerType type;
	public bool ResetTutoFault = true;

	void Start () {
		avatarController = AvatarController.GetInstance ();
	}

	void OnTriggerEnter() {
		if (type == StartStopTutoTriggerType.START) {
			avatarController.MoveStop = true;
		} else if (type == StartStopTutoTriggerType.STOP) {
			avatarController.MoveStop = false;
			if (ResetTutoFault) {
				avatarController.ResetNbFault ();
			}
		}
	}
}
