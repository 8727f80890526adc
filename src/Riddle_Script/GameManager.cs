/*
 * Runs a timed riddle mini-game in which the player traces a path through neighbouring cells of a
 * four-by-four letter grid to spell the level's answer. Start loads the level into the grid and
 * the timer. A chain of coroutines and tween completion callbacks then shows the instruction
 * panel, an optional age prompt and, on tutorial levels, a dwarf panel and a scripted hand
 * demonstration, before the state becomes PLAYING. During play, Update runs the countdown and
 * raycasts touches onto grid buttons, while CheckButton takes a cell's index and state and updates
 * AnswerTab, SelectedTab, EndTab and currentPressed, which Clean uses to redraw every button. A
 * matching word or an expired timer shows the result panel, and closing it reports the outcome to
 * the AvatarController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; a later instance leaves it pointing at the first.
    /// </summary>
    public static GameManager Instance { get; private set; }

    public TestCallXiti Xiti;

    /// <summary>
    /// Each owned skill's level selects an entry of its values, read as a percentage added to the
    /// riddle duration in LoadLevelData.
    /// </summary>
    public ShopSkillData[] timeBonus_Skills;

    /// <summary>
    /// When true, the button at the level's 1-based IndexFirstLetter is marked once the grid
    /// letters are revealed.
    /// </summary>
    public bool ShowHint;
    public GameObject Hint;

    public Camera CameraA;

    public LevelData LevelData;
    public LayerMask rayMask;
    /// <summary>
    /// Gates Update: instruction clicks are read while PREVIEW, the timer and grid input run only
    /// in PLAYING, and FINISHED or TIME_OVER select the result sound.
    /// </summary>
    private GameState GameStatus;

    public GameObject PanelGrid;
    public List<GameObject> ButtonTab;
    /// <summary>
    /// One letter per grid cell in button order; it needs at least as many entries as both the
    /// level's LetterGrid and ButtonTab.
    /// </summary>
    public string[] LetterTab;
    /// <summary>
    /// Committed path cells in order, not counting the cell currently pressed.
    /// </summary>
    private List<int> AnswerTab;
    /// <summary>
    /// Cells offered as the next step, rebuilt from the current cell's neighbours on each
    /// CheckButton.
    /// </summary>
    private List<int> SelectedTab;
    /// <summary>
    /// Full traced path, the committed cells plus the current one; GetAnswerText spells the word
    /// from it.
    /// </summary>
    private List<int> EndTab;
    /// <summary>
    /// Index of the path's last cell, or -1 when no path is started.
    /// </summary>
    private int currentPressed = -1;
    public string Answer = string.Empty;

    public GameObject timerObject;
    public Image timerBackGround;
    private Text timerText;
    /// <summary>
    /// Total time in seconds after bonuses; currentTime counts down from it and the two give the
    /// bar fill ratios.
    /// </summary>
    private float timer = 1f;
    private float currentTime = 1f;
    private bool Lerp;

    public AvatarController AvatarController;

    private DataManager dataManager;
    private PlayerDataManager playerDataManager;
    private LocalizationManager localizationManager;

    private ButtonScript ButtonScript;

    /// <summary>
    /// Resting X of the answer text, restored after the Error shake.
    /// </summary>
    private float AnswerObjectResetX;

    public Text TextAnswer;
    public Text TextNumberLetter;
    public GameObject AnswerObject;
    public Image BarTimer;
    public Image BarTimer_Top;
    private float BarTimerSizeX;

    public Image Tuto_PathImage;
    public Image Tuto_Hand;
    public GameObject TutoPos_1;
    public GameObject TutoPos_2;
    public GameObject TutoPos_3;

    public AudioSource miniGameAudioSource;
    public AudioClip pressed_AudioClip;
    public AudioClip released_AudioClip;
    public AudioClip victory_AudioClip;
    public AudioClip defeat_AudioClip;

    public LocaleTextGUI[] localizeTexts;
    /// <summary>
    /// True while the panel shows the win or time-over result rather than the opening instructions,
    /// which routes its close to the completion callback.
    /// </summary>
    bool instructionsFor_Results = false;

    public Color plainColorForBlackBg;
    public Color transparentColorForBlackBg;

    public RectTransform BlackBlackingBG;

    public Text RiddleInstructions;
    public Text RiddleInstructions_Tuto;
    
    /// <summary>
    /// Set only at the end of ShowInstructions and ShowInstructions_Dwarf, so a click is read once
    /// a panel has finished sliding in.
    /// </summary>
    bool readyForClick = false;
    bool readyForClick_Tuto = false;
    public RectTransform BlocMid;
    public RectTransform BlocDwarf;
    Vector3 initialBlocMidPosition;

    public Image RiddleResultStatus;
    public Sprite RiddleStatus_Found;
    public Sprite RiddleStatus_NotFound;
    bool FoundRiddle = false;
    /// <summary>
    /// TutoDisplayed is set once the opening panel hands over to the dwarf panel, IsDoingTuto while
    /// the demo plays (no countdown, no word check), and YourTurn once the demo ends and play is
    /// about to be handed over.
    /// </summary>
    bool TutoDisplayed = false;
    bool YourTurn = false;
    bool IsDoingTuto = false;
    Vector3 initialDwarfPosition;

    /// <summary>
    /// Holds ShowInstructions back until the age prompt's closing fade completes.
    /// </summary>
    bool ageRequestDisplayed = false;
    bool confirmBoxDisplayed_AgeRequest = false;
    public RectTransform confirmBoxBlackBGRect_AgeRequest;
    public Image confirmBoxBlackBGImage_AgeRequest;
    public GameObject confirmBoxGameObject_AgeRequest;
    /// <summary>
    /// Age interval 0 counts as under twelve, which adds the answer's second letter to the hint
    /// shown after a failed attempt.
    /// </summary>
    bool IsUnderTwelve = false;

    LevelData currentLevelData;
    /// <summary>
    /// Makes the victory or defeat sound play at most once.
    /// </summary>
    bool playedTick_Audio = false;
    /// <summary>
    /// Once set by the demo, Update closes the tutorial panel without waiting for a click.
    /// </summary>
    bool LaunchTutoAnyway = false;

    /// <summary>
    /// Shows the age box and fades its backdrop from the transparent to the plain alpha over 0.2 s.
    /// </summary>
    private void DisplayAgePopUp()
    {
        confirmBoxGameObject_AgeRequest.SetActive(true);
        confirmBoxBlackBGImage_AgeRequest.enabled = true;
        confirmBoxDisplayed_AgeRequest = true;
        LeanTween.alpha(confirmBoxBlackBGRect_AgeRequest, plainColorForBlackBg.a, 0.2f).setFromColor(transparentColorForBlackBg);
    }

    /// <summary>
    /// Stores the chosen interval and closes the box; interval 0 enables the two-letter hint.
    /// </summary>
    public void OnChooseAgeInterval(int interval)
    {
        playerDataManager.SaveAgeInterval(interval);
        IsUnderTwelve = interval == 0;
        OnCloseConfirmBox_AgeRequest();
    }

    private void OnCloseConfirmBox_AgeRequest()
    {
        // The backdrop fade's completion callback is what clears ageRequestDisplayed, so
        // ShowInstructions resumes 0.2 s after a choice, while the box shrinks to zero over 0.3 s.
        LeanTween.alpha(confirmBoxBlackBGRect_AgeRequest, transparentColorForBlackBg.a, 0.2f).setFromColor(plainColorForBlackBg).setOnComplete(OnCompleteFadeFromBlack_ConfirmBox_AgeRequest);
        LeanTween.scale(confirmBoxGameObject_AgeRequest, Vector3.zero, 0.3f).setFrom(new Vector3(1, 1, 1));
    }

    private void OnCompleteFadeFromBlack_ConfirmBox_AgeRequest()
    {
        confirmBoxBlackBGImage_AgeRequest.enabled = false;
        confirmBoxDisplayed_AgeRequest = false;
        ageRequestDisplayed = false;
    }

    private void Awake()
    {
        if(!Instance)
        {
            Instance = this;
        }
        dataManager = DataManager.GetInstance();

        AnswerTab = new List<int>();
        SelectedTab = new List<int>();
        EndTab = new List<int>();
        
        timerText = timerObject.GetComponent<Text>();
        // Recorded before any shake moves it.
        AnswerObjectResetX = AnswerObject.transform.position.x;
    }

    private void Start () {
        // Runs after Awake and OnEnable, so dataManager and ButtonTab are ready when the level
        // fills the grid.
        LoadLevelData(LevelData);
    }

    void OnEnable()
    {
        // Rest positions the instruction and dwarf panels tween back to when they close.
        initialBlocMidPosition = BlocMid.anchoredPosition;
        initialDwarfPosition = BlocDwarf.anchoredPosition;
        // Appends the grid buttons to ButtonTab each time the object is enabled.
        GetAllButtons();
        if(dataManager != null)
        {
            dataManager.ambianceController.stopSound();
            dataManager.musicController.PlayStageMusic("RIDDLE");
        }
        BarTimerSizeX = BarTimer.rectTransform.sizeDelta.x;
    }
	
	void Update () {
        // Update first handles four panel-waiting cases in turn and returns from each, so the
        // timer and grid input run only when no panel waits for a click; this one closes the
        // opening instructions.
        if (readyForClick && !instructionsFor_Results && GameStatus == GameState.PREVIEW)
        {
            if (Input.GetMouseButton(0))
            {
                CloseInstructions();
                readyForClick = false;
            }
            return;
        }

        // Closes the dwarf panel shown before the hand demonstration.
        if (readyForClick_Tuto && !instructionsFor_Results && GameStatus == GameState.PREVIEW && !YourTurn)
        {
            if(Input.GetMouseButton(0))
            {
                CloseInstructionsTuto();
                readyForClick_Tuto = false;
            }
            return;
        }

        // Closes the dwarf panel after the demonstration; LaunchTutoAnyway lets it close on the
        // first frame without a click.
        if (readyForClick_Tuto && !instructionsFor_Results && YourTurn && GameStatus == GameState.PLAYING)
        {
            if (Input.GetMouseButton(0) || LaunchTutoAnyway)
            {
                CloseInstructionsTuto();
                readyForClick_Tuto = false;
            }
            return;
        }

        // Closes the win or time-over result panel, which leads to
        // OnInstructionsClosed_AndMiniGameComplete.
        if(readyForClick && instructionsFor_Results)
        {
            if(Input.GetMouseButton(0))
            {
                CloseInstructions();
                instructionsFor_Results = false;
                readyForClick = false;
            }
            return;
        }

        if (GameStatus == GameState.PLAYING && !IsDoingTuto)
        {
            // Counting continues while currentTime is zero or above, so reaching exactly 0 (as
            // GiveUp_Riddle sets) allows one more decrement before time runs out.
            if (currentTime >= 0)
            {
                currentTime -= Time.deltaTime % 60;
                // The bottom bar fills as time runs out while the top bar empties; with timer 60
                // and currentTime 45 they read 0.25 and 0.75.
                BarTimer.fillAmount = 1f - (currentTime / timer);
                BarTimer_Top.fillAmount = currentTime / timer;
                // Minutes and seconds, truncated: 75.4 s shows as 01:15.
                timerText.text = string.Format("{0:00}:{1:00}", (int)(currentTime / 60), (int)(currentTime % 60));
            }
            else
            {
                // Time-over is tracked as a defeat right here, and the result panel then shows the
                // not-found text.
                GameStatus = GameState.TIME_OVER;
                RiddleResultStatus.gameObject.SetActive(true);
                RiddleResultStatus.sprite = RiddleStatus_NotFound;
                instructionsFor_Results = true;
                FoundRiddle = false;
                StartCoroutine(ShowInstructions(textToShow: "[RIDDLE-NOT-FOUND]"));
                // World and level are sent 1-based: ladderWorldId 0 and index 2 give
                // monde_1_niveau_3.
                Xiti.CallTrackerView("mode_aventure",
                        "monde_" + (currentLevelData.zoneData.parentZone.ladderWorldId + 1) 
                        + "_niveau_" + (currentLevelData.index + 1) 
                        ,
                        "mini-jeu_defaite");
            }

            if (Input.touchCount > 0)
            {
                // While a finger is down or moving, each frame raycasts it into the grid and
                // clicks the cell under it, which is how dragging extends the path; the early
                // return keeps the release check below from running in the same frame.
                if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    Ray ray = CameraA.ScreenPointToRay(Input.touches[0].position);
                    RaycastHit myRayHit;
                    Debug.DrawRay(ray.origin, ray.direction * 10000, Color.yellow);
                    if(Physics.Raycast(ray, out myRayHit, Mathf.Infinity, rayMask))
                    {
                        ButtonScript = myRayHit.collider.GetComponent<ButtonScript>();
                        if(ButtonScript != null)
                        {
                            // Dragging over the current cell or a committed cell does nothing.
                            if(ButtonScript.Status == ButtonState.IDLE || ButtonScript.Status == ButtonState.SELECTED || ButtonScript.Status == ButtonState.IDLE_IMPOSSIBLE)
                            {
                                miniGameAudioSource.PlayOneShot(pressed_AudioClip);
                                ButtonScript.Click();
                            }
                        }
                    }
                    return;
                }
            }

            // On release, a traced word that does not match throws the whole path away, restores
            // the hint letters and shakes the answer; a match has already moved the state to
            // FINISHED through CheckWord, so it does not reach this check.
            if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
            {
                if (!this.GetAnswerText().Equals(this.Answer))
                {
                    AnswerTab.Clear();
                    SelectedTab.Clear();
                    currentPressed = -1;
                    Clean();
                    
                    TextAnswer.text = "" + this.Answer[0].ToString().ToUpper();
                    // Under twelve shows the first two letters; this reads Answer[1], so it needs
                    // an answer of two or more letters.
                    if (IsUnderTwelve)
                        TextAnswer.text += this.Answer[1].ToString().ToUpper();

                    miniGameAudioSource.PlayOneShot(released_AudioClip);

                    while (TextAnswer.text.Length < Answer.Length)
                    {
                        TextAnswer.text += "-";
                    }
                    StartCoroutine(Error());
                }
            }
        }
	}

    private void GetAllButtons()
    {
        // GetComponentInChildren returns PanelGrid's own Transform, so rows are its direct
        // children and buttons their children, giving row-major indices: on the four-column grid
        // AddNearButtons assumes, row 1 column 2 is index 6.
        foreach (Transform line in PanelGrid.GetComponentInChildren<Transform>())
        {
            foreach (Transform button in line)
            {
                ButtonTab.Add(button.gameObject);
            }
        }
    }

    /// <summary>
    /// With false, blanks each label and sets each button's name and Index from LetterTab before
    /// play; with true, reveals the letters when play or the demo begins. Both walk ButtonTab in
    /// order, with k as the shared index into LetterTab.
    /// </summary>
    private void ChangePanelGridButtonsText(bool fillAndStartGame)
    {
        int k = 0;
        if (!fillAndStartGame)
        {
            foreach (GameObject butt in ButtonTab)
            {
                butt.GetComponentInChildren<Text>().text = string.Empty;
                butt.name = LetterTab[k].ToUpper();
                butt.GetComponent<ButtonScript>().Index = k;
                k++;
            }
        }
        else
        {
            foreach (GameObject butt in ButtonTab)
            {
                butt.GetComponentInChildren<Text>().text = LetterTab[k].ToUpper();
                k++;
            }
        }
    }

    public void LoadLevelData(LevelData levelToLoad)
    {
        // Kept for the tracking calls at time-over and on completion.
        currentLevelData = levelToLoad;

        Xiti.CallTrackerView("mode_aventure",
                "monde_" + (levelToLoad.zoneData.parentZone.ladderWorldId + 1)
                + "_niveau_" + (levelToLoad.index + 1)
                ,
                "mini-jeu");

        playerDataManager = dataManager.getPlayerDataManager();
        IsUnderTwelve = playerDataManager.playerData.AgeInterval == 0;

        char[] LetterGrid = levelToLoad.Riddle_Sequence_Data.LetterGrid.ToCharArray();
        // An empty grid stops loading here, leaving answer, timer and instructions unset.
        if (LetterGrid == null || LetterGrid.Length == 0)
        {
            Debug.LogError("Riddle_Sequence_Data.LetterGrid == null or Riddle_Sequence_Data.LetterGrid.Length == 0");
            return;
        }
        for (int i = 0; i < LetterGrid.Length; i++)
        {
            LetterTab[i] = LetterGrid[i] + "";
        }

        this.Answer = levelToLoad.Riddle_Sequence_Data.Answer;
        timer = levelToLoad.Riddle_Sequence_Data.Duration;


        // Bonus percentages add up: skills worth 10 and a character bonus of 15 give 25, and a 60
        // s duration becomes 60 + 15 = 75 s.
        float totalTimePercentageBonus = 0f;
        if (timeBonus_Skills != null)
        {
            foreach (ShopSkillData time_Bonus_Skill in timeBonus_Skills)
            {
                int currentTimeBonusSkillLevel = playerDataManager.GetPlayerShopItemLevel(time_Bonus_Skill.id);
                // A level of -1 means the skill is not owned and adds nothing.
                if (currentTimeBonusSkillLevel > -1)
                {
                    totalTimePercentageBonus += time_Bonus_Skill.values[currentTimeBonusSkillLevel];
                }
            }
        }

        CharacterData currentCharacterData = dataManager.chosen_CharacterData;
        if (currentCharacterData != null && currentCharacterData.timeBonusEnigma > 0)
        {
            totalTimePercentageBonus += currentCharacterData.timeBonusEnigma;
        }

        float timeBonusInSeconds = (timer * totalTimePercentageBonus) / 100;
        timer += timeBonusInSeconds;
        currentTime = timer;
        // Names and indexes the buttons but keeps their labels blank until the instructions are
        // closed.
        ChangePanelGridButtonsText(fillAndStartGame: false);

        while (TextAnswer.text.Length < Answer.Length)
        {
            TextAnswer.text += "-";
        }

        LevelData = levelToLoad;

        localizationManager = dataManager.getLocalizationManager();
        for (int i = 0; i < localizeTexts.Length; i++)
        {
            localizeTexts[i].text.text = localizationManager.GetText(localizeTexts[i].locale_key);
        }
        // Puts the letter count into the instruction text, so a six-letter answer turns %X% into
        // 6; ShowInstructions with an empty text shows this.
        TextNumberLetter.text = TextNumberLetter.text.Replace("%X%", "" + Answer.Length);
        StartCoroutine(ShowInstructions(string.Empty));
    }

    IEnumerator ShowInstructions(string textToShow = "")
    {
        // DisplayAge runs synchronously up to its first yield, so when no age is saved
        // ageRequestDisplayed is already true by the time the loop below checks it.
        StartCoroutine(DisplayAge());
        while (ageRequestDisplayed)
        {
            yield return 0;
        }

        // Fades in the backdrop, sets the text, slides BlocMid to the centre and, 0.5 s after the
        // sound step, accepts the closing click.
        yield return new WaitForSeconds(0.25f);
        LeanTween.alpha(BlackBlackingBG, plainColorForBlackBg.a, 0.25f).setFromColor(transparentColorForBlackBg);
        if (string.IsNullOrEmpty(textToShow))
        {
            RiddleInstructions.text = TextNumberLetter.text;
        }
        else
        {
            RiddleInstructions.text = localizationManager.GetText(textToShow);
        }
        yield return new WaitForSeconds(0.25f);
        LeanTween.move(BlocMid, new Vector3(0, 0, 0), 0.75f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.25f);
        // For the opening instructions the state is neither result, so no sound plays and the flag
        // stays unset.
        if (!playedTick_Audio)
        {
            if (GameStatus == GameState.FINISHED || GameStatus == GameState.TIME_OVER)
            {
                playedTick_Audio = true;
                if (FoundRiddle)
                {
                    miniGameAudioSource.PlayOneShot(victory_AudioClip);
                }
                else
                {
                    miniGameAudioSource.PlayOneShot(defeat_AudioClip);
                }
            }
        }
        yield return new WaitForSeconds(0.5f);
        readyForClick = true;
    }

    /// <summary>
    /// Same sequence as ShowInstructions for the dwarf panel, without the age prompt or result
    /// sound.
    /// </summary>
    IEnumerator ShowInstructions_Dwarf(string textToShow)
    {
        BlocDwarf.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        LeanTween.alpha(BlackBlackingBG, plainColorForBlackBg.a, 0.25f).setFromColor(transparentColorForBlackBg);
        RiddleInstructions_Tuto.text = localizationManager.GetText(textToShow);
        yield return new WaitForSeconds(0.25f);
        LeanTween.move(BlocDwarf, new Vector3(0, 0, 0), 0.75f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.75f);
        readyForClick_Tuto = true;
    }

    void CloseInstructionsTuto()
    {
        LeanTween.alpha(BlackBlackingBG, transparentColorForBlackBg.a, 0.25f).setFromColor(plainColorForBlackBg);
        // Before the demo, closing starts it; after the demo, closing hands control to the player.
        // Outside a tutorial level only the backdrop fades.
        if (LevelData.Riddle_Sequence_Data.IsTuto && TutoDisplayed && !YourTurn)
        {
            LeanTween.move(BlocDwarf, initialDwarfPosition, 0.75f).setEase(LeanTweenType.easeOutBack).setOnComplete(OnInstructionsClosed_TutoDisplayed);
            return;
        }

        if (LevelData.Riddle_Sequence_Data.IsTuto && TutoDisplayed && YourTurn)
        {
            LeanTween.move(BlocDwarf, initialDwarfPosition, 0.75f).setEase(LeanTweenType.easeOutBack).setOnComplete(OnInstructionsClosed_YourTurn);
            return;
        }
    }

    IEnumerator DisplayAge()
    {
        // -1 means no age interval is saved yet; the prompt appears after 1 s and ShowInstructions
        // waits for it.
        if (playerDataManager.playerData.AgeInterval == -1)
        {
            ageRequestDisplayed = true;
            yield return new WaitForSeconds(1);
            DisplayAgePopUp();
        }
    }

    void CloseInstructions()
    {
        LeanTween.alpha(BlackBlackingBG, transparentColorForBlackBg.a, 0.25f).setFromColor(plainColorForBlackBg);
        // Chooses the completion callback: a result panel ends the mini-game, a tutorial level's
        // first close shows the dwarf panel, and otherwise play starts.
        if(instructionsFor_Results)
        {
            LeanTween.move(BlocMid, initialBlocMidPosition, 0.75f).setEase(LeanTweenType.easeOutBack).setOnComplete(OnInstructionsClosed_AndMiniGameComplete);
            return;
        }
        if (LevelData.Riddle_Sequence_Data.IsTuto && !TutoDisplayed)
        {
            LeanTween.move(BlocMid, initialBlocMidPosition, 0.75f).setEase(LeanTweenType.easeOutBack).setOnComplete(OnInstructionsClosed_DisplayTuto);
            return;
        }

        LeanTween.move(BlocMid, initialBlocMidPosition, 0.75f).setEase(LeanTweenType.easeOutBack).setOnComplete(OnInstructionsClosed);
    }

    /// <summary>
    /// Setting TutoDisplayed first keeps a later CloseInstructions from showing the dwarf panel
    /// again.
    /// </summary>
    void OnInstructionsClosed_DisplayTuto()
    {
        TutoDisplayed = true;
        StartCoroutine(ShowInstructions_Dwarf("[RIDDLE-INSTRUCTION-TUTO]"));
    }

    void OnInstructionsClosed_TutoDisplayed()
    {
        // Reveals the letters before the demo traces its three cells.
        ChangePanelGridButtonsText(fillAndStartGame: true);
        if (ShowHint)
        {
            ShowFirstLetter(LevelData.Riddle_Sequence_Data.IndexFirstLetter);
        }
        StartCoroutine(MoveHand_Tuto());
    }

    /// <summary>
    /// Clears whatever path the demo left and starts the real countdown, which Update skipped while
    /// IsDoingTuto was set.
    /// </summary>
    void OnInstructionsClosed_YourTurn()
    {
        Tuto_Hand.gameObject.SetActive(false);
        Tuto_PathImage.gameObject.SetActive(false);
        readyForClick_Tuto = false;
        YourTurn = false;
        GameStatus = GameState.PLAYING;
        TextAnswer.text = "" + Answer[0].ToString().ToUpper();
        IsDoingTuto = false;
        AnswerTab.Clear();
        SelectedTab.Clear();
        currentPressed = -1;
        Clean();
        TextAnswer.text = "" + Answer[0].ToString().ToUpper();
        if (IsUnderTwelve)
            TextAnswer.text += Answer[1].ToString().ToUpper();
        while (TextAnswer.text.Length < Answer.Length)
        {
            TextAnswer.text += "-";
        }
        Clean();
    }

    /// <summary>
    /// PLAYING lets CheckButton accept the scripted clicks, and IsDoingTuto keeps Update from
    /// counting down or reading input and CheckButton from checking the word. The hand then clicks
    /// cells 10, 9 and 13, moving and clicking at 0.5 s intervals.
    /// </summary>
    IEnumerator MoveHand_Tuto()
    {
        GameStatus = GameState.PLAYING;

        IsDoingTuto = true;
        Tuto_PathImage.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.25f);

        Tuto_Hand.gameObject.SetActive(true);
        LeanTween.move(Tuto_Hand.gameObject, TutoPos_1.transform.position, 0.5f).setEase(LeanTweenType.easeOutExpo);
        yield return new WaitForSeconds(0.5f);

        ButtonTab[10].GetComponent<ButtonScript>().Click();
        yield return new WaitForSeconds(0.5f);

        LeanTween.move(Tuto_Hand.gameObject, TutoPos_2.transform.position, 0.5f).setEase(LeanTweenType.easeOutExpo);
        yield return new WaitForSeconds(0.5f);

        ButtonTab[9].GetComponent<ButtonScript>().Click();
        yield return new WaitForSeconds(0.5f);

        LeanTween.move(Tuto_Hand.gameObject, TutoPos_3.transform.position, 0.5f).setEase(LeanTweenType.easeOutExpo);
        yield return new WaitForSeconds(0.5f);

        ButtonTab[13].GetComponent<ButtonScript>().Click();
        yield return new WaitForSeconds(0.5f);

        // With LaunchTutoAnyway set, the next Update runs CloseInstructionsTuto without a click,
        // and its callback OnInstructionsClosed_YourTurn starts real play after the 0.75 s tween.
        YourTurn = true;
        readyForClick_Tuto = true;
        LaunchTutoAnyway = true;
    }

    void OnInstructionsClosed()
    {
        // Starts the countdown, shows the hint pattern (first letter, plus the second under
        // twelve) and reveals the grid letters.
        GameStatus = GameState.PLAYING;

        TextAnswer.text = "" + Answer[0].ToString().ToUpper();
        if (IsUnderTwelve)
            TextAnswer.text += Answer[1].ToString().ToUpper();
        while (TextAnswer.text.Length < Answer.Length)
        {
            TextAnswer.text += "-";
        }
        ChangePanelGridButtonsText(fillAndStartGame: true);
        if (ShowHint)
        {
            ShowFirstLetter(LevelData.Riddle_Sequence_Data.IndexFirstLetter);
        }
    }

    /// <summary>
    /// Takes a cell's index and new state and updates the path, ignored outside PLAYING. It first
    /// clears SelectedTab so each case offers only the new current cell's neighbours, then rebuilds
    /// EndTab as AnswerTab plus the current cell and, in most cases, redraws the grid with Clean.
    /// </summary>
    public void CheckButton(int _index, ButtonState _status) {
        if (GameStatus == GameState.PLAYING)
        {
            RemoveNearButtons();

            // IDLE starts a new path at this cell, dropping any committed letters.
            if (_status == ButtonState.IDLE)
            {
                AnswerTab.Clear();
                currentPressed = _index;
                AddNearButtons(currentPressed);
                EndTab.Clear();
                EndTab = new List<int>(AnswerTab);
                EndTab.Add(_index);
                Clean();

            }
            else if (_status == ButtonState.PRESSED)
            {
                // A PRESSED cell with no committed letters cancels the path; otherwise the path
                // stays as it was, with this cell last.
                if (AnswerTab.Count == 0)
                {
                    currentPressed = -1;
                    EndTab.Clear();
                    Clean();
                }
                else
                {
                    EndTab.Clear();
                    EndTab = new List<int>(AnswerTab);
                    EndTab.Add(_index);
                }

            }
            else if (_status == ButtonState.SELECTED)
            {
                // SELECTED extends the path: the old current cell is committed and labelled with
                // its 1-based position, and this cell becomes current. Neighbours are offered only
                // while committed letters number fewer than Answer.Length - 1, so a 5-letter
                // answer stops offering cells once 4 are committed and the path holds 5.
                AddLetter(currentPressed);
                ButtonTab[currentPressed].GetComponent<ButtonScript>().LetterId.text = AnswerTab.Count + ("");
                currentPressed = _index;
                if (AnswerTab.Count < Answer.Length - 1)
                {
                    AddNearButtons(_index);
                }
                EndTab.Clear();
                EndTab = new List<int>(AnswerTab);
                EndTab.Add(_index);
                Clean();

            }
            else if (_status == ButtonState.VALIDATE)
            {
                // VALIDATE (a committed cell) cuts the path back so that cell is current again.
                RemoveLetterTo(_index);
                currentPressed = _index;
                AddNearButtons(currentPressed);
                EndTab.Clear();
                EndTab = new List<int>(AnswerTab);
                EndTab.Add(_index);
                Clean();

            }

            TextAnswer.text = GetAnswerText();
            // During the demo the word check is skipped, so the scripted clicks cannot finish the
            // riddle.
            if(!IsDoingTuto)
            {
                CheckWord();
            }
        }
    }

    /// <summary>
    /// Restyles every cell from the path state, in priority order: committed, offered neighbour,
    /// current cell, blocked while a path exists, else idle; an offered neighbour that is already
    /// committed stays VALIDATE.
    /// </summary>
    private void Clean()
    {
        for (int i = 0; i < ButtonTab.Count; i++)
        {
            ButtonScript = ButtonTab[i].GetComponent<ButtonScript>();
            ButtonScript.Line.SetActive(false);

            if (AnswerTab.Contains(i))
            {
                ButtonScript.ChangeButtonStatut(ButtonState.VALIDATE);
            }
            else if (SelectedTab.Contains(i))
            {
                ButtonScript.ChangeButtonStatut(ButtonState.SELECTED);
                ButtonScript.LetterId.text = "";

            }
            else if (currentPressed == i)
            {
                ButtonScript.ChangeButtonStatut(ButtonState.PRESSED);
                // The current cell shows the position it would take, e.g. 3 after two committed
                // letters.
                ButtonScript.LetterId.text = (AnswerTab.Count + 1) + ("");

            }
            else if (currentPressed != -1)
            {
                ButtonScript.ChangeButtonStatut(ButtonState.IDLE_IMPOSSIBLE);
                ButtonScript.LetterId.text = "";
            }
            else
            {
                ButtonScript.ChangeButtonStatut(ButtonState.IDLE);
                ButtonScript.LetterId.text = "";
            }

        }
        // The current cell is appended only while drawing connectors, so the segment into it
        // shows, and removed at the end so AnswerTab keeps committed cells only.
        AnswerTab.Add(currentPressed);
        for (int i = 1; i < AnswerTab.Count; i++)
        {
            ButtonScript letterButton = ButtonTab[AnswerTab[i]].GetComponent<ButtonScript>();
            letterButton.Line.SetActive(true);

            // Each cell's line turns toward the previous cell: -180 when that is one index lower
            // (left), 0 one higher (right), -90 when higher by more (row below) and 90 when lower
            // by more (row above); for 2 after 6 the angle is -90.
            if (AnswerTab[i-1] == AnswerTab[i]-1)
            {
                letterButton.Line.transform.eulerAngles = new Vector3(0, 0, -180);
            }
            else if (AnswerTab[i-1] == AnswerTab[i]+1)
            {
                letterButton.Line.transform.eulerAngles = new Vector3(0, 0, 0);
            }
            else if (AnswerTab[i-1] > AnswerTab[i])
            {
                letterButton.Line.transform.eulerAngles = new Vector3(0, 0, -90);
            }
            else if (AnswerTab[i-1] < AnswerTab[i])
            {
                letterButton.Line.transform.eulerAngles = new Vector3(0, 0, 90);
            }
        }

        AnswerTab.RemoveAt(AnswerTab.Count - 1);
    }

    /// <summary>
    /// Offers the orthogonal neighbours of a cell on a four-column grid of 16: indices 0, 4, 8 and
    /// 12 have no left neighbour and 3, 7, 11 and 15 no right one. Cell 5 offers 4, 6, 1 and 9;
    /// cell 0 offers 1 and 4.
    /// </summary>
    private void AddNearButtons(int _index)
    {
        if (_index != 0 && _index != 4 && _index != 8 && _index != 12)
        {
            SelectedTab.Add(_index - 1);
        }
        if (_index != 3 && _index != 7 && _index != 11 && _index != 15)
        {
            SelectedTab.Add(_index + 1);
        }
        if (_index - 4 >= 0)
        {
            SelectedTab.Add(_index - 4);
        }
        if (_index + 4 < ButtonTab.Count)
        {
            SelectedTab.Add(_index + 4);
        }
    }

    private void RemoveNearButtons()
    {
        SelectedTab.Clear();
    }

    private void AddLetter(int _index)
    {
        AnswerTab.Add(_index);
    }

    /// <summary>
    /// Pops from the end up to and including _index, which must be in AnswerTab: [5, 6, 10, 14] cut
    /// at 6 leaves [5].
    /// </summary>
    private void RemoveLetterTo(int _index)
    {
        while (AnswerTab[AnswerTab.Count-1] != _index)
        {
            AnswerTab.RemoveAt(AnswerTab.Count - 1);
        }
        AnswerTab.RemoveAt(AnswerTab.Count - 1);
    }

    public void CheckWord()
    {
        // Compares the uppercased path with the uppercased answer, so letter case in the data does
        // not matter; a match ends play at once, before the finger is lifted.
        if (GetAnswerText().Equals(Answer.ToUpper()))
        {
            GameStatus = GameState.FINISHED;
            StartCoroutine(Win());
        }
    }

    void OnInstructionsClosed_AndMiniGameComplete()
    {
        // Defeat was already tracked at time-over, so only a victory is sent here.
        if (FoundRiddle)
        {
            Xiti.CallTrackerView("mode_aventure",
                    "monde_" + (currentLevelData.zoneData.parentZone.ladderWorldId + 1)
                    + "_niveau_" + (currentLevelData.index + 1)
                    ,
                    "mini-jeu_victoire");
        }
        if (AvatarController != null)
        {
            AvatarController.OnMiniGameCompleted(FoundRiddle);
        };
    }

    /// <summary>
    /// The result sprite and flags are set first so ShowInstructions routes its close to the
    /// completion callback and plays the victory sound.
    /// </summary>
    IEnumerator Win()
    {
        RiddleResultStatus.gameObject.SetActive(true);
        RiddleResultStatus.sprite = RiddleStatus_Found;

        FoundRiddle = true;
        instructionsFor_Results = true;
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(ShowInstructions(textToShow: "[RIDDLE-FOUND]"));
    }
    IEnumerator Error()
    {
        // Ten steps of roughly one frame each, offsetting X by PingPong(Time.time * 250, 5) - 5,
        // i.e. between 5 units left of rest and the rest position.
        int i = 0;
        while (i < 10)
        {
            AnswerObject.transform.position = new Vector3(AnswerObjectResetX + Mathf.PingPong(Time.time * 250, 5) - 5, AnswerObject.transform.position.y, AnswerObject.transform.position.z);
            yield return new WaitForSeconds(0.001f);
            i++;
        }
        AnswerObject.transform.position = new Vector3(AnswerObjectResetX, AnswerObject.transform.position.y, AnswerObject.transform.position.z);
    }

    private void ShowFirstLetter(int index)
    {
        // IndexFirstLetter is 1-based, with 0 or less meaning no hint: 6 marks ButtonTab[5].
        if (index > 0)
        {
            ButtonTab[index - 1].GetComponent<ButtonScript>().SetAsFirstLetter();
        }
    }

    public string GetAnswerText()
    {
        string answerText = string.Empty;
        // EndTab [5, 6] over letters c and a, with a four-letter answer, gives CA--.
        foreach (int i in EndTab)
        {
            answerText += LetterTab[i];
        }
        while (answerText.Length < Answer.Length)
        {
            answerText += "-";
        }
        return answerText.ToUpper();
    }

    /// <summary>
    /// Zeroing the remaining time ends play through Update's time-over path on the following
    /// frames, but only while PLAYING outside the demo.
    /// </summary>
    public void GiveUp_Riddle()
    {
        currentTime = 0;
    }
}
