// The game's own class (missing from the sources), written from its callers (AvatarController).
using UnityEngine;

// The sounds of the avatar's animations (added beside its Animator by AvatarController, which fills the clips),
// played by the animation clips' events.
public class AnimEventSoundSync : MonoBehaviour
{
	public AudioSource mAudioSource;

	public AudioClip footStepLeft_clip;
	public AudioClip footStepRight_clip;
	public AudioClip jump_clip;
	public AudioClip land_clip;
	public AudioClip jumpForward_clip;
	public AudioClip fearMan_Clip;
	public AudioClip fearWoman_Clip;

	public AudioClip[] ladderHands_AudioClips;
	public AudioClip[] dodge_AudioClips_Man;
	public AudioClip[] dodge_AudioClips_Woman;
}
