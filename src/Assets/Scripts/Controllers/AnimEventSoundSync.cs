// The game's own class (missing from the sources), written from its callers (AvatarController).
using UnityEngine;

// Sounds of the avatar's animations (added beside its Animator by AvatarController, which fills the clips):
// each method is the receiver of an animation event.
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

	public void FootStepLeft()
	{
		PlayClip(footStepLeft_clip);
	}

	public void FootStepRight()
	{
		PlayClip(footStepRight_clip);
	}

	public void Jump()
	{
		PlayClip(jump_clip);
	}

	public void Land()
	{
		PlayClip(land_clip);
	}

	public void JumpForward()
	{
		PlayClip(jumpForward_clip);
	}

	public void Fear()
	{
		PlayClip(IsWoman() ? fearWoman_Clip : fearMan_Clip);
	}

	public void LadderHands()
	{
		PlayRandomClip(ladderHands_AudioClips);
	}

	public void Dodge()
	{
		PlayRandomClip(IsWoman() ? dodge_AudioClips_Woman : dodge_AudioClips_Man);
	}

	bool IsWoman()
	{
		AvatarController avatarController = AvatarController.GetInstance();
		if (avatarController == null || avatarController.GetCharacter() == null || avatarController.GetCharacter().gabarit == null)
		{
			return false;
		}
		return avatarController.GetCharacter().gabarit.type == AvatarGabaritType.FEMME;
	}

	void PlayRandomClip(AudioClip[] clips)
	{
		if (clips == null || clips.Length == 0)
		{
			return;
		}
		PlayClip(clips[Random.Range(0, clips.Length)]);
	}

	void PlayClip(AudioClip clip)
	{
		if (mAudioSource != null && clip != null)
		{
			mAudioSource.PlayOneShot(clip);
		}
	}
}
