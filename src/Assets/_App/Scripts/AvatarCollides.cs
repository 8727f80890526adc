/*
 * Sorts trigger contacts by the collider's layer: obstacles are passed while the avatar is
 * shielded or stopped, otherwise they end the run with a random hurt sound, and fault obstacles
 * register a running fault with the collider's tag.
 */
using UnityEngine;

public class AvatarCollides : MonoBehaviour
{
    public LayerMask obstacleLayerMask;
    public LayerMask faultObstacleLayerMask;
    public LayerMask photographLayerMask;
    public AvatarController avatarController;
    private AvatarRunBonusManager runBonusManager;

    public AudioSource mAudioSource;
    public AudioClip[] genericHurAudioClips;

    private void Start() {
        runBonusManager = AvatarRunBonusManager.GetInstance();
    }

    void OnTriggerEnter(Collider coll)    {
        // Converts the layer index to its mask bit, so layer 8 becomes 256, to test against
        // LayerMask values.
        int layerAsNmbr = 1 << coll.gameObject.layer;

        // Obstacle
        if ((obstacleLayerMask.value & layerAsNmbr) > 0) {
            if (avatarController.isShielded || avatarController.MoveStop) {
                avatarController.PassObstacle(coll.gameObject);
            } else {
                // Prevents a hurt sound from replaying when an already dead avatar hits again.
                if (!avatarController.IsDead)
                {
                    mAudioSource.PlayOneShot(genericHurAudioClips[Random.Range(0, genericHurAudioClips.Length)]);
                }
                avatarController.StopsRunningAndMeetObstacle(coll.gameObject.tag);
            }
        }
        // Fault
        else if((faultObstacleLayerMask.value & layerAsNmbr) > 0) {
            avatarController.SetRunningFault(coll.gameObject.tag);
        }
    }
}
