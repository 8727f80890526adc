/*
 * Links the Urban Airship SDK to the game. The player's notification setting from
 * PlayerDataManager switches user notifications and the push and channel log handlers on or off. A
 * deep link is checked at start and whenever the app resumes. The link's text selects a main-menu
 * action, which runs after the current frame ends if a MainMenuManager exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UrbanAirship;
using System.Collections;


public class UrbanAirshipBehaviour : MonoBehaviour {

	public string addTagOnStart;
    DataManager dataManager;
    PlayerDataManager playerDataManager;

    bool isNotifOn;
	void Awake () {
    }

    public void RefreshNotifOn()
    {
        // Fetches the managers once, on the first call.
        if (dataManager == null)
        {
            dataManager = DataManager.GetInstance();
            playerDataManager = dataManager.getPlayerDataManager();
        }
        
        isNotifOn = playerDataManager.IsNotifOn();

        UAirship.Shared.UserNotificationsEnabled = isNotifOn;

        if (isNotifOn)
        {
            UAirship.Shared.OnPushReceived += OnPushReceived;
            UAirship.Shared.OnChannelUpdated += OnChannelUpdated;
        }
        else
        {
            UAirship.Shared.OnPushReceived -= OnPushReceived;
            UAirship.Shared.OnChannelUpdated -= OnChannelUpdated;
        }
    }

	void Start () {

        RefreshNotifOn();
		// Example of adding a tag
		if(!string.IsNullOrEmpty(addTagOnStart)) {
			UAirship.Shared.AddTag (addTagOnStart);
		}

		// Example of checking a deeplink
		CheckDeepLink ();
	}
	
	/// <summary>
	/// Detaches the handlers so the shared SDK instance no longer calls into a destroyed component.
	/// </summary>
	void OnDestroy () {
		UAirship.Shared.OnPushReceived -= OnPushReceived;
		UAirship.Shared.OnChannelUpdated -= OnChannelUpdated;
	}

	void OnApplicationPause(bool pauseStatus) {
		// A pauseStatus of false means the app is resuming, so the link is read again at that
		// point.
		if (!pauseStatus) {
			CheckDeepLink();
		}
	}

	void OnPushReceived(PushMessage message) {
		Debug.Log ("Received push! " + message.Alert);
	}

	void OnChannelUpdated(string channelId) {
		Debug.Log ("Channel updated: " + channelId);
	}

	void CheckDeepLink() {
		string deeplink = UAirship.Shared.GetDeepLink (true);
		if (!string.IsNullOrEmpty (deeplink)) {
			Debug.Log ("Launched with deeplink! " + deeplink);
            DeepLinkRedirectType redirect = DeepLinkRedirectType.NONE;
            // The checks run in order, so a link containing both "aventure" and "cadeau" goes to
            // adventure mode; a link that matches none stays NONE, and the redirect then does
            // nothing.
            if(deeplink.Contains("aventure")) {
                redirect = DeepLinkRedirectType.ADVENTURE_MODE;
            } else if(deeplink.Contains("infini")) {
                redirect = DeepLinkRedirectType.ENDLESS_MODE;
            } else if(deeplink.Contains("cadeau")) {
                redirect = DeepLinkRedirectType.CODE;
            }
            StartCoroutine(Redirect(redirect));
		}
	}

    IEnumerator Redirect(DeepLinkRedirectType deepLink)
    {
        yield return new WaitForEndOfFrame();

        MainMenuManager mainMenu = FindObjectOfType<MainMenuManager>();
        if (mainMenu != null)
        {
            switch(deepLink)
            {
                case DeepLinkRedirectType.ADVENTURE_MODE:
                    mainMenu.OnConfirmDialogBox_modeChoice_Story();
                    break;
                case DeepLinkRedirectType.ENDLESS_MODE:
                    mainMenu.OnConfirmDialogBox_modeChoice_Endless();
                    break;
                case DeepLinkRedirectType.CODE:
                    mainMenu.OnSettingsButtonPressed();
                    mainMenu.OnCodePressed();
                    break;
            }
        }
    }
}
