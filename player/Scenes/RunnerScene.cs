// Stand-in for the Unity scenes "Runner-Aventure" and "Runner-Endless" (one scene: DataManager.LadderMode tells the code
// which mode runs): track generator, runner and lanes, avatar, camera, in-run HUD, results, quick character selection
// and the end-of-level riddle, built as the scene holds them.
using System.Collections.Generic;
using System.Reflection;
using FluffyUnderware.Curvy;
using LostPolygon.SwiftShadows;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class RunnerScene
{
	// the riddle's letter buttons are on this layer (GameManager.rayMask)
	const int RiddleLayer = 5;

	static List<LocaleTextGUI> hudTexts;

	public static void BuildAdventure()
	{
		Build(false);
	}

	public static void BuildEndless()
	{
		Build(true);
	}

	static void Build(bool endless)
	{
		hudTexts = new List<LocaleTextGUI>();
		// Creation order is the Awake order: the managers that others take in their Awake come first.
		new GameObject("DistanceManager").AddComponent<DistanceManager>();
		ScoreManager scoreManager = new GameObject("ScoreManager").AddComponent<ScoreManager>();
		TestCallXiti xiti = new GameObject("Xiti").AddComponent<TestCallXiti>();
		xiti.screenName = endless ? "mode_infini" : "mode_aventure";

		new GameObject("sky").AddComponent<MeshRenderer>();

		// ---- camera: the rig follows the runner, the camera under it shakes
		GameObject rig = new GameObject("CameraRig");
		rig.transform.position = new Vector3(0f, 2f, -6f);
		rig.transform.rotation = Quaternion.Euler(15f, 0f, 0f);
		RunnerSmoothFollow follow = rig.AddComponent<RunnerSmoothFollow>();
		CameraEndingView endingView = rig.AddComponent<CameraEndingView>();
		endingView.endingView = Hidden(rig, "EndingView");
		GameObject cameraObject = Node(rig, "MainCamera");
		cameraObject.tag = "MainCamera";
		Camera mainCamera = cameraObject.AddComponent<Camera>();
		CameraShake shake = cameraObject.AddComponent<CameraShake>();

		GameObject booCameraObject = new GameObject("CamBooBeginning");
		booCameraObject.transform.position = new Vector3(0f, 2.5f, 8f);
		booCameraObject.transform.rotation = Quaternion.Euler(10f, 180f, 0f);
		Camera booCamera = booCameraObject.AddComponent<Camera>();
		GameObject booCamera4 = new GameObject("CamBooBeginning_World4");
		booCamera4.transform.position = new Vector3(2f, 3f, 7f);
		booCamera4.transform.rotation = Quaternion.Euler(15f, 200f, 0f);

		// ---- track generator (before the runner: the runner waits for its resources)
		GameObject levelDesign = new GameObject("LevelDesign");
		SpawnPool ldPool = levelDesign.AddComponent<SpawnPool>();
		ldPool.poolName = "LD";
		LDChecker ldChecker = levelDesign.AddComponent<LDChecker>();
		CurvySpline spline = Node(levelDesign, "Spline_Center").AddComponent<CurvySpline>();

		// ---- runner: moves along the spline; its lane targets and the dummy the avatar follows
		GameObject runnerObject = new GameObject("Runner");
		RunnerController runner = runnerObject.AddComponent<RunnerController>();
		FakeRunnerController fake = runnerObject.AddComponent<FakeRunnerController>();
		Target_RunnerMetaData laneLeft = LaneTarget(runnerObject, "LaneLeft", -RunnerContent.LaneWidth);
		Target_RunnerMetaData laneCenter = LaneTarget(runnerObject, "LaneCenter", 0f);
		Target_RunnerMetaData laneRight = LaneTarget(runnerObject, "LaneRight", RunnerContent.LaneWidth);
		laneLeft.RightDirection = laneCenter;
		laneCenter.LeftDirection = laneLeft;
		laneCenter.RightDirection = laneRight;
		laneRight.LeftDirection = laneCenter;
		GameObject dummyTarget = Node(runnerObject, "DummyTarget");
		GameObject booIntro = Node(runnerObject, "MrBooIntro", new Vector3(0f, 0f, 4f));
		booIntro.AddComponent<Animator>();
		booIntro.SetActive(false);

		// ---- the avatar: AvatarController builds the character's model under it
		GameObject player = new GameObject("Player");
		AvatarSlides slides = player.AddComponent<AvatarSlides>();
		AvatarJumps jumps = player.AddComponent<AvatarJumps>();
		AvatarPowerUpManager powerUps = player.AddComponent<AvatarPowerUpManager>();
		AvatarObjectivesManager objectives = player.AddComponent<AvatarObjectivesManager>();
		AvatarController avatar = player.AddComponent<AvatarController>();
		AvatarRunBonusManager runBonus = player.AddComponent<AvatarRunBonusManager>();
		player.AddComponent<AvatarBonusManager>();

		GameObject targets = Node(player, "CameraTargets");
		Transform targetOnRun = Node(targets, "targetOnRun").transform;
		follow.target = targetOnRun;
		follow.targetOnRun = targetOnRun;
		follow.targetOnDead = Node(targets, "targetOnDead").transform;
		follow.targetOnCarton = Node(targets, "targetOnCarton").transform;
		follow.targetOnEndOfLevel = Node(targets, "targetOnEndOfLevel").transform;
		follow.targetOnSpecialSection_CordsLadder = Node(targets, "targetOnSpecialSection_CordsLadder", new Vector3(0f, 1f, 0f)).transform;
		follow.targetOnSpecialSection_Tyrolienne = Node(targets, "targetOnSpecialSection_Tyrolienne", new Vector3(0f, 1f, 0f)).transform;
		follow.targetOnSpecialSection_Rouleau = Node(targets, "targetOnSpecialSection_Rouleau").transform;
		follow.targetOnSpecialSection_Balancoire = Node(targets, "targetOnSpecialSection_Balancoire").transform;
		follow.targetOnSpecialSection_Pillars = Node(targets, "targetOnSpecialSection_Pillars", new Vector3(1f, 0f, 0f)).transform;
		follow.targetOnSpecialSection_Pillars_OnLeft = Node(targets, "targetOnSpecialSection_Pillars_OnLeft", new Vector3(-1f, 0f, 0f)).transform;
		follow.targetOnSpecialSection_Pipes = Node(targets, "targetOnSpecialSection_Pipes").transform;
		follow.targetOnSpecialSection_Halloween = Node(targets, "targetOnSpecialSection_Halloween").transform;

		GameObject booObject = Node(player, "MrBoo", new Vector3(0f, 0f, -5f));
		MrBoo mrBoo = booObject.AddComponent<MrBoo>();
		mrBoo.MrBoo_Object = Hidden(booObject, "MrBoo_Object");
		mrBoo.mAnim = mrBoo.MrBoo_Object.AddComponent<Animator>();
		mrBoo.obstacleLayerMask = 1 << RunnerContent.ObstacleLayer;

		GameObject passePartoutObject = Node(player, "PassePartout", new Vector3(0f, 0f, 12f));
		PassePartout passePartout = passePartoutObject.AddComponent<PassePartout>();
		passePartout.PassePartout_Object = Hidden(passePartoutObject, "PassePartout_Object");
		passePartout.mAnim = passePartout.PassePartout_Object.AddComponent<Animator>();

		// trigger zone just ahead of the avatar (dodges)
		GameObject detectorObject = Node(player, "ObstacleDetector");
		BoxCollider detectorBox = detectorObject.AddComponent<BoxCollider>();
		detectorBox.center = new Vector3(0f, 1f, 2.5f);
		detectorBox.size = new Vector3(1.2f, 1.6f, 3f);
		detectorBox.isTrigger = true;
		Rigidbody detectorBody = detectorObject.AddComponent<Rigidbody>();
		detectorBody.isKinematic = true;
		detectorBody.useGravity = false;
		AvatarObstacleDetector detector = detectorObject.AddComponent<AvatarObstacleDetector>();

		// the power-up effects, hidden until their power-up
		powerUps.slowTimeFx = Hidden(player, "slowTimeFx");
		powerUps.shieldFx = Hidden(player, "shieldFx");
		powerUps.magnetFx = Hidden(player, "magnetFx");
		powerUps.magnetFx_OnAvatar = Hidden(player, "magnetFx_OnAvatar");
		powerUps.invisibilityFX = Hidden(player, "invisibilityFX");
		powerUps.fastForwardFX = Hidden(player, "fastForwardFX");
		powerUps.superStartFX = Hidden(player, "superStartFX");
		powerUps.superStartFX_Half = Hidden(player, "superStartFX_Half");

		GameObject achievementsObject = new GameObject("AchievementManager");
		AchievementManager achievements = achievementsObject.AddComponent<AchievementManager>();

		// the characters of the quick selection (its PlayerSelectionManager takes this in its Awake)
		CharacterCollectionManager collection = new GameObject("CharacterCollection").AddComponent<CharacterCollectionManager>();
		collection.characterGlobalCollection = new List<CharacterData>(GameContent.Characters);
		collection.allExistingCharacters = new List<CharacterData>(GameContent.Characters);
		collection.cooldownTimeBonuses = GameContent.CooldownSkills;

		// ---- the in-run HUD (AvatarController.HudCanvas)
		GameObject hud = new GameObject("HUD", typeof(RectTransform));
		hud.AddComponent<Canvas>();

		ScoreGUIManager scoreGUI = BuildScore(hud, mainCamera);
		hud.AddComponent<TimerGUIManager>();
		TutoGUIManager tuto = BuildTuto(hud);
		BonusGUIManager bonusGUI = BuildBonus(hud, mainCamera);
		BonusRunGUIManager bonusRunGUI = Panel(hud, "BonusRun").AddComponent<BonusRunGUIManager>();
		bonusRunGUI.scoreGUIManager = scoreGUI;
		bonusRunGUI.whiteTransparent = new Color(1f, 1f, 1f, 0f);
		bonusRunGUI.whiteOpaque = Color.white;
		SpecialGamePlayObjectivesHud specialHud = Panel(hud, "SpecialGamePlay").AddComponent<SpecialGamePlayObjectivesHud>();
		specialHud.hudBloc = Hidden(specialHud.gameObject, "hudBloc");
		ObjectivesHud objectivesHud = BuildObjectives(hud, runBonus);

		Image panelStart = Picture(hud, "TapToStart");
		Button startButton = panelStart.gameObject.AddComponent<Button>();
		startButton.onClick.AddListener(delegate { runner.OnClickOnStart(true); });

		AwaitingTouchGUI awaiting = Panel(hud, "AwaitingTouch").AddComponent<AwaitingTouchGUI>();
		awaiting.touchEffect = Picture(awaiting.gameObject, "TouchEffect").gameObject;

		GameOverGUIManager gameOver = BuildGameOver(hud, xiti, achievements, objectives);
		QuickPlayersSelectionManager quickSelect = endless ? null : BuildQuickSelect(hud, achievements);
		gameOver.quickSelectManager = quickSelect;

		// ---- the end-of-level riddle, in front of the camera (its letter buttons are touched through it)
		GameObject miniGame = Panel(cameraObject, "MiniGame_EndOfLevel");
		GameManager riddle = BuildRiddle(miniGame, mainCamera, xiti, avatar);
		miniGame.SetActive(false);

		// ---- wiring
		scoreManager.scoreGUIManager = scoreGUI;
		scoreGUI.gameOverGUI = gameOver;
		objectivesHud.GameOverGUIManager = gameOver;

		follow.fakeRunnerController = fake;
		follow.cameraShake = shake;
		follow.endingView = endingView;
		follow.MCamera = mainCamera;
		follow.CamBooBeginning = booCameraObject.transform;
		follow.CamBooBeginning_World4 = booCamera4.transform;
		follow.lookAtHeight = 1.5f;
		follow.distance = follow.distanceOnRun;
		follow.height = follow.heightOnRun;
		follow.heightDamping = follow.heightDampingOnRun;
		follow.rotationSnapTime = follow.rotationSnapTimeOnRun;
		follow.distanceMultiplier = follow.distanceMultiplierOnRun;
		// no zero smoothing times (SmoothDampAngle)
		follow.distanceSnapTime = 0.1f;
		follow.distanceSnapTimeOnRun = 0.1f;
		follow.distanceSnapTimeOnEndOfLevel = 0.5f;
		follow.distanceSnapTimeOnEnterSpecialSection_CordsLadder = 0.5f;
		follow.distanceSnapTimeOnEnterSpecialSection_Rouleau = 0.5f;
		follow.distanceSnapTimeOnEnterSpecialSection_Balancoire = 0.5f;
		follow.distanceSnapTimeOnEnterSpecialSection_Pillars = 0.5f;
		follow.distanceSnapTimeOnEnterSpecialSection_Pipes = 0.5f;
		follow.distanceSnapTimeOnEnterSpecialSection_Halloween = 0.5f;

		ldChecker.mPoolLD = ldPool;
		ldChecker.Spline_Center = spline;
		ldChecker.SplineCenter_Begin_Offset = Vector3.zero;
		ldChecker.lanesTestPattern = new SplineLDData[0];
		ldChecker.avatar = player.transform;
		ldChecker.runnerController = runner;
		ldChecker.avatarController = avatar;

		runner.Spline = spline;
		runner.cameraRun = follow;
		runner.achievementManager = achievements;
		runner.FakeController = fake;
		runner.scoreGuiManager = scoreGUI;
		runner.avatarController = avatar;
		runner.objectivesManager = objectives;
		runner.ldChecker = ldChecker;
		runner.powerUpManager = powerUps;
		runner.panelStart = panelStart;
		runner.superStartBonus = GameContent.SuperStartPowerUp;
		runner.Xiti = xiti;
		runner.camera1 = booCamera;
		runner.camera2 = mainCamera;
		runner.MrBoo = booIntro;

		fake.ObstacleDetector = detector;
		fake.switchLaneSounds = Clips("SwitchLane", 2);
		fake.AvatarController = avatar;
		fake.SplineController = runner;
		fake.DummyTarget = dummyTarget.transform;
		fake.InitialTarget = laneCenter;
		fake.Avatar = player.transform;

		avatar.FakeProjector = Node(player, "FakeProjector").AddComponent<SwiftShadow>();
		avatar.avatarPowerUpManager = powerUps;
		avatar.runnerController = runner;
		avatar.fakeRunnerController = fake;
		avatar.avatarJumps = jumps;
		avatar.avatarSlides = slides;
		avatar.particles = Node(player, "PickUpParticles").AddComponent<ParticleSystem>();
		avatar.runBonusManager = runBonus;
		avatar.cameraShake = shake;
		avatar.cameraRun = follow;
		avatar.gameOverManager = gameOver;
		avatar.obstacleLayer = 1 << RunnerContent.ObstacleLayer;
		avatar.obstacleFaultLayer = 1 << RunnerContent.FaultLayer;
		avatar.photographLayer = 1 << RunnerContent.PhotographLayer;
		avatar.scoreGUIManager = scoreGUI;
		avatar.objectivesManager = objectives;
		avatar.MonkeyBar_FX_Prefab = RunnerContent.MonkeyBarFx;
		avatar.Tyrolienne_FX_Prefab = RunnerContent.TyrolienneFx;
		avatar.genericHurAudioClips = Clips("Hurt", 3);
		avatar.ladderHands_AudioClips = Clips("LadderHands", 2);
		avatar.dodge_AudioClips_Man = Clips("DodgeMan", 2);
		avatar.dodge_AudioClips_Woman = Clips("DodgeWoman", 2);
		avatar.tutoGuiManager = tuto;
		avatar.awaitingTouchGUI = awaiting;
		avatar.mrBoo = mrBoo;
		avatar.passPartout = passePartout;
		avatar.AnimalsLooseMoneyParticleSystem = Node(player, "AnimalsLooseMoney").AddComponent<ParticleSystem>();
		avatar.MiniGame_EndOfLevel = miniGame;
		avatar.MiniGame_EndOfLevel_GameManager = riddle;
		avatar.HudCanvas = hud;

		// AvatarController gives them the avatar's capsule when it builds the avatar
		CapsuleCollider noCapsule = Node(player, "CapsuleCollider").AddComponent<CapsuleCollider>();
		noCapsule.enabled = false;
		slides.capsuleCollider = noCapsule;
		jumps.capsuleCollider = noCapsule;
		slides.avatarController = avatar;
		slides.slideSounds = Clips("Slide", 2);
		jumps.avatarController = avatar;
		objectives.hud = objectivesHud;

		powerUps.bonusGUIManager = bonusGUI;
		powerUps.avatarController = avatar;
		powerUps.avatarBonusRunManager = runBonus;
		powerUps.achievementManager = achievements;

		runBonus.scoreGUIManager = scoreGUI;
		runBonus.runBonusGUIManager = bonusRunGUI;
		runBonus.objectivesHud = objectivesHud;
		runBonus.superStartButton = objectivesHud.superStartButton.gameObject;
		runBonus.shopItem_superStart = GameContent.SuperStartItem;
	}

	// ---------------------------------------------------------------------------------------------------- HUD parts

	static ScoreGUIManager BuildScore(GameObject hud, Camera mainCamera)
	{
		GameObject scoreObject = Panel(hud, "Score");
		ScoreGUIManager score = scoreObject.AddComponent<ScoreGUIManager>();
		score.mainCam = mainCamera;
		score.specialGamePlayCam = mainCamera;
		score.colorMessageForBallsBonus = Color.yellow;
		score.plainColorForBlackBg = new Color(0f, 0f, 0f, 0.7f);
		score.transparentColorForBlackBg = new Color(0f, 0f, 0f, 0f);

		// the pick-up effects (spawned by name)
		GameObject fxPool = Node(scoreObject, "FxPool");
		SpawnPool pool = fxPool.AddComponent<SpawnPool>();
		pool.poolName = "IngameFx";
		pool._perPrefabPoolOptions.Add(new PrefabPool(RunnerContent.CoinFx.transform));
		pool._perPrefabPoolOptions.Add(new PrefabPool(RunnerContent.GoldCoinFx.transform));
		score.ballsPool = pool;

		Clickable(scoreObject, "PauseButton", score.OnPauseButton_Pressed);
		score.rouletteBloc_follow = Hidden(scoreObject, "rouletteBloc_follow");

		score.blackBG = Hidden(scoreObject, "blackBG");
		score.blackBG.AddComponent<Image>();
		score.pausePanel = Hidden(scoreObject, "pausePanel");
		Button resume = Clickable(score.pausePanel, "ResumeButton", score.OnResumeButton_Pressed);
		Button quit = Clickable(score.pausePanel, "QuitButton", score.DisplayConfirmQuit);
		hudTexts.Add(Localized(resume.gameObject, "Text", "[PAUSE-RESUME]"));
		hudTexts.Add(Localized(quit.gameObject, "Text", "[PAUSE-QUIT]"));

		score.confirmBoxBlackBGImage = Picture(scoreObject, "confirmQuitShade");
		score.confirmBoxBlackBGImage.enabled = false;
		score.confirmBoxBlackBGRect = score.confirmBoxBlackBGImage.rectTransform;
		score.confirmBoxGameObject = Hidden(scoreObject, "confirmQuitBox");
		hudTexts.Add(Localized(score.confirmBoxGameObject, "Message", "[CONFIRM-QUIT-RUN]"));
		Button confirmQuit = Clickable(score.confirmBoxGameObject, "ConfirmQuitButton", score.OnConfirmQuit);
		Button cancelQuit = Clickable(score.confirmBoxGameObject, "CancelButton", score.OnClose_ConfirmQuit);
		hudTexts.Add(Localized(confirmQuit.gameObject, "Text", "[YES]"));
		hudTexts.Add(Localized(cancelQuit.gameObject, "Text", "[NO]"));
		return score;
	}

	static TutoGUIManager BuildTuto(GameObject hud)
	{
		GameObject tutoObject = Panel(hud, "Tuto");
		TutoGUIManager tuto = tutoObject.AddComponent<TutoGUIManager>();
		tuto.tutoGUI = Hidden(tutoObject, "SwipePanel");
		tuto.arrow = Picture(tuto.tutoGUI, "arrow").gameObject;
		tuto.hand = Picture(tuto.tutoGUI, "hand").gameObject;
		tuto.textBackground = Hidden(tutoObject, "textBackground");
		tuto.textToDisplay = Label(tuto.textBackground, "textToDisplay");
		tuto.TutoDwarf = Hidden(tutoObject, "TutoDwarf");
		tuto.startingPosition = Panel(tutoObject, "startingPosition").GetComponent<RectTransform>();
		tuto.finalPosition = Panel(tutoObject, "finalPosition").GetComponent<RectTransform>();
		tuto.finalPosition.anchoredPosition = new Vector2(0f, 150f);
		tuto.TutoArrowsBlock = Hidden(tutoObject, "ArrowsPanel");
		tuto.LeftArrow = Picture(tuto.TutoArrowsBlock, "LeftArrow");
		tuto.RightArrow = Picture(tuto.TutoArrowsBlock, "RightArrow");
		return tuto;
	}

	static BonusGUIManager BuildBonus(GameObject hud, Camera mainCamera)
	{
		GameObject bonusObject = Panel(hud, "Bonus");
		BonusGUIManager bonus = bonusObject.AddComponent<BonusGUIManager>();
		bonus.mainCamera = mainCamera;
		Image bar = Picture(bonusObject, "PowerUpProgressBar");
		bonus.PowerUpProgressBar = bar.gameObject.AddComponent<RadialPowerUpProgressBar>();
		Image veil = Picture(bonusObject, "Veil");
		veil.gameObject.SetActive(false);
		bonus.VeilImage = new Image[] { veil };
		return bonus;
	}

	static ObjectivesHud BuildObjectives(GameObject hud, AvatarRunBonusManager runBonus)
	{
		GameObject objectivesObject = Panel(hud, "Objectives");
		ObjectivesHud objectives = objectivesObject.AddComponent<ObjectivesHud>();
		GameObject bar = Panel(objectivesObject, "Bar");
		objectives.hud = bar.GetComponent<RectTransform>();
		objectives.objectiveBarToFill = new Image[3];
		objectives.stars = new Image[3];
		objectives.starsAnimated = new Image[3];
		objectives.toReachText = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			objectives.objectiveBarToFill[i] = Picture(bar, "BarToFill" + i);
			objectives.objectiveBarToFill[i].fillAmount = 0f;
			objectives.stars[i] = Picture(bar, "Star" + i);
			objectives.starsAnimated[i] = Picture(bar, "StarAnimated" + i);
			objectives.toReachText[i] = Label(bar, "ToReach" + i);
		}
		objectives.objectiveIcon = Picture(bar, "objectiveIcon");

		// the objective's message in the middle of the screen, then "tap to start"
		GameObject blocMid = Panel(objectivesObject, "blocMidObjective");
		blocMid.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -600f);
		objectives.blocMidObjective = blocMid.GetComponent<RectTransform>();
		objectives.blocMidObjectiveText = Label(blocMid, "blocMidObjectiveText");
		objectives.blocMidObjectiveIcon = Picture(blocMid, "blocMidObjectiveIcon");
		objectives.blocMidStartMessage = Picture(blocMid, "blocMidStartMessage");
		objectives.blocMidEaseType = LeanTweenType.easeOutBack;

		// Super Start: a button with its image (ObjectivesHud takes the Button of the image)
		Image superStart = Picture(objectivesObject, "SuperStartButton");
		Button superStartComponent = superStart.gameObject.AddComponent<Button>();
		superStartComponent.onClick.AddListener(runBonus.OnActivate_SuperStart);
		Image superStart2 = Picture(objectivesObject, "SuperStartButton2");
		superStart2.gameObject.AddComponent<Button>().onClick.AddListener(runBonus.OnActivate_SuperStart);
		objectives.superStartButton = superStart;
		objectives.superStartButton2 = superStart2;
		objectives.superStartButtonComponent = superStartComponent;
		objectives.superStartTextQty = Label(superStart.gameObject, "superStartTextQty");
		LocaleTextGUI instructions = Localized(superStart.gameObject, "superStartTextInstructions", "[SHOP-ITEMS-SUPER-START]");
		objectives.superStartTextInstructions = instructions.text;
		hudTexts.Add(instructions);

		objectives.PauseObjectiveIcon = Picture(objectivesObject, "PauseObjectiveIcon");
		objectives.objectivesText_onPause = Label(objectivesObject, "objectivesText_onPause");
		objectives.voidMiddlePos = Panel(objectivesObject, "voidMiddlePos").GetComponent<RectTransform>();
		return objectives;
	}

	static GameOverGUIManager BuildGameOver(GameObject hud, TestCallXiti xiti, AchievementManager achievements, AvatarObjectivesManager objectives)
	{
		GameObject gameOverObject = Panel(hud, "GameOver");
		GameOverGUIManager gameOver = gameOverObject.AddComponent<GameOverGUIManager>();
		gameOver.Xiti = xiti;
		gameOver.achievementManager = achievements;
		gameOver.objectivesManager = objectives;
		gameOver.statusTextWinColor = new Color(0.2f, 0.8f, 0.2f, 1f);
		gameOver.statusTextLostColor = new Color(0.85f, 0.15f, 0.15f, 1f);
		gameOver.noCharacterSelectedColor = Color.grey;
		gameOver.characterSelectedColor = Color.white;
		gameOver.plainColorForBlackBg = new Color(0f, 0f, 0f, 0.7f);
		gameOver.transparentColorForBlackBg = new Color(0f, 0f, 0f, 0f);

		Image blackBg = Picture(gameOverObject, "blackBg");
		blackBg.gameObject.SetActive(false);
		gameOver.blackBg = blackBg.rectTransform;

		// results (story: stars, balls, gold; endless: distance and record)
		GameObject popup = Panel(gameOverObject, "popup");
		gameOver.popup = popup.GetComponent<RectTransform>();
		gameOver.statusText = Label(popup, "statusText");
		gameOver.levelNameText = Label(popup, "levelNameText");
		gameOver.world_Text = Label(popup, "world_Text");
		gameOver.mainObjective_Text = Label(popup, "mainObjective_Text");
		gameOver.mainObjective_Icon = Picture(popup, "mainObjective_Icon");
		gameOver.objectivesTexts = new Text[3];
		gameOver.stars = new RectTransform[3];
		gameOver.starsImage = new Image[3];
		for (int i = 0; i < 3; i++)
		{
			gameOver.objectivesTexts[i] = Label(popup, "objectivesText" + i);
			gameOver.starsImage[i] = Picture(popup, "Star" + i);
			gameOver.stars[i] = gameOver.starsImage[i].rectTransform;
		}
		gameOver.Stamp = Picture(popup, "Stamp");
		gameOver.perfectImages = new Image[] { Picture(popup, "Perfect0"), Picture(popup, "Perfect1") };
		gameOver.finalBallsBloc = Panel(popup, "finalBallsBloc");
		gameOver.finalBalls = Label(gameOver.finalBallsBloc, "finalBalls");
		gameOver.goldenPerfectBallIcon = Picture(popup, "goldenPerfectBallIcon");
		gameOver.goldenPerfectBallIcon.enabled = false;
		gameOver.goldenPerfectBallText = Label(popup, "goldenPerfectBallText");
		gameOver.goldenPerfectBallText.gameObject.SetActive(false);
		gameOver.playerIcon = Picture(popup, "playerIcon");
		gameOver.CharacterTypeIcon = Picture(popup, "CharacterTypeIcon");
		gameOver.clockIcon = Picture(popup, "clockIcon");
		gameOver.clockValues = Label(popup, "clockValues");
		gameOver.perfectBarToFill = Picture(popup, "perfectBarToFill");
		gameOver.distanceResultForLadder = Label(popup, "distanceResultForLadder");
		gameOver.newRecordTextForLadder = Label(popup, "newRecordTextForLadder");
		gameOver.retryCurrentLevelButton = Clickable(popup, "RetryButton", gameOver.Retry);
		gameOver.nextLevelButton = Clickable(popup, "NextButton", gameOver.Next);
		Button mapButton = Clickable(popup, "MapButton", gameOver.BackToMap);
		Clickable(popup, "ShareButton", gameOver.ShareOnFacebook);

		// the retry (continue) dialog
		Image confirmBlack = Picture(gameOverObject, "confirmShade");
		confirmBlack.enabled = false;
		gameOver.confirmBoxBlackBGImage = confirmBlack;
		gameOver.confirmBoxBlackBGRect = confirmBlack.rectTransform;
		GameObject confirm = Panel(gameOverObject, "confirmBox");
		confirm.transform.localScale = Vector3.zero;
		gameOver.confirmBoxGameObject = confirm;
		LocaleTextGUI confirmTitle = Localized(confirm, "Title", "[CONFIRM-RETRY-TITLE]");
		gameOver.confirmBoxText = Label(confirm, "Message");
		gameOver.BuyRetry = Clickable(confirm, "YesButton", gameOver.OnConfirmDialogBox);
		gameOver.retryPriceText = Label(gameOver.BuyRetry.gameObject, "retryPriceText");
		gameOver.goldRetryIcon = Picture(gameOver.BuyRetry.gameObject, "goldRetryIcon");
		Button noButton = Clickable(confirm, "NoButton", gameOver.OnCloseConfirmBox);
		gameOver.videoButton = Clickable(confirm, "VideoButton", gameOver.OnWatchVideo).gameObject;
		GameObject topStats = Panel(gameOverObject, "topStats");
		topStats.transform.localScale = Vector3.zero;
		gameOver.topStats = topStats;
		gameOver.ballsText_topStats = Label(topStats, "ballsText_topStats");
		gameOver.goldText_topStats = Label(topStats, "goldText_topStats");

		// the HUD's fixed texts are translated with the results' ones (GameOverGUIManager.RefreshTexts, at Start)
		hudTexts.Add(confirmTitle);
		hudTexts.Add(Localized(noButton.gameObject, "Text", "[NO]"));
		hudTexts.Add(Localized(gameOver.retryCurrentLevelButton.gameObject, "Text", "[RESULTS-RETRY]"));
		hudTexts.Add(Localized(gameOver.nextLevelButton.gameObject, "Text", "[RESULTS-NEXT]"));
		hudTexts.Add(Localized(mapButton.gameObject, "Text", "[RESULTS-MAP]"));
		gameOver.localeTexts = hudTexts.ToArray();

		// the jail explanation, the first time a character is hurt
		Image singleBlack = Picture(gameOverObject, "jailShade");
		singleBlack.enabled = false;
		gameOver.singleConfirmBoxBlackBGImage = singleBlack;
		gameOver.singleConfirmBoxBlackBGRect = singleBlack.rectTransform;
		GameObject single = Panel(gameOverObject, "jailTutoBox");
		single.transform.localScale = Vector3.zero;
		gameOver.singleConfirmBoxGameObject = single;
		Clickable(single, "OkButton", gameOver.OnCloseSingleConfirmBox);

		// the three-stars key
		gameOver.KeyOnThreeStars = Picture(popup, "KeyOnThreeStars").rectTransform;
		gameOver.KeyOnThreeStars_Dummy_To = Panel(popup, "KeyOnThreeStars_Dummy_To").GetComponent<RectTransform>();
		gameOver.KeyOnThreeStars_Dummy_From = Panel(popup, "KeyOnThreeStars_Dummy_From").GetComponent<RectTransform>();

		// sharing an endless result
		Image facebookBlack = Picture(gameOverObject, "facebookShade");
		facebookBlack.enabled = false;
		gameOver.confirmBoxFacebookBlackBGImage = facebookBlack;
		gameOver.confirmBoxFacebookBlackBGRect = facebookBlack.rectTransform;
		GameObject facebook = Panel(gameOverObject, "facebookBox");
		facebook.transform.localScale = Vector3.zero;
		gameOver.confirmBoxFacebookGameObject = facebook;
		Clickable(facebook, "PostButton", gameOver.OnConfirmFacebookPost);
		Clickable(facebook, "CloseButton", gameOver.OnCloseConfirmBoxFacebook);
		return gameOver;
	}

	// "Retry" after a lost level: another character of the level's type, then the level again.
	static QuickPlayersSelectionManager BuildQuickSelect(GameObject hud, AchievementManager achievements)
	{
		GameObject quickObject = Panel(hud, "QuickSelect");
		QuickPlayersSelectionManager quick = quickObject.AddComponent<QuickPlayersSelectionManager>();
		PlayerSelectionManager selection = quickObject.AddComponent<PlayerSelectionManager>();
		quick.selectionManager = selection;
		quick.AppearsOnLadderScene = false;
		quick.IsFromMainMenu = false;
		quick.plainColorForBlackBg = new Color(0f, 0f, 0f, 0.7f);
		quick.transparentColorForBlackBg = new Color(0f, 0f, 0f, 0f);

		Image black = Picture(quickObject, "quickSelectShade");
		black.enabled = false;
		quick.quickSelect_BlackBGImage = black;
		quick.quickSelect_BlackBGRect = black.rectTransform;
		GameObject board = Panel(quickObject, "QuickSelectBoard");
		board.transform.localScale = Vector3.zero;
		quick.quickSelect_GameObject = board;

		selection.QuickSelect = true;
		selection.EndlessMode = false;
		selection.CheckAtStart = false;
		selection.achievementManager = achievements;
		selection.plainColorForBlackBg = quick.plainColorForBlackBg;
		selection.transparentColorForBlackBg = quick.transparentColorForBlackBg;
		selection.noCharacterSelectedColor = Color.grey;
		selection.characterSelectedColor = Color.white;
		selection.localeTexts = new LocaleTextGUI[0];
		selection.playerTypes = new PlayerType[] { PlayerType.STRENGTH, PlayerType.PERCEPTION, PlayerType.RESISTANCE, PlayerType.ATTRACTION };
		selection.skillIcons = new Sprite[4];
		selection.gpsIcons = new Sprite[4];
		selection.shopPacksData = GameContent.BallPacks;
		// its own board stays closed in the runner (PlayerSelectionManager.Update reads swipes only while it is open)
		GameObject playerBoard = Panel(quickObject, "PlayerSheet");
		playerBoard.transform.localScale = Vector3.zero;
		selection.playerBoardPanel = playerBoard;
		selection.currentTabText = Label(board, "currentTabText");
		selection.prevButton = Clickable(board, "PrevButton", selection.OnPrevPressed);
		selection.nextButton = Clickable(board, "NextButton", selection.OnNextPressed);
		selection.playButton = Clickable(board, "PlayButton", quick.OnChoosePLayerComplete_QuickSelect);
		quick.localeTexts = new LocaleTextGUI[] {
			Localized(board, "Title", "[QUICK-SELECT-TITLE]"),
			Localized(selection.playButton.gameObject, "Text", "[MENU-PLAY]")
		};
		Clickable(board, "CloseButton", quick.OnClose_QuickSelect);

		int slots = 1;
		foreach (PlayerType type in selection.playerTypes)
		{
			int count = 0;
			foreach (CharacterData c in GameContent.Characters)
				if (c.playerType == type)
					count++;
			slots = Mathf.Max(slots, count);
		}
		PlayerSelectChoiceGUI[] tiles = new PlayerSelectChoiceGUI[slots];
		for (int i = 0; i < slots; i++)
		{
			GameObject tileObject = Panel(board, "Player" + i);
			PlayerSelectChoiceGUI tile = tileObject.AddComponent<PlayerSelectChoiceGUI>();
			tile.selectionManager = selection;
			tile.button = Clickable(tileObject, "button", tile.OnPressOnPlayer);
			tile.button.onClick.AddListener(tile.OnPressOnPlayer_TryRedirection);	// no playable character of the type: to the map
			tile.playerIcon = Picture(tileObject, "playerIcon");
			tile.statusIcon = Picture(tileObject, "statusIcon");
			tile.clockValues = Label(tileObject, "clockValues");
			tile.playerName = Label(tileObject, "playerName");
			tile.selectedColor = Color.white;
			tile.normalColor = Color.grey;
			tiles[i] = tile;
		}
		quick.playersGUI = tiles;
		selection.playersGUI = tiles;

		// the boxes of the endless branch
		Image freeRunBlack = Picture(quickObject, "freeRunShade");
		freeRunBlack.enabled = false;
		quick.confirmBoxBlackBGImage_freeRun = freeRunBlack;
		quick.confirmBoxBlackBGRect__freeRun = freeRunBlack.rectTransform;
		GameObject freeRun = Panel(quickObject, "freeRunBox");
		freeRun.transform.localScale = Vector3.zero;
		quick.confirmBoxGameObject_freeRun = freeRun;
		Image singleBlack = Picture(quickObject, "noMoreRunsShade");
		singleBlack.enabled = false;
		quick.singleConfirmBoxBlackBGImage = singleBlack;
		quick.singleConfirmBoxBlackBGRect = singleBlack.rectTransform;
		GameObject single = Panel(quickObject, "noMoreRunsBox");
		single.transform.localScale = Vector3.zero;
		quick.singleConfirmBoxGameObject = single;

		// the map's board parts the quick selection does not use: hidden
		GameObject unused = Hidden(quickObject, "Unused");
		HideUnset(quick, unused);
		HideUnset(selection, unused);
		return quick;
	}

	// The letter grid: PanelGrid / Line0..3 / 4 buttons each (GameManager reads them in that order and names them
	// after their letters), in front of the camera on the riddle layer.
	static GameManager BuildRiddle(GameObject miniGame, Camera mainCamera, TestCallXiti xiti, AvatarController avatar)
	{
		GameManager riddle = miniGame.AddComponent<GameManager>();
		riddle.Xiti = xiti;
		riddle.CameraA = mainCamera;
		riddle.AvatarController = avatar;
		riddle.rayMask = 1 << RiddleLayer;
		riddle.ShowHint = true;
		riddle.timeBonus_Skills = GameContent.TimeBonusSkills;
		riddle.LetterTab = new string[16];
		riddle.plainColorForBlackBg = new Color(0f, 0f, 0f, 0.7f);
		riddle.transparentColorForBlackBg = new Color(0f, 0f, 0f, 0f);

		riddle.PanelGrid = Panel(miniGame, "PanelGrid");
		riddle.PanelGrid.transform.localPosition = new Vector3(0f, -0.5f, 3f);
		// GameManager renames the buttons after their letters: Cells/Cell<row><column> mark the same places by a fixed name
		GameObject cells = Panel(miniGame, "Cells");
		cells.transform.localPosition = riddle.PanelGrid.transform.localPosition;
		for (int r = 0; r < 4; r++)
		{
			GameObject line = Panel(riddle.PanelGrid, "Line" + r);
			for (int c = 0; c < 4; c++)
			{
				Vector3 cellPosition = new Vector3(-0.75f + 0.5f * c, 0.75f - 0.5f * r, 0f);
				Panel(cells, "Cell" + r + c).transform.localPosition = cellPosition;
				GameObject button = Panel(line, "Button" + r + c);
				button.transform.localPosition = cellPosition;
				button.layer = RiddleLayer;
				button.AddComponent<Image>();
				BoxCollider box = button.AddComponent<BoxCollider>();
				box.size = new Vector3(0.4f, 0.4f, 0.1f);
				ButtonScript script = button.AddComponent<ButtonScript>();
				// the letter is the button's first Text (GameManager writes it through GetComponentInChildren<Text>)
				Label(button, "Letter");
				script.LetterId = Label(button, "LetterId");
				script.Line = Hidden(button, "Line");
			}
		}
		riddle.Hint = Hidden(miniGame, "Hint");

		GameObject timer = Panel(miniGame, "Timer");
		timer.AddComponent<Text>();
		riddle.timerObject = timer;
		riddle.timerBackGround = Picture(miniGame, "timerBackGround");
		riddle.BarTimer = Picture(miniGame, "BarTimer");
		riddle.BarTimer_Top = Picture(miniGame, "BarTimer_Top");
		riddle.AnswerObject = Panel(miniGame, "AnswerObject");
		riddle.TextAnswer = Label(riddle.AnswerObject, "TextAnswer");
		riddle.TextNumberLetter = Label(miniGame, "TextNumberLetter");
		LocaleTextGUI numberLetter = riddle.TextNumberLetter.gameObject.AddComponent<LocaleTextGUI>();
		numberLetter.text = riddle.TextNumberLetter;
		numberLetter.locale_key = "[RIDDLE-NB-LETTERS]";
		riddle.localizeTexts = new LocaleTextGUI[] { numberLetter };

		riddle.Tuto_PathImage = Picture(miniGame, "Tuto_PathImage");
		riddle.Tuto_PathImage.gameObject.SetActive(false);
		riddle.Tuto_Hand = Picture(miniGame, "Tuto_Hand");
		riddle.Tuto_Hand.gameObject.SetActive(false);
		// the tutorial hand goes over the buttons it clicks (10, 9, 13)
		riddle.TutoPos_1 = Panel(miniGame, "TutoPos_1");
		riddle.TutoPos_2 = Panel(miniGame, "TutoPos_2");
		riddle.TutoPos_3 = Panel(miniGame, "TutoPos_3");

		Image blackBg = Picture(miniGame, "BlackBlackingBG");
		riddle.BlackBlackingBG = blackBg.rectTransform;
		GameObject blocMid = Panel(miniGame, "BlocMid");
		blocMid.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -600f);
		riddle.BlocMid = blocMid.GetComponent<RectTransform>();
		riddle.RiddleInstructions = Label(blocMid, "RiddleInstructions");
		GameObject blocDwarf = Panel(miniGame, "BlocDwarf");
		blocDwarf.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -600f);
		riddle.BlocDwarf = blocDwarf.GetComponent<RectTransform>();
		riddle.RiddleInstructions_Tuto = Label(blocDwarf, "RiddleInstructions_Tuto");
		blocDwarf.SetActive(false);

		riddle.RiddleResultStatus = Picture(miniGame, "RiddleResultStatus");
		riddle.RiddleResultStatus.gameObject.SetActive(false);

		// the age question, asked once
		Image ageBlack = Picture(miniGame, "ageShade");
		ageBlack.enabled = false;
		riddle.confirmBoxBlackBGImage_AgeRequest = ageBlack;
		riddle.confirmBoxBlackBGRect_AgeRequest = ageBlack.rectTransform;
		GameObject ageBox = Panel(miniGame, "AgeBox");
		Text question = Label(ageBox, "Question");
		LocaleTextGUI questionLocale = question.gameObject.AddComponent<LocaleTextGUI>();
		questionLocale.text = question;
		questionLocale.locale_key = "[RIDDLE-AGE-QUESTION]";
		Button underTwelve = Clickable(ageBox, "UnderTwelveButton", delegate { riddle.OnChooseAgeInterval(0); });
		Button twelveAndMore = Clickable(ageBox, "TwelveAndMoreButton", delegate { riddle.OnChooseAgeInterval(1); });
		riddle.localizeTexts = new LocaleTextGUI[] {
			numberLetter, questionLocale,
			Localized(underTwelve.gameObject, "Text", "[RIDDLE-AGE-UNDER-12]"),
			Localized(twelveAndMore.gameObject, "Text", "[RIDDLE-AGE-12-AND-MORE]")
		};
		ageBox.SetActive(false);
		riddle.confirmBoxGameObject_AgeRequest = ageBox;
		Clickable(miniGame, "GiveUpButton", riddle.GiveUp_Riddle);
		return riddle;
	}

	// ---------------------------------------------------------------------------------------------------- helpers

	static Target_RunnerMetaData LaneTarget(GameObject runner, string name, float x)
	{
		GameObject lane = Node(runner, name, new Vector3(x, 0f, 0f));
		Target_RunnerMetaData target = lane.AddComponent<Target_RunnerMetaData>();
		target.mTransform = lane.transform;
		return target;
	}

	static GameObject Node(GameObject parent, string name)
	{
		return Node(parent, name, Vector3.zero);
	}

	static GameObject Node(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = localPosition;
		return go;
	}

	static GameObject Hidden(GameObject parent, string name)
	{
		GameObject go = parent.transform is RectTransform ? Panel(parent, name) : Node(parent, name);
		go.SetActive(false);
		return go;
	}

	static GameObject Panel(GameObject parent, string name)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// the empty widget fields of a component, under a hidden object (as parts of a closed panel)
	static void HideUnset(Component owner, GameObject under)
	{
		foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.GetValue(owner) != null)
				continue;
			if (field.FieldType == typeof(GameObject))
				field.SetValue(owner, Panel(under, field.Name));
			else if (typeof(Component).IsAssignableFrom(field.FieldType) && field.FieldType.Namespace != null && field.FieldType.Namespace.StartsWith("UnityEngine") && !field.FieldType.IsAbstract)
				field.SetValue(owner, Panel(under, field.Name).AddComponent(field.FieldType));
		}
	}

	static Text Label(GameObject parent, string name)
	{
		return Panel(parent, name).AddComponent<Text>();
	}

	// a Text whose key the screen that lists it (GameManager, GameOverGUIManager) translates
	static LocaleTextGUI Localized(GameObject parent, string name, string key)
	{
		Text text = Label(parent, name);
		LocaleTextGUI locale = text.gameObject.AddComponent<LocaleTextGUI>();
		locale.text = text;
		locale.locale_key = key;
		return locale;
	}

	static Image Picture(GameObject parent, string name)
	{
		return Panel(parent, name).AddComponent<Image>();
	}

	static Button Clickable(GameObject parent, string name, UnityAction onClick)
	{
		GameObject go = Panel(parent, name);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	static AudioClip[] Clips(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
			clips[i] = Resources.Load<AudioClip>("Sounds/" + name + (i + 1));
		return clips;
	}
}
