/*
 * Controls the character quick-select popup and its two confirmation boxes shown before a run.
 * DisplayQuickCharacterSelect refreshes the list of owned characters. In ladder mode it compares
 * the player's daily endless run count with the size of that list to choose between the picker, a
 * reward video, a paid free-run offer or a single message box; outside ladder mode it always opens
 * the picker. Each popup opens by fading in a black background and scaling its box up from zero,
 * and closes by running the same steps in reverse. A valid pick loads the endless or adventure
 * runner scene, at most once.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class QuickPlayersSelectionManager : MonoBehaviour {

	private List<CharacterData> characters = new List<CharacterData>();
	private List<CharacterPlayerData> playerCharacters = new List<CharacterPlayerData>();
	
	private DataManager dataManager;
    private PlayerDataManager playerDataManager;
    private LocalizationManager localizationManager;
    private LevelLoader levelLoader;
    private	InputManager inputController;

	public MainMenuAndroid androidMenuListener;
	public LocaleTextGUI[] localeTexts;

	public Color plainColorForBlackBg;
	public Color transparentColorForBlackBg;

	private SocialManager socialManager;
	private CharacterCollectionManager collectionManager;

	// Animated quad at startup
	public PlayerSelectChoiceGUI[] playersGUI;
	
	// PlayerSelect
	public bool AppearsOnLadderScene = false;
	public bool IsFromMainMenu = true;
	public PlayerSelectionManager selectionManager;

    // BONUS
    private bool IsBonus = false;

	/// <summary>
	/// Set by VideoForFreeRunComplete, so that at the boundary run count
	/// DisplayQuickCharacterSelect opens the picker instead of asking for a video again.
	/// </summary>
	private bool videoWatched = false;

	// ------------------ AFFICHAGE POPUP DE CHOIX
	private bool quickSelect_displayed;
	public RectTransform quickSelect_BlackBGRect;
	public Image quickSelect_BlackBGImage;
	public GameObject quickSelect_GameObject;
	/// <summary>
	/// Latches after the first valid choice, so repeated taps cannot load the scene twice.
	/// </summary>
	private bool playerChosen;
    /// <summary>
    /// Must be set before DisplayQuickCharacterSelect, which reads it for the bonus-run branch and
    /// passes it to every player card.
    /// </summary>
    public void SetIsBonus(bool _isBonus) { IsBonus = _isBonus; }

	// ------------------ AFFICHAGE POPUP DE CONFIRMATION
	private bool confirmBoxDisplayed_freeRun;
	public RectTransform confirmBoxBlackBGRect__freeRun;
	public Image confirmBoxBlackBGImage_freeRun;
	public GameObject confirmBoxGameObject_freeRun;
	public Text confirmBoxText_freeRun;
	public MainMenuManager mainMenu;

	// ------------------ AFFICHAGE POPUP SINGLE CONFIRMATION
	private bool singleConfirmBoxDisplayed;
	public RectTransform singleConfirmBoxBlackBGRect;
	public Image singleConfirmBoxBlackBGImage;
	public GameObject singleConfirmBoxGameObject;
	public Text singleConfirmBoxText;
	public Text singleConfirmBox_TitleText;

	#region Awake

    void Awake()
    {
        dataManager = DataManager.GetInstance();
        levelLoader = dataManager.GetLevelLoader();
        localizationManager = dataManager.getLocalizationManager();
        socialManager = dataManager.GetSocialManager();
    }
    #endregion

    #region Start

    // Use this for initialization
    void Start () {
        // Fetched in Start rather than Awake; RefreshCharacters depends on it, so
        // DisplayQuickCharacterSelect must not run before Start.
        collectionManager = CharacterCollectionManager.GetInstance();

        for (int i = 0; i < localeTexts.Length; i++)
        {
            localeTexts[i].text.text = localizationManager.GetText(localeTexts[i].locale_key);
        }

        playerDataManager = dataManager.getPlayerDataManager();

        RefreshCharacters();
	}

	#endregion


    private void RefreshCharacters()
    {
        // Adds each possessed character's player data once; the Contains check stops duplicates
        // across refreshes, and nothing is ever removed, so the count only grows.
        characters = collectionManager.characterGlobalCollection;

        for (int i=0; i<characters.Count; i++)
        {
            if (characters[i].playerCharacterData.possessed && !playerCharacters.Contains(characters[i].playerCharacterData))
            {
                playerCharacters.Add(characters[i].playerCharacterData);
            }
        }

		selectionManager.RefreshPlayers(false);
    }

	#region DisplayPopUp ! A UTILISER !

	public void DisplayQuickCharacterSelect(bool handlesHurtPlayers) 
	{
        RefreshCharacters();

		// Worked case with 4 owned characters: run counts 0 to 2 open the picker directly. Count 3
		// from the main menu needs an already watched video, a video to watch, or the paid offer.
		// Any other case, such as a count above 3 or count 3 away from the main menu, shows the
		// single confirm box.
		if(dataManager.LadderMode) 
		{
			// A pending bonus run (status 1) bypasses the run-count check.
			if(IsBonus && playerDataManager.playerData.dailyEndless_bonusRunStatus == 1) 
			{
				DisplayPopUp_QuickSelect();
			}
			else if(playerDataManager.playerData.dailyEndlessRun_occurency < playerCharacters.Count - 1)
			{
				DisplayPopUp_QuickSelect();
			}
			else if(playerDataManager.playerData.dailyEndlessRun_occurency == playerCharacters.Count - 1
				&& IsFromMainMenu) 
			{
				if(videoWatched) 
				{
					DisplayPopUp_QuickSelect();
				}
				else 
				{
					if(socialManager.IsVideoAvailable()) 
					{
						// This branch opens no popup itself.
						socialManager.LoadVideoForFreeRun();
					}
					else 
					{
						// Passing true adds the no-more-videos line above the paid-offer text.
						DisplayPopUp_freeRun(true);
					}
				}
			}
			else 
			{
				DisplaySingleConfirmBox(false);
			}
		} 
		else 
		{
			selectionManager.OnTabsUpdate(true);
            // Passes the chosen character data through Unity's SendMessage, so the call depends on
            // a method named SetAlteredPlayersList existing on that object.
            selectionManager.SendMessage("SetAlteredPlayersList", dataManager.chosen_CharacterData);
			DisplayPopUp_QuickSelect();
		}
	}

	public void VideoForFreeRunComplete() 
	{
		videoWatched = true;
		mainMenu.OnVideoOrTryBought();
	}
	#endregion

	#region DisplayPopUp_QuickSelect

	private void DisplayPopUp_QuickSelect()
	{
        // Every player card is told whether this is a bonus run before the popup appears.
        for (int i = 0; i < playersGUI.Length; i++) playersGUI[i].SetBonus(IsBonus);

        quickSelect_BlackBGImage.enabled = true;
        quickSelect_displayed = true;
        // Fades the background alpha from the transparent colour to the plain colour over 0.2 s
        // while the box grows from zero to full size over 0.3 s; the close methods run the same
        // tweens backwards.
        LeanTween.alpha(quickSelect_BlackBGRect, plainColorForBlackBg.a, 0.2f).setFromColor(transparentColorForBlackBg);
        LeanTween.scale(quickSelect_GameObject, new Vector3(1, 1, 1), 0.3f).setFrom(Vector3.zero);

        if (androidMenuListener != null)
        {
			androidMenuListener.AddNewMenuEvent(MenuWindowType.QUICK_PLAYER_SELECT);
        }
    }

    public void OnClose_QuickSelect()
    {
        // The background image is disabled and the displayed flag cleared only in the completion
        // callback, after the fade-out has finished.
        LeanTween.alpha(quickSelect_BlackBGRect, transparentColorForBlackBg.a, 0.2f).setFromColor(plainColorForBlackBg).setOnComplete(OnCompleteFadeFromBlack_QuickSelect);
        LeanTween.scale(quickSelect_GameObject, Vector3.zero, 0.3f).setFrom(new Vector3(1, 1, 1));

        if (androidMenuListener != null)
        {
			androidMenuListener.AddNewMenuEvent(MenuWindowType.MAIN_MENU_ENDLESS_MODE);
        }
    }

    private void OnCompleteFadeFromBlack_QuickSelect()
    {
        quickSelect_BlackBGImage.enabled = false;
        quickSelect_displayed = false;
    }

    public void OnChoosePLayerComplete_QuickSelect()
    {
        if (playerChosen) { return; }

		// Nothing happens while the selection manager rejects the choice; the argument passed is
		// the inverse of its EndlessMode flag.
		if(selectionManager.IsChoiceCorrect(!selectionManager.EndlessMode) )
		{
			playerChosen = true;

            // CheckAtStart selects the endless path: record a bonus run if needed, create the
            // daily run for the current ladder district with the chosen character, log the try
            // count and load Runner-Endless. Otherwise the character is stored for story mode and
            // Runner-Aventure loads.
            if (selectionManager.CheckAtStart)
            {
	            if (IsBonus) { playerDataManager.PlayBonusRun(); }
		        

				playerDataManager.LoadNewDailyRun (dataManager.GetCurrentLadderZone().ladderDistrictData.id, selectionManager.GetCurrentChosenCharacter());


				dataManager.LogFlurryEvent("Endless Try : " 
                                           + playerDataManager.playerData.dailyEndlessRun_occurency
                                           + ", on district " 
				                           + dataManager.GetCurrentLadderZone().ladderDistrictData.id);

				levelLoader.LoadScene ("Runner-Endless");
            }
            else
            {
                dataManager.usedCharacterForStory = selectionManager.GetCurrentChosenCharacter();
                levelLoader.LoadScene("Runner-Aventure");
            }
		}
    }

	#endregion

	#region DisplayPopUp_freeRun

	private void DisplayPopUp_freeRun(bool noMoreVideos) 
	{
		string boxText = string.Empty;

		if(noMoreVideos)
			boxText = localizationManager.GetText("[QUICK-SELECT-NO-MORE-VIDEOS]");

		// Without the video line, the text starts with a newline followed by the pay prompt.
		boxText = boxText + 
			"\n"+
			localizationManager.GetText("[QUICK-SELECT-PAY-FOR-FREE-RUN]");

		confirmBoxText_freeRun.text = boxText;

		confirmBoxBlackBGImage_freeRun.enabled = true;
		confirmBoxDisplayed_freeRun = true;
		LeanTween.alpha(confirmBoxBlackBGRect__freeRun, plainColorForBlackBg.a, 0.2f).setFromColor(transparentColorForBlackBg);
		LeanTween.scale(confirmBoxGameObject_freeRun, new Vector3(1, 1, 1), 0.3f).setFrom(Vector3.zero);

		if(androidMenuListener) 
		{
			androidMenuListener.AddNewMenuEvent(MenuWindowType.QUICK_SELECT_CONFIRM_BOX);
		}
	}
	
	public void OnCloseConfirmBox_freeRun() 
	{
		LeanTween.alpha(
			confirmBoxBlackBGRect__freeRun, 
			transparentColorForBlackBg.a, 0.2f
			).setFromColor(plainColorForBlackBg).setOnComplete(OnCompleteFadeFromBlack_freeRun);
		LeanTween.scale(confirmBoxGameObject_freeRun, Vector3.zero, 0.3f).setFrom(new Vector3(1, 1, 1));

		if(androidMenuListener) 
		{
			androidMenuListener.AddNewMenuEvent(MenuWindowType.MAIN_MENU_ENDLESS_MODE);
		}
	}
	
	private void OnCompleteFadeFromBlack_freeRun() 
	{
		confirmBoxBlackBGImage_freeRun.enabled = false;
		confirmBoxDisplayed_freeRun = false;
	}

	public void OnConfirmDialogBox_freeRun() 
	{
		// The offer box is closed first, in both outcomes.
		OnCloseConfirmBox_freeRun();

		// If the player's money is below the ladder run price, the not-enough-gold box replaces
		// the offer and nothing is bought.
		if(playerDataManager.playerData.currentMoney < dataManager.LadderModeData.priceForNewRun) 
		{
			DisplaySingleConfirmBox(true);
			return;
		}

		playerDataManager.BuyNewRun();

		// also refresh the money display in Main Menu
		if(mainMenu != null) 
		{
			// Refreshes the main menu so the money shown there reflects the purchase.
			mainMenu.RefreshCurrentPlayerData();
		}

		DisplayPopUp_QuickSelect();
	}

	#endregion

	#region DisplayPopUp_singleConfirmBox

	private void DisplaySingleConfirmBox(bool notEnoughGold) 
	{
		if(notEnoughGold) 
		{
			singleConfirmBoxText.text = localizationManager.GetText("[CONFIRM-SINGLE-NOT-ENOUGH-GOLD]");
			singleConfirmBox_TitleText.text = localizationManager.GetText("[CONFIRM-SINGLE-TITLE]");
		}
		else 
		{
			// Uses the same boundary as DisplayQuickCharacterSelect: a run count equal to the
			// owned count minus one shows the bonus-run-left text, and any other count shows the
			// no-more-runs text.
			if(playerDataManager.playerData.dailyEndlessRun_occurency == playerCharacters.Count - 1) 
			{
				singleConfirmBoxText.text = localizationManager.GetText("[CONFIRM-SINGLE-BONUS-RUN-LEFT]");
				singleConfirmBox_TitleText.text = localizationManager.GetText("[MODE-INFINI]");
			}
			else 
			{
				singleConfirmBox_TitleText.text = localizationManager.GetText("[MODE-INFINI]");
				singleConfirmBoxText.text = localizationManager.GetText("[CONFIRM-SINGLE-NO-MORE-RUNS]");
			}
		}

		singleConfirmBoxBlackBGImage.enabled = true;
		singleConfirmBoxDisplayed = true;
		LeanTween.alpha(singleConfirmBoxBlackBGRect, plainColorForBlackBg.a, 0.2f).setFromColor(transparentColorForBlackBg);
		LeanTween.scale(singleConfirmBoxGameObject, new Vector3(1, 1, 1), 0.3f).setFrom(Vector3.zero);

		if(androidMenuListener != null) 
		{
			androidMenuListener.AddNewMenuEvent(MenuWindowType.QUICK_SELECT_CONFIRM_SINGLE_BOX);
		}
	}

	public void OnCloseSingleConfirmBox() 
	{
		LeanTween.alpha(
			singleConfirmBoxBlackBGRect, 
			transparentColorForBlackBg.a, 0.2f
			).setFromColor(plainColorForBlackBg).setOnComplete(OnCompleteFadeFromBlack_singleConfirmBox);
		LeanTween.scale(singleConfirmBoxGameObject, Vector3.zero, 0.3f).setFrom(new Vector3(1, 1, 1));

		if(androidMenuListener != null) 
		{
			androidMenuListener.AddNewMenuEvent(MenuWindowType.MAIN_MENU_ENDLESS_MODE);
		}
	}

	private void OnCompleteFadeFromBlack_singleConfirmBox() 
	{
		singleConfirmBoxBlackBGImage.enabled = false;
		singleConfirmBoxDisplayed = false;

		// On the ladder scene, closing this box leaves for Home: the time scale is first set back
		// to 1, and the back-to-ladder flag is set before the scene loads.
		if(AppearsOnLadderScene) 
		{
			Time.timeScale = 1;
			dataManager.SetBackToLadder(true);
			levelLoader.LoadScene ("Home");
		}
	}
	#endregion
}
