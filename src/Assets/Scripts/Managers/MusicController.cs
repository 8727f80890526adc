// The game's own music player (missing from the sources), written from its callers (DataManager's musicController and
// ambianceController, MainMenuManager, LDChecker, PlayerSelectionManager, GameManager, AvatarController, GameOverGUIManager):
// plays a track by name on the AudioSource of its object, muted while the music option is off.
using UnityEngine;

public class MusicController : MonoBehaviour
{
	public AudioClip[] tracks;

	public string resourcesFolder = "Musics/";

	private AudioSource mAudioSource;

	void Awake()
	{
		mAudioSource = GetComponent<AudioSource>();
		if (mAudioSource == null)
			mAudioSource = gameObject.AddComponent<AudioSource>();
	}

	void Start()
	{
		RefreshSoundOn();
	}

	AudioClip GetTrack(string trackName)
	{
		for (int i = 0; i < tracks.Length; i++)
		{
			if (tracks[i] != null && tracks[i].name == trackName)
				return tracks[i];
		}
		return Resources.Load<AudioClip>(resourcesFolder + trackName);
	}

	public void playSound(string trackName, bool loop)
	{
		if (string.IsNullOrEmpty(trackName))
			return;

		RefreshSoundOn();

		if (mAudioSource.isPlaying && mAudioSource.clip != null && mAudioSource.clip.name == trackName)
		{
			mAudioSource.loop = loop;
			return;
		}

		AudioClip clip = GetTrack(trackName);
		mAudioSource.Stop();
		mAudioSource.clip = clip;
		mAudioSource.loop = loop;
		if (clip != null)
			mAudioSource.Play();
	}

	public void PlayStageMusic(string trackName)
	{
		playSound(trackName, true);
	}

	public void stopSound()
	{
		mAudioSource.Stop();
	}

	public void RefreshSoundOn()
	{
		if (mAudioSource == null)
			return;
		PlayerDataManager playerDataManager = PlayerDataManager.GetInstance();
		mAudioSource.mute = playerDataManager != null && !playerDataManager.IsSoundOn();
	}
}
