/*
 * Drives the in-run objective HUD. SetHudParameters takes the level's objective thresholds, fills
 * the icons and texts, and slides the mid-screen objective panel in; once that slide ends,
 * CanRunAfterObjectivesDisplayed returns true. During the run, UpdateValue fills the bar for the
 * step being worked toward. NewStepReached advances currentStep, shifts the min/max window and
 * animates the star just earned. In ladder mode most of the bar and star logic is skipped, and the
 * panel shows a generic ladder objective text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ObjectivesHud : MonoBehaviour 
{
	private float currentValue;
	private float min;
	private float max;
	
	public RectTransform hud;
	public Image[] objectiveBarToFill;
	public Image[] stars;
	public Image[] starsAnimated;
	public Image objectiveIcon;
	public Sprite starSpritenUnlocked;
	/// <summary>
	/// Gates UpdateValue: SetHudParameters sets it outside ladder mode, and NewStepReached clears
	/// it once the third step is reached.
	/// </summary>
	private bool checkForUpdate;
	/// <summary>
	/// Index of the last objective reached, where -1 means none yet, so the bar at currentStep + 1
	/// is always the one currently filling.
	/// </summary>
	private int currentStep = -1;
	
	private Sprite currentSprite;

    public Text[] toReachText;

	public RectTransform blocMidObjective;
    public Text blocMidObjectiveText;
	public Image blocMidObjectiveIcon;
    public Image blocMidStartMessage;

	public Image superStartButton;
    public Image superStartButton2;
	public Button superStartButtonComponent;
	public Text superStartTextQty;
	public Text superStartTextInstructions;
	private LTDescr blocMidTween;

	public Image PauseObjectiveIcon;

    private DataManager dataManager;
    private LocalizationManager localizationManager;
    private ObjectiveData [] currentObjectives;

	private bool IsLadderOn = false;

	public LeanTweenType blocMidEaseType;

	public Text objectivesText_onPause;

    private PlayerDataManager playerDataManager;

	public GameOverGUIManager GameOverGUIManager;

	public RectTransform voidMiddlePos;

    void Awake()
    {
        dataManager = DataManager.GetInstance();
		IsLadderOn = dataManager.LadderMode;
        localizationManager = dataManager.getLocalizationManager();

		if(!IsLadderOn) 
		{
            for (int i = 0; i < starsAnimated.Length; i++) starsAnimated[i].enabled = false;
		}

		// Outside ladder mode, the very first level (district id 0, level index 0) hides the
		// super-start button entirely.
		if(!IsLadderOn && dataManager.GetCurrentDistrictData().id == 0 && dataManager.GetCurrentLevelData().index == 0) {
			superStartButtonComponent.gameObject.SetActive(false);
		}
    }

	public void DisableHudForLadderMode(LadderModeData data) 
	{
		// Reuses SetHudParameters with the objectives of the current ladder zone's world; with
		// ladder mode on, the min/max and bar setup there is skipped.
		SetHudParameters(
			-1, -1,
            data.ladderLevels_Data[dataManager.GetCurrentLadderZone().ladderWorldId].objectives
		);		
	}

	public void HideSuperStartButton()
	{
		LeanTween.alpha(superStartButton.rectTransform, 0f, 0.4f);
		LeanTween.textAlpha(superStartTextQty.rectTransform, 0f, 0.4f);
		LeanTween.textAlpha(superStartTextInstructions.rectTransform, 0f, 0.4f);
		// The coroutine is started by its name as a string, so renaming
		// WaitAndDisableSuperStartButton breaks this call without a compile error.
		StartCoroutine("WaitAndDisableSuperStartButton");
	}

	IEnumerator WaitAndDisableSuperStartButton() 
	{
		// Waits exactly as long as the 0.4 s fades above, so both buttons are deactivated only
		// after they have become invisible.
		yield return new WaitForSeconds(0.4f);
		superStartButton.gameObject.SetActive(false);
        superStartButton2.gameObject.SetActive(false);
	}

    void Start()
    {
        currentValue = 0;
        playerDataManager = dataManager.getPlayerDataManager();

		superStartTextQty.text = "x"+ playerDataManager.playerData.nbSuperStarts;
		// The buttons stay clickable only while the player owns at least one super start.
		superStartButton.GetComponent<Button>().interactable = (playerDataManager.playerData.nbSuperStarts > 0);
        superStartButton2.GetComponent<Button>().interactable = (playerDataManager.playerData.nbSuperStarts > 0);
    }

	public void RefreshNbSuperStarts() {
		// Relies on Start having already fetched playerDataManager.
		superStartTextQty.text = "x"+ playerDataManager.playerData.nbSuperStarts;
	}

	public void OnStartRun() 
	{
		// Only fades the panels, leaving their GameObjects active; the button is made
		// non-interactable so it cannot be tapped while it fades.
		superStartButtonComponent.interactable = false;

        LeanTween.alpha(blocMidObjective, 0f, 0.4f);
        LeanTween.textAlpha(blocMidObjectiveText.rectTransform, 0f, 0.4f);
		LeanTween.alpha(blocMidObjectiveIcon.rectTransform, 0f, 0.4f);
        LeanTween.alpha(blocMidStartMessage.rectTransform, 0f, 0.4f);

		LeanTween.alpha(superStartButton.rectTransform, 0f, 0.4f);
		LeanTween.textAlpha(superStartTextQty.rectTransform, 0f, 0.4f);
		LeanTween.textAlpha(superStartTextInstructions.rectTransform, 0f, 0.4f);
    }

    public void SetHudParameters(float _min, float _max, ObjectiveData [] objectives)
    {
        // Returns before any state changes when the HUD is inactive, so in that case neither the
        // slide-in nor CanRunAfterObjectivesDisplayed ever happens.
        if (!gameObject.activeInHierarchy) { return; }

		if(!IsLadderOn) 
		{
	        // On the first call currentStep is -1, so min is 0 and max is the first threshold; for
	        // example, objectives[0].value = 100 gives the window 0..100.
	        min = (currentStep < 0) ? 0 : objectives[currentStep].value;
	        max = objectives[currentStep + 1].value;
	    }

        currentObjectives = objectives;
        currentSprite = objectives[0].assetRef.sprite;

		if(!IsLadderOn) 
		{
			checkForUpdate = true;
			objectiveIcon.sprite = currentSprite;
		}

		PauseObjectiveIcon.sprite = currentSprite;

		if(!IsLadderOn) 
		{
	        // Writes one threshold per label, so objectives must have at least as many entries as
	        // toReachText.
	        for (int i = 0; i < toReachText.Length; i++) { toReachText[i].text = "" + objectives[i].value; }
		}

        blocMidObjectiveIcon.sprite = objectives[0].assetRef.sprite;
		if(IsLadderOn) {
			blocMidObjectiveText.text = localizationManager.GetText("[OBJECTIVE-LADDER]");
		}
		else {
			blocMidObjectiveText.text = localizationManager.GetText(objectives[0].assetRef.description);
		}

        // After a 2 s delay the panel eases to the origin over 0.75 s, and its completion callback
        // is what lets the run start, about 2.75 s after this call.
        blocMidTween = LeanTween.move(blocMidObjective, new Vector3(0, 0, 0), 0.75f).setEase(blocMidEaseType).setDelay(2f).setOnComplete(WaitForEndOfMessageDisplay);

		if(!IsLadderOn) {
			objectivesText_onPause.text = localizationManager.GetText(objectives[0].assetRef.description);
		}
		else {
			objectivesText_onPause.text = localizationManager.GetText("[OBJECTIVE-LADDER]");
		}

		if(!IsLadderOn) {
			this.GameOverGUIManager.SetCurrentObjectives(objectives);
		}
    }

	private bool canRunAfterObjectivesDisplayed = false;
    private void WaitForEndOfMessageDisplay() { canRunAfterObjectivesDisplayed = true; }
	public bool CanRunAfterObjectivesDisplayed() { return canRunAfterObjectivesDisplayed; }

    public void UpdateValue(float newValue)
    {
        if (checkForUpdate)
        {
            currentValue = newValue;

            // Worked case: on the first step min is 0 and max is 100, so a value of 50 gives fill
            // 0.5 on bar 0. After NewStepReached with thresholds 100 and 250, min is 100 and max
            // is 150, so a value of 175 gives 0.5 on bar 1.
            float ratioFillAmount = (currentValue - min) / max;
            float starFillAmount = currentValue / currentObjectives[2].value;

            if (objectiveBarToFill != null && objectiveBarToFill[currentStep + 1] != null)
            {
                objectiveBarToFill[currentStep + 1].fillAmount = ratioFillAmount;
            }
        }
    }

    public void NewStepReached()
    {
		if(IsLadderOn) return;

        currentStep++;
        // min and max move only while another threshold exists after the one just reached; at the
        // last step they keep their previous values.
        if (currentStep + 1 < currentObjectives.Length)
        {
			min = currentObjectives[currentStep].value;
			max = currentObjectives[currentStep + 1].value - min;
        }

        starsAnimated[currentStep].sprite = starSpritenUnlocked;
        Vector2 startPos = stars[currentStep].rectTransform.localPosition;
        // The animated copy starts at the screen-middle anchor and flies back to the static star's
        // position over 1 s, while both stars pulse with a two-loop ping-pong scale.
        starsAnimated[currentStep].rectTransform.localPosition = voidMiddlePos.localPosition;
        LeanTween.moveLocal(starsAnimated[currentStep].gameObject, startPos, 1.0f);
		starsAnimated[currentStep].enabled = true;
        LeanTween.rotateAround(stars[currentStep].rectTransform, stars[currentStep].rectTransform.forward, 360f, 1f).setEase(LeanTweenType.easeOutQuad);
        LeanTween.scale(stars[currentStep].rectTransform, new Vector3(2f, 2f, 2f), 0.5f).setLoopPingPong().setLoopCount(2);
        LeanTween.scale(starsAnimated[currentStep].rectTransform, new Vector3(4f, 4f, 4f), 0.5f).setLoopPingPong().setLoopCount(2);

        // Reaching the third star (step 2) stops further updates and forces that bar to full;
        // UpdateValue also reads currentObjectives[2], so three objectives are expected.
        if (currentStep == 2)
        {
            checkForUpdate = false;
            objectiveBarToFill[currentStep].fillAmount = 1f;
        }
    }

	# region StopDisplaying

	public void StopDisplaying()
	{
        hud.gameObject.SetActive(false);
	}
	#endregion

	# region Display

	public void Display()
	{
        hud.gameObject.SetActive(true);
	}
	#endregion

}
