/*
 * Runs the in-run HUD. It shows the score, gold, elapsed time and distance, with pickup sounds and
 * pooled pickup effects. It slides in a banner for every 1000 m reached. In ladder mode, it counts
 * down the distance left to the stored best score. It also owns the pause panel and the quit
 * confirmation box, driven by buttons and the Escape key. Time.timeScale is set to 0 while paused
 * and restored from a saved value on resume. The timer text is refreshed by a repeating invoke
 * started in ResumeRun.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using PathologicalGames;
using System;

public class ScoreGUIManager : MonoBehaviour {

    private TimeManager timeManager;
    private DistanceManager distanceManager;
    private ScoreManager scoreManager;

    public Camera mainCam, specialGamePlayCam;

    public RectTransform canvasRectT;

    public Text scoreText, distanceText, distanceStepText, timerText;

    private string currentTimeElapsed;

    public Text objectiveStepText;

    public Image ballImage;

    private int currentScore;

    private int currentDistance;

    /// <summary>
    /// The distance that triggers the next kilometre banner. It grows by 1000 each time the banner
    /// is triggered.
    /// </summary>
    private int currentStepToReach=1000;

    public Image distanceStepBlockImage,objectiveStepBlockImage;

    public SpawnPool ballsPool;

    public Text messageForAvatar;

    public Color colorMessageForBallsBonus;

    private Camera refCam;

    public AudioSource mAudioSource;

    public AudioClip getBallAudioClip,getGoldAudioClip,dropBallAudioClip,newDistanceAudioClip,newGoalAudioClip;

    private AvatarController avatarController;

    private AvatarRunBonusManager bonusRunManager;

    public Text ladderHighScoreToBeat;

    private GameCenterLocalManager gameCenter;

    private LocalizationManager localizationManager;

    private string bestScoreLocale;

    private int bestScore;

    private DataManager dataManager;

    public RectTransform confirmBoxBlackBGRect;

    public Image confirmBoxBlackBGImage;

    public GameObject confirmBoxGameObject;

    public Color plainColorForBlackBg, transparentColorForBlackBg;

    /// <summary>
    /// While true, Escape closes this box instead of toggling pause.
    /// </summary>
    private bool IsConfirm_OnQuit_Displayed = false;
    
    public void DisplayConfirmQuit(){
		
		IsConfirm_OnQuit_Displayed=true;

        confirmBoxBlackBGImage.enabled = true;

        confirmBoxGameObject.SetActive(true);
	}

	public void OnClose_ConfirmQuit(){

        confirmBoxGameObject.SetActive(false);

        confirmBoxBlackBGImage.enabled = false;

        IsConfirm_OnQuit_Displayed = false;
	}

	/// <summary>
	/// The box is closed before leaving, so the dark background and flag are reset.
	/// </summary>
	public void OnConfirmQuit(){

		OnClose_ConfirmQuit ();

		gameOverGUI.BackToMap ();
	}

    /// <summary>
    /// Placeholder texts are set here. UpdateScore with Vector3.zero only refreshes the text, and
    /// UpdateGold with 0 shows "0", so neither plays a sound or effect.
    /// </summary>
    private void Awake() {

        gameCenter = GameCenterLocalManager.GetInstance();

        dataManager = DataManager.GetInstance();

        timeManager = TimeManager.GetInstance();

        distanceManager = DistanceManager.GetInstance();

        scoreManager = ScoreManager.GetInstance();

        distanceText.text = "- M";

        UpdateScore(Vector3.zero);

        UpdateGold(0, Vector3.zero);

        timerText.text = "00 : 00";

        refCam = Camera.main;
    }

    private void Start() {

        localizationManager = dataManager.getLocalizationManager();

        avatarController = AvatarController.GetInstance();

        bonusRunManager = AvatarRunBonusManager.GetInstance();

        // At the start of a run both placeholders hold the best score, because no distance has
        // been covered yet.
        if (dataManager.LadderMode) {

            gameCenter = GameCenterLocalManager.GetInstance();


            bestScoreLocale = localizationManager.GetText("[HIGH-SCORE-TO-BEAT]");

            bestScore = gameCenter.GetBestScoreForWorld(dataManager.GetCurrentLadderZone().ladderWorldId);

            ladderHighScoreToBeat.text = bestScoreLocale.Replace("%X%", "" + bestScore).Replace("%Y%", "" + bestScore);
        }
    }

    /// <summary>
    /// Refreshes the timer text immediately and then every 0.5 seconds, until PauseRun or
    /// OnPlayerDies cancels it.
    /// </summary>
    public void ResumeRun() {

        InvokeRepeating("UpdateTime", 0.0f, 0.5f);
    }

    float pauseTime;

    public void PauseRun() {

        pauseTime = timeManager.GetCurrentTime();

        CancelInvoke("UpdateTime");
    }

    public void OnPlayerDies() {

        CancelInvoke("UpdateTime");
    }

    private void UpdateTime() {

        if (!gameObject.activeInHierarchy)
            return;

        // Negative times are skipped, so the timer text keeps its last value.
        if (timeManager.GetCurrentTime() >= 0) {

            currentTimeElapsed = StaticMath.formatTime(timeManager.GetCurrentTime());
            timerText.text = "" + currentTimeElapsed;
        }
    }

    /// <summary>
    /// The score seen on the previous update. A drop plays the lose sound, and anything else plays
    /// the pickup sound.
    /// </summary>
    int previousScore = 0;

    public void UpdateScore(Vector3 playerPosition) {

        currentScore = scoreManager.GetCurrentScore();

        scoreText.text = "" + currentScore;

        // A zero position means "refresh only". No sound or effect is played, even for a pickup
        // located at the world origin.
        if (playerPosition != Vector3.zero) {

            

            if (previousScore > currentScore) {
                mAudioSource.PlayOneShot(dropBallAudioClip);
            } else {
                mAudioSource.PlayOneShot(getBallAudioClip);
            }

            StartCoroutine(SpawnNewFX(playerPosition, false));
        }

        previousScore = currentScore;
    }

    /// <summary>
    /// Counts the points in one at a time and, separately, clears newMessage for 0.35 seconds.
    /// </summary>
    public void AddScore(int scoreToAdd, Transform playerTransform) {

        
        StartCoroutine( AddMutlipleScoreInARow (scoreToAdd, playerTransform));

        StartCoroutine(WaitForMessageCooldown(scoreToAdd));
    }

    /// <summary>
    /// Adds one point every 0.15 seconds, building each step on currentScore as refreshed by
    /// UpdateScore. For example, adding 3 to 10 gives 11, 12, 13 over about 0.45 seconds. Each step
    /// plays a sound and an effect at the player's current position.
    /// </summary>
    IEnumerator AddMutlipleScoreInARow(int scoreToAdd, Transform playerTransform) {

        for (int i = 0; i < scoreToAdd; i++) {

            scoreManager.UpdateScore(currentScore + 1);

            UpdateScore(playerTransform.position);

            yield return new WaitForSeconds(0.15f);
        }
    }

    bool newMessage = true;

    private int newMessageQty;

    private IEnumerator WaitForMessageCooldown(int scoreToAdd) {

        newMessage = false;

        yield return new WaitForSeconds(0.35f);

        newMessage = true;
    }

    IEnumerator SpawnNewFX(Vector3 playerPosition, bool goldenBall) {

        Vector2 screenPoint;

        if (mainCam.enabled) {

            screenPoint = mainCam.WorldToScreenPoint(playerPosition);

        } else {

            screenPoint = specialGamePlayCam.WorldToScreenPoint(playerPosition);
        }


        // Takes a gold or normal pickup effect from the pool and resets its scale, because the
        // pooled instance may have been left scaled.
        Transform fx = (!goldenBall) ? ballsPool.Spawn("[FX]-Ingame-Pick-Coin") : ballsPool.Spawn("[FX]-Ingame-Pick-Coin-Gold");

        if (fx != null) {

            fx.transform.localScale = new Vector3(1f, 1f, 1f);

            fx.position = playerPosition;

            // The effect returns to the pool after 0.35 seconds, or 0.75 for gold.
            float duration = (!goldenBall) ? 0.35f : 0.75f;

            yield return new WaitForSeconds(duration);

            ballsPool.Despawn(fx);
        }
    }

    /// <summary>
    /// Once set, the ladder text stays on the new-record message for the rest of the run.
    /// </summary>
    private bool reachedNewRecord;

    public void UpdateDistance() {

        if (!gameObject.activeInHierarchy)
            return;

        currentDistance = (int)distanceManager.GetCurrentDistance();

        // Example: with a best score of 500 at distance 320, %Y% shows 180. Past 500, the record
        // message is shown once.
        if (dataManager.LadderMode) {

            if (!reachedNewRecord) {

                if (bestScore - currentDistance >= 0) {

                    ladderHighScoreToBeat.text = bestScoreLocale.Replace("%X%", "" + bestScore).Replace("%Y%", "" + (bestScore - currentDistance));

                } else if(!reachedNewRecord) {

                    reachedNewRecord = true;

                    ladderHighScoreToBeat.text = localizationManager.GetText("[NEW-RECORD]");
                }
            }
        }

        distanceText.text = StaticMath.formatDistance(currentDistance) + " M";

        // At most one banner fires per call. For example, reaching 1000 starts the banner and
        // moves the next threshold to 2000.
        if (currentDistance >= currentStepToReach) {

            StartCoroutine("DisplayNewDistanceStep");

            currentStepToReach += 1000;
        }
    }

    public GameObject rouletteBloc_follow;

    public RectTransform rouletteBloc_floating;

    public Image floatingRunBonus_Image;
    
    /// <summary>
    /// Opens the roulette bloc and notifies the bonus manager. It then bounces the banner to its
    /// on-screen position, holds it for 3 seconds, and slides it back off to the right.
    /// </summary>
    private IEnumerator DisplayNewDistanceStep() {

        rouletteBloc_follow.SetActive(true);

        bonusRunManager.OnNewKilometerReached();

        nbKilometers++;

        distanceStepText.text = nbKilometers + " Km !";

        
        distanceStepTween = LeanTween.move(distanceStepBlockImage.rectTransform, new Vector3(345.73f, -371.5f, 0f), 0.5f);

        distanceStepTween.setEase(LeanTweenType.easeOutBounce);

        mAudioSource.PlayOneShot(newDistanceAudioClip);

        yield return new WaitForSeconds(3f);

        distanceStepTween = LeanTween.move(distanceStepBlockImage.rectTransform, new Vector3(556.4f, -371.5f, 0f), 0.5f);
        
    }

    /// <summary>
    /// Shows the icon of the bonus chosen by the roulette.
    /// </summary>
    public void OnResultRoulette(RunBonusData data) {

        floatingRunBonus_Image.sprite = data.icon;
    }

    /// <summary>
    /// Same slide, bounce and hold pattern as the distance banner, at the objective block's
    /// positions.
    /// </summary>
    private IEnumerator DisplayNewObjectiveStep() {

        objectiveStepTween = LeanTween.move(objectiveStepBlockImage.rectTransform, new Vector3(388f, -312.4f, 0f), 0.5f);

        objectiveStepTween.setEase(LeanTweenType.easeOutBounce);

        mAudioSource.PlayOneShot(newGoalAudioClip);

        yield return new WaitForSeconds(3f);

        objectiveStepTween = LeanTween.move(objectiveStepBlockImage.rectTransform, new Vector3(629.9f, -312.4f, 0f), 0.5f);
    }

    public GameOverGUIManager gameOverGUI;

    void Update() {

        // An external pause request opens the pause panel if it is not already open.
        if (dataManager.m_gameInPause && !IsOnPause) {
            OnPauseButton_Pressed();
        }

        if (Input.GetKeyDown(KeyCode.Escape)) {

            // Escape first dismisses the quit box. Only when the box is closed does it toggle the
            // pause panel.
            if (IsConfirm_OnQuit_Displayed){

                OnClose_ConfirmQuit();

            } else {
               
                if (!IsOnPause) {
                    OnPauseButton_Pressed();
                } else {
                    OnResumeButton_Pressed();
                }
            }

        }
    }

    private bool isOnPause;

    public bool IsOnPause {

        get {

            return isOnPause;
        }

    }

    public GameObject pausePanel, blackBG;

    /// <summary>
    /// The current time scale is saved before freezing, so a slowed-down run resumes at the same
    /// speed.
    /// </summary>
    public void OnPauseButton_Pressed() {

        if (isOnPause)
            return;

        avatarController.awaitingTouchGUI.StopEffect();

        restoreTimeScaleValue = Time.timeScale;

        isOnPause = true;

        Time.timeScale = 0f;
        blackBG.gameObject.SetActive(true);
        pausePanel.SetActive(true);
    }

    public void OnResumeButton_Pressed() {

        if (!isOnPause)
            return;

        // The touch-prompt effect is stopped on pause and restarted only if the avatar still needs
        // it.
        if (avatarController.AwaitingEffectNeeded) {

            avatarController.awaitingTouchGUI.StartEffect();
        }

        Time.timeScale = restoreTimeScaleValue;
        pausePanel.SetActive(false);
        blackBG.gameObject.SetActive(false);

        // IsOnPause stays true until the end of this frame, so pause checks running later in the
        // same frame still see the game as paused.
        StartCoroutine("WaitTillNextFrame");
    }

    IEnumerator WaitTillNextFrame() {

        yield return new WaitForEndOfFrame();

        isOnPause = false;
    }
    
    private float restoreTimeScaleValue;

    private LTDescr distanceStepTween, objectiveStepTween;

    private int nbKilometers = 0;

    public Text goldScoreText;

    /// <summary>
    /// The text shows the total passed in. A positive amount also plays the gold sound and the gold
    /// effect.
    /// </summary>
    public void UpdateGold(int gold, Vector3 playerPosition) {

        goldScoreText.text = "" + gold;

        if (gold > 0) {
            mAudioSource.PlayOneShot(getGoldAudioClip);

            StartCoroutine(SpawnNewFX(playerPosition, true));
        }

    }

}
