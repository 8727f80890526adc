/*
 * Drives the end-of-run screen for both adventure levels and ladder mode. A run that ends in death
 * first opens a retry confirm box. That box either pays for a retry, offers a video, or, when
 * closed, falls through to the results popup. Adventure results come from the DisplayStars
 * coroutine, which saves the level, then animates stars, ball counts and perfect rewards. Ladder
 * results come from DisplayLadderResult, which pushes the distance score and animates the ball
 * totals. The retry price, the dead/lost flags and the confirm-box guards are shared fields, so
 * callers must follow that order.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameOverGUIManager :MonoBehaviour {


	/// <summary>
	/// Optional tracker. It is null-checked before each call in DisplayStars, so the scene may
	/// leave it unset.
	/// </summary>
	public  TestCallXiti Xiti;
    public Text[] objectivesTexts;
    public Text mainObjective_Text;
    public Image mainObjective_Icon;
    public Text world_Text;
    public Image Stamp;
    /// <summary>
    /// Only read in the ladder branch of DisplayRetryPanel, where it forces the buy-retry button to
    /// be interactable whatever the player's money.
    /// </summary>
    public bool IsForTest = false;

	private DataManager dataManager;
	private PlayerDataManager playerDataManager;
	private LocalizationManager localizationManager;
	private LevelLoader levelLoader;
    private DistanceManager distanceManager;

	private ScoreManager scoreManager;
	public  AchievementManager achievementManager;
	public AudioSource mAudioSource;
	public AudioClip starPopAudioClip;
	public AudioClip perfectAudioClip;



	public AvatarObjectivesManager objectivesManager;
	public Text statusText;
	public Color statusTextWinColor;
	public Color statusTextLostColor;
    public Text levelNameText;

	public RectTransform popup;
	public RectTransform blackBg;

	public RectTransform[] stars;
	public Image[] starsImage;
	public Sprite unlockedStarSprite;
	public Sprite lockedStarSprite;

	public Button retryCurrentLevelButton;
	public Button nextLevelButton;


	public Sprite perfectSprite;
	public Image[] perfectImages;
	public Text goldenPerfectBallText;
	public Image goldenPerfectBallIcon;
	public Image goldRetryIcon;

    private DistrictData currentDistrictData;
    private LevelData currentData;


	public Text finalBalls;
	public GameObject finalBallsBloc;
	public Text retryPriceText;
	public LocaleTextGUI[] localeTexts;
	public Button BuyRetry;

	/// <summary>
	/// Gold cost of the next retry. ConfirmRetry doubles it after each retry; once it reaches 10,
	/// the video option is no longer offered.
	/// </summary>
	private int currentPriceToRetry;
	private int initialPriceToRetry;
	private AvatarController avatarController;
	private Vector2 goldenBallInitialPos;
	public Image playerIcon;
	public Image clockIcon;
	public Color noCharacterSelectedColor;
	public Color characterSelectedColor;
	public Text clockValues;
	public Image perfectBarToFill;
	private TimeManager timeManager;
	private SocialManager socialManager;
	public  GameObject videoButton;

    //local variables
    private bool IsLadderOn= false;
    private LadderModeData ladderData;
    private ZoneData ladderZone;

    //Ladder Display 
    public Text distanceResultForLadder;
    public Text newRecordTextForLadder;


    public Image CharacterTypeIcon;

    public Sprite StrengthType_Icon;
    public Sprite PerceptionType_Icon;
    public Sprite ResistanceType_Icon;
    public Sprite AttiranceType_Icon;

    GameCenterLocalManager gameCenterManager ;


    //Balls/GoldBalls
    private int currentResult_NbBalls = 0;
    private int currentResult_nbGoldenBalls = 0;
    private int currentResult_Distance = 0;
    private CharacterData currentChosenCharacter;
    public AudioClip looser_clip;
	/// <summary>
	/// Caches the singletons and works out the starting retry price. It also hides the animated
	/// widgets at zero scale so the later LeanTween calls grow them into view.
	/// </summary>
	void Awake(){

		dataManager = DataManager.GetInstance ();
        distanceManager = DistanceManager.GetInstance();
        IsLadderOn = dataManager.LadderMode;
        ladderData = dataManager.LadderModeData;
        ladderZone = dataManager.GetCurrentLadderZone();


        playerDataManager = dataManager.getPlayerDataManager ();
		localizationManager = dataManager.getLocalizationManager ();
		levelLoader = dataManager.GetLevelLoader ();
		scoreManager = ScoreManager.GetInstance();
		timeManager = TimeManager.GetInstance ();
		// Ladder runs always start at the configured price. Adventure runs get a free first retry
		// while lastLevelLoaded is 0.
		initialPriceToRetry = dataManager.runnerData.InitialRetryPrice;
		if( dataManager.LadderMode)
			currentPriceToRetry = initialPriceToRetry;
		else{
			if (playerDataManager.playerData.lastLevelLoaded > 0)
				currentPriceToRetry =initialPriceToRetry;
			else
				currentPriceToRetry =0;
		}
        currentChosenCharacter = dataManager.chosen_CharacterData;
        // Picks the type icon for the chosen character; a player type not listed here leaves the
        // sprite as set in the scene.
        switch(currentChosenCharacter.playerType)
        {
            case PlayerType.ATTRACTION:
                CharacterTypeIcon.sprite = AttiranceType_Icon;
                break;

            case PlayerType.STRENGTH:
                CharacterTypeIcon.sprite = StrengthType_Icon;
                break;

            case PlayerType.PERCEPTION:
                CharacterTypeIcon.sprite = PerceptionType_Icon;
                break;

            case PlayerType.RESISTANCE :
                CharacterTypeIcon.sprite = ResistanceType_Icon;
                break;
        }
        // The popup is shrunk and disabled here and only re-enabled by the display coroutines
        // after their one-second wait.
        popup.localScale = Vector3.zero;
		popup.gameObject.SetActive (false);
        if (!IsLadderOn)
        {
            for (int i = 0; i < stars.Length; i++)
                stars[i].localScale = Vector3.zero;
            statusText.gameObject.SetActive(false);
            statusText.transform.localScale = Vector3.zero;
        }

        avatarController = AvatarController.GetInstance();
        // Remembered so the golden perfect-ball icon can fly back to this anchored spot after
        // being moved onto the perfect image.
        goldenBallInitialPos = goldenPerfectBallIcon.rectTransform.anchoredPosition;

        // Ladder display
        if(distanceResultForLadder!=null)
            distanceResultForLadder.transform.localScale = Vector3.zero;
        if(newRecordTextForLadder!=null)
            newRecordTextForLadder.transform.localScale = Vector3.zero;

	}
    
    //Refresh all locale texts
	private void RefreshTexts(){
		// Each entry's Text is overwritten with the localized string for its key, so keys must
		// exist in the localization tables.
		for(int i =0 ; i < localeTexts.Length;i++){
			localeTexts[i].text.text = localizationManager.GetText(localeTexts[i].locale_key);
		}	
	}
	
	/// <summary>
	/// Sets the initial video-button state with the same test DisplayRetryPanel uses: a video must
	/// be available and the price below 10, and adventure mode also needs lastLevelLoaded above 0.
	/// </summary>
	void Start(){
		socialManager = dataManager.GetSocialManager ();
		if( dataManager.LadderMode){
			if( socialManager.IsVideoAvailable()&&currentPriceToRetry < 10)
				videoButton.SetActive (true);
			else
				videoButton.SetActive (false);
		}
		else{
			if (playerDataManager.playerData.lastLevelLoaded > 0 && socialManager.IsVideoAvailable()&&currentPriceToRetry < 10)
				videoButton.SetActive (true);
			else
				videoButton.SetActive (false);
		}
		
		
		RefreshTexts ();
		
		gameCenterManager = GameCenterLocalManager.GetInstance();
	}
    
    
	/// <summary>
	/// Prepares the retry confirm box for a death: it sets the price label, the gold icon and the
	/// video button, then opens the box.
	/// </summary>
	private void DisplayRetryPanel(){

		
		if(dataManager.LadderMode){
			// With a video available and a price under 10, the retry is offered for free through
			// the video, so the gold icon is hidden.
			if(socialManager.IsVideoAvailable()&&currentPriceToRetry < 10){
				retryPriceText.text = localizationManager.GetText("[YES]");
				goldRetryIcon.gameObject.SetActive (false);
				videoButton.SetActive (true);
			}
			else{
				// Outside test mode this only switches the button off when the player can't afford
				// the retry. Otherwise the button keeps its previous interactable state.
				if( !IsForTest && playerDataManager.playerData.currentMoney < currentPriceToRetry )
					BuyRetry.interactable = false;
				else if (IsForTest ){
					BuyRetry.interactable = true;
				}
				retryPriceText.text = localizationManager.GetText("[YES]") +" "+ currentPriceToRetry +" ";
				goldRetryIcon.gameObject.SetActive (true);
				videoButton.SetActive (false);
				
			}
		}
		else {
			
			// As written, this branch is taken when lastLevelLoaded is above 0 and no video is
			// available, or whenever the price has reached 10. It shows the gold price and enables
			// buying only if currentMoney covers it.
			if (playerDataManager.playerData.lastLevelLoaded > 0 &&  !socialManager.IsVideoAvailable()||currentPriceToRetry >= 10 ) {
				retryPriceText.text = localizationManager.GetText("[YES]") +" "+ currentPriceToRetry +" ";
				goldRetryIcon.gameObject.SetActive (true);
				
				if( playerDataManager.playerData.currentMoney < currentPriceToRetry ){
					BuyRetry.interactable = false;
				}
				else {
					BuyRetry.interactable = true;
				}
				videoButton.SetActive (false);
			}
			else if (playerDataManager.playerData.lastLevelLoaded > 0 && socialManager.IsVideoAvailable()&&currentPriceToRetry < 10){
				retryPriceText.text = localizationManager.GetText("[YES]");
				goldRetryIcon.gameObject.SetActive (false);
				videoButton.SetActive (true);
			}
			else{
				retryPriceText.text =localizationManager.GetText("[YES]");
				goldRetryIcon.gameObject.SetActive (false);
				videoButton.SetActive (false);
			}
		}
		
		// ConfirmBoxDisplay returns early if the box is already up, so a second death call while
		// it is open changes labels but does not re-animate.
		ConfirmBoxDisplay ("[CONFIRM-RETRY-TEXT]");
        
	}


    /// <summary>
    /// Display Retry panel only if Dead
    /// </summary>
    /// <param name="matchQte"></param>
    /// <param name="isDead"></param>
	public void DisplayGameOver(bool matchQte,bool isDead){
		// A death always goes through the retry box first; the results panel is reached from there
		// only if the player closes the box.
		if(isDead)
			DisplayRetryPanel();
		else{
			DisplayGameOverPanel(matchQte);
		}
	}

	/// <summary>
	/// Runs repeatedly through InvokeRepeating by method name, so renaming it silently stops the
	/// countdown. It only rewrites the clock while the character is still hurt, leaving the last
	/// text once healing ends.
	/// </summary>
	private void DisplayTimeLeft(){

		if (currentChosenCharacter.playerCharacterData.CheckIfHurt (timeManager.GetUnbiasedTime ())) {
			clockValues.text = StaticMath.FormatTimeLeftInMinutessAndSeconds (currentChosenCharacter.playerCharacterData.GetRemainingHurtTime (timeManager.GetUnbiasedTime ()));
		} 
	}

	/// <summary>
	/// Loads from a Resources subfolder by sprite name; Resources.Load yields null when no asset
	/// matches, leaving the icon blank.
	/// </summary>
	private Sprite GetSpriteByName(string name){
		return Resources.Load<Sprite> ("DynamicData/Players/Players/Characters/Sprites/"+name);
	}


    /// <summary>
    /// Update Objectives panel
    /// </summary>
    /// <param name="_objectives"></param>
    public void SetCurrentObjectives(ObjectiveData[] _objectives)
    {
        // Index 0 is treated as the main objective. The loop then reads _objectives at every index
        // of objectivesTexts, so the array must be at least that long.
        mainObjective_Icon.sprite = _objectives[0].assetRef.sprite;
        mainObjective_Text.text = localizationManager.GetText(_objectives[0].assetRef.description);

        for (int i = 0; i < objectivesTexts.Length; i++)
        {
            objectivesTexts[i].text = "" + _objectives[i].value;

        }


    }
    /// <summary>
    /// Display after-match results
    /// </summary>
    /// <param name="matchQte"></param>
	private void DisplayGameOverPanel(bool matchQte){
        
		// Ads are turned off for adventure results, while the ladder results turn them on.
		socialManager.DisplayAds (false);
		if (achievementManager!=null) achievementManager.SaveAchievements_OnRunComplete();
		playerIcon.sprite = GetSpriteByName(dataManager.chosen_CharacterData.spriteName);
		// A character that is not playable gets the greyed color, and the hurt countdown is
		// refreshed now and every 10 seconds after.
		if (dataManager.chosen_CharacterData.playerCharacterData.playable) {
			playerIcon.color = characterSelectedColor;
			clockIcon.enabled = false;
			clockValues.enabled = false;
		} else {
			playerIcon.color = noCharacterSelectedColor;
			InvokeRepeating ("DisplayTimeLeft", 0, 10);

		}

		currentData = dataManager.GetCurrentLevelData ();
        currentDistrictData = dataManager.GetCurrentDistrictData();
        world_Text.text = localizationManager.GetText(currentDistrictData.districtName);
		if (currentDistrictData != null && currentData != null) {
			levelNameText.text = localizationManager.GetText("[LEVEL]") +" "+ (currentData.index + 1);
		}

		
		// Both tweens wait 1 second, matching the 1-second wait at the start of DisplayStars that
		// activates the popup and background.
		LeanTween.scale(popup, new Vector3(0.85f, 0.85f, 0.85f),0.15f).setEase(LeanTweenType.easeInOutSine).setDelay(1.0f);
		LeanTween.alpha(blackBg, 0.5f, 0.15f).setEase(LeanTweenType.easeInOutSine).setFromColor(new Color(0f,0f,0f,0f)).setDelay(1.0f);
       
		StartCoroutine (DisplayStars (matchQte));
	}
    
    /// <summary>
    /// Display Ladder Panel (Now Joker)
    /// </summary>
    private void DisplayGameOverLadderMode()
    {
        socialManager.DisplayAds (true);
        playerIcon.sprite = GetSpriteByName(dataManager.chosen_CharacterData.spriteName);
        playerIcon.color = characterSelectedColor;
        clockIcon.enabled = false;
        clockValues.enabled = false;
        // save new achievements
        if (achievementManager!=null){
			achievementManager.SaveAchievements_OnRunComplete();
		}

        // Ladder results use the ladder zone's district, not the current level's district data.
        currentDistrictData = ladderZone.ladderDistrictData;
        world_Text.text = localizationManager.GetText(currentDistrictData.districtName);
        
        LeanTween.scale(popup, new Vector3(0.85f, 0.85f, 0.85f), 0.15f).setEase(LeanTweenType.easeInOutSine).setDelay(1.0f);
        LeanTween.alpha(blackBg, 0.5f, 0.15f).setEase(LeanTweenType.easeInOutSine).setFromColor(new Color(0f, 0f, 0f, 0f)).setDelay(1.0f);

        StartCoroutine(DisplayLadderResult());
    }



    /// <summary>
    /// Display Ladder Map Results
    /// </summary>
    /// <returns></returns>

    IEnumerator DisplayLadderResult()
    {

        // Ladder runs always play the loser clip when sound is on, since a ladder run only ends
        // this way.
        dataManager.musicController.stopSound();
        if (playerDataManager.IsSoundOn())
        {
            mAudioSource.PlayOneShot(looser_clip);
        }
       currentResult_NbBalls= scoreManager.GetCurrentScore();
       currentResult_nbGoldenBalls= scoreManager.GetCurrentGoldenBallsScore();
       currentResult_Distance = (int)distanceManager.GetCurrentDistance();

       
            // The previous best is read before the push so the new-record check below compares
            // against the old value. For example, an old best of 800 and a run of 950 shows the
            // record text.
            int oldBest = gameCenterManager.GetBestScoreForWorld(dataManager.GetCurrentLadderZone().ladderDistrictData.id);
            gameCenterManager.TryToPushScore(currentResult_Distance, dataManager.GetCurrentLadderZone().ladderDistrictData.id);
            
            
     
    // save new values in DataManager
         playerDataManager.SaveNewDailyRun (dataManager.GetCurrentLadderZone ().ladderDistrictData.id, currentResult_Distance, dataManager.chosen_CharacterData.id);
        // Results are saved before the first yield, so they are stored even if the scene is left
        // during the animation.
        playerDataManager.SaveEndlessResults(currentResult_NbBalls,currentResult_nbGoldenBalls);
        yield return new WaitForSeconds(1f);

        popup.gameObject.SetActive(true);
        blackBg.gameObject.SetActive(true);
        // The ball count-up runs in parallel. Its own 1-second wait means balls start counting
        // about when the distance text appears.
        StartCoroutine(ComputeLadderBalls(currentResult_NbBalls, currentResult_nbGoldenBalls));
        yield return new WaitForSeconds(0.5f);
        distanceResultForLadder.text = currentResult_Distance + " M.";
        yield return new WaitForSeconds(0.35f);
        LeanTween.scale(distanceResultForLadder.rectTransform, new Vector3(1f, 1f, 1f), 0.6f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.35f);
        if( currentResult_Distance > oldBest)
        {
            newRecordTextForLadder.enabled = true;
            newRecordTextForLadder.text = localizationManager.GetText("[NEW-RECORD]");
           
            LeanTween.scale(newRecordTextForLadder.rectTransform, new Vector3(1f, 1f, 1f), 0.6f).setEase(LeanTweenType.easeOutElastic);
        }
        else
        {
            newRecordTextForLadder.enabled = false;
        }

    }
   

    /// <summary>
    /// The tweened float is truncated to int, so 41.9 shows as "x 41"; the tween ends exactly on
    /// the target.
    /// </summary>
    private void UpdateBalls(float val)
    {
        finalBalls.text ="x " + (int)val;
    }
    private void UpdateGoldBalls(float val)
    {
        goldenPerfectBallText.text = "x "+ (int)val;
    }
    /// <summary>
    /// Balls count up over 2.5 s after a 1 s wait. Gold balls start after a further 2.5 s and take
    /// 0.05 s each, capped at 2.5 s: 20 gold balls take 1.0 s, and 50 or more take 2.5 s. Zero
    /// counts skip the tween and leave the label as it was.
    /// </summary>
    IEnumerator ComputeLadderBalls( int nbBalls , int nbGoldBalls )
    {

        yield return new WaitForSeconds(1f);
        if(nbBalls>0)
            LeanTween.value(gameObject, 0, nbBalls, 2.5f).setOnUpdate(UpdateBalls);
        yield return new WaitForSeconds(2.5f);
        if ( nbGoldBalls>0)
            LeanTween.value(gameObject, 0, nbGoldBalls, Mathf.Min(2.5f, nbGoldBalls * 0.05f)).setOnUpdate(UpdateGoldBalls);
    }



    /// <summary>
    /// Set while the jail tutorial popup is up; DisplayStars spins on it each frame until the
    /// popup's fade-out completion clears it.
    /// </summary>
    bool DisplayTutoJail = false;

    public RectTransform singleConfirmBoxBlackBGRect;
    public Image singleConfirmBoxBlackBGImage;
    public GameObject singleConfirmBoxGameObject;
    private bool currentlyHasLost = false;


    public RectTransform KeyOnThreeStars;
    public RectTransform KeyOnThreeStars_Dummy_To;
    public RectTransform KeyOnThreeStars_Dummy_From;
    public AudioClip Jail_AudioClip;

    /// <summary>
    /// Fades the dark background in and pops the box from zero scale. It reuses the plain and
    /// transparent colors declared for the retry confirm box.
    /// </summary>
    private void DisplayTutoJailPopup()
    {
        singleConfirmBoxBlackBGImage.enabled = true;
        LeanTween.alpha(singleConfirmBoxBlackBGRect, plainColorForBlackBg.a, 0.2f).setFromColor(transparentColorForBlackBg);
        LeanTween.scale(singleConfirmBoxGameObject, new Vector3(1f, 1f, 1f), 0.3f).setFrom(Vector3.zero);
    }
    public void OnCloseSingleConfirmBox()
    {
        LeanTween.alpha(singleConfirmBoxBlackBGRect, transparentColorForBlackBg.a, 0.2f).setFromColor(plainColorForBlackBg).setOnComplete(OnCompleteFadeFromBlack_singleConfirmBox);
        LeanTween.scale(singleConfirmBoxGameObject, Vector3.zero, 0.3f).setFrom(new Vector3(1f, 1f, 1f));

    }
    /// <summary>
    /// Runs only after the fade-out finishes. It marks the tutorial as seen so it shows once, and
    /// releases the waiting DisplayStars coroutine.
    /// </summary>
    private void OnCompleteFadeFromBlack_singleConfirmBox()
    {
        singleConfirmBoxBlackBGImage.enabled = false;
        playerDataManager.SaveTutoJailSeen();
        DisplayTutoJail = false;

    }

    /// <summary>
    /// Counts from 0 up to nbBalls, one per frame after a 1 s wait. A count of 300 therefore takes
    /// 301 frames, about 5 seconds at 60 fps.
    /// </summary>
    IEnumerator ComputeNBBalls(int nbBalls)
    {
        int current = -1;
        yield return new WaitForSeconds(1f);
        while(current< nbBalls)
        {
            current++;
            finalBalls.text ="x "+current;
         
            yield return null;
        }
    }

    //Coroutine d'affichage des étoiles en RETOUR DE MATCH - PERDU OU WIN
    IEnumerator DisplayStars(bool matchQte){
		// This wait lines up with the 1-second delay on the popup tweens started by
		// DisplayGameOverPanel.
		yield return new WaitForSeconds (1f);
		
		popup.gameObject.SetActive (true);
		blackBg.gameObject.SetActive (true);
   	// Star count for this level from the objectives manager; 0 counts as a loss below.
   	int nbStars = objectivesManager.SendObjectivesResult(); // numéro d'etoile gagnée pour ce level
        int nbBalls = scoreManager.GetCurrentScore(); // nb de golds collectés sur le niveau
        int nbGoldenBalls = scoreManager.GetCurrentGoldenBallsScore(); // nb de goldballs collectées sur le niveau

        bool addGold = false;

        // IsDead is only set true by OnCloseConfirmBox, so this loss branch needs both a refused
        // retry and zero stars. A results panel reached straight from DisplayGameOver with isDead
        // false takes the victory branch even at zero stars.
        if (IsDead && nbStars < 1) {
			if(Xiti!=null)
				Xiti.CallTrackerView ("mode_aventure", "monde_" + (currentDistrictData.id +1) + "_niveau_" + (currentData.index +1), "defaite");
				
				
                // Marks the loss so Retry opens the quick character select instead of reloading
                // the level.
                currentlyHasLost = true;
                nextLevelButton.interactable = false;
                dataManager.musicController.stopSound();
                if (playerDataManager.IsSoundOn())
                {
                    mAudioSource.PlayOneShot(looser_clip);
                }
                // The jail tutorial appears once per player. The coroutine pauses here until
                // OnCloseSingleConfirmBox's fade completes, so the stars wait behind it.
                if (!playerDataManager.playerData.TutoJailSeen)
                {
                    DisplayTutoJail = true;
                    DisplayTutoJailPopup();
                    while (DisplayTutoJail)
                    {
                        yield return null;
                    }
                }
            
        }   
        else
        {
			if(Xiti!=null)
				Xiti.CallTrackerView ("mode_aventure", "monde_" + (currentDistrictData.id +1) + "_niveau_" + (currentData.index +1), "victoire");
				
        }

                                                                               // SAVE NOUS SCORE : NB Etoiles, NB Balles, NBstars, 
        playerDataManager.SaveLevelCleared(nbStars, matchQte, nbBalls, nbGoldenBalls);

        // The golden-ball reward animation is only played for a perfect match on a level whose
        // perfect reward has not already been recorded.
        addGold = matchQte && !playerDataManager.HasAlreadyPerfectReward(currentDistrictData.id, currentData.index);

        // Next stays usable when either the next index in this district is unlocked or the next
        // district can be loaded from it. The loss branch may already have disabled it.
        bool hasAccessToNextLevel = playerDataManager.HasAccessToLevel(currentData.index+1,currentDistrictData.id)||playerDataManager.CanLoadNextDistrictLevel(currentData.index+1,currentDistrictData.id);
		if (!hasAccessToNextLevel) {
			nextLevelButton.interactable = false;
		}

		statusText.text = nbStars > 0 ? localizationManager.GetText("[WIN]") : localizationManager.GetText("[LOST]");
		statusText.color = nbStars > 0 ? statusTextWinColor : statusTextLostColor;
        

		Stamp.color = nbStars > 0 ? statusTextWinColor : statusTextLostColor;

        // demarrage du decompte des balles
        StartCoroutine(ComputeNBBalls(nbBalls));

		yield return new WaitForSeconds (0.5f);

		// Each earned star pops to 3x, spins and settles, taking 0.6 s; unearned stars just scale
		// in with no wait. For example, 2 of 3 stars take 1.2 s before the status text.
		for(int i = 0 ;i < stars.Length ;i++){

			if(i < nbStars){
				starsImage[i].sprite = unlockedStarSprite;
				mAudioSource.PlayOneShot(starPopAudioClip);
				LeanTween.scale (stars[i], new Vector3(3f, 3f, 3f), 0.2f).setEase(LeanTweenType.easeInOutSine);
				LeanTween.rotateAround (stars[i], stars[i].forward, 360f,2f).setEase(LeanTweenType.easeOutSine);
				yield return new WaitForSeconds (0.2f);
				LeanTween.scale (stars[i], new Vector3(1f, 1f, 1f), 0.8f).setEase(LeanTweenType.easeOutBack);
				yield return new WaitForSeconds (0.4f);
			}
			else {
				starsImage[i].sprite = lockedStarSprite;
				LeanTween.scale (stars[i], new Vector3(1f, 1f, 1f), 0.8f).setEase(LeanTweenType.easeOutBack);
			}

		}
		

		statusText.gameObject.SetActive (true);
		
		LeanTween.scale (statusText.gameObject, new Vector3(0.83f, 0.83f, 0.83f), 0.15f).setEase(LeanTweenType.easeOutBounce);

        // The key only flies in for exactly three stars.
        if (nbStars == 3) {
			yield return new WaitForSeconds(0.3f);
            LeanTween.move(KeyOnThreeStars, KeyOnThreeStars_Dummy_To.anchoredPosition, 1.0f).setFrom(KeyOnThreeStars_Dummy_From.anchoredPosition).setEase(LeanTweenType.easeOutElastic);
        }

		

		
		
		// The negative X scale mirrors the perfect images horizontally while they pop.
		if (matchQte) {
			for(int i = 0 ;i < perfectImages.Length;i++){
				perfectImages[i].color = Color.white;
				perfectImages[i].sprite = perfectSprite;
				LeanTween.scale (perfectImages[i].rectTransform, new Vector3(-3f, 3f, 3f), 0.2f).setEase(LeanTweenType.easeInOutSine);
			}
			yield return new WaitForSeconds (0.2f);
			for(int i = 0 ;i < perfectImages.Length;i++){
				LeanTween.scale (perfectImages[i].rectTransform, new Vector3(-1f, 1f, 1f), 0.8f).setEase(LeanTweenType.easeOutBack);
			}
			mAudioSource.PlayOneShot(perfectAudioClip);
			// The icon starts on the first perfect image and slides back to its saved anchored
			// position. The label adds the configured perfect bonus to this run's golden balls,
			// e.g. 5 + 3 shows "X 8".
			if(addGold){
				
			yield return new WaitForSeconds(0.4f);
			goldenPerfectBallIcon.enabled = true;
			goldenPerfectBallIcon.rectTransform.position = perfectImages[0].rectTransform.position;
			LeanTween.scale (goldenPerfectBallIcon.rectTransform, new Vector3(3f, 3f, 3f), 0.2f).setEase(LeanTweenType.easeOutBack);
			yield return new WaitForSeconds (0.2f);
			LeanTween.scale (goldenPerfectBallIcon.rectTransform, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBack);
			LeanTween.move (goldenPerfectBallIcon.rectTransform, goldenBallInitialPos, 0.5f).setEase(LeanTweenType.easeOutBack);
			yield return new WaitForSeconds(0.5f);
			goldenPerfectBallText.gameObject.SetActive(true);
			goldenPerfectBallText.text  = "X "+ (dataManager.runnerData.nbGoldWhenPerfect + scoreManager.GetCurrentGoldenBallsScore());
			
			}
			
			
			
			
		}
		else{
			// Without a perfect, the golden-ball label only appears when this run collected at
			// least one golden ball.
			if(scoreManager.GetCurrentGoldenBallsScore() > 0){
				goldenPerfectBallIcon.enabled = true;
				goldenPerfectBallText.gameObject.SetActive(true);
				goldenPerfectBallText.text  = "X "+ scoreManager.GetCurrentGoldenBallsScore();
				}
		}


		// Same loss test as above: the jail clock drops in from 5x scale to show the hurt
		// countdown.
		if (IsDead&&nbStars<1) {
			clockIcon.enabled = true;
			clockValues.enabled = true;
			mAudioSource.PlayOneShot (Jail_AudioClip);
			LeanTween.scale (clockIcon.gameObject, new Vector3 (1f, 1f, 1f), 0.35f)
				.setEase (LeanTweenType.easeOutBounce).setFrom (new Vector3 (5f, 5f, 5f));
		} 
		
	}


	/// <summary>
	/// Does nothing in ladder mode. After a loss the player chooses another character; otherwise
	/// the map scene is loaded with a retry run queued.
	/// </summary>
	public void Retry(){
        if (!IsLadderOn)
        {
            if (currentlyHasLost)
                OnQuickSelect_Pressed();
            else
            {
                dataManager.SetNewRun(NewRunType.RETRY);
                LoadMap();
            }
            
        }
		
	}


	public void Next(){
        if (!IsLadderOn)
        {
            
            dataManager.SetNewRun(NewRunType.NEXT);
            LoadMap();
        }
        


	}

	/// <summary>
	/// Ladder mode returns to the Home scene with a flag to reopen the ladder, while adventure goes
	/// back to the map with no run queued.
	/// </summary>
	public void BackToMap(){

		if (!IsLadderOn) {
             dataManager.SetNewRun(NewRunType.NONE);
                    LoadMap();
        }
        
        
        
        else
        {
           
            // Time scale is restored before leaving, in case the run was paused with it set to 0.
            Time.timeScale = 1;
            dataManager.SetBackToLadder(true);
            levelLoader.LoadScene("Home");
        }


	}
	

	/// <summary>
	/// Shared by Retry, Next and BackToMap. It resets time scale and stops avatar movement before
	/// loading the Map scene.
	/// </summary>
	private void LoadMap() {
       
        Time.timeScale = 1;
        avatarController.MoveStop = true;
		levelLoader.LoadScene("Map");
	}



	public RectTransform confirmBoxBlackBGRect;
	public Image confirmBoxBlackBGImage;
	public GameObject confirmBoxGameObject;
	public Text confirmBoxText;
	public Color plainColorForBlackBg;
	public Color transparentColorForBlackBg;

	private bool confirmBoxDisplayed = false;

	private bool IsDead = false;

	public Text ballsText_topStats;
	public Text goldText_topStats;
	public GameObject topStats;

	/// <summary>
	/// Guarded by confirmBoxDisplayed so the box can't be opened twice. It also re-arms
	/// OnConfirmDialogBox by clearing alreadyConfirmedRetry.
	/// </summary>
	private void ConfirmBoxDisplay(string text){
		if (confirmBoxDisplayed)
			return;
		
		ballsText_topStats.text = "" + playerDataManager.playerData.currentBalls;
		goldText_topStats.text = "" + playerDataManager.playerData.currentMoney;
		
		alreadyConfirmedRetry = false;
		
		confirmBoxText.text =localizationManager.GetText(text).ToUpper();
		confirmBoxBlackBGImage.enabled = true;
		confirmBoxDisplayed = true;
		
		LeanTween.scale (topStats, new Vector3 (1f, 1f, 1f), 0.3f).setFrom (Vector3.zero);
		
		
		LeanTween.alpha (confirmBoxBlackBGRect, plainColorForBlackBg.a, 0.2f).setFromColor (transparentColorForBlackBg);
		LeanTween.scale (confirmBoxGameObject, new Vector3 (1f, 1f, 1f), 0.3f).setFrom (Vector3.zero);
		
	}

    /// <summary>
    /// Passes null to the social manager's retry video loader; nothing further happens here.
    /// </summary>
    public void OnWatchVideo() {
		socialManager.LoadVideoForRetryPlaying (null);
	}
    

	bool alreadyConfirmedRetry = false;
	/// <summary>
	/// Runs once per opening of the box. The first adventure level retries for free. Otherwise a
	/// video is preferred when available and the price is under 10, and only then is gold spent
	/// through BuyRetry before retrying.
	/// </summary>
	public void OnConfirmDialogBox(){
		if (alreadyConfirmedRetry)
			return;
		
		alreadyConfirmedRetry = true;
		
		if( playerDataManager.playerData.lastLevelLoaded == 0 && !IsLadderOn){
			ConfirmRetry(false);
			return;
		}
		
		if(socialManager.IsVideoAvailable()&&currentPriceToRetry < 10){
			OnWatchVideo();
		}
		else{
			playerDataManager.BuyRetry(currentPriceToRetry);
			ConfirmRetry(false);
		}

	}
    
	//Avatar controller Retry from position
	public void ConfirmRetry(bool fromVideo){

		avatarController.UnHurtPlayer ();
		if(dataManager.LadderMode)
			currentPriceToRetry *= 2;
		else if (playerDataManager.playerData.lastLevelLoaded > 0)
			currentPriceToRetry *=2;
		
		avatarController.RetryFromPosition ();
		// Clearing cancelRetry keeps the fade-out completion from opening the results panel after
		// a successful retry.
		cancelRetry =false;
		HideConfirmBox();
	}

	bool cancelRetry = false;
	/// <summary>
	/// Declining the retry marks the run as dead. The results panel only opens once the fade-out
	/// completes.
	/// </summary>
	public void OnCloseConfirmBox(){
		cancelRetry = true;
		IsDead = true;
		HideConfirmBox();
		

	}


	
	/// <summary>
	/// The fade's completion callback decides whether to show results, so this must be the only way
	/// the box closes.
	/// </summary>
	private void HideConfirmBox(){
		LeanTween.alpha (confirmBoxBlackBGRect, transparentColorForBlackBg.a, 0.2f).setFromColor (plainColorForBlackBg).setOnComplete (OnCompleteFadeFromBlack_confirmBox);
		LeanTween.scale (confirmBoxGameObject, Vector3.zero, 0.3f).setFrom (new Vector3 (1f, 1f, 1f));
		LeanTween.scale (topStats, Vector3.zero, 0.3f).setFrom (new Vector3 (1f, 1f, 1f));
	}

    
	private void OnCompleteFadeFromBlack_confirmBox(){
		confirmBoxBlackBGImage.enabled = false;
		confirmBoxDisplayed = false;
		
		// After a refused retry, the star count is checked again. In adventure mode zero stars
		// hurts the character and any star heals them, and the results open without a perfect.
		if(cancelRetry){
			int nbStars = objectivesManager.SendObjectivesResult ();
            
			if(!IsLadderOn&& nbStars < 1)
				avatarController.HurtPlayer();
			else if (!IsLadderOn)
				avatarController.UnHurtPlayer();
            
            if(IsLadderOn)
            {
                DisplayGameOverLadderMode();
            }
            else
            {
                DisplayGameOverPanel(false);
            }
			
			
		}
	}
    /// <summary>
    /// Quick Select Screen
    /// </summary>



    public QuickPlayersSelectionManager quickSelectManager;
    public void OnQuickSelect_Pressed()
    {
		// Passes whether the run is an adventure run to the quick character selection.
		quickSelectManager.DisplayQuickCharacterSelect(!dataManager.LadderMode);
    }

    public void ShareOnFacebook()
    {
        facebookTitle = localizationManager.GetText("[FACEBOOK-CHALLENGE-TITLE]");
        // Fills the localized placeholders: %X% with the run distance, %Y% with the character's
        // full name and %Z% with the localized district name. It must run after
        // DisplayLadderResult has set the distance.
        facebookMsg = localizationManager.GetText("[FACEBOOK-CHALLENGE-MSG]").Replace("%X%", "" + currentResult_Distance).Replace("%Y%", currentChosenCharacter.GetFullName()).Replace("%Z%", localizationManager.GetText(currentDistrictData.districtName));
        Debug.Log(facebookTitle + " / " + facebookMsg + " / " + facebookMsg.Length);
    }

    private string facebookTitle;
    private string facebookMsg;
    private bool confirmBoxFacebook_displayed = false;

    public RectTransform confirmBoxFacebookBlackBGRect;
    public Image confirmBoxFacebookBlackBGImage;
    public GameObject confirmBoxFacebookGameObject;


   

    /// <summary>
    /// Opens the share confirmation with the same fade and pop pattern as the other boxes, using
    /// the shared black-background colors.
    /// </summary>
    public void showConfirmFacebookPopUp() {
        confirmBoxFacebookBlackBGImage.enabled = true;
        confirmBoxFacebook_displayed = true;

        LeanTween.alpha(confirmBoxFacebookBlackBGRect, plainColorForBlackBg.a, 0.2f).setFromColor(transparentColorForBlackBg);
        LeanTween.scale(confirmBoxFacebookGameObject, new Vector3(1f, 1f, 1f), 0.3f).setFrom(Vector3.zero);

    }


    public void OnCloseConfirmBoxFacebook()
    {
        LeanTween.alpha(confirmBoxFacebookBlackBGRect, transparentColorForBlackBg.a, 0.2f).setFromColor(plainColorForBlackBg).setOnComplete(OnCompleteFadeFromBlack_facebook);
        LeanTween.scale(confirmBoxFacebookGameObject, Vector3.zero, 0.3f).setFrom(new Vector3(1f, 1f, 1f));
    }
    /// <summary>
    /// Completion of the fade-out: only here is the background image disabled and the displayed
    /// flag cleared.
    /// </summary>
    private void OnCompleteFadeFromBlack_facebook()
    {
        confirmBoxFacebookBlackBGImage.enabled = false;
        confirmBoxFacebook_displayed = false;
    }  
 
    /// <summary>
    /// Closes the share box, then appends the title to the message built by ShareOnFacebook. If
    /// ShareOnFacebook hasn't run, both strings are still null.
    /// </summary>
    public void OnConfirmFacebookPost()
    {
        OnCloseConfirmBoxFacebook();


        string appUrl = "https://fb.me/YOUR_APP_LINK_ID";
        appUrl = "https://play.google.com/store/apps/details?id=com.example.runner";

        // The title goes after a blank line at the end of the message, and this same text is used
        // for both title and description below.
        facebookMsg += "\n\n"+ facebookTitle;

        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            {"og:url", "http://samples.ogp.me/YOUR_OG_OBJECT_ID"},
            {"og:title", "" + facebookMsg},
            {"og:type", "rushinparis:distance"},
            {"og:description", "" + facebookMsg},
            {"fb:app_id", "YOUR_FACEBOOK_APP_ID"},
            {"distance", "http://samples.ogp.me/YOUR_OG_OBJECT_ID"}
        };
    }
}
