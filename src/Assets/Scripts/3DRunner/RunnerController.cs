/*
 * Drives the player along a Curvy spline by extending SplineController and holding its movement
 * back until start-up is done. Awake caches the manager singletons, and Reload polls until the
 * data, the section resources and the spline are ready, then sets initDone. Each Update turns the
 * spline position into whole metres for DistanceManager. Once a start click is registered and the
 * objectives HUD allows it, Init_NewRun runs, either directly or after the MrBoo sequence. It
 * resumes the timers, GUI, camera and animation and sets startRun and waitToStartComplete. Only
 * after that does base.Update move the controller, with FakeController following.
 */
using System.Collections;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using FluffyUnderware.DevTools;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;

public class RunnerController : SplineController
{
	public RunnerSmoothFollow cameraRun;
	public AchievementManager achievementManager;
	[Section("Managers", true, false, 100)]
	public FakeRunnerController FakeController;
	public ScoreGUIManager scoreGuiManager;
	public AvatarController avatarController;
	public AvatarObjectivesManager objectivesManager;
	public LDChecker ldChecker;
	public AvatarPowerUpManager powerUpManager;
	private DistanceManager distanceManager;
	private TimeManager timeManager;
	private DataManager dataManager;
	private LevelLoader levelLoader;
	[Section("Distance Update", true, false, 100)]
	public float TF;
	private float currentDistanceInMeters;
	private int roundedCurrentVal;
	private int lastRoundedCurrentVal;
	[Section("Tutoriels", true, false, 100)]
	public bool StopUpdate;
	public Image panelStart;
	/// <summary>
	/// Speed saved by OnRunnerPause; Init_NewRun restores it only when nonzero, so zero means
	/// nothing was saved.
	/// </summary>
	public float oldSpeed;
	public BonusData superStartBonus;
	public Vector3 mLastPosOnSpline;
	private bool canFallFromObstacle = true;
	[Section("Internal Properties", true, false, 100)]
	public bool startRun;
	/// <summary>
	/// Until Init_NewRun sets this, Update never reaches base.Update, so the runner stays still.
	/// </summary>
	public bool waitToStartComplete;
	
	private Transform mTransform;

	private bool initDone;
	/// <summary>
	/// Set through OnClickOnStart and cleared when a run starts, so one click starts at most one
	/// run.
	/// </summary>
	private bool clickedOnStart;
	private Vector3 currentLanePosition;

    /// <summary>
    /// Limits the run-start achievements to the first Init_NewRun of this component.
    /// </summary>
    private bool firstTry = true;
    /// <summary>
    /// Set by OnRunnerResume; the next Init_NewRun clears the awaiting-touch effect and grants
    /// post-retry invincibility.
    /// </summary>
    private bool backFromGS = false;

    public bool IsOnSuperStart { get; set; }

    public static RunnerController Instance { get; set; }

    public TestCallXiti Xiti;
    private bool CalledXiti;

    private void Awake()
    {
        Instance = this;
        dataManager = DataManager.GetInstance();
        distanceManager = DistanceManager.GetInstance();
        timeManager = TimeManager.GetInstance();
        mTransform = transform;
        
        if (dataManager != null) {
            levelLoader = dataManager.GetLevelLoader();
        }
        
        // The singletons above may still be null here; Reload polls for them in a coroutine rather
        // than relying on this order.
        Reload();
    }

    private void UpdateDistance()
    {
        // Halving the spline position gives metres. Example: Position 7.4 gives 3.7, which rounds
        // to 4; with a last value of 3, DistanceManager receives 1.
        currentDistanceInMeters = Position / 2;
        roundedCurrentVal = Mathf.RoundToInt(currentDistanceInMeters);
        
        if (distanceManager != null && roundedCurrentVal > lastRoundedCurrentVal)
        {
            distanceManager.UpdateDistance(roundedCurrentVal - lastRoundedCurrentVal);
            
            if (scoreGuiManager != null)
            {
                scoreGuiManager.UpdateDistance();
            }
        }

        // Stored even when the value falls, so a drop in Position resets the baseline instead of
        // being subtracted, and the total only grows.
        lastRoundedCurrentVal = roundedCurrentVal;
    }
    
