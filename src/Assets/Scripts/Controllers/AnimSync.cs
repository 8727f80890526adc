// The game's own class (missing from the sources), written from its callers (AvatarController).
using UnityEngine;

// Receiver of the animation events of the avatar model (added beside its Animator by AvatarController):
// forwards them to the AvatarController (zip line cable, hand FX, ball animation and mesh).
public class AnimSync : MonoBehaviour
{
	AvatarController avatarController;

	public void Init(AvatarController controller)
	{
		avatarController = controller;
	}

	public void EnableTyrolienne()
	{
		avatarController.EnableTyrolienne(true);
	}

	public void PlayFx_Avatar(SyncAnimation_Fx_Type _type)
	{
		avatarController.PlayFx_Avatar(_type);
	}

	public void ChangeAnimBallStateTrigger(string state)
	{
		avatarController.ChangeAnimBallStateTrigger(state);
	}

	public void ResetAnimBallStateTrigger(string trigger)
	{
		avatarController.ResetAnimBallStateTrigger(trigger);
	}

	public void EnableBallMesh(int enable)
	{
		avatarController.EnableBallMesh(enable != 0);
	}
}
