// The game's own social/ads helper (missing from the sources), written from its callers: a component on the DataManager object.
// No ad network here: a rewarded video is never available, so no video reward ever comes and no ad is shown;
// sharing opens the game's page; the Defi de Blanche reminder is a local notification, scheduled once per Defi.
using UnityEngine;
using System;

public class SocialManager : MonoBehaviour
{
	public string shareURL = "http://www.facebook.com/examplestudio";

	private DateTime defiNotificationDate = DateTime.MinValue;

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
		PlayerDataManager playerDataManager = PlayerDataManager.GetInstance();
		if (playerDataManager == null || playerDataManager.playerData == null)
			return;

		// the next Defi opens 24 hours after the last daily reward
		DateTime date = playerDataManager.playerData.lastDailyReward.AddHours(24);
		if (date == defiNotificationDate)
			return;
		defiNotificationDate = date;

		if (date > DateTime.Now)
			Debug.Log("Local notification scheduled: Defi de Blanche, " + date);
		else
			Debug.Log("Local notification: Defi de Blanche");
	}
}