    /// <summary>
    /// Starts or resumes a run: hides the start panel, clears the click, plays the controller and
    /// restores the speed, then resumes the other systems in turn.
    /// </summary>
    void Init_NewRun()
    {
      
		if (Xiti != null && !CalledXiti)
		{
			CalledXiti = true;
			if (dataManager.LadderMode)
			{
				Xiti.CallTrackerView("mode_infini", "jeu", string.Empty);
			}
			else
			{
				Xiti.CallTrackerView("mode_aventure", "monde_" + (dataManager.GetCurrentDistrictData().id + 1) + "_niveau_" + (dataManager.GetCurrentLevelData().index + 1), "jeu");
			}
		}

		panelStart.enabled = false;
		clickedOnStart = false;
		Play();
	
		FakeController.Init_NewRun();

		if (IsOnSuperStart)
		{
			// Started by name so the super-start bonus runs on its own timeline; the flag is
			// cleared so a later resume does not repeat it.
			StartCoroutine("WaitAndEnableSuperStart");
			IsOnSuperStart = false;
		}

		if (oldSpeed != 0)
		{
			Speed = oldSpeed;
		}

		ldChecker.DeactivateMovingObjects(false);

		if (scoreGuiManager != null)
		{
			scoreGuiManager.ResumeRun();
		}

		timeManager.ResumeRun();

		// A retry overrides any restored speed with the speed the avatar stored before the retry.
		if (avatarController.WaitForRetry)
		{
			avatarController.AwaitingEffectNeeded = false;
			avatarController.awaitingTouchGUI.StopEffect();
			avatarController.StartCoroutine("SetInvincibleAfterRetry");
			Speed = avatarController.RetryOldSpeed;
		}
        if (backFromGS)
        {
            avatarController.AwaitingEffectNeeded = false;
            avatarController.awaitingTouchGUI.StopEffect();
            backFromGS = false;
            avatarController.StartCoroutine("SetInvincibleAfterRetry");
        }

        if (cameraRun != null)
        {
            cameraRun.OnRunnerResume();
        }

        waitToStartComplete = true;

        // OnPlayerStartsRun is only called while GetStartTime returns a negative value.
        if (timeManager.GetStartTime() < 0)
        {
            timeManager.OnPlayerStartsRun();
        }

        if (objectivesManager != null && objectivesManager.hud != null)
        {
            objectivesManager.hud.OnStartRun();
        }

        avatarController.ChangeAnimStateTrigger("run");
        startRun = true;
        
        if (achievementManager != null)
        {
		        
            // Runs once for this component's lifetime; every later Init_NewRun skips all
            // achievement updates.
            if(firstTry){
                firstTry = false;
                achievementManager.UpdateAchievement(AchievementType.ACH_RUN_START, 1, false, true);

                switch (dataManager.chosen_CharacterData.playerType)
                {
                    case PlayerType.STRENGTH:

                        achievementManager.UpdateAchievement(AchievementType.ACH_RUN_STRENGTH, 1, false, true);
                        break;
                    case PlayerType.RESISTANCE:

                        achievementManager.UpdateAchievement(AchievementType.ACH_RUN_RESIST, 1, false, true);
                        break;
                    case PlayerType.PERCEPTION:

                        achievementManager.UpdateAchievement(AchievementType.ACH_RUN_PERCEPTION, 1, false, true);
                        break;
                    case PlayerType.ATTRACTION:

                        achievementManager.UpdateAchievement(AchievementType.ACH_RUN_ATTRACTION, 1, false, true);
                        break;
                }

                // The district comes from the ladder zone in ladder mode and from the level's
                // parent zone otherwise; ladderWorldId values other than 0 to 3 award no district
                // achievement.
                switch ((dataManager.LadderMode ? dataManager.GetCurrentLadderZone() : dataManager.GetCurrentLevelData().zoneData.parentZone).ladderWorldId)
                {
                    case 0:
                        {
                            achievementManager.UpdateAchievement(AchievementType.ACH_RUN_DISTRICT_1, 1, false, true);
                            break;
                        }
                    case 1:
                        {
                            achievementManager.UpdateAchievement(AchievementType.ACH_RUN_DISTRICT_2, 1, false, true);
                            break;
                        }
                    case 2:
                        {
                            achievementManager.UpdateAchievement(AchievementType.ACH_RUN_DISTRICT_3, 1, false, true);
                        }
                        break;
                    case 3:
                        {
                            achievementManager.UpdateAchievement(AchievementType.ACH_RUN_DISTRICT_4, 1, false, true);
                            break;
                        }
                }
            }
        }
        
        
    }
    
    void onScreenObscured()
    {

    }

    void onTransitionComplete() {

    }

    public float fadeTime = 2;
    public Camera camera1;
    public Camera camera2;
    bool inProgress;
    bool swap;
    /// <summary>
    /// Cross-fades between camera1 and camera2 over fadeTime and flips the direction on each call;
    /// a call made while a fade is running is ignored.
    /// </summary>
    IEnumerator DoFade()
    {

        if (inProgress)
            yield break;

        inProgress = true;
        swap = !swap;
        yield return StartCoroutine(ScreenWipe.use.CrossFadePro(swap ? camera1 : camera2, swap ? camera2 : camera1, fadeTime));
        inProgress = false;
    }

