/*
 * Runs the district map screen: which district is in focus, swipe and button navigation, the hints
 * panel, the level confirmation box, the world riddle board and its result popup. The shared flag
 * selectLevelDisplayed is set while the hints or level box is open. While it is set, swipes,
 * district changes and new popups are refused. MaxWorldId_Available caps how far forward
 * navigation may go, and it is recomputed from the saved riddle results. Awake builds a pool of 15
 * hint widgets before Start initialises the district nodes, works out access, refocuses the last
 * played district and reopens whatever popup the previous run asked for. Popups close through
 * LeanTween scale-to-zero callbacks, which is why other checks test for a zero scale.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MapManager : MonoBehaviour
{
    private DataManager dataManager;
    private PlayerDataManager playerDataManager;
    private LocalizationManager localizationManager;
    private LevelLoader levelLoader;

    #region Info bulle level selection
    /// <summary>
    /// Set by TryToLoadLevel together with currentData and currentPlayerData. LoadLevel later hands
    /// all three to the DataManager, so a level must have been offered before it can be confirmed.
    /// </summary>
    public DistrictData currentDistrictData;
    private LevelData currentData;
    private PlayerLevelData currentPlayerData;
    public RectTransform blackBg;
    public RectTransform confirmLevelBox;

    public PlayerSelectionManager playerSelectionBoard;

    public DistrictNodeGUI[] districts;

    public Text districtNameText;

    [Space(20)]
    public Text confirmBoxLevelTitle;
    [Space(20)]
    public Text confirmBoxObjectiveTitle;
    public Image confirmBoxObjectiveIcon;
    /// <summary>
    /// TryToLoadLevel writes slots 0 to 2 of stars and numericObjectives, so each array needs at
    /// least three entries.
    /// </summary>
    public Image[] stars;
    public Text[] numericObjectives;
    public Image perfect;

    public Sprite unlockedStarSprite;
    public Sprite lockedStarSprite;
    public Sprite unlockedPerfectSprite;
    public Sprite lockedPerfectSprite;

    public Button NextDistrict;
    public Button PrevDistrict;

    public MapMovementManager mapMovement;
#endregion

    #region navigation
    /// <summary>
    /// The factor is a relative step: from district 2, a factor of -1 goes to district 1 and +1
    /// goes to district 3.
    /// </summary>
    public void OnChangeDistrict_ButtonPressed(int factor)
    {
        OnChangeDistrict(currentDistrictIndex + factor);
    }
    #endregion
    public TestCallXiti m_xiti;

    #region Map TouchInput + block features
    public RectTransform hintsBox;
    /// <summary>
    /// fp and lp hold the start and end screen positions of one touch.
    /// </summary>
    private Vector3 fp;   //First finger position
    private Vector3 lp;   //Last finger position
    /// <summary>
    /// Set once in Awake to 15% of the screen height, using integer arithmetic. For example, a
    /// height of 1334 gives 1334*15/100 = 200.
    /// </summary>
    private float dragDistance;  
    /// <summary>
    /// Swipes are handled only while the player board, riddle board and shop are at zero scale and
    /// no hints or level box is open. On release, a drag larger than dragDistance on either axis
    /// counts only if its horizontal part is the larger one. A swipe to the right goes to the
    /// previous district and a swipe to the left goes to the next. Example: with dragDistance 200,
    /// moving from x=700 to x=450 with 40 pixels of vertical change gives 250 &gt; 200 horizontal,
    /// so TryToSlide(1) is called.
    /// </summary>
    void Update()
    {
        if (playerSelectionBoard.playerBoardPanel.transform.localScale == Vector3.zero && //Player Box closed
            riddleBoard.transform.localScale == Vector3.zero && //RiddleWorld Closed
            !playerSelectionBoard.IsPLayerPanelEnabled() && //If the characterBoard is not opened
            !selectLevelDisplayed && 
            playerSelectionBoard.shopPanelBoxGameObject.transform.localScale == Vector3.zero) //If a box asking to load the level is not displayed           
        {
            if (Input.touchCount == 1) // user is touching the screen with a single touch
            {
                Touch touch = Input.GetTouch(0); // get the touch
                if (touch.phase == TouchPhase.Began) //check for the first touch
                {
                    fp = touch.position;
                    lp = touch.position;
                }
                else if (touch.phase == TouchPhase.Moved) // update the last position based on where they moved
                {
                    lp = touch.position;
                }
                else if (touch.phase == TouchPhase.Ended) //check if the finger is removed from the screen
                {
                    lp = touch.position;  //last touch position
                    //Check if drag distance is greater than 15% of the screen height
                    if (Mathf.Abs(lp.x - fp.x) > dragDistance || Mathf.Abs(lp.y - fp.y) > dragDistance) //It's a drag
                    {
                        if (Mathf.Abs(lp.x - fp.x) > Mathf.Abs(lp.y - fp.y))
                        {
                            if (lp.x > fp.x)  //If the movement was to the right)
                            {
                                TryToSlide(-1);
                            }
                            else
                            {   //Left swipe
                                TryToSlide(1);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// From district 0, the map moves only if district 0's riddle has been found and the target is
    /// not negative, so swiping right on the first district does nothing. From a later district,
    /// the target must not pass MaxWorldId_Available, which means moving back is always allowed.
    /// While currentDistrictIndex is still -1, neither branch applies.
    /// </summary>
    private void TryToSlide(int factor)
    {
        if (currentDistrictIndex == 0 && currentDistrictIndex + factor >= 0 && playerDataManager.HasFoundWorldRiddle(currentDistrictIndex)) // On tente d'ouvir le premier niveau d'énigme
        {
            OnChangeDistrict_ButtonPressed(factor);
        }
        else if (currentDistrictIndex > 0 && currentDistrictIndex + factor <= MaxWorldId_Available)
        {
            OnChangeDistrict_ButtonPressed(factor);
        }
    }

    /// <summary>
    /// Sets selectLevelDisplayed so that swipes, district changes and other popups are refused
    /// while the hints are shown. It then scales the box up and dims blackBg to half alpha over
    /// 0.15 seconds.
    /// </summary>
    public void OnHintsButton_Pressed()
    {
        playerSelectionBoard.androidMenuListener.AddNewMenuEvent(MenuWindowType.MAP_HINTS);
        selectLevelDisplayed = true;
        hintsBox.gameObject.SetActive(true);
        LeanTween.scale(hintsBox, new Vector3(1, 1, 1), 0.15f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.alpha(blackBg, 0.5f, 0.15f).setEase(LeanTweenType.easeInOutSine);
    }

    /// <summary>
    /// The flag is cleared only in the completion callback, so input stays blocked for the whole
    /// 0.15 second close animation.
    /// </summary>
    public void OnCloseHints()
    {
        LeanTween.scale(hintsBox, new Vector3(0, 0, 0), 0.15f).setEase(LeanTweenType.easeInOutSine).setOnComplete(OnScaleBackHints_Complete);
        LeanTween.alpha(blackBg, 0, 0.15f).setEase(LeanTweenType.easeInOutSine);
    }

    private void OnScaleBackHints_Complete()
    {
        selectLevelDisplayed = false;
        hintsBox.gameObject.SetActive(false);
    }
    #endregion

    #region District graphical paramatrisation

    /// <summary>
    /// First hides Prev on district 0, or Next on the last district. For any district that is not
    /// the last, Next is shown and made clickable when the following district is within
    /// MaxWorldId_Available or test access is on. Otherwise Next is only made non-interactable, and
    /// its visibility is left as it was. Example: with 4 districts, index 1 and a maximum of 1,
    /// Prev is shown and Next is disabled. With index -1, nothing changes.
    /// </summary>
    private void GraphicalUpdateNavButtons()
    {
        if (currentDistrictIndex == 0)
        {
            PrevDistrict.gameObject.SetActive(false);
        }
        else if (currentDistrictIndex + 1 == districts.Length)
        {
            NextDistrict.gameObject.SetActive(false);
        }

        if (currentDistrictIndex >= 0 && currentDistrictIndex + 1 < districts.Length)
        {
            if (currentDistrictIndex + 1 <= MaxWorldId_Available || dataManager.AccessUnlockedForTest)
            {
                NextDistrict.gameObject.SetActive(true);
                NextDistrict.interactable = true;
                if (currentDistrictIndex > 0)
                {
                    PrevDistrict.gameObject.SetActive(true);
                }
            }
            else
            {
                if (currentDistrictIndex > 0)
                {
                    PrevDistrict.gameObject.SetActive(true);
                }
                NextDistrict.interactable = false;
            }
        }
        else if (currentDistrictIndex > 0)
        {
            PrevDistrict.gameObject.SetActive(true);
        }
    }

    public float mapMovementYOffset = 6.5f;

    #region Hints
    /// <summary>
    /// Answers of the hints revealed in the focused district; the list is rebuilt by each refresh.
    /// </summary>
    private List<string> hints_found = new List<string>();
    /// <summary>
    /// Pool of 15 hint widgets created in Awake. Each widget is addressed by a level's position
    /// inside the district.
    /// </summary>
    private List<HintGUI> hints = new List<HintGUI>();

    public GameObject hintPrefab;
    public Transform Hints_Grid;
    /// <summary>
    /// Resets every widget, then reveals the hint for each level whose player record has a perfect
    /// and whose level data carries a riddle sequence. The answer is collected and the widget at
    /// that level's position is initialised. A qualifying level's position must stay below the pool
    /// size of 15.
    /// </summary>
    private void OnDistrictRefresh_Hints(DistrictNodeGUI node)
    {
        hints_found.Clear();
        for (int i = 0; i < hints.Count; i++)
        {
            hints[i].ResetHintGUI(i);
        }

        for (int i = 0; i < node.levels.Length; i++)
        {
            PlayerLevelData pData = playerDataManager.GetPlayerLevelDataByIndex(i, node.district.id);
            LevelData data = node.levels[i].GetLevelData();
            if(pData != null)
            {
                if (pData.hasPerfect)
                {
                    if (data != null)
                    {
                        if (data.Riddle_Sequence_Data != null)
                        {
                            hints_found.Add(data.Riddle_Sequence_Data.Answer);
                            hints[i].Init(true, data.Riddle_Sequence_Data, i);
                        }
                    }
                }
            }

        }
    }
    #endregion



#endregion

    /// <summary>
    /// Highest district index the player may navigate to; 0 means only the first district.
    /// </summary>
    private int MaxWorldId_Available = 0; //Last World Actif

    /// <summary>
    /// Counts each district after the first whose predecessor's riddle is found; it does not stop
    /// at the first gap. Example: with 4 districts and riddles found in districts 0 and 1 but not
    /// 2, the result is 2. With only district 1's riddle found, the result is 1.
    /// </summary>
    private void RefreshWorldsAccess()
    {
        MaxWorldId_Available = 0;//Indicator dey enter the first riddle
        for (int i = 1; i < dataManager.districts.Length; i++)
        {
            if (i > 0 && playerDataManager.playerData.districts[i - 1].foundRiddle)
            {
                MaxWorldId_Available ++;
            }
        }
    }
    public RectTransform riddleBoard_AnswerResult;
    public Text RiddleAnswer_ResultText;
    private bool RiddleWorld__AnswerResult_Displayed;
    private bool currentAnswerIsCorrect;
    public Image blackBg_Transform;
    public Button Hints_Button;
    public RiddleWorldGUIManager riddleManager;
    /// <summary>
    /// Shared blocking flag, set by the hints box and the level confirmation box.
    /// MapMovementManager also reads it through IsSelectLevelDisplayed.
    /// </summary>
    private bool selectLevelDisplayed = false;
    public RectTransform riddleBoard;
    private bool RiddleWorld_Displayed;
    /// <summary>
    /// Starts the confirm box hidden at zero scale, because other code checks its scale and active
    /// state. It copies the story character into the chosen character, and LoadLevel later copies
    /// it back. The hint widgets are parented with worldPositionStays false so that they take the
    /// grid's layout.
    /// </summary>
    private void Awake()
    {
        dataManager = DataManager.GetInstance();
        playerDataManager = dataManager.getPlayerDataManager();
        levelLoader = dataManager.GetLevelLoader();
        localizationManager = dataManager.getLocalizationManager();

        confirmLevelBox.localScale = Vector3.zero;
        confirmLevelBox.gameObject.SetActive(false);

        dragDistance = Screen.height * 15 / 100; //15% of the screen height

        dataManager.chosen_CharacterData = dataManager.usedCharacterForStory;
        confirmBoxLevelTitle.enabled = false;


        for (int i = 0; i < 15; i++)
        {
            HintGUI hint = GameObject.Instantiate(hintPrefab).GetComponent<HintGUI>();
            hint.transform.SetParent(Hints_Grid, false);
            hints.Add(hint);
        }
    }


    /// <summary>
    /// The result is saved before anything else. On success, access and nav buttons are recomputed
    /// and the district's access block is removed. If the player actually typed an answer, the
    /// result popup is shown, and closing it moves to the newest district. Otherwise the map jumps
    /// there at once. Indexing districts by the district id assumes ids match array positions.
    /// </summary>
    public void OnSetRiddleResults(bool _didFind, DistrictData _districtAnswered,bool _reallyGaveAnswer)
    {
        playerDataManager.SaveRiddleFound(_districtAnswered.id, _didFind);
        if (_didFind)
        {
            RefreshWorldsAccess();
            GraphicalUpdateNavButtons();
            districts[_districtAnswered.id].accessBloc.SetActive(false);
            if (_reallyGaveAnswer)
            {
                OnDisplay_RiddleBoard_AnswerResult(_didFind, _districtAnswered.RiddleAnswer);
            }
            else
            {
                OnChangeDistrict(MaxWorldId_Available);
            }
        }
        else
        {
            OnDisplay_RiddleBoard_AnswerResult(_didFind, string.Empty);
        }
    }

    /// <summary>
    /// A correct result puts the upper-cased answer in place of %X% in the localized text. A wrong
    /// result shows a fixed text, which is why the failure path passes an empty answer.
    /// </summary>
    public void OnDisplay_RiddleBoard_AnswerResult(bool _isCorrect, string answer)
    {
        playerSelectionBoard.androidMenuListener.AddNewMenuEvent(MenuWindowType.MAP_RIDDLE_RESULT);
        currentAnswerIsCorrect = _isCorrect;
        if (currentAnswerIsCorrect)
        {
            RiddleAnswer_ResultText.text = localizationManager.GetText("[MAP-RIDDLE-CORRECT-ANSWER]").Replace("%X%", answer.ToUpper());
        }
        else
        {
            RiddleAnswer_ResultText.text = localizationManager.GetText("[MAP-RIDDLE-NOT-CORRECT-ANSWER]");
        }
        RiddleWorld__AnswerResult_Displayed = true;
        riddleBoard_AnswerResult.gameObject.SetActive(true);
        blackBg_Transform.enabled = true;
        LeanTween.scale(riddleBoard_AnswerResult, new Vector3(1, 1, 1), 0.15f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.alpha(blackBg_Transform.rectTransform, 0.5f, 0.15f).setEase(LeanTweenType.easeInOutSine);
    }
    /// <summary>
    /// The MAP_BACK menu event is pushed at once, while hiding the popup waits for the scale tween
    /// to finish.
    /// </summary>
    public void OnCloseRiddleBoard_AnswerResult()
    {
        LeanTween.scale(riddleBoard_AnswerResult, new Vector3(0, 0, 0), 0.15f).setEase(LeanTweenType.easeInOutSine)
            .setOnComplete(OnScaleBackRiddle_AnswerResult_Complete);
        LeanTween.alpha(blackBg_Transform.rectTransform, 0, 0.15f).setEase(LeanTweenType.easeInOutSine);
        playerSelectionBoard.androidMenuListener.AddNewMenuEvent(MenuWindowType.MAP_BACK);
    }

    /// <summary>
    /// After a correct answer, the newest unlocked district is focused. OnChangeDistrict ignores
    /// this if a level or hints box is open.
    /// </summary>
    private void OnScaleBackRiddle_AnswerResult_Complete()
    {
        RiddleWorld__AnswerResult_Displayed = false;
        riddleBoard_AnswerResult.gameObject.SetActive(false);
        blackBg_Transform.enabled = false;
        if (currentAnswerIsCorrect)
        {
             OnChangeDistrict(MaxWorldId_Available);
        }
    }
    private void AutoFocus(Transform target)
    {
        mapMovement.SetTarget(target.position);
    }

    /// <summary>
    /// Nodes receive a back-reference before access is computed. The district and level come from
    /// the DataManager's current selection, or else from the last saved ones, and the district id
    /// is passed as an index. NEXT and RETRY reopen the confirm box for the current level, and
    /// WORLD_RIDDLE opens that district's riddle board.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < districts.Length; i++)
        {
            districts[i].InitDistrictNode(this);
        }
        RefreshWorldsAccess();
        GraphicalUpdateNavButtons();

        int currentDistrict = dataManager.GetCurrentDistrictData() != null ? dataManager.GetCurrentDistrictData().id : playerDataManager.playerData.lastDistrictLoaded;
        int currentLevel = dataManager.GetCurrentLevelData() != null ? dataManager.GetCurrentLevelData().index : playerDataManager.playerData.lastLevelLoaded;

        if (currentLevel >= 0 && currentDistrict >= 0)
        {
            for (int i = 0; i < districts.Length; i++)
            {
                if (districts[i].district.id == currentDistrict)
                {
                    OnChangeDistrict(currentDistrict);
                    break;
                }
            }

        }


        switch (dataManager.GetNewRunType())
        {
            case NewRunType.NEXT:
                TryToLoadLevel(dataManager.GetCurrentLevelData(), dataManager.GetCurrentPlayerLevelData(), dataManager.GetCurrentDistrictData());
                break;
            case NewRunType.RETRY:
                TryToLoadLevel(dataManager.GetCurrentLevelData(), dataManager.GetCurrentPlayerLevelData(), dataManager.GetCurrentDistrictData());
                break;
            case NewRunType.WORLD_RIDDLE:
                TryToDisplay_WorldRiddle(dataManager.GetCurrentDistrictData());
                break;
            default:
                break;
        }

        // If NEXT or RETRY already opened the confirm box, this second TryToLoadLevel returns
        // false because selectLevelDisplayed is set. The player selection board is still opened
        // with the redirection character.
        if (dataManager.GetCurrentRedirection_CharacterData() != null)
        {
            playerSelectionBoard.RefreshTexts();
            if (dataManager.GetCurrentLevelData() != null)
            {
                TryToLoadLevel(dataManager.GetCurrentLevelData(), dataManager.GetCurrentPlayerLevelData(), dataManager.GetCurrentDistrictData());
                playerSelectionBoard.OnDisplayPlayerSelectionBoard(dataManager.GetCurrentRedirection_CharacterData());
            }
        }
    }

#region riddleBoard
    /// <summary>
    /// Refuses and returns false while the player panel, the hints or level box, or the shop is
    /// open. Otherwise it shows the board before initialising the riddle manager with the district.
    /// The return value lets callers react only when the board actually opened.
    /// </summary>
    public bool TryToDisplay_WorldRiddle(DistrictData _district)
    {
        //If the characterBoard is not opened or a box asking to load the level is not displayed
        if (playerSelectionBoard.IsPLayerPanelEnabled() || 
            selectLevelDisplayed || 
            playerSelectionBoard.shopPanelBoxGameObject.transform.localScale != Vector3.zero)
        {
            return false;
        }
        else
        {
            OnDisplay_RiddleBoard();
            riddleManager.Init(_district);
            return true;
        }
    }
#endregion

    /// <summary>
    /// Uses the same guard as the riddle board. It records the level as last played and as the
    /// DataManager's new level before the player confirms, so cancelling keeps that record. Only
    /// the matching level of the matching district is marked as selected. Stars are unlocked up to
    /// nbStars clamped to 0–3. The objective title shows the next objective, clamped to 0–2: 0
    /// stars shows objective 0, and both 2 and 3 stars show objective 2. Level index 0 is titled
    /// "NIVEAU 1". Both nav buttons are hidden while the box is open.
    /// </summary>
    public bool TryToLoadLevel(LevelData _data, PlayerLevelData _playerData, DistrictData district)
    {
        //If the characterBoard is not opened or a box asking to load the level is not displayed
        if (playerSelectionBoard.IsPLayerPanelEnabled() || 
            selectLevelDisplayed ||
            playerSelectionBoard.shopPanelBoxGameObject.transform.localScale != Vector3.zero)
        {
            return false;
        }
        playerSelectionBoard.androidMenuListener.AddNewMenuEvent(MenuWindowType.MAP_PRE_RUN);
        //Change Levels Colors ---
        selectLevelDisplayed = true;

        Hints_Button.interactable = false;
        currentDistrictData = district;
        playerDataManager.SetLastNodes(_data.index, currentDistrictData.id);
        dataManager.SetNewLevel(_data);
        for (int i = 0; i < districts.Length; i++)
        {
            for (int j = 0; j < districts[i].levels.Length; j++)
            {
                if (currentDistrictData.id == districts[i].district.id && districts[i].levels[j].GetLevelData() != null && districts[i].levels[j].GetLevelData().index == _data.index)
                {
                    districts[i].levels[j].SetSelected(true);
                }
                else
                {
                    districts[i].levels[j].SetSelected(false);
                }
            }
        }
        //------------------------

        //First Init
        for (int i = 0; i < 3; i++)
        {
            stars[i].sprite = lockedStarSprite;
            numericObjectives[i].text = string.Empty + _data.objectives[i].value;
        }
        perfect.sprite = lockedPerfectSprite;
        perfect.color = new Color(1.0f, 1.0f, 1.0f, 0.16f);
        //------------------------

        currentData = _data;
        currentPlayerData = _playerData;

        playerSelectionBoard.RefreshChosenCharacter(true);
        confirmBoxObjectiveIcon.sprite = currentData.objectives[0].assetRef.sprite;
        confirmBoxLevelTitle.text = "NIVEAU " + (currentData.index + 1);
        confirmBoxLevelTitle.enabled = true;

        NextDistrict.gameObject.SetActive(false);
        PrevDistrict.gameObject.SetActive(false);

        //update view display & get the current objectives
        int nbStars = _playerData.nbStars;
        nbStars = Mathf.Clamp(nbStars, 0, 3);
        for (int i = 0; i < nbStars; i++)
        {
            stars[i].sprite = unlockedStarSprite;
        }

        if (currentPlayerData.hasPerfect)
        {
            perfect.sprite = unlockedPerfectSprite;
            perfect.color = Color.white;
        }
        nbStars = Mathf.Clamp(nbStars, 0, 2);
        confirmBoxObjectiveTitle.text = localizationManager.GetText(currentData.objectives[nbStars].assetRef.description);
        //------------------------
        confirmLevelBox.gameObject.SetActive(true);
        LeanTween.scale(confirmLevelBox, new Vector3(1, 1, 1), 0.15f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.alpha(blackBg, 0.5f, 0.15f).setEase(LeanTweenType.easeInOutSine);
        return true;
    }

    /// <summary>
    /// -1 means no district is focused yet, so the first OnChangeDistrict(0) is not skipped by the
    /// same-index check.
    /// </summary>
    private int currentDistrictIndex = -1;
    /// <summary>
    /// Ignored when the index is past the end, equals the current district, or a box is open. The
    /// district name is set only when district data is found for the node's id. The map is then
    /// refocused, and the hints and nav buttons are refreshed for the new district.
    /// </summary>
    public void OnChangeDistrict(int index)
    {
        if (index >= districts.Length || currentDistrictIndex == index || selectLevelDisplayed)
        {
            return;
        }
        int distId = districts[index].district.id;
        currentDistrictIndex = index;
        if (dataManager.GetDistrictDataByIndex(distId) != null)
        {
            districtNameText.text = localizationManager.GetText(dataManager.GetDistrictDataByIndex(distId).districtName);
        }
        AutoFocus(districts[index].Target);
        OnDistrictRefresh_Hints(districts[index]);
        GraphicalUpdateNavButtons();
    }

    public bool IsSelectLevelDisplayed()
    {
        return selectLevelDisplayed;
    }

    /// <summary>
    /// Cancel path: the callback clears selectLevelDisplayed and re-enables the hints button. The
    /// play path below does neither, so input stays blocked while the scene loads.
    /// </summary>
    public void OnCloseConfirmBox()
    {
        LeanTween.scale(confirmLevelBox, new Vector3(0, 0, 0), 0.15f).setEase(LeanTweenType.easeInOutSine).setOnComplete(OnScaleBackComplete);
        LeanTween.alpha(blackBg, 0, 0.15f).setEase(LeanTweenType.easeInOutSine);
    }

    public void OnConfirmPlayLevel()
    {
        LeanTween.scale(confirmLevelBox, new Vector3(0, 0, 0), 0.15f).setEase(LeanTweenType.easeInOutSine).setOnComplete(OnScaleBackCompleteAndConfirmPlay);
        LeanTween.alpha(blackBg, 0, 0.15f).setEase(LeanTweenType.easeInOutSine);
    }

    private void OnScaleBackCompleteAndConfirmPlay()
    {
        confirmLevelBox.gameObject.SetActive(false);
        confirmBoxLevelTitle.enabled = false;
        GraphicalUpdateNavButtons();
        LoadLevel();
    }

    private void OnScaleBackComplete()
    {
        selectLevelDisplayed = false;
        Hints_Button.interactable = true;
        confirmLevelBox.gameObject.SetActive(false);
        GraphicalUpdateNavButtons();
        confirmBoxLevelTitle.enabled = false;
    }

    public LevelData GetCurrentChosenLevelData()
    {
        return currentData;
    }

    /// <summary>
    /// Hands the chosen level, player record and district to the DataManager and commits the chosen
    /// character as the story character. It sends a tracking view with world and level numbered
    /// from 1: district id 0 and level index 4 give "monde_1_niveau_5". Finally it loads the
    /// adventure scene.
    /// </summary>
    private void LoadLevel()
    {
        dataManager.SetNewLevelToRun(currentData, currentPlayerData, currentDistrictData);
        dataManager.usedCharacterForStory = dataManager.chosen_CharacterData;
        m_xiti.CallTrackerView("mode_aventure", "monde_" + (currentDistrictData.id+1).ToString() + "_niveau_" + (currentData.index+1).ToString(), string.Empty);
        levelLoader.LoadScene("Runner-Aventure");
    }

    /// <summary>
    /// Unlike the hints box, this does not set selectLevelDisplayed. Update and the world access
    /// object block input by checking riddleBoard's scale instead, so swipes stay blocked until the
    /// close tween reaches zero.
    /// </summary>
    public void OnDisplay_RiddleBoard()
    {
        playerSelectionBoard.androidMenuListener.AddNewMenuEvent(MenuWindowType.MAP_RIDDLE);
        RiddleWorld_Displayed = true;
        riddleBoard.gameObject.SetActive(true);
        blackBg_Transform.enabled = true;
        LeanTween.scale(riddleBoard, new Vector3(1, 1, 1), 0.15f).setEase(LeanTweenType.easeInOutSine);
        LeanTween.alpha(blackBg_Transform.rectTransform, 0.5f, 0.15f).setEase(LeanTweenType.easeInOutSine);
    }
    public void OnCloseRiddleBoard()
    {
        LeanTween.scale(riddleBoard, new Vector3(0, 0, 0), 0.15f).setEase(LeanTweenType.easeInOutSine).setOnComplete(OnScaleBackRiddle_Complete);
        LeanTween.alpha(blackBg_Transform.rectTransform, 0, 0.15f).setEase(LeanTweenType.easeInOutSine);
    }

    private void OnScaleBackRiddle_Complete()
    {
        RiddleWorld_Displayed = false;
        riddleBoard.gameObject.SetActive(false);
        blackBg_Transform.enabled = false;
    }
}
