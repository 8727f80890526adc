/*
 * Runs the main menu screen. Awake caches the shared managers from DataManager, and Start fills
 * the currency counters, option toggles and localized labels. After that, button callbacks drive
 * the options, two shop panels, code entry, the daily challenge, patch notes and the mode choice.
 * Most popups share one pattern: a flag blocks reopening, LeanTween fades a black background in
 * and scales the panel up, and the close path reverses both and clears the flag in the fade's
 * completion callback. Purchases go from button handlers through CheckCurrencies and
 * CheckForSingleItem into confirmation paths and OnProductBought, which hands the change to
 * PlayerDataManager and redraws the counters. The daily challenge and endless mode swap screens
 * through TransitionKit, whose static events are re-subscribed before each transition so the
 * matching handlers run when the screen is obscured.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Prime31.TransitionKit;
using System;
using VoxelBusters.NativePlugins;

public class MainMenuManager : MonoBehaviour {


	/// <summary>
	/// Taken from the DataManager's GameObject in Awake; OnToggleNotifications checks it for null
	/// before use.
	/// </summary>
	private UrbanAirshipBehaviour urbainBehaviour;

	// In App Purchases Xitis

	public TestCallXiti ShopBalls_Boyards_Xiti;
	/// <summary>
	/// These trackers only receive CallTrackerView from SelectTab and SelectTab_Packs, and only
	/// when the selected tab differs from the one last tracked.
	/// </summary>
	public TestCallXiti ShopBalls_Packs_Xiti;
	public TestCallXiti ShopSkills_Skills_Xiti;
	public TestCallXiti ShopSkills_Items_Xiti;

	GameCenterLocalManager gameCenterManager;

	public AudioClip OpenPopupClip;
	/// <summary>
	/// Awake assigns AndroidSocialShit_Sprite to this button on every platform.
	/// </summary>
	public UnityEngine.UI.Button SocialShit_Button;
	
	public Sprite AndroidSocialShit_Sprite;
	public Sprite IOSSocialShit_Sprite;
	
	// particles
	public GameObject particlesTorches_Mask;

	/// <summary>
	/// Shared by both tab sets: SelectTab and SelectTab_Packs paint the selected tab image with the
	/// first color and all others with the second.
	/// </summary>
	public Color selectedTabColor;
	public Color unSelectedTabColor;
	
	/// <summary>
	/// Each popup registers a MenuWindowType here when it opens and when it closes. A new popup
	/// must do the same so the listener's notion of the current window stays in step.
	/// </summary>
	public MainMenuAndroid androidMenuListener;

	private DataManager dataManager;
	private PlayerDataManager playerDataManager;
	private LocalizationManager localizationManager;
	private LevelLoader levelLoader;
	private SocialManager socialManager;
	
	public InAppManager inAppManager;
	
	// texts
	public Text ballsText;
	public Text moneyText;
	public Text starsText;
	
	// options references
	public Image blackBg_image;
	public GameObject optionsPanel;
	public RectTransform blackBg_options;
	
	// shop references
	public Image blackBg_shop_image;
	public GameObject shopPanel;
	public RectTransform blackBg_shop_rect;
	
	// shop 2 references
	public Image blackBg_shop_image_packs;
	public GameObject shopPanel_packs;
	public RectTransform blackBg_shop_rect_packs;
	
	// locale keys
	public LocaleTextGUI[] localeTexts;

	public Color Option_GreenColor;
	public Color Option_RedColor;
	
	public Image soundButton_Image;
	public Text soundButton_Text;

	public Image soundFX_Button_Image;
	public Text soundFX_Button_Text;
	
	public Image notifButton_Image;
	public Text notifButton_Text;
	
	/// <summary>
	/// Cached in Start from PlayerDataManager; the toggle handlers flip and persist them, and
	/// OnChangeFlag redraws from them after a language switch.
	/// </summary>
	bool IsSoundOn;
	bool IsSoundFX_On;
	bool NotifEnabled;
	
	public Image flagImage;
	
	private LanguageInformation currentLanguage;
	
	/// <summary>
	/// Only the alpha of plainColorForBlackBg and transparentColorForBlackBg serves as a tween
	/// target; the full colors serve as the tweens' starting colors.
	/// </summary>
	public Color plainColorForRewardPanel;
	public Color transparentColorForRewardPanel;
	
	public Color plainColorForBlackBg;
	public Color transparentColorForBlackBg;
	
	//single buttons
	bool pressPlay;
	/// <summary>
	/// The options and shop flags are set on open and cleared only in the fade-out completion
	/// callback, so taps during the close animation are ignored.
	/// </summary>
	bool pressOptions;
	bool pressShop;
	bool pressShop_Packs;
	
	/// <summary>
	/// SelectTab and SelectTab_Packs swap these two ColorBlocks onto the tab buttons to mark the
	/// selected tab.
	/// </summary>
	[Space(6)]
	public ColorBlock normalColor;
	[Space(6)]
	public ColorBlock highlightColor;
	
	/// <summary>
	/// Parallel arrays indexed by tab number; the tab loops are bounded by tabs_texts.Length, so
	/// the image and panel arrays must be at least as long.
	/// </summary>
	public Button[] tabs_texts;
	public Image[] tabs_images;
	public GameObject[] tabs_panels;
	
	public Button[] tabs_texts_packs;
	public Image[] tabs_images_packs;
	public GameObject[] tabs_panels_packs;
	
	/// <summary>
	/// Tabs currently shown. OnChangeFlag and OnProductBought reapply them so panels redraw with
	/// new text or prices.
	/// </summary>
	int currentSelectedTabIndex;
	int currentSelectedTabIndex_packs;
	
	/// <summary>
	/// Button handlers pass fixed indices into these arrays, so their order in the inspector
	/// decides which button buys which item.
	/// </summary>
	public ShopInventoryItemData[] shopItemsData;
	public ShopSkillData[] shopSkillsData;
	public ShopSkillData[] shopItemSkillsData;
	public ShopBallsPackData[] shopPacksData;
	public ShopPackData[] shopPacksData_divers;

	public Button shareButton;
	
	public GameObject dailyRewardPanel;
	public CanvasGroup dailyRewardCanvasGroup;

	bool dailyRewardEnabled;

	public Text rewardQtyTtext;
	public Text rewardQtyTtextTitle;
	public Image rewardIcon;
	public Image rewardBlackBG;
	
	public Sprite goldBallSprite;
	public Sprite ballSprite;
	public Sprite superStartSprite;
	
	public Color textFromColor;
	public Color textToColor;

	public Image potentialItemIcon;
	
	private TimeManager timeManager;

	private MusicController tracksController;

	private static MainMenuManager instance;
	
	public Image EndlessMode_GlowImage;
	public Image AdventureMode_GlowImage;
	public GameObject MainMenuHud;
	
	// Daily Reward

	public Button DailyRewardButton;
	public Text DailyRewardButton_Text;
	public Image DailyRewardButton_Icon;
	public RectTransform dailyRewardText;

	/// <summary>
	/// Pulse tween on the daily reward label, created on first use and then only paused or resumed,
	/// so repeated refreshes never stack tweens.
	/// </summary>
	LTDescr tween;
	DateTime lastBlancheDateTime;
	/// <summary>
	/// Guards OnPlayDailyReward against double taps; DefiComplete and the comeBackToGame completion
	/// handler reset it.
	/// </summary>
	bool HasClickedOnDailyReward;
	
	//code validation
	CodeRewardData[] codes;

	/// <summary>
	/// Filled in Start; a non-empty list turns the patch note's next button into a refund page
	/// listing these characters.
	/// </summary>
	List<CharacterData> playersToBeRefunded = new List<CharacterData>();
	/// <summary>
	/// Both start at -1 because tab indices are never negative, so the first tab selection always
	/// fires its tracker call.
	/// </summary>
	int Last_currentSelectedTabIndex_packs = -1;
	int Last_currentSelectedTabIndex = -1;

	/// <summary>
	/// Sets the static instance, so GetInstance returns null until this Awake has run. DataManager
	/// has to be fetched first because every other manager reference is taken from it.
	/// </summary>
	void Awake()
	{
		instance = this;

		dataManager = DataManager.GetInstance();
		urbainBehaviour = dataManager.GetComponent<UrbanAirshipBehaviour>();
		
		timeManager = TimeManager.GetInstance();
		
		playerDataManager = dataManager.getPlayerDataManager();
		localizationManager = dataManager.getLocalizationManager();
		levelLoader = dataManager.GetLevelLoader();
		socialManager = dataManager.GetSocialManager();
		
		tracksController = dataManager.musicController;
		
		codes = dataManager.codeRewards;
		
		SocialShit_Button.image.sprite = AndroidSocialShit_Sprite;
		
	}

	/// <summary>
	/// Passes the fixed pair 50 and 500 to SaveCheatValues and redraws the counters so the change
	/// shows at once.
	/// </summary>
	public void OnAddMoney_Cheat()
	{
		playerDataManager.SaveCheatValues (50, 500);
		RefreshCurrentPlayerData (); 
	}

	public static MainMenuManager GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// Only the two base handlers are subscribed here; the daily challenge and endless mode
	/// coroutines swap handlers before each transition.
	/// </summary>
	void OnEnable()
	{
		TransitionKit.onScreenObscured += TransitionKit_onScreenObscured;
		TransitionKit.onTransitionComplete += TransitionKit_onTransitionComplete;
	}
	
	/// <summary>
	/// Removes every handler variant, whichever was last added; removing a delegate that is not
	/// subscribed leaves a C# event unchanged.
	/// </summary>
	void OnDisable()
	{
		TransitionKit.onScreenObscured -= TransitionKit_onScreenObscured;
		TransitionKit.onTransitionComplete -= TransitionKit_onTransitionComplete;
		TransitionKit.onScreenObscured -= TransitionKit_onScreenObscured_comeBackToGame;
		TransitionKit.onTransitionComplete -= TransitionKit_onTransitionComplete_comeBackToGame;
		
		TransitionKit.onScreenObscured -= TransitionKit_onScreenObscured_Endless;
		TransitionKit.onTransitionComplete -= TransitionKit_onTransitionComplete_Endless;
		
		TransitionKit.onScreenObscured -= TransitionKit_onScreenObscured_Endless_ComeBack;
		TransitionKit.onTransitionComplete -= TransitionKit_onTransitionComplete_Endless_ComeBack;
	}
	
	
	/// <summary>
	/// Called every second. It measures time elapsed since the last daily reward with the unbiased
	/// clock and either unlocks the button or shows a countdown. Example: last reward at 10:00 and
	/// now 20:30 gives 10.5 h elapsed, so the button stays locked and shows 13 h 30 min remaining;
	/// at 34:00 elapsed it unlocks.
	/// </summary>
	void RefreshLastDailyReward()
	{
		currentDayWhenDailyRewardDisplayed = timeManager.GetUnbiasedTime();
		TimeSpan remainingTime = currentDayWhenDailyRewardDisplayed.Subtract( playerDataManager.playerData.lastDailyReward );
		TimeSpan finalRemainingTime = new TimeSpan( 24, 0, 0 ).Subtract( remainingTime );
		
		// The test is strictly greater than 24 hours, so at exactly 24 hours the countdown still
		// shows zero and the button stays locked.
		DailyRewardButton.interactable = remainingTime.TotalHours > 24;
		
		DailyRewardButton_Icon.color = remainingTime.TotalHours > 24 ? Color.white : Color.grey;
		
		if( remainingTime.TotalHours > 24 )
		{
			DailyRewardButton_Text.text = localizationManager.GetText( "[DEFI]" );
			// The pulse starts only once the reward is available; when the countdown returns, the
			// tween is paused rather than destroyed.
			if( tween == null ) tween = LeanTween.scale( dailyRewardText, new Vector3(0.408f, 0.408f, 0.408f), 0.5f ) .setLoopPingPong();
			else tween.resume();
		}
		else
		{
			if( tween != null ) tween.pause();
			DailyRewardButton_Text.text = StaticMath.FormatTimeInHoursMinutesSecondsShort( finalRemainingTime );
		}
		
	}
			 

	// Use this for initialization
	void Start () {
	
	  	gameCenterManager = GameCenterLocalManager.GetInstance();
		androidMenuListener.AddNewMenuEvent( MenuWindowType.MAIN_MENU_BACK );

		// Runs once directly before InvokeRepeating, whose zero delay makes it run again in this
		// first frame.
		RefreshLastDailyReward(); 
		
		// InvokeRepeating finds both methods by name, so renaming either of them silently stops
		// the one-second refresh.
		InvokeRepeating( "RefreshLastDailyReward",0, 1f );
		InvokeRepeating( "RefreshBlanche", 0, 1f );
		
		tracksController.playSound( "MENU", true );
		
		playersToBeRefunded = playerDataManager.GetPlayersToBeRefund();
		
		// Captured before RefreshCurrentPlayerData, because ComputeNbItemsToBuy restores the shop
		// button to this scale when nothing is affordable.
		shopButtonInitialScale = shopButton.rectTransform.localScale;
		
		RefreshTexts();
		
		RefreshCurrentPlayerData();
		
		// The option states are loaded before their graphical updates, which read these cached
		// fields.
		IsSoundOn = playerDataManager.IsSoundOn();
		IsSoundFX_On = playerDataManager.IsSoundFX_On();
		NotifEnabled = playerDataManager.IsNotifOn();
		
		SoundGraphicalUpdate( IsSoundOn );
		SoundFX_GraphicalUpdate( IsSoundFX_On );
		NotifGraphicalUpdate( NotifEnabled );
		
		currentLanguage = playerDataManager.getCurrentLang();
		FlagGraphicalUpdate();
	
		// A value other than -1 opens the packs shop on tab 1. The value is then cleared, so
		// returning to this menu later does not reopen the shop.
		if( dataManager.ExternTabPanel != -1 )
		{
			OnBuyGoldenBallsPressed();
			dataManager.ExternTabPanel = -1;
		}
		
		// Coming back from a ladder run skips the potential-item popup and reopens endless mode
		// instead.
		if( !dataManager.GoBackToLadder )
			ComputeNbItemsToBuy( true );
		else
			StartCoroutine( "WaitAndGoToEndless" );
	}

	/// <summary>
	/// Uses the same elapsed-time test as RefreshLastDailyReward, but measured from
	/// FirstDefiLocalNotif_Done. While more than 24 hours have passed, the daily button is shown
	/// and SendLocalNotification_Defi is called on each one-second tick; otherwise the button is
	/// hidden.
	/// </summary>
	void RefreshBlanche()
	{
		lastBlancheDateTime = timeManager.GetUnbiasedTime();
		TimeSpan remainingTime = lastBlancheDateTime.Subtract( playerDataManager.playerData.FirstDefiLocalNotif_Done );
		TimeSpan finalRemainingTime = new TimeSpan( 24, 0, 0 ).Subtract( remainingTime );
		
		if( remainingTime.TotalHours > 24 )
		{
			DailyRewardButton.gameObject.SetActive( true );
			socialManager.SendLocalNotification_Defi();
		}
		else
		{
			DailyRewardButton.gameObject.SetActive( false );
		}
		
	}
	
	/// <summary>
	/// Starts the transition at most once until DefiComplete or the comeBackToGame completion
	/// handler clears the flag.
	/// </summary>
	public void OnPlayDailyReward()
	{
		if( HasClickedOnDailyReward )
			return;
		HasClickedOnDailyReward = true;
		StartCoroutine( DisplayDailyRewardPanel() );
	}

	/// <summary>
	/// True from the start of DisplayPatchNote until its close fade completes.
	/// DisplayDailyRewardPanel, DisplayInterstitial and DisplayPopupBuyPotentialItem wait while it
	/// is set.
	/// </summary>
	bool patchNoteDisplayed = false;

	/// <summary>
	/// The flag is raised before the 0.25 s delay, so coroutines waiting on it are already blocked
	/// before the box appears.
	/// </summary>
	IEnumerator DisplayPatchNote()
	{
		patchNoteDisplayed = true;
		yield return new WaitForSeconds( 0.25f );
		DisplayPopUpPatchNote();
	}

	/// <summary>
	/// With nothing to refund, closes the box and marks the patch note read. Otherwise it swaps to
	/// the refund page: each character adds " - name" plus two line breaks, so two characters yield
	/// a four-line list substituted for %X%, and yes/no replace the next button.
	/// </summary>
	public void OnNextPatchNote_Pressed()
	{
		if( playersToBeRefunded == null  || ( playersToBeRefunded != null && playersToBeRefunded.Count == 0 ) )
		{
			OnCloseSingleConfirmBox_patchNote();
			playerDataManager.SetPatchNoteRead();
		}
		else
		{
			logoRefund.gameObject.SetActive( true );
			string names = string.Empty;
			for( int i = 0; i < playersToBeRefunded.Count; i++ )
				names += " - " + playersToBeRefunded[i].GetFullName() + "\n\n";
			singleConfirmBoxText_patchNote.text = localizationManager.GetText( "[PATCH-NOTE-2]" ).Replace( "%X%", names );
			patchNote_yesButton.SetActive( true );
			patchNote_noButton.SetActive( true );
			patchNote_nextButton.SetActive( false );
		}
	}
	
	bool singleConfirmBoxDisplayed_patchNote = false;
	
	public RectTransform singleConfirmBoxBlackBGRect_patchNote;
	public Image singleConfirmBoxBlackBGImage_patchNote;
	public GameObject singleConfirmBoxGameObject_patchNote;
	public Text singleConfirmBoxText_patchNote;
	
	public GameObject patchNote_yesButton;
	public GameObject patchNote_noButton;
	public GameObject patchNote_nextButton;

	public Text version_text;
	public Text nextButton_text;
	public Image logoRefund;

	/// <summary>
	/// The yes and no buttons start hidden; they only appear on the refund page.
	/// </summary>
	public void DisplayPopUpPatchNote()
	{
		patchNote_yesButton.SetActive( false );
		patchNote_noButton.SetActive( false );
	
		if( playersToBeRefunded == null  || ( playersToBeRefunded != null && playersToBeRefunded.Count == 0 ) )
		{
			// The next button's label is replaced only when there is nothing to refund, so with
			// refunds pending it keeps its inspector text and leads to the refund page.
			nextButton_text.text = localizationManager.GetText( "[CONFIRM-RETRY-TITLE]" );
		}

		version_text.text = "Version " + dataManager.runnerData.version;
		singleConfirmBoxText_patchNote.text = localizationManager.GetText( "[PATCH-NOTE-1]" );
		singleConfirmBoxBlackBGImage_patchNote.enabled = true;
		singleConfirmBoxDisplayed_patchNote = true;
		
		LeanTween.alpha( singleConfirmBoxBlackBGRect_patchNote, plainColorForBlackBg.a, 0.2f).setFromColor( transparentColorForBlackBg);
		LeanTween.scale( singleConfirmBoxGameObject_patchNote, new Vector3( 1, 1, 1 ), 0.3f).setFrom( Vector3.zero );
		
		// The patch note registers the same window type as the potential-item popup.
		androidMenuListener.AddNewMenuEvent( MenuWindowType.MAIN_MENU_POTENTIAL_ITEM_BUY );
	}
	
	/// <summary>
	/// The flags are cleared only when the background fade completes, in
	/// OnCompleteFadeFromBlack_patchNote.
	/// </summary>
	public void OnCloseSingleConfirmBox_patchNote()
	{
		LeanTween.alpha( singleConfirmBoxBlackBGRect_patchNote, transparentColorForBlackBg.a, 0.2f ) .setFromColor( plainColorForBlackBg ).setOnComplete( OnCompleteFadeFromBlack_patchNote );;
		LeanTween.scale( singleConfirmBoxGameObject_patchNote, Vector3.zero, 0.3f ).setFrom( new Vector3( 1, 1, 1 ) );
		
		androidMenuListener.AddNewMenuEvent( MenuWindowType.MAIN_MENU_BACK );
	}
	

	void OnCompleteFadeFromBlack_patchNote()
	{
		singleConfirmBoxBlackBGImage_patchNote.enabled = false;
		singleConfirmBoxDisplayed_patchNote = false;
		patchNoteDisplayed = false;
	}
	
	/// <summary>
	/// Closes the patch note and redraws the counters.
	/// </summary>
	public void OnConfirmDialogBox_patchNote()
	{
		OnCloseSingleConfirmBox_patchNote();
		RefreshCurrentPlayerData();
	}

	/// <summary>
	/// Yielding 0 waits one frame so Start finishes before endless mode opens. GoBackToLadder is
	/// cleared before the 0.6 s wait, and a stored district index above -1 is then reselected.
	/// </summary>
	IEnumerator WaitAndGoToEndless()
	{
		yield return 0;

		OnPlayEndlessMode();
		if( endlessModeManager.enabled)
			endlessModeManager.Init( true );

		dataManager.GoBackToLadder = false;
		
		yield return new WaitForSeconds( 0.6f );

		if( dataManager.CurrentDistrictIndex_ForLadder > -1 && endlessModeManager != null )
			endlessModeManager.ChooseDistrictByIndex( dataManager.CurrentDistrictIndex_ForLadder );
	}

	/// <summary>
	/// Does nothing but wait 3 s for players without premium; for premium players it ends at once.
	/// </summary>
	IEnumerator ShowPH_Interstitial()
	{
		if( !playerDataManager.HasPremium() )
			yield return new WaitForSeconds( 3f );
	}

	/// <summary>
	/// Redraws the three currency counters and the free-ball video buttons, then recounts
	/// affordable shop items without allowing the popup. freeBallsVideoButton needs at least two
	/// entries, because the second one is also hidden when no video is available.
	/// </summary>
	public void RefreshCurrentPlayerData()
	{
		ballsText.text = StaticMath.FormatPrice( playerDataManager.playerData.currentBalls );
		moneyText.text = StaticMath.FormatPrice( playerDataManager.playerData.currentMoney );
		starsText.text = StaticMath.FormatPrice( playerDataManager.playerData.currentNbStars );

		for( int i = 0; i < freeBallsVideoButton.Length; i++ )
		{
			freeBallsVideoButton[i].interactable = socialManager.IsVideoAvailable();
		}
		freeBallsVideoButton[1].gameObject.SetActive( socialManager.IsVideoAvailable() );
		
		ComputeNbItemsToBuy( false );
	}
	
	void RefreshTexts()
	{
		// Entries left null in the inspector are skipped; each of the others gets the localized
		// text for its key.
		for(int i =0; i < localeTexts.Length; i++)
		{
			if(localeTexts[i] != null)
			{
				localeTexts[i].text.text = localizationManager.GetText(localeTexts[i].locale_key);
			}
		}	
		
	}
	
	//play button
	public void OnPlayButtonPressed()
	{
		// choiceModeDisplayed stays true until the mode-choice fade-out completes, so repeated
		// taps open only one popup.
		if( choiceModeDisplayed )
			return;
		choiceModeDisplayed = true;
		DisplayPopUpModeChoice();
	}
	
	/// <summary>
	/// pressPlay is never reset here, so a second tap cannot start a second load of the Map scene.
	/// Ladder state is cleared before the load so the map starts outside ladder mode.
	/// </summary>
	public void OnPlayStoryMode()
	{
		if(pressPlay)
			return;

		dataManager.CurrentDistrictIndex_ForLadder = -1;
		dataManager.LadderMode = false;
		dataManager.SetLadderZone( null ); 
		
		pressPlay = true;
		
		levelLoader.LoadScene("Map");
	}

	/// <summary>
	/// When signed in, the button toggles the panelSocialShit panel instead of connecting again.
	/// </summary>
	public void OnConnectToGameCenterButton_Pressed()
	{
		if( !gameCenterManager.UserSignedIn )
			gameCenterManager.ConnectToGameCenter();
		else
		{
			panelSocialShit.SetActive( !panelSocialShit.activeInHierarchy );
			dataManager.LogFlurryEvent("Display GameCenter");
		}
	}

	public void OnLeaderboardsButtonPressed()
	{
		if( !gameCenterManager.UserSignedIn )
			gameCenterManager.ConnectToGameCenter();
		else
		{
			// The callback only logs the dismissal and any error string; the menu state is left
			// unchanged.
			NPBinding.GameServices.ShowLeaderboardUIWithGlobalID( null, eLeaderboardTimeScope.ALL_TIME, ( string _error ) => {
				
				Debug.Log("Leaderboard view dismissed.");
				Debug.Log(string.Format("Error= {0}.", _error));
				
				
			});
		}
	}

	public void OnAchievementsButtonPressed()
	{
		if( !gameCenterManager.UserSignedIn )
			gameCenterManager.ConnectToGameCenter();
		else
		{
			NPBinding.GameServices.ShowAchievementsUI( ( string _error ) => {
				
				Debug.Log("Achievements view dismissed.");
				Debug.Log(string.Format("Error= {0}.", _error));
				
			});
		}
	}
	
	public void OnTeamButtonPressed()
	{
		levelLoader.LoadScene("Bus");
	}

	/// <summary>
	/// Opens the packs shop and selects tab 1 at once. The shop opens only after the asynchronous
	/// connection check, which selects tab 1 again, and an open endless panel is hidden with its
	/// back target set to the shop.
	/// </summary>
	public void OnBuyGoldenBallsPressed()
	{
		OnShop_Packs_ButtonPressed();
		SelectTab_Packs(1);

		if( endlessModeDisplayed )
			OnCancelEndlessMode(true);
	}
	
	public GameObject panelSocialShit;

	bool creditsDisplayed = false;

	public GameObject creditsGameObject;
	/// <summary>
	/// The flag blocks a second open. The close handler restores OPTIONS_MAIN only when the options
	/// panel is still open, so the back handling lands on the right window.
	/// </summary>
	public void OnPressOnCredits()
	{
		if( creditsDisplayed )
			return;

		androidMenuListener.AddNewMenuEvent( MenuWindowType.OPTIONS_CREDITS );
		creditsDisplayed = true;
		creditsGameObject.SetActive( true );
	}

	public void OnCloseCredits()
	{
		creditsDisplayed = false;
		creditsGameObject.SetActive( false );
		if( pressOptions )
			androidMenuListener.AddNewMenuEvent( MenuWindowType.OPTIONS_MAIN );
	}

	void OnCompleteClose_credits()
	{

	}
	
	bool nouveautesDisplayed = false;

	public GameObject nouveautesGameObject;
	/// <summary>
	/// Follows the same open and close pattern as the credits panel.
	/// </summary>
	public void OnPressOnNouveautes()
	{
		if( nouveautesDisplayed )
			return;
		
		androidMenuListener.AddNewMenuEvent( MenuWindowType.OPTIONS_NOUVEAUTES );
		nouveautesDisplayed = true;
		nouveautesGameObject.SetActive( true );
	}
	
	public void OnCloseNouveautes()
	{
		nouveautesDisplayed = false;
		nouveautesGameObject.SetActive( false );
		if( pressOptions )
			androidMenuListener.AddNewMenuEvent( MenuWindowType.OPTIONS_MAIN );
	}

	/// <summary>
	/// Reuses the shared confirm box; because the erase path leaves currentShopItem null,
	/// confirming it runs the progression reset in OnConfirmDialogBox.
	/// </summary>
	public void OnPressOnEraseProgression()
	{
		ConfirmBoxDisplay_Erase( "[CONFIRM-PROGRESSION-ERASE]" );
		androidMenuListener.AddNewMenuEvent( MenuWindowType.OPTIONS_CONFIRM_ERASE );
	}

	/// <summary>
	/// pressOptions is cleared only by OnCompleteFadeFromBlack_options, so the panel cannot be
	/// reopened while it is still fading out.
	/// </summary>
	public void OnSettingsButtonPressed()
	{
		
		if(pressOptions)
			return;
		
		androidMenuListener.AddNewMenuEvent( MenuWindowType.OPTIONS_MAIN );
		
		pressOptions = true;
		
		LeanTween.alpha( blackBg_options, plainColorForBlackBg.a, 0.2f ) .setFromColor( transparentColorForBlackBg);
		LeanTween.scale( optionsPanel, new Vector3( 1, 1, 1 ), 0.3f).setFrom( Vector3.zero );
		
		blackBg_image.enabled = true;
	}
	
	/// <summary>
	/// Green with the localized yes text when on, red with no when off; the sound effects and
	/// notification methods below follow the same pattern with their own keys.
	/// </summary>
	void SoundGraphicalUpdate( bool isOn )
	{
		if( isOn )
		{
			soundButton_Image.color = Option_GreenColor;
			soundButton_Text.text = localizationManager.GetText( "[YES]" );
		}
		else
		{
			soundButton_Image.color = Option_RedColor;
			soundButton_Text.text = localizationManager.GetText( "[NO]" );
		}
	}
	
	void SoundFX_GraphicalUpdate( bool isOn )
	{
		if( isOn )
		{
			soundFX_Button_Image.color = Option_GreenColor;
			soundFX_Button_Text.text = localizationManager.GetText( "[YES]" );
		}
		else
		{
			soundFX_Button_Image.color = Option_RedColor;
			soundFX_Button_Text.text = localizationManager.GetText( "[NO]" );
		}
	}
	
	void NotifGraphicalUpdate( bool isOn )
	{
		if( isOn )
		{
			notifButton_Image.color = Option_GreenColor;
			notifButton_Text.text = localizationManager.GetText( "[OPT-ENABLED]" );
		}
		else
		{
			notifButton_Image.color = Option_RedColor;
			notifButton_Text.text = localizationManager.GetText( "[OPT-DISABLED]" );
		}
	}
	
	void FlagGraphicalUpdate()
	{
		flagImage.sprite = currentLanguage.flagTexture;
	}
	
	/// <summary>
	/// OnChangeLanguage returns the language to switch to. Everything showing localized text is
	/// redrawn, including the toggles and any open shop tab, whose Activate broadcast lets the
	/// panels refresh.
	/// </summary>
	public void OnChangeFlag()
	{
		currentLanguage = playerDataManager.OnChangeLanguage();
		
		FlagGraphicalUpdate();
		
		RefreshTexts();
		SoundGraphicalUpdate( IsSoundOn );
		SoundFX_GraphicalUpdate( IsSoundFX_On );
		NotifGraphicalUpdate( NotifEnabled );
		
		if( pressShop )
			SelectTab( currentSelectedTabIndex );
		if( pressShop_Packs )
			SelectTab_Packs( currentSelectedTabIndex_packs );
		
	}
	
	/// <summary>
	/// Fades the background back to transparent and scales the panel to zero; the completion
	/// callback disables the image and clears pressOptions.
	/// </summary>
	public void OnCloseOptions()
	{
		LeanTween.alpha( blackBg_options, transparentColorForBlackBg.a, 0.2f ) .setFromColor( plainColorForBlackBg ).setOnComplete( OnCompleteFadeFromBlack_options );;
		LeanTween.scale( optionsPanel, Vector3.zero, 0.3f ).setFrom( new Vector3( 1, 1, 1 ) );
	}
	
	void OnCompleteFadeFromBlack_options()
	{
		blackBg_image.enabled = false;
		pressOptions = false;
	}
	
	/// <summary>
	/// Each toggle flips its cached flag, persists it through PlayerDataManager and repaints the
	/// button; the three follow the same order.
	/// </summary>
	public void OnToggleSound()
	{
		IsSoundOn = !IsSoundOn;
		playerDataManager.saveSound( IsSoundOn );
		SoundGraphicalUpdate( IsSoundOn );
	}
	
	public void OnToggleSound_FX()
	{
		IsSoundFX_On = !IsSoundFX_On;
		playerDataManager.saveSoundFX( IsSoundFX_On );
		SoundFX_GraphicalUpdate( IsSoundFX_On );
	}

	public void OnToggleNotifications()
	{
		NotifEnabled = !NotifEnabled;
		playerDataManager.saveNotif( NotifEnabled );
		NotifGraphicalUpdate( NotifEnabled );
		
		// The notification setting is also pushed to urbainBehaviour when that component exists.
		if( urbainBehaviour != null )
			urbainBehaviour.RefreshNotifOn();
	}
	
	public void DisplaySupport()
	{
		// Chooses between two support pages by comparing the current language identifier with
		// "french".
		if( playerDataManager.getCurrentLang().identifier == "french" )
		{
			Application.OpenURL("http://www.galvevel.example/fr/contactez-nous");
		}
		else
		{
			Application.OpenURL("http://www.galvevel.example/en/contact-us");
		}
	}

	public RectTransform ConnectionStatus_SingleConfirmBoxBlackBGRect;
	public Image ConnectionStatus_SingleConfirmBoxBlackBGImage;
	public GameObject ConnectionStatus_SingleConfirmBoxGameObject;

	/// <summary>
	/// Shown when the connection check for the packs shop fails. It has no open flag, so only the
	/// background image state tracks it.
	/// </summary>
	void DisplaySimplePopupNoConnection()
	{
		ConnectionStatus_SingleConfirmBoxBlackBGImage.enabled = true;
		
		LeanTween.alpha( ConnectionStatus_SingleConfirmBoxBlackBGRect, plainColorForBlackBg.a, 0.2f).setFromColor( transparentColorForBlackBg);
		LeanTween.scale( ConnectionStatus_SingleConfirmBoxGameObject, new Vector3( 1, 1, 1 ), 0.3f).setFrom( Vector3.zero );
	}
	
	public void OnCloseSingleConfirmBox_ConnectionStatus()
	{
		LeanTween.alpha( ConnectionStatus_SingleConfirmBoxBlackBGRect, transparentColorForBlackBg.a, 0.2f ) .setFromColor( plainColorForBlackBg ).setOnComplete( OnCompleteFadeFromBlack_SingleConfirmBox_ConnectionStatus );;
		LeanTween.scale( ConnectionStatus_SingleConfirmBoxGameObject, Vector3.zero, 0.3f ).setFrom( new Vector3( 1, 1, 1 ) );
	}
	
	void OnCompleteFadeFromBlack_SingleConfirmBox_ConnectionStatus()
	{
		ConnectionStatus_SingleConfirmBoxBlackBGImage.enabled = false;
	}
	
	//shop button
	public void OnShopButtonPressed()
	{
		// The upgrade shop always opens on tab 0, and its window type is registered for back
		// handling.
		if( pressShop )
			return;
		
		pressShop = true;

		LeanTween.alpha( blackBg_shop_rect, plainColorForBlackBg.a, 0.2f).setFromColor( transparentColorForBlackBg);
		LeanTween.scale( shopPanel, new Vector3( 1, 1, 1 ), 0.3f).setFrom( Vector3.zero );
		
		blackBg_shop_image.enabled = true;

		currentSelectedTabIndex = 0;
		SelectTab( currentSelectedTabIndex );

		androidMenuListener.AddNewMenuEvent( MenuWindowType.SHOP_UPGRADE );
	}
	
	public void OnCloseShop()
	{
		LeanTween.alpha( blackBg_shop_rect, transparentColorForBlackBg.a, 0.2f ) .setFromColor( plainColorForBlackBg ).setOnComplete( OnCompleteFadeFromBlack_shop );;
		LeanTween.scale( shopPanel, Vector3.zero, 0.3f ).setFrom( new Vector3( 1, 1, 1 ) );
	}
	
	void OnCompleteFadeFromBlack_shop()
	{
		blackBg_shop_image.enabled = false;
		pressShop = false;
	}
	
	//shop buttons
	
	public void OnPressTab_1()
	{
		// These handlers map the upgrade shop's tab buttons to indices 0 to 2 and the packs shop's
		// tab buttons to 0 and 1.
		currentSelectedTabIndex = 0;
		SelectTab( currentSelectedTabIndex );
	}
	
	public void OnPressTab_2()
	{
		currentSelectedTabIndex = 1;
		SelectTab( currentSelectedTabIndex );
	}
	
	public void OnPressTab_3()
	{
		currentSelectedTabIndex = 2;
		SelectTab( currentSelectedTabIndex );
	}
	
	//shop 2 buttons
	
	public void OnPressTab_4()
	{
		currentSelectedTabIndex_packs = 0;
		SelectTab_Packs( currentSelectedTabIndex_packs );
	}
	
	public void OnPressTab_5()
	{
		currentSelectedTabIndex_packs = 1;
		SelectTab_Packs( currentSelectedTabIndex_packs );
	}
	
	
	
	/// <summary>
	/// Fires a tracker call only when the tab changes: the skills tracker for index 0, the items
	/// tracker for any other. It then shows the chosen panel, hides the others and refreshes the
	/// video buttons.
	/// </summary>
	public void SelectTab( int index )
	{
		if( Last_currentSelectedTabIndex != index )
		{
			if( index == 0 )
				ShopSkills_Skills_Xiti.CallTrackerView();
			else
				ShopSkills_Items_Xiti.CallTrackerView();
			Last_currentSelectedTabIndex = index;
		}

		for( int i = 0; i < tabs_texts.Length; i++ )
		{
			if( index == i)
			{
				tabs_texts[i].colors = highlightColor;
				tabs_images[i].color = selectedTabColor;
				tabs_panels[i].SetActive( true );
				// Calls any Activate method on the panel and its children; DontRequireReceiver
				// keeps this from logging when none exists.
				tabs_panels[i].BroadcastMessage( "Activate",SendMessageOptions.DontRequireReceiver );
				
			}
			else
			{
				tabs_texts[i].colors = normalColor;
				tabs_images[i].color = unSelectedTabColor;
				tabs_panels[i].SetActive( false );
			}
		}

		for( int i = 0; i < freeBallsVideoButton.Length; i++ )
		{
			freeBallsVideoButton[i].interactable = socialManager.IsVideoAvailable();
		}
	}	
	
	/// <summary>
	/// Same logic as SelectTab for the packs shop: the packs tracker fires for index 0, the Boyards
	/// tracker for any other. Selecting tab 1 also asks inAppManager to initialize its products.
	/// </summary>
	public void SelectTab_Packs( int index )
	{
		if( Last_currentSelectedTabIndex_packs != index )
		{
			if( index == 0 )
			{
				ShopBalls_Packs_Xiti.CallTrackerView();
			}
			else
			{
				ShopBalls_Boyards_Xiti.CallTrackerView();
			}
			Last_currentSelectedTabIndex_packs = index;
		}


		for( int i = 0; i < tabs_texts_packs.Length; i++ )
		{
			if( index == i)
			{
				tabs_texts_packs[i].colors = highlightColor;
				tabs_images_packs[i].color = selectedTabColor;
				tabs_panels_packs[i].SetActive( true );
				tabs_panels_packs[i].BroadcastMessage( "Activate",SendMessageOptions.DontRequireReceiver );
				if( i == 1 )
				{
					inAppManager.InitProducts();
				}
			}
			else
			{
				tabs_texts_packs[i].colors = normalColor;
				tabs_images_packs[i].color = unSelectedTabColor;
				tabs_panels_packs[i].SetActive( false );
			}
		}

		for( int i = 0; i < freeBallsVideoButton.Length; i++ )
		{
			freeBallsVideoButton[i].interactable = socialManager.IsVideoAvailable();
		}
	}
	
	//shop 2 button
	
	public void OnShop_Packs_ButtonPressed()
	{
		// The check runs as a coroutine on dataManager and calls back with the result.
		// pressShop_Packs is set only in DisplayShop once the callback reports a connection.
		if( pressShop_Packs )
			return;
		
		dataManager.StartCoroutine( dataManager.CheckInternetConnection( ( bool isConnected ) =>
		{
			if(!isConnected)
				DisplaySimplePopupNoConnection();
			else
				DisplayShop();
		}));

	}
	
	/// <summary>
	/// The packs shop always opens on tab 1, which triggers the product initialization in
	/// SelectTab_Packs.
	/// </summary>
	void DisplayShop()
	{
		pressShop_Packs = true;
		
		LeanTween.alpha( blackBg_shop_rect_packs, plainColorForBlackBg.a, 0.2f).setFromColor( transparentColorForBlackBg);
		LeanTween.scale( shopPanel_packs, new Vector3( 1, 1, 1 ), 0.3f).setFrom( Vector3.zero );
		
		blackBg_shop_image_packs.enabled = true;
		
		currentSelectedTabIndex_packs = 1;
		SelectTab_Packs( currentSelectedTabIndex_packs );
		
		androidMenuListener.AddNewMenuEvent( MenuWindowType.SHOP );
	}
	
	public void OnCloseShop_Packs()
	{
		LeanTween.alpha( blackBg_shop_rect_packs, transparentColorForBlackBg.a, 0.2f ) .setFromColor( plainColorForBlackBg ).setOnComplete( OnCompleteFadeFromBlack_shop_Packs );;
		LeanTween.scale( shopPanel_packs, Vector3.zero, 0.3f ).setFrom( new Vector3( 1, 1, 1 ) );
	}
	
	void OnCompleteFadeFromBlack_shop_Packs()
	{
		blackBg_shop_image_packs.enabled = false;
		pressShop_Packs = false;
	}
	
	/// <summary>
	/// The isUpgrade false argument means a normal purchase priced from the item's own data.
	/// </summary>
	public void OnBuyItem_1_Pressed()
	{
		CheckCurrencies( 0, shopItemsData, false);
	}
	
	public void OnUpgradeSkill_1_Pressed()
	{
		CheckCurrencies( 0, shopSkillsData, false);
	}
	
	public void OnUpgradeSkill_2_Pressed()
	{
		CheckCurrencies( 1, shopSkillsData, false);
	}
	
	public void OnUpgradeSkill_3_Pressed()
	{
		CheckCurrencies( 2, shopSkillsData, false);
	}
	
	public void OnUpgradeSkill_4_Pressed()
	{
		CheckCurrencies( 3, shopSkillsData, false);
	}

	/// <summary>
	/// isUpgrade true makes CheckForSingleItem price the skill by its remaining upgrade time, in
	/// gold.
	/// </summary>
	public void OnCompleteSkillUpgrade( int index )
	{
		CheckCurrencies( index, shopSkillsData, true );
	}
	

	public void OnUpgradeItemSkill_1_Pressed()
	{
		CheckCurrencies( 0, shopItemSkillsData, false );
	}
	
	public void OnUpgradeItemSkill_2_Pressed()
	{
		CheckCurrencies( 1, shopItemSkillsData, false);
	}
	
	public void OnUpgradeItemSkill_3_Pressed()
	{
		CheckCurrencies( 2, shopItemSkillsData, false);
	}


	public void OnCompleteItemSkillUpgrade( int index )
	{
		CheckCurrencies( index, shopItemSkillsData, true );
	}

	int currentBoyarPackIndex;
	/// <summary>
	/// The index is stored so EmitBoyardAfterwards can later place the particle burst over this
	/// pack's button.
	/// </summary>
	public void OnBuyBallPack_Pressed(int index)
	{
		currentBoyarPackIndex = index;
		inAppManager.Buy( shopPacksData[index] );
	}

	public void OnGetFreeBall()
	{
		socialManager.LoadVideoForFreeBalls( this );
	}
	
	/// <summary>
	/// Indices 2 and above go through the in-app store; 0 and 1 are bought with in-game currency
	/// through CheckCurrencies.
	/// </summary>
	public void OnBuyPack_Divers_Pressed( int index )
	{
		if( index >= 2 )
		{
			inAppManager.Buy( shopPacksData_divers[index] );
		}
		else 
		{
			CheckCurrencies( index, shopPacksData_divers, false);
		}
	}
	
	public void OnRestorePremiumPack_Pressed( int index )
	{
		// The index is ignored; every restore goes through inAppManager.OnRestoreInApps.
		inAppManager.OnRestoreInApps();
	}

	public Button restorePremiumPack_Button;
	public Button buyPremiumPack_Button;
	public Button restoreAllStarsPack_Button;
	public Button buyAllStarsPack_Button;

	/// <summary>
	/// Once a restore completes, both the buy and restore buttons for that pack stay disabled.
	/// </summary>
	public void OnRestoreTransaction_premiumPack_completed()
	{
		restorePremiumPack_Button.interactable = false;
		buyPremiumPack_Button.interactable = false;
	}

	public void OnRestoreTransaction_allStars_completed()
	{
		restoreAllStarsPack_Button.interactable = false;
		buyAllStarsPack_Button.interactable = false;
	}

	/// <summary>
	/// These pass-throughs to PlayerDataManager are public; CheckForSingleItem uses the price one
	/// to cost upgrades in gold.
	/// </summary>
	public TimeSpan GetUpgradeRemainingTime( ShopSkillData skillItem )
	{
		return playerDataManager.GetUpgradeRemainingTime( skillItem );
	}

	public float GetShopSkillDataPriceForRemainingTime( ShopSkillData skillData )
	{
		return playerDataManager.GetShopSkillDataPriceForRemainingTime( skillData );
	}

	/// <summary>
	/// currentShopItem is the item the purchase flow acts on; nextShopItem holds a skill deferred
	/// while another upgrade is finished first.
	/// </summary>
	ShopItemData currentShopItem;
	ShopItemData nextShopItem;
	BuyResultType currentResultType;
	bool currentBuyingIsUpgrade;

	public AchievementManager achievementManager;

	/// <summary>
	/// Decides what a purchase attempt leads to. The result starts as BUY_IN_APP and only changes
	/// when a branch finds a shortage, a video pack or an upgrade case. The second switch then
	/// routes to a confirmation, a "not enough" box or nothing.
	/// </summary>
	void CheckForSingleItem( ShopItemData[] list, bool isUpgrade )
	{
		bool check = false;
		BuyResultType tempBuyResultType = BuyResultType.BUY_IN_APP;
		nextShopItem = null;

		// The switch compares runtime type names as strings, so a subclass or a renamed class
		// matches no case and keeps BUY_IN_APP.
		switch(currentShopItem.GetType().ToString())
		{
			case "ShopBallsPackData":
				ShopBallsPackData ballsData = (ShopBallsPackData)currentShopItem;
				
				if(ballsData.moneyType == MoneyType.REAL_MONEY)
					check = true;
				// FREE packs become VIDEO, which the second switch ignores, so they never reach a
				// confirmation from here.
				if( ballsData.moneyType == MoneyType.FREE )
				tempBuyResultType = BuyResultType.VIDEO;
				break;
			case "ShopSkillData":
				ShopSkillData skillData = (ShopSkillData)currentShopItem;

				int currentLevel = playerDataManager.GetPlayerShopItemLevel( skillData.id );

				// If another skill in the same list is still upgrading, the gold price checked is
				// that other skill's remaining-time price, not this skill's.
				if( UpgradeInProgress( list, skillData.id ) )
				{
					if( playerDataManager.HasEnoughCredits( MoneyType.GOLD, GetShopSkillDataPriceForRemainingTime( (ShopSkillData) GetUpgradingItem( list ) ) ) )
						tempBuyResultType = BuyResultType.UPGRADE_ALREADY_IN_PROGRESS;
					else
					tempBuyResultType = BuyResultType.NOT_ENOUGH_GOLD;
					
				}
				else if( isUpgrade )
				{
					check = playerDataManager.HasEnoughCredits( MoneyType.GOLD, GetShopSkillDataPriceForRemainingTime( skillData ) );
					
					if( !check )
						tempBuyResultType = BuyResultType.NOT_ENOUGH_GOLD;
					else
						tempBuyResultType = BuyResultType.BUY_UPGRADE_SKILL;
				}
				else if(skillData.moneyType == MoneyType.GOLD)
				{
					// prices is indexed by the next level, so a skill at level 1 costs prices[2];
					// the array must have an entry past the current level. With enough gold the
					// result stays BUY_IN_APP.
					check = playerDataManager.HasEnoughCredits( MoneyType.GOLD, skillData.prices[ currentLevel + 1 ]);
					
					if(!check)
						tempBuyResultType = BuyResultType.NOT_ENOUGH_GOLD;
				}
				else if(skillData.moneyType == MoneyType.BALLS)
				{
					
					check = playerDataManager.HasEnoughCredits( MoneyType.BALLS, skillData.prices[ currentLevel + 1 ]);
					
					if(!check)
						tempBuyResultType = BuyResultType.NOT_ENOUGH_BALLS;
				}
					
				break;
				
			case "ShopInventoryItemData":
		
				ShopInventoryItemData itemData = (ShopInventoryItemData)currentShopItem;
				
				if(itemData.moneyType == MoneyType.GOLD)
				{
					check = playerDataManager.playerData.currentMoney >= itemData.price;
					
					if(!check)
						tempBuyResultType = BuyResultType.NOT_ENOUGH_GOLD;
				}
				else if(itemData.moneyType == MoneyType.BALLS)
				{
					check = playerDataManager.playerData.currentBalls >= itemData.price;
					
					if(!check)
						tempBuyResultType = BuyResultType.NOT_ENOUGH_BALLS;
				}
				
				break;
				
			case "ShopPackData":
			
				ShopPackData packData = (ShopPackData)currentShopItem;
				
				if(packData.moneyType == MoneyType.GOLD)
				{
					check = playerDataManager.playerData.currentMoney >= packData.price;
					
					if(!check)
						tempBuyResultType = BuyResultType.NOT_ENOUGH_GOLD;
				}
				else if(packData.moneyType == MoneyType.BALLS)
				{
					check = playerDataManager.playerData.currentBalls >= packData.price;
					
					if(!check)
						tempBuyResultType = BuyResultType.NOT_ENOUGH_BALLS;
				}
				
				break;
		}

		switch( tempBuyResultType )
		{
			case BuyResultType.BUY_IN_APP:
				ConfirmBoxDisplay();
				break;
			case BuyResultType.NOT_ENOUGH_BALLS:
				DisplaySingleConfirmBox( tempBuyResultType );
				break;
			case BuyResultType.NOT_ENOUGH_GOLD:
				DisplaySingleConfirmBox( tempBuyResultType );
				break;
			case BuyResultType.VIDEO:
				break;
			case BuyResultType.BUY_UPGRADE_SKILL:
				ConfirmBoxDisplayForUpgrade();
				break;
			// The chosen skill is deferred into nextShopItem while the upgrading item becomes
			// current, so confirming first finishes that upgrade and then tries the deferred
			// purchase.
			case BuyResultType.UPGRADE_ALREADY_IN_PROGRESS:
				nextShopItem = currentShopItem;
				currentShopItem = GetUpgradingItem( list );
				ConfirmBoxDisplayForUpgrade();
				break;
		}
	}
	
	
	/// <summary>
	/// Indices at or beyond the list length and null entries are ignored. Otherwise the item
	/// becomes currentShopItem, which CheckForSingleItem reads.
	/// </summary>
	void CheckCurrencies(int index, ShopItemData[] list, bool isUpgrade)
	{
	
		if( index >= list.Length)
			return;
		
		ShopItemData shopItemData = list[index];
		
		if(shopItemData == null)
			return;
		
		currentShopItem = shopItemData;
		
		CheckForSingleItem( list, isUpgrade );
		
	}
	
	/// <summary>
	/// Returns the first entry that PlayerDataManager reports as not completed, or null when every
	/// entry is completed.
	/// </summary>
	ShopItemData GetUpgradingItem( ShopItemData[] list )
	{
		for( int i = 0 ; i < list.Length; i++ )
		{
			if( !playerDataManager.HasPlayerCompletedLevel( list[i].id ) )
				return list[i];
		}
		
		return null;
	}
	
	/// <summary>
	/// Checks only the other entries. Example: ids 3, 5 and 7 with 5 selected returns true when 3
	/// or 7 is not completed, whatever the state of 5.
	/// </summary>
	bool UpgradeInProgress( ShopItemData[] list, int currentSkillDataId )
	{
		for( int i = 0 ; i < list.Length; i++ )
		{
			if( list[i].id != currentSkillDataId )
			{
				if( !playerDataManager.HasPlayerCompletedLevel( list[i].id ) )
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	bool singleConfirmBoxDisplayed = false;
	
	public RectTransform singleConfirmBoxBlackBGRect;
	public Image singleConfirmBoxBlackBGImage;
	public GameObject singleConfirmBoxGameObject;
	public Text singleConfirmBoxText;
	
	/// <summary>
	/// The result type is kept so the close callback can send a player who lacked gold on to the
	/// packs shop.
	/// </summary>
	void DisplaySingleConfirmBox( BuyResultType resultType )
	{
		currentResultType = resultType;
		if( resultType == BuyResultType.NOT_ENOUGH_BALLS )
			singleConfirmBoxText.text = localizationManager.GetText( "[CONFIRM-SINGLE-NOT-ENOUGH-BALLS]" );
		else if( resultType == BuyResultType.NOT_ENOUGH_GOLD )
			singleConfirmBoxText.text = localizationManager.GetText( "[CONFIRM-SINGLE-NOT-ENOUGH-GOLD]" );
		singleConfirmBoxBlackBGImage.enabled = true;
		singleConfirmBoxDisplayed = true;
		
		LeanTween.alpha( singleConfirmBoxBlackBGRect, plainColorForBlackBg.a, 0.2f).setFromColor( transparentColorForBlackBg);
		LeanTween.scale( singleConfirmBoxGameObject, new Vector3( 1, 1, 1 ), 0.3f).setFrom( Vector3.zero );
		
		androidMenuListener.AddNewMenuEvent( MenuWindowType.SHOP_CONFIRM_CLOSE );
	}
	
	public void OnCloseSingleConfirmBox()
	{
		LeanTween.alpha( singleConfirmBoxBlackBGRect, transparentColorForBlackBg.a, 0.2f ) .setFromColor( plainColorForBlackBg ).setOnComplete( OnCompleteFadeFromBlack_singleConfirmBox );;
		LeanTween.scale( singleConfirmBoxGameObject, Vector3.zero, 0.3f ).setFrom( new Vector3( 1, 1, 1 ) );

		androidMenuListener.AddNewMenuEvent( MenuWindowType.SHOP );
	}
	
	/// <summary>
	/// After a not-enough-gold message the packs shop opens on tab 1 once the box has finished
	/// fading.
	/// </summary>
	void OnCompleteFadeFromBlack_singleConfirmBox()
	{
		singleConfirmBoxBlackBGImage.enabled = false;
		singleConfirmBoxDisplayed = false;
		
		if(currentResultType == BuyResultType.NOT_ENOUGH_GOLD)
		{
			OnShop_Packs_ButtonPressed();
			SelectTab_Packs(1);
		}
	}
	
	bool confirmBoxDisplayed = false;
	
	public RectTransform confirmBoxBlackBGRect;
	public Image confirmBoxBlackBGImage;
	public GameObject confirmBoxGameObject;
	public Text confirmBoxText;


	/// <summary>
	/// currentShopItem is cleared because OnConfirmDialogBox treats a null item as the progression
	/// reset. With any other text key it calls OnConfirmDialogBox immediately, before the box is
	/// shown.
	/// </summary>
	void ConfirmBoxDisplay_Erase( string text )
	{
		
		if(confirmBoxDisplayed)
			return;
		
		currentShopItem = null;
		if( text != "[CONFIRM-PROGRESSION-ERASE]" )
			OnConfirmDialogBox();
		
		confirmBoxText.text = localizationManager.GetText( text );
		
		androidMenuListener.AddNewMenuEvent( MenuWindowType.SHOP_CONFIRM_BUY );
		
		confirmBoxBlackBGImage.enabled = true;
		confirmBoxDisplayed = true;
		
		LeanTween.alpha( confirmBoxBlackBGRect, plainColorForBlackBg.a, 0.2f).setFromColor( transparentColorForBlackBg);
		LeanTween.scale( confirmBoxGameObject, new Vector3( 1, 1, 1 ), 0.3f).setFrom( Vector3.zero );
		
	}

	void ConfirmBoxDisplay( string text )
	{
		
		if(confirmBoxDisplayed)
			return;
		
		currentShopItem = null;
		
		OnConfirmDialogBox();
		
	}
	
	/// <summary>
	/// Returns when a box is already open or no item is selected; otherwise both money-type
	/// branches go straight to OnConfirmDialogBox.
	/// </summary>
	void ConfirmBoxDisplay()
	{
		if( confirmBoxDisplayed || currentShopItem == null )
			return;
		
		if( currentShopItem.moneyType == MoneyType.FREE ) //balls packs
		{
			OnConfirmDialogBox();
		}
		else
		{
			OnConfirmDialogBox();
		}
	}
	
	/// <summary>
	/// Marks the pending purchase as an upgrade so OnConfirmDialogBox passes that flag into
	/// OnProductBought.
	/// </summary>
	void ConfirmBoxDisplayForUpgrade()
	{
		if( confirmBoxDisplayed || currentShopItem == null )
			return;

		currentBuyingIsUpgrade = true;

		OnConfirmDialogBox();
	}
	
	/// <summary>
	/// With an item selected, buys it only when dataManager.ShopForTest is set, then clears the
	/// upgrade flag. With no item selected, it takes the erase path: reset, reload and redraw the
	/// progression, then close the box.
	/// </summary>
	public void OnConfirmDialogBox()
	{

		if( currentShopItem != null )
		{
			if( dataManager.ShopForTest )
			{
				OnProductBought( currentShopItem, currentBuyingIsUpgrade );
				currentBuyingIsUpgrade = false;

				if( nextShopItem != null )
				{
					int currentLevel = playerDataManager.GetPlayerShopItemLevel( nextShopItem.id );
					
					// The cast holds because nextShopItem is set only in the ShopSkillData branch
					// of CheckForSingleItem. The deferred skill is bought only if balls still
					// cover its next level price, and as a plain purchase since the upgrade flag
					// was already cleared.
					if( playerDataManager.HasEnoughCredits( MoneyType.BALLS, ( (ShopSkillData) nextShopItem ).prices[ currentLevel + 1 ] ) )
						OnProductBought( nextShopItem, currentBuyingIsUpgrade );
					nextShopItem = null;
				}
			}
			
		
		}
		else
		{
			playerDataManager.ResetProgression();
			playerDataManager.LoadPlayerData();
			RefreshCurrentPlayerData();
			OnCloseConfirmBox();
		}

	}
	
	/// <summary>
	/// Ball packs are bought inside a coroutine that animates the gold counter and emits particles;
	/// everything else is bought at once. Whichever shop is open then reselects its tab so prices
	/// and buttons redraw.
	/// </summary>
	public void OnProductBought( ShopItemData data, bool currentBuyingIsUpgrade )
	{

		dataManager.LogFlurryEvent( "Product bought : " + data.id + " (" + data.editorName + ") " );
		
		if(data is ShopBallsPackData)
		{
			StartCoroutine(EmitBoyardAfterwards(data));
		}
		else
		{
			playerDataManager.BuyLocalProduct( data, currentBuyingIsUpgrade, false, achievementManager );
			RefreshCurrentPlayerData();
		}
		
		if( pressShop )
			SelectTab( currentSelectedTabIndex );
		else
			SelectTab_Packs( currentSelectedTabIndex_packs );

	}
	
	int nbItems;
	int nbSkills;

	ShopItemData selectedPotentialItem;
	
	/// <summary>
	/// Clearing nextShopItem here means a cancelled upgrade confirmation drops the deferred
	/// purchase too.
	/// </summary>
	public void OnCloseConfirmBox()
	{
		LeanTween.alpha( confirmBoxBlackBGRect, transparentColorForBlackBg.a, 0.2f ) .setFromColor( plainColorForBlackBg ).setOnComplete( OnCompleteFadeFromBlack_confirmBox );
		LeanTween.scale( confirmBoxGameObject, Vector3.zero, 0.3f ).setFrom( new Vector3( 1, 1, 1 ) );

		nextShopItem = null;

		if( pressOptions )
			androidMenuListener.AddNewMenuEvent( MenuWindowType.OPTIONS_MAIN );
		if( pressShop )
			androidMenuListener.AddNewMenuEvent( MenuWindowType.SHOP );
	}

	void OnCompleteFadeFromBlack_confirmBox()
	{
		confirmBoxBlackBGImage.enabled = false;
		confirmBoxDisplayed = false;
	}

	
	/// <summary>
	/// Clears the previous result and input before showing the code board, so an old message never
	/// appears beside a new entry.
	/// </summary>
	public void OnCodePressed()
	{
		currentCodeResult = null;
		codeBoard_ResultText.text = string.Empty;
		codeInput.text = string.Empty;
		androidMenuListener.AddNewMenuEvent( MenuWindowType.OPTIONS_CODE );
		OnDisplay_RiddleBoard_AnswerResult();
	}
	
	/// <summary>
	/// A code is valid only if its reward is not yet earned and its parsed validation date plus 15
	/// days is not before now; a code dated the 1st is accepted through the 16th at the same time
	/// of day. Any failure, expiry included, sets currentIsAlreadyEntered.
	/// </summary>
	bool IsValidCode( CodeRewardData _data )
	{
		if( playerDataManager.GetPlayerReward(_data.id ).earned == false )
		{
			System.DateTime d = DateTime.Parse( _data.validationDate );
			System.DateTime now = System.DateTime.Now;

			if( d.AddDays( 15 ).CompareTo( now ) >= 0 )
			{
				return true;
			}
		}
		
		currentIsAlreadyEntered = true;
		return false;
	}
	
	
	/// <summary>
	/// Matching ignores letter case, so "ABC" matches "abc". An entry that matches but fails
	/// validation does not stop the scan, so the first valid duplicate wins.
	/// </summary>
	CodeRewardData CheckInputCode( string _codeTry )
	{
		for( int i = 0; i < codes.Length; i++ )
		{
			if (_codeTry.ToLower() == codes[i].code.ToLower())
			{
				if( IsValidCode( codes[i] ) )
				{
					return codes[i];
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// The already-entered flag is reset before each check, because IsValidCode only ever sets it.
	/// </summary>
	public void OnCodeValidate()
	{
		currentIsAlreadyEntered = false;

		if( string.IsNullOrEmpty( codeInput.text ) )
			return;

		currentCodeResult = CheckInputCode( codeInput.text );
		
		if( currentCodeResult != null )
		{
			codeBoard_ResultText.text = localizationManager.GetText( "[CODE-VALIDATION-CORRECT]" );
		}
		else
		{
			if( currentIsAlreadyEntered )
				codeBoard_ResultText.text = localizationManager.GetText( "[CODE-VALIDATION-ALREADY-ENTERED]" );
			else 
				codeBoard_ResultText.text = localizationManager.GetText( "[CODE-VALIDATION-INCORRECT]" );
		}
		
		if( currentCodeResult != null )
			StartCoroutine( DisplayCodeResultReward() ); 
	}
	
	/// <summary>
	/// The reward is saved before any animation, so closing early cannot lose it.
	/// </summary>
	IEnumerator DisplayCodeResultReward()
	{
		if( currentCodeResult == null )
			yield break;

		playerDataManager.SaveCodeReward( currentCodeResult );

		RewardCode_Panel.SetActive( true );
		
		yield return new WaitForSeconds( 0.25f );
		
		guiAudioSource.PlayOneShot( rewardDisplay_AudioClip );
		
		yield return new WaitForSeconds( 0.25f );
		
		// Slot one shows gold, else copper, else super start. Slot two shows copper if unused,
		// else super start. Example: gold 0, copper 500 and super start 3 puts copper in slot one
		// and super start in slot two.
		if( currentCodeResult.DualReward )
		{
			bool foundCopper = false;
			bool foundSuperStart = false;
			
			
			if( currentCodeResult.gold > 0 )
			{
				rewardQtyTtext_Code_Dual_1.text = "+ " + currentCodeResult.gold;
				rewardCode_DualIcon_1.sprite = goldBallSprite;
			}
			else if( currentCodeResult.copper > 0 )
			{
				rewardQtyTtext_Code_Dual_1.text = "+ " + currentCodeResult.copper;
				rewardCode_DualIcon_1.sprite = ballSprite;
				
				foundCopper = true;
			}
			else
			{
				rewardQtyTtext_Code_Dual_1.text = "+ " + currentCodeResult.superStart;
				rewardCode_DualIcon_1.sprite = superStartSprite;
				
				foundSuperStart = true;
			}
			
			LeanTween.alpha(rewardCode_DualIcon_1.rectTransform, 1,1f).setEase(LeanTweenType.easeInSine).setFromColor( new Color(0,0,0,0) );
			
			LeanTween.textAlpha(rewardQtyTtext_Code_Dual_1.rectTransform, 1, 1f).setEase(LeanTweenType.easeInSine).setFromColor( textFromColor ); 
			
			if( currentCodeResult.copper > 0 && !foundCopper )
			{
				rewardQtyTtext_Code_Dual_2.text = "+ " + currentCodeResult.copper;
				rewardCode_DualIcon_2.sprite = ballSprite;
				
				foundCopper = true;
			}
			else if( currentCodeResult.superStart > 0 && !foundSuperStart )
			{
				rewardQtyTtext_Code_Dual_2.text = "+ " + currentCodeResult.superStart;
				rewardCode_DualIcon_2.sprite = superStartSprite;
				
				foundSuperStart = true;
			}
			
			LeanTween.alpha(rewardCode_DualIcon_2.rectTransform, 1,1f).setEase(LeanTweenType.easeInSine).setFromColor( new Color(0,0,0,0) );
			
			LeanTween.textAlpha(rewardQtyTtext_Code_Dual_2.rectTransform, 1, 1f).setEase(LeanTweenType.easeInSine).setFromColor( textFromColor ); 
		}
		else
		{
			
			if( currentCodeResult.gold > 0 )
			{
				rewardQtyTtext_Code.text = "+ " + currentCodeResult.gold;
				rewardCode_SingleIcon.sprite = goldBallSprite;
			}
			else if( currentCodeResult.copper > 0 )
			{
				rewardQtyTtext_Code.text = "+ " + currentCodeResult.copper;
				rewardCode_SingleIcon.sprite = ballSprite;
			}
			else
			{
				rewardQtyTtext_Code.text = "+ " + currentCodeResult.superStart;
				rewardCode_SingleIcon.sprite = superStartSprite;
			}
			
			LeanTween.alpha(rewardCode_SingleIcon.rectTransform, 1,1f).setEase(LeanTweenType.easeInSine).setFromColor( new Color(0,0,0,0) );
			
			LeanTween.textAlpha(rewardQtyTtext_Code.rectTransform, 1, 1f).setEase(LeanTweenType.easeInSine).setFromColor( textFromColor ); 
			
		}
		
		LeanTween.textAlpha(rewardQtyTtextTitle_Code.rectTransform, 1, 1f).setEase(LeanTweenType.easeInSine).setFromColor( textFromColor ); 
		LeanTween.alpha(rewardBlackBG_Code.rectTransform, 0.75f,1f).setEase(LeanTweenType.easeInSine).setFromColor( new Color(0,0,0,0) );
		
		// After 4 s the single and dual widgets all fade out whichever layout was used, and the
		// background fade's completion hides the panel.
		yield return new WaitForSeconds( 4 );
		
		LeanTween.textAlpha(rewardQtyTtextTitle_Code.rectTransform, 0, 0.2f).setEase(LeanTweenType.easeInSine); 
		LeanTween.alpha(rewardBlackBG_Code.rectTransform, 0, 0.2f).setFromColor( plainColorForRewardPanel ).setOnComplete( OnCompleteFadeFromBlack_Code); 
		
		LeanTween.alpha(rewardCode_SingleIcon.rectTransform, 0,0.2f).setEase(LeanTweenType.easeInSine);
		LeanTween.textAlpha(rewardQtyTtext_Code.rectTransform, 0, 0.2f).setEase(LeanTweenType.easeInSine); 
		
		LeanTween.textAlpha(rewardQtyTtext_Code_Dual_1.rectTransform, 0, 0.2f).setEase(LeanTweenType.easeInSine); 
		LeanTween.textAlpha(rewardQtyTtext_Code_Dual_2.rectTransform, 0, 0.2f).setEase(LeanTweenType.easeInSine); 
		
		LeanTween.alpha(rewardCode_DualIcon_1.rectTransform, 0, 0.2f).setEase(LeanTweenType.easeInSine); 
		LeanTween.alpha(rewardCode_DualIcon_2.rectTransform, 0, 0.2f).setEase(LeanTweenType.easeInSine); 

	}
	
	/// <summary>
	/// Runs after the reward panel has faded, so the counters update to include the code reward.
	/// </summary>
	void OnCompleteFadeFromBlack_Code()
	{
		RewardCode_Panel.SetActive( false );
		RefreshCurrentPlayerData();
	}
	
	public RectTransform codeBoard;
	public Image blackBg_Transform;
	public Text codeBoard_ResultText;
	CodeRewardData currentCodeResult;
	
	public InputField codeInput;
	
	bool currentIsAlreadyEntered;

	public Text rewardQtyTtext_Code;
	public Text rewardQtyTtextTitle_Code;
	public Image rewardBlackBG_Code;
	public Image rewardCode_SingleIcon;
	
	public Text rewardQtyTtext_Code_Dual_1;
	public Text rewardQtyTtext_Code_Dual_2;
	public Image rewardCode_DualIcon_1;
	public Image rewardCode_DualIcon_2;
	
	public GameObject RewardCode_Panel;
	
	bool currentDefiWon;

	public DefiDeBlanche DefiDeBlanche;
	
	/// <summary>
	/// Unlike the other popups, the board's GameObject is activated here and the background fades
	/// to a fixed 0.5 alpha.
	/// </summary>
	public void OnDisplay_RiddleBoard_AnswerResult()
	{
		codeBoard.gameObject.SetActive( true );
		blackBg_Transform.enabled = true;
		
		LeanTween.scale( codeBoard.gameObject, new Vector3( 1, 1, 1 ), 0.15f ).setEase( LeanTweenType.easeInOutSine );
		LeanTween.alpha( blackBg_Transform.rectTransform, 0.5f, 0.15f ).setEase( LeanTweenType.easeInOutSine ); 
	}
	
	/// <summary>
	/// The board is deactivated only when its shrink completes, in OnScaleBackCode_Complete.
	/// </summary>
	public void OnCloseRiddleBoard_AnswerResult()
	{
		LTDescr currentTween = LeanTween.scale( codeBoard.gameObject, new Vector3(0, 0, 0), 0.15f ).setEase( LeanTweenType.easeInOutSine ).setOnComplete(OnScaleBackCode_Complete);
		LeanTween.alpha( blackBg_Transform.rectTransform, 0f, 0.15f ).setEase( LeanTweenType.easeInOutSine );
		
		androidMenuListener.AddNewMenuEvent( MenuWindowType.OPTIONS_MAIN );
	}
	
	void OnScaleBackCode_Complete()
	{
		codeBoard.gameObject.SetActive( false );
		blackBg_Transform.enabled = false;
	}
	
	
	//misc buttons
	
	public void OnMoreGamesPressed()
	{
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Publisher");

	}
	
	public void OnShareButtonPressed()
	{
		socialManager.Share();
	}
	
	bool dailyRewardPanelDisplayed = false;

	public AudioSource guiAudioSource;
	public AudioClip rewardDisplay_AudioClip;

	/// <summary>
	/// Waits for the patch note to close, runs the non-premium delay, then registers
	/// MAIN_MENU_BACK.
	/// </summary>
	IEnumerator DisplayInterstitial()
	{
		while( patchNoteDisplayed )
			yield return 0;
		
		yield return StartCoroutine( ShowPH_Interstitial() );
		androidMenuListener.AddNewMenuEvent( MenuWindowType.MAIN_MENU_BACK );
	}
	
	/// <summary>
	/// Restores the menu HUD and clears the daily reward guard, then refreshes the countdown so the
	/// button reflects the reward just saved.
	/// </summary>
	void TransitionKit_onTransitionComplete_comeBackToGame()
	{
		MainMenuHud.SetActive( true );

		HasClickedOnDailyReward = false;
		RefreshLastDailyReward();
	}
	
	void TransitionKit_onScreenObscured_comeBackToGame()
	{
		dailyRewardPanel.SetActive( false );
	}

	/// <summary>
	/// Ends the daily challenge without a transition: the HUD comes back, the guard is cleared and
	/// the panel is hidden.
	/// </summary>
	public void DefiComplete()
	{
		MainMenuHud.SetActive( true );
		
		HasClickedOnDailyReward = false;
		RefreshLastDailyReward();

		dailyRewardPanel.SetActive( false );
	}
	
	void TransitionKit_onTransitionComplete()
	{
	}
	
	/// <summary>
	/// Runs while the transition covers the screen, so the HUD swap to the daily reward panel is
	/// hidden from view.
	/// </summary>
	void TransitionKit_onScreenObscured()
	{
		MainMenuHud.SetActive( false );
		dailyRewardPanel.SetActive( true );
		
		DefiDeBlanche.Init(0.5f);
		
		androidMenuListener.AddNewMenuEvent( MenuWindowType.REWARD );
	}
	
	/// <summary>
	/// Waits for the patch note, then rewires onScreenObscured so the daily challenge handler, not
	/// the endless one, runs during this transition.
	/// </summary>
	IEnumerator DisplayDailyRewardPanel()
	{
		while(patchNoteDisplayed)
			yield return 0;
		
		TransitionKit.onScreenObscured -= TransitionKit_onScreenObscured_Endless;
		TransitionKit.onScreenObscured -= TransitionKit_onScreenObscured;
		// Removing before adding keeps exactly one subscription however many times this coroutine
		// has run.
		TransitionKit.onScreenObscured += TransitionKit_onScreenObscured;
		
		var wind = new WindTransition()
		{
			duration = 1f,
			size = 0.3f,
			windVerticalSegments = 150
		};
		
		TransitionKit.instance.transitionWithDelegate( wind );
		
	}
	
	/// <summary>
	/// Sets the daily reward panel's alpha through its CanvasGroup.
	/// </summary>
	public void OnUpdateAlphaDailyReward( float alpha )
	{
		dailyRewardCanvasGroup.alpha = alpha;
	}
	
	/// <summary>
	/// Waits 1.3 s in total, playing the sound after 0.8 s, before revealing the reward. Gold
	/// rewards use the gold ball sprite and every other money type the ball sprite.
	/// </summary>
	IEnumerator DisplayCurrentReward()
	{
		alreadyClosed = false;
		
		yield return new WaitForSeconds( 0.3f );
		
		yield return new WaitForSeconds( 0.5f );
		
		guiAudioSource.PlayOneShot( rewardDisplay_AudioClip );
		
		yield return new WaitForSeconds( 0.5f );
		
		rewardQtyTtext.text = "+ " + currentReward.value;
		rewardIcon.sprite = currentReward.moneyType == MoneyType.GOLD ? goldBallSprite : ballSprite;

		rewardQtyTtext.gameObject.SetActive( true );

		LeanTween.textAlpha(rewardQtyTtextTitle.rectTransform, 1, 1f).setEase(LeanTweenType.easeInSine).setFromColor( textFromColor ); 
		
		LeanTween.textAlpha(rewardQtyTtext.rectTransform, 1, 1f).setEase(LeanTweenType.easeInSine).setFromColor( textFromColor ); 
		
		LeanTween.alpha(rewardBlackBG.rectTransform, 0.75f,1f).setEase(LeanTweenType.easeInSine).setFromColor( new Color(0,0,0,0) );
		
		LeanTween.alpha(rewardIcon.rectTransform, 1,1f).setEase(LeanTweenType.easeInSine).setFromColor( new Color(0,0,0,0) );

		// After 4 s on screen it calls OnCloseDailyRewardPanel, which stops this coroutine by
		// name.
		yield return new WaitForSeconds( 4 );
		
		
		OnCloseDailyRewardPanel();
	}
	
	bool alreadyClosed = false;
	
	/// <summary>
	/// StopCoroutine with a string only stops coroutines started through the string overload, as
	/// DisplayCurrentReward is. alreadyClosed makes repeated closes harmless until the next reward
	/// display resets it.
	/// </summary>
	public void OnCloseDailyRewardPanel()
	{
		if( alreadyClosed )
			return;
		alreadyClosed = true;
		StopCoroutine( "DisplayCurrentReward" );
	}
	
	void OnCompleteFadeFromBlack_dailyReward()
	{
		particlesTorches_Mask.SetActive( true );
				
		dailyRewardEnabled = false;
		
	}
	
	/// <summary>
	/// The reward is fetched and saved with the unbiased time, which restarts the 24-hour countdown
	/// read by RefreshLastDailyReward. The display coroutine reads currentReward only after its
	/// first waits.
	/// </summary>
	public void OnGetReward_pressed( bool hasWon )
	{
		currentDefiWon = hasWon;
		currentReward = playerDataManager.GetDailyReward( hasWon );
		StartCoroutine( "DisplayCurrentReward" );
		currentDayWhenDailyRewardDisplayed = timeManager.GetUnbiasedTime();
		playerDataManager.SaveDailyReward( currentReward, currentDayWhenDailyRewardDisplayed );
		RefreshCurrentPlayerData();
	}
	
	RewardItemData currentReward;
	
	DateTime currentDayWhenDailyRewardDisplayed;

	public Text nbShopItemsToBuy;
	public Text nbItemsToBuy;
	public Text nbSkillsToBuy;

	public Image capsuleShopButton;
	public Image capsuleShopItems;
	public Image capsuleSkillsItems;

	public Image shopButton;
	public Image shopButton_Packs;

	/// <summary>
	/// The shop button's scale from Start, restored when no shop item is affordable.
	/// </summary>
	Vector3 shopButtonInitialScale;
	int globalNbShopItemsToBuy;
	LTDescr shopButtonScaleTween;
	LTDescr shopButtonScaleTween_Packs;
	
	/// <summary>
	/// Counts shop entries the player can afford now. Unowned gold items and packs count at their
	/// price; ball-priced skills count once if any level beyond the current one is affordable. The
	/// totals drive the badge counters and the shop button pulse, and can trigger the
	/// potential-item popup.
	/// </summary>
	void ComputeNbItemsToBuy( bool displayPopUp )
	{
		globalNbShopItemsToBuy = 0;
		nbItems = 0;
		nbSkills = 0;
		List<ShopItemData> possibleItems = new List<ShopItemData>();
		
		int ballsCount = playerDataManager.playerData.currentBalls;
		int goldCount = playerDataManager.playerData.currentMoney;
		
		for(int i = 0; i < shopItemsData.Length; i++)
		{
			// A level of -1 means not owned, so owned items drop out of the count.
			if(shopItemsData[i].moneyType == MoneyType.GOLD && playerDataManager.GetPlayerShopItemLevel( shopItemsData[i].id ) == -1 && shopItemsData[i].price <= goldCount)
			{
				possibleItems.Add( shopItemsData[i] );
				globalNbShopItemsToBuy++;
				nbItems++;
			}
		}

		for(int i = 0; i < shopPacksData_divers.Length; i++)
		{
			if(shopPacksData_divers[i].moneyType == MoneyType.GOLD && playerDataManager.GetPlayerShopItemLevel( shopPacksData_divers[i].id ) == -1 && shopPacksData_divers[i].price <= goldCount )
			{
				possibleItems.Add( shopPacksData_divers[i] );

				globalNbShopItemsToBuy++;
				// Packs add to the global count and then to the skills or items badge by pack
				// type.
				if( shopPacksData_divers[i].packType == ShopPackType.SKILLS )
					nbSkills++;
				else if( shopPacksData_divers[i].packType == ShopPackType.ITEM )
					nbItems++;
			}
		}
		
		for(int i = 0; i < shopSkillsData.Length; i++)
		{
			if(shopSkillsData[i].moneyType == MoneyType.BALLS)
			{
				int currentLevel = playerDataManager.GetPlayerShopItemLevel( shopSkillsData[i].id );
			
				bool shouldAbort = false;
				
				// Scans from the next level upward and stops at the first affordable price.
				// Example: level -1, prices 100, 200, 400 and 150 balls counts the skill at
				// prices[0].
				for(int j = currentLevel + 1; j < shopSkillsData[i].prices.Length && !shouldAbort && j >= currentLevel; j++)
				{
						
						if(shopSkillsData[i].prices[ j ] <= ballsCount)
						{
							possibleItems.Add( shopSkillsData[i] );
							
							globalNbShopItemsToBuy++;
							nbSkills++;
							shouldAbort = true;
						}
				}
			}
		}
		
		for(int i = 0; i < shopItemSkillsData.Length; i++)
		{
			
			if(shopItemSkillsData[i].moneyType == MoneyType.BALLS)
			{
			
				int currentLevel = playerDataManager.GetPlayerShopItemLevel( shopItemSkillsData[i].id );
			
				bool shouldAbort = false;
				
				for(int j = currentLevel + 1; j < shopItemSkillsData[i].prices.Length && !shouldAbort && j >= currentLevel; j++)
				{
						
						if(shopItemSkillsData[i].prices[ j ] <= ballsCount)
						{
							possibleItems.Add( shopItemSkillsData[i] );
							
							globalNbShopItemsToBuy++;
							nbItems++;
							shouldAbort = true;
						}
				}
			}
		}

		// Every counted entry is also added to possibleItems, so the popup's list is never empty
		// here. It also requires access to level 1, 0.
		if( displayPopUp && globalNbShopItemsToBuy > 0 && playerDataManager.HasAccessToLevel(1, 0) )
		{
			// The counter lives on DataManager, so it survives scene reloads. Values 0, 2, 4 show
			// the popup, and 1, 3 skip it.
			if( dataManager.DisplayPopUp_PotentialItem_OnceOutOfTwo % 2 == 0 )
			{
				StartCoroutine( DisplayPopupBuyPotentialItem( possibleItems ) );
			}
			dataManager.DisplayPopUp_PotentialItem_OnceOutOfTwo++;
		}

		nbShopItemsToBuy.text = string.Empty + globalNbShopItemsToBuy;
		nbItemsToBuy.text = string.Empty + nbItems;
		nbSkillsToBuy.text = string.Empty + nbSkills;

		capsuleShopItems.gameObject.SetActive( nbItems > 0 );
		capsuleSkillsItems.gameObject.SetActive( nbSkills > 0 );
		
		// Any previous pulse is cancelled before a new one starts, so recounting never stacks
		// scale tweens.
		if( globalNbShopItemsToBuy > 0 )
		{
			capsuleShopButton.gameObject.SetActive( true );
			if(shopButtonScaleTween != null)
				shopButtonScaleTween.cancel();
			shopButtonScaleTween = LeanTween.scale( shopButton.rectTransform, new Vector3( 0.75f, 0.75f, 0.75f ), 0.4f ) .setLoopPingPong().setEase(LeanTweenType.easeOutQuint);
		}
		else
		{
			capsuleShopButton.gameObject.SetActive( false );
			if(shopButtonScaleTween != null)
				shopButtonScaleTween.pause();
			
			shopButton.rectTransform.localScale = shopButtonInitialScale;
		}
	}
	
	/// <summary>
	/// Waits until neither the daily reward nor the patch note is shown, then 1 s more. When a
	/// challenge notification is pending, it opens the daily reward instead of the item popup.
	/// </summary>
	IEnumerator DisplayPopupBuyPotentialItem( List<ShopItemData> list )
	{
		while( dailyRewardPanelDisplayed || patchNoteDisplayed )
			yield return 0;
		
		yield return new WaitForSeconds(1f);

		if( dataManager.ShowDefi_LocalNotif )
		{
			OnPlayDailyReward();
			yield break;
		}

		// The integer Range excludes its maximum, so the index is always within the list.
		int randomIndex = UnityEngine.Random.Range(0, list.Count);
		selectedPotentialItem = list[randomIndex];

		if( selectedPotentialItem != null )
		{
			potentialItemIcon.sprite = selectedPotentialItem.sprite_InShop;
			potentialItemIcon.enabled = true;
		}
		else
		{
			potentialItemIcon.enabled = false;
		}

		int price = 0;

		// The exact type is compared, so a subclass leaves the price at 0. Skills are priced at
		// their next level, as in CheckForSingleItem.
		if( selectedPotentialItem.GetType() == typeof( ShopPackData ) )
			price = ((ShopPackData)selectedPotentialItem).price;
		else if( selectedPotentialItem.GetType() == typeof( ShopInventoryItemData ) )
			price = (int)((ShopInventoryItemData)selectedPotentialItem).price;
		else if( selectedPotentialItem.GetType() == typeof( ShopSkillData ) )
		{
			int level = playerDataManager.GetPlayerShopItemLevel( selectedPotentialItem.id );
			price = (int)( (ShopSkillData)selectedPotentialItem ).prices[ level + 1 ];
		}

		DisplayPopUpPotentialItem( selectedPotentialItem, price  );
	}
	
	
	/// <summary>
	/// Plays the open sound and fills both texts. %X% becomes the localized item name, colored in
	/// the first line, and %Y% becomes the price followed by the localized currency name.
	/// </summary>
	void DisplayPopUpPotentialItem( ShopItemData item, int price)
	{
		guiAudioSource.PlayOneShot( OpenPopupClip );

		singleConfirmBoxText_potentialItem.text = localizationManager.GetText( "[NEW-ITEM-TEXT]" ).Replace("%X%", "<color=#412F7BFF>" +localizationManager.GetText( item.name ) + "</color>");

		string money = string.Empty;
		if(item.moneyType == MoneyType.BALLS)
			money = localizationManager.GetText( "[MONEY-NAME]" );
		else if(item.moneyType == MoneyType.GOLD)
			money = localizationManager.GetText( "[MONEY-NAME-STRONG]" );
		
		singleConfirmBoxText_potentialItem2.text = localizationManager.GetText( "[NEW-ITEM-TEXT-CONFIRMATION]" ).Replace("%X%", localizationManager.GetText( item.name ) ).Replace( "%Y%", string.Empty + price ) + " " + money;
		singleConfirmBoxBlackBGImage_potentialItem.enabled = true;
		singleConfirmBoxDisplayed_potentialItem = true;
		
		LeanTween.alpha( singleConfirmBoxBlackBGRect_potentialItem, plainColorForBlackBg.a, 0.2f).setFromColor( transparentColorForBlackBg);
		LeanTween.scale( singleConfirmBoxGameObject_potentialItem, new Vector3( 1, 1, 1 ), 0.3f).setFrom( Vector3.zero );
		
		androidMenuListener.AddNewMenuEvent( MenuWindowType.MAIN_MENU_POTENTIAL_ITEM_BUY );
	}

	

	bool singleConfirmBoxDisplayed_potentialItem = false;
	
	public RectTransform singleConfirmBoxBlackBGRect_potentialItem;
	public Image singleConfirmBoxBlackBGImage_potentialItem;
	public GameObject singleConfirmBoxGameObject_potentialItem;
	public Text singleConfirmBoxText_potentialItem;
	public Text singleConfirmBoxText_potentialItem2;
	
	
	public void OnCloseSingleConfirmBox_potentialItem()
	{
		LeanTween.alpha( singleConfirmBoxBlackBGRect_potentialItem, transparentColorForBlackBg.a, 0.2f ) .setFromColor( plainColorForBlackBg ).setOnComplete( OnCompleteFadeFromBlack_potentialItem );;
		LeanTween.scale( singleConfirmBoxGameObject_potentialItem, Vector3.zero, 0.3f ).setFrom( new Vector3( 1, 1, 1 ) );
		
		androidMenuListener.AddNewMenuEvent( MenuWindowType.MAIN_MENU_BACK );
	}
	
	void OnCompleteFadeFromBlack_potentialItem()
	{
		singleConfirmBoxBlackBGImage_potentialItem.enabled = false;
		singleConfirmBoxDisplayed_potentialItem = false;
	}
	
	/// <summary>
	/// Buys the suggested item straight through OnProductBought with no currency check; it was
	/// affordable when ComputeNbItemsToBuy listed it.
	/// </summary>
	public void OnConfirmDialogBox_potentialItem()
	{
		OnCloseSingleConfirmBox_potentialItem();
		
		currentShopItem = selectedPotentialItem;
		
		ShopItemData[] list = null;
		
		switch(currentShopItem.GetType().ToString())
		{
			case "ShopTimeItemData":
				list = shopItemsData;
				break;
			case "ShopPackData":
				list = shopPacksData;
				break;
			case "ShopSkillData":
				list = shopSkillsData;
				break;
		}
		
		OnProductBought( currentShopItem, false );
	}
	
	bool Choice_Story;
	bool Choice_Endless;
	
	/// <summary>
	/// Forwards to the endless mode GUI when one is assigned.
	/// </summary>
	public void OnVideoOrTryBought()
	{
		if( endlessModeManager != null )
			endlessModeManager.OnVideoOrTryBought();
	}
	

	bool choiceModeDisplayed = false;
	
	/// <summary>
	/// Opens the mode choice box; choiceModeDisplayed stays set until its fade-out completes.
	/// </summary>
	void DisplayPopUpModeChoice()
	{
		singleConfirmBoxBlackBGImage_modeChoice.enabled = true;
		singleConfirmBoxDisplayed_modeChoice = true;
		
		LeanTween.alpha( singleConfirmBoxBlackBGRect_modeChoice, plainColorForBlackBg.a, 0.2f).setFromColor( transparentColorForBlackBg);
		LeanTween.scale( singleConfirmBoxGameObject_modeChoice, new Vector3( 1, 1, 1 ), 0.3f).setFrom( Vector3.zero );
		
		androidMenuListener.AddNewMenuEvent( MenuWindowType.MAIN_MENU_CHOICE_MODE );
	}

	bool singleConfirmBoxDisplayed_modeChoice = false;
	
	public RectTransform singleConfirmBoxBlackBGRect_modeChoice;
	public Image singleConfirmBoxBlackBGImage_modeChoice;
	public GameObject singleConfirmBoxGameObject_modeChoice;
	public Text singleConfirmBoxText_modeChoice;
	
	
	public void OnCloseSingleConfirmBox_modeChoice()
	{
		LeanTween.alpha( singleConfirmBoxBlackBGRect_modeChoice, transparentColorForBlackBg.a, 0.2f ) .setFromColor( plainColorForBlackBg ).setOnComplete( OnCompleteFadeFromBlack_modeChoice );;
		LeanTween.scale( singleConfirmBoxGameObject_modeChoice, Vector3.zero, 0.3f ).setFrom( new Vector3( 1, 1, 1 ) );
		
		androidMenuListener.AddNewMenuEvent( MenuWindowType.MAIN_MENU_BACK );
	}
	
	/// <summary>
	/// Clears the open flags and launches whichever mode flag is still set, then clears both flags.
	/// </summary>
	void OnCompleteFadeFromBlack_modeChoice()
	{
		singleConfirmBoxBlackBGImage_modeChoice.enabled = false;
		singleConfirmBoxDisplayed_modeChoice = false;
		choiceModeDisplayed = false;

		if( Choice_Story )
			OnPlayStoryMode();
		else if( Choice_Endless )
			OnPlayEndlessMode();

		Choice_Story = false;
		Choice_Endless = false;
	}
	
	/// <summary>
	/// Launches story mode at once and clears both flags, so a later fade-out completion of the
	/// dialog does not launch it a second time.
	/// </summary>
	public void OnConfirmDialogBox_modeChoice_Story()
	{
		AdventureMode_GlowImage.enabled = true;

		Choice_Story = true;
			
		if( Choice_Story )
			OnPlayStoryMode();
		else if( Choice_Endless )
			OnPlayEndlessMode();

		Choice_Story = false;
		Choice_Endless = false;
	}

	public void OnConfirmDialogBox_modeChoice_Endless()
	{
		EndlessMode_GlowImage.enabled = true;
		
		// The endless GUI is initialized before the transition starts, so its panel is ready when
		// the screen is obscured.
		endlessModeManager.Init( true );
		Choice_Endless = true;
		
		if( Choice_Story )
			OnPlayStoryMode();
		else if( Choice_Endless )
			OnPlayEndlessMode();

		Choice_Story = false;
		Choice_Endless = false;
	}
	
	public EndlessModeGUIManager endlessModeManager;
	
	public ZoneData TestLadderZone;
	public CharacterData CharacterTest;
	
	bool endlessModeDisplayed = false;

	public RectTransform mainMenuPanel;
	public RectTransform endlessMenuPanel;
	public GameObject EndlessModePanel;
	public GameObject[] MainMenuObjectsToDisable_OnEndless;

	/// <summary>
	/// Registers the endless window type for back handling, then starts the transition.
	/// </summary>
	public void OnPlayEndlessMode()
	{
		androidMenuListener.AddNewMenuEvent( MenuWindowType.MAIN_MENU_ENDLESS_MODE );
		
		StartCoroutine( DisplayEndlessMode() );

	}

	void TransitionKit_onTransitionComplete_Endless()
	{
		
	}
	
	/// <summary>
	/// Runs while the screen is covered: hides the listed main menu objects and shows the endless
	/// panel.
	/// </summary>
	void TransitionKit_onScreenObscured_Endless()
	{
		for( int i = 0 ; i < MainMenuObjectsToDisable_OnEndless.Length; i++ )
			MainMenuObjectsToDisable_OnEndless[i].SetActive( false );

		EndlessModePanel.SetActive( true );
	}
	
	void TransitionKit_onScreenObscured_Endless_ComeBack()
	{

		EndlessModePanel.SetActive( false );
	}
	
	/// <summary>
	/// Mirror of the endless obscured handler: restores the main menu objects, clears
	/// endlessModeDisplayed and turns off the glow.
	/// </summary>
	void TransitionKit_onTransitionComplete_Endless_ComeBack()
	{
		for( int i = 0 ; i < MainMenuObjectsToDisable_OnEndless.Length; i++ )
			MainMenuObjectsToDisable_OnEndless[i].SetActive( true );
		
		endlessModeDisplayed = false;
		
		 EndlessMode_GlowImage.enabled = false;
	}

	/// <summary>
	/// Removes every handler variant first, then adds only the endless pair, so the coming
	/// transition swaps in the endless panel and no other handler runs.
	/// </summary>
	IEnumerator DisplayEndlessMode()
	{

		endlessModeDisplayed = true;
		TransitionKit.onScreenObscured -= TransitionKit_onScreenObscured_Endless;
		TransitionKit.onTransitionComplete -= TransitionKit_onTransitionComplete_Endless;
		TransitionKit.onScreenObscured -= TransitionKit_onScreenObscured;
		TransitionKit.onTransitionComplete -= TransitionKit_onTransitionComplete;
		TransitionKit.onScreenObscured -= TransitionKit_onScreenObscured_comeBackToGame;
		TransitionKit.onTransitionComplete -= TransitionKit_onTransitionComplete_comeBackToGame;
		
		TransitionKit.onScreenObscured -= TransitionKit_onScreenObscured_Endless_ComeBack;
		TransitionKit.onTransitionComplete -= TransitionKit_onTransitionComplete_Endless_ComeBack;
		
		TransitionKit.onScreenObscured += TransitionKit_onScreenObscured_Endless;
		TransitionKit.onTransitionComplete += TransitionKit_onTransitionComplete_Endless;

		yield return new WaitForSeconds( 0.25f );
		
		var wind = new WindTransition()
		{
			duration = 1f,
			size = 0.3f,
			windVerticalSegments = 150
		};
		
		TransitionKit.instance.transitionWithDelegate( wind );
		
	}

	/// <summary>
	/// Leaves endless mode without a transition after 0.25 s. It restores the main menu objects and
	/// registers either the shop or the main menu as the back target.
	/// </summary>
	IEnumerator HideEndlessModePanel( bool backToShop )
	{
		yield return new WaitForSeconds( 0.25f );

		EndlessModePanel.SetActive( false );
		for( int i = 0 ; i < MainMenuObjectsToDisable_OnEndless.Length; i++ )
			MainMenuObjectsToDisable_OnEndless[i].SetActive( true );
		
		endlessModeDisplayed = false;
		 EndlessMode_GlowImage.enabled = false;
		if( backToShop )
			androidMenuListener.AddNewMenuEvent( MenuWindowType.SHOP );
		else androidMenuListener.AddNewMenuEvent( MenuWindowType.MAIN_MENU_BACK );
	}
	
	public void OnCancelEndlessMode( bool backToShop )
	{
		// Started by name so the bool argument passes through the string overload.
		StartCoroutine( "HideEndlessModePanel", backToShop );
	}

	public GameObject ConfirmBox_CloudOverwrite_GameObject;
	public RectTransform ConfirmBox_CloudOverwrite_RectTransform;
	public Image ConfirmBox_CloudOverwrite_BlackBGImage;

	/// <summary>
	/// Loads the cloud saves and then closes the overwrite prompt.
	/// </summary>
	public void OnConfirmConfirmBox_Cloud()
	{
		playerDataManager.LoadSavesFromCloud();

		OnCloseConfirmBox_Cloud();
	}

	public void OnCloseConfirmBox_Cloud()
	{
		LeanTween.alpha( ConfirmBox_CloudOverwrite_RectTransform, transparentColorForBlackBg.a, 0.2f ) .setFromColor( plainColorForBlackBg ).setOnComplete( OnCompleteFadeFromBlack_Cloud);
		LeanTween.scale( ConfirmBox_CloudOverwrite_GameObject, Vector3.zero, 0.3f ).setFrom( new Vector3( 1, 1, 1 ) );
		
		androidMenuListener.AddNewMenuEvent( MenuWindowType.OPTIONS_MAIN );
	}
	
	void OnCompleteFadeFromBlack_Cloud()
	{
		ConfirmBox_CloudOverwrite_BlackBGImage.enabled = false;
	}

	/// <summary>
	/// Shows the cloud overwrite prompt; only the background image state tracks it.
	/// </summary>
	public void OnTryToLoadSavesFromCloud_ButtonPressed()
	{
		ConfirmBox_CloudOverwrite_BlackBGImage.enabled = true;
		LeanTween.alpha( ConfirmBox_CloudOverwrite_RectTransform, plainColorForBlackBg.a, 0.2f).setFromColor( transparentColorForBlackBg);
		LeanTween.scale( ConfirmBox_CloudOverwrite_GameObject, new Vector3( 1, 1, 1 ), 0.3f).setFrom( Vector3.zero );

		androidMenuListener.AddNewMenuEvent( MenuWindowType.MAIN_MENU_CLOUD );
	}
	
	/// <summary>
	/// Buys the pack first, then after 1 s counts the gold text up by the pack value over one
	/// second. The burst's position comes from currentBoyarPackIndex, not from data, so it follows
	/// the last ball pack button pressed.
	/// </summary>
	public System.Collections.IEnumerator EmitBoyardAfterwards(ShopItemData data)
	{
		playerDataManager.BuyLocalProduct( data, currentBuyingIsUpgrade, false, achievementManager );
		
		yield return new WaitForSeconds(1f);
		
		LeanTween.value(gameObject, playerDataManager.playerData.currentMoney, playerDataManager.playerData.currentMoney + ((ShopBallsPackData)data).value, 1f).setOnUpdate( (float val)=>{ moneyText.text = StaticMath.FormatPrice((int)val); } );
		
		EmitBoyard(currentBoyarPackIndex);
		
		yield return new WaitForSeconds(1f);
		
		RefreshCurrentPlayerData();
		
		
		
	}
	
	public AudioClip emitBoyardSound;
	
	public ParticleSystem particles_OnBoyardBought;
	
	/// <summary>
	/// Indices above 7 are ignored; the index must also be a valid entry of BallPacks_Rect. Indices
	/// 0 to 2 emit 50 particles living 1 s, 3 to 5 emit 100 living 1.5 s, and 6 and 7 emit 200
	/// living 2 s.
	/// </summary>
	public void EmitBoyard( int index )
	{
		if( index > 7 )
			return;

		RectTransform origin = BallPacks_Rect[index];
		
		int emitCount = 50;
		float lifeTime = 1f;
		
		if(index >2 && index <= 5)
		{
			lifeTime = 1.5f;
			emitCount = 100;
		}
		else if(index > 5)
		{
			lifeTime = 2f;
			emitCount = 200;
		}
		guiAudioSource.PlayOneShot( emitBoyardSound );
		particles_OnBoyardBought.startLifetime = lifeTime;
		particles_OnBoyardBought.transform.position = origin.position;
		particles_OnBoyardBought.Emit( emitCount );
	}

	/// <summary>
	/// SelectTab, SelectTab_Packs and RefreshCurrentPlayerData enable these buttons only while a
	/// video is available.
	/// </summary>
	public Button[] freeBallsVideoButton;
	public RectTransform[] BallPacks_Rect;
}
