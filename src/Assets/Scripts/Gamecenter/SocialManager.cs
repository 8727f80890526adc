// The game's own social/ads helper (missing from the sources), written from its callers: a component on the DataManager object.
// It answers for the ad network, which is not rebuilt here: a rewarded video is never available, so no video reward ever comes
// and no ad is shown; no local notification is scheduled. Sharing opens the game's page.
using UnityEngine;

public class SocialManager : MonoBehaviour
{
	public string shareURL = "http://www.facebook.com/examplestudio";

	public bool IsVideoAvailable()
	{
		return false;
	}

	public void LoadVideoForFreeBalls(MainMenuManager caller)
	{
		// no rewarded video to play: no free balls
	}

	public void LoadVideoForRetrievePlayer(PlayerSelectionManager caller)
	{
		// no rewarded video to play: the character stays hurt
	}

	public void LoadVideoForFreeRun()
	{
		// no rewarded video to play: no free endless run
	}

	public void LoadVideoForFreeRiddleTry(RiddleWorldGUIManager caller)
	{
		// no rewarded video to play: the riddle cooldown stays
	}

	public void LoadVideoForRetryPlaying(GameOverGUIManager caller)
	{
		// no rewarded video to play: no free retry
	}

	public void DisplayAds(bool show)
	{
		// no ad network
	}

	public void NewRun()
	{
		// no ad network: no interstitial every few runs
	}

	public void Share()
	{
		Application.OpenURL(shareURL);
	}

	public void SendLocalNotification_Defi()
	{
		// no local notifications here
	}
}