    public GameObject MrBoo;
    /// <summary>
    /// Shows MrBoo sliding in, starts the camera fade after 1.5 seconds and starts the run half a
    /// second later.
    /// </summary>
    IEnumerator SequenceMrBoo()
    {
        MrBoo.SetActive(true);
        LeanTween.moveLocalZ(MrBoo, -5f, 2f);
        // BooActivated makes the sequence play only once; later starts go straight to Init_NewRun.
        BooActivated = true;
        panelStart.enabled = false;
        // Clearing the click stops Update from calling Init_NewRun during the two-second wait,
        // since startRun is still false.
        clickedOnStart = false;
        
        yield return new WaitForSeconds(1.5f);

        StartCoroutine(DoFade());

        yield return new WaitForSeconds(.5f);
        Init_NewRun();
        MrBoo.SetActive(false);
    }

    bool BooActivated;
    
    /// <summary>
    /// Nothing runs before initDone or while paused. Distance is tracked even before the run
    /// starts. Base movement waits for waitToStartComplete, an initialized spline and a living
    /// avatar.
    /// </summary>
    protected override void Update()
    {
        if (!initDone || avatarController.IsRunnerInPause || StopUpdate){
            return;
        }
        
        UpdateDistance();
        
        if (!levelLoader.IsLoading() && objectivesManager.hud.CanRunAfterObjectivesDisplayed() && !scoreGuiManager.IsOnPause && clickedOnStart && !startRun)
        {
            if (avatarController.IsLadderOn && !BooActivated)
                StartCoroutine(SequenceMrBoo());
            else
                Init_NewRun();
        }

        if (avatarController.IsDead)
        {
            // While the avatar is dead, the transform is moved by the death offset each frame
            // instead of following the spline.
            mTransform.Translate(avatarController.GetDeathOffset());
        }

        if (!waitToStartComplete || !Spline || !Spline.IsInitialized || avatarController.IsDead){
            return;
        }
        
        base.Update();
	
        FakeController.UpdatePosition();
    }

    public void OnLevelCompleted()
    {
        avatarController.StartCoroutine(avatarController.OnLevelCompleted());	
    }
    
    public void Reload()
    {
        StartCoroutine("WaitForDataLoading");
    }

    /// <summary>
    /// Polls one frame at a time, in this order, for the DataManager, its initDataDone flag, the
    /// end of LDChecker resource loading and an initialized spline. Only then does it call Prepare,
    /// initialize the objectives and set initDone.
    /// </summary>
    private IEnumerator WaitForDataLoading()
    {
        while ((dataManager = DataManager.GetInstance()) == null)
        {
            yield return 0;
        }
        levelLoader = dataManager.GetLevelLoader();

        while (!dataManager.initDataDone)
        {
            yield return 0;
        }

        while (ldChecker.IsLoadingResources)
        {
            yield return 0;
        }

        while (Spline == null || (Spline != null && !Spline.IsInitialized))
        {
            yield return 0;
        }

        Prepare();
        objectivesManager.Init();
        initDone = true;
    }

    /// <summary>
    /// Stops moving obstacles and keeps the current speed in oldSpeed before zeroing it, so
    /// Init_NewRun can restore it.
    /// </summary>
    private void OnRunnerPause()
    {
        ldChecker.DeactivateMovingObjects(true);
        oldSpeed = Speed;
        Speed = 0;
    }

    /// <summary>
    /// Clearing startRun lets Update call Init_NewRun again once a start click is registered.
    /// </summary>
    private void OnRunnerResume()
    {
        backFromGS = true;
        startRun = false;
    }

    public void OnClickOnStart(bool clicked)
    {
        // Clicks are ignored until the objectives HUD allows running.
        if (!objectivesManager.hud.CanRunAfterObjectivesDisplayed())
            return;
        
        clickedOnStart = clicked;
    }

    public void ReactivateStarter()
    {
        panelStart.enabled = true;
    }
    
    /// <summary>
    /// Shows the half super-start effect, waits 0.1 seconds, applies the super-start bonus, and
    /// keeps IsFastForwardOrSuperStart set for the bonus duration.
    /// </summary>
    IEnumerator WaitAndEnableSuperStart()
    {
        powerUpManager.EnableHalfSuperStartEffect(false);
        yield return new WaitForSeconds(0.1f);
        powerUpManager.PicksUp(superStartBonus);
        AvatarRunBonusManager.GetInstance().IsFastForwardOrSuperStart = true;
        yield return new WaitForSeconds(superStartBonus.duration);
        AvatarRunBonusManager.GetInstance().IsFastForwardOrSuperStart = false;
    }
    
    IEnumerator FallFromObstacle()
    {
        // canFallFromObstacle blocks another landing animation for 0.5 seconds.
        if (canFallFromObstacle)
        {
            canFallFromObstacle = false;
            avatarController.ChangeAnimStateTrigger("Land");
            yield return new WaitForSeconds(0.5f);
            canFallFromObstacle = true;
        }
    }

    public Vector3 GetCurrentLanePosition()
    {
        return currentLanePosition;
    }

    public Vector3 GetCurrentSplinePosition()
    {
        return Spline.Interpolate(TF);
    }

    public Quaternion GetCurrentSplineRotation()
    {
        return Spline.GetOrientationFast(TF);
    }
}
