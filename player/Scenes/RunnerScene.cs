// Stand-in for the Unity scenes "Runner-Aventure" and "Runner-Endless" (one scene: DataManager.LadderMode tells the code
// which mode runs): track generator, runner and lanes, avatar, camera, in-run HUD, results, quick character selection
// and the end-of-level riddle, built as the scene holds them.
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using LostPolygon.SwiftShadows;
using PathologicalGames;
using UnityEngine;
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
		GameObject cameraObject = Widgets.Child("MainCamera", rig.transform);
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
		CurvySpline spline = Widgets.Child("Spline_Center", levelDesign.transform).AddComponent<CurvySpline>();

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
		GameObject dummyTarget = Widgets.Child("DummyTarget", runnerObject.transform);
		GameObject booIntro = Widgets.Child("MrBooIntro", runnerObject.transform, new Vector3(0f, 0f, 4f));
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

		GameObject targets = Widgets.Child("CameraTargets", player.transform);
		Transform targetOnRun = Widgets.Child("targetOnRun", targets.transform).transform;
		follow.target = targetOnRun;
		follow.targetOnRun = targetOnRun;
		follow.targetOnDead = Widgets.Child("targetOnDead", targets.transform).transform;
		follow.targetOnCarton = Widgets.Child("targetOnCarton", targets.transform).transform;
		follow.targetOnEndOfLevel = Widgets.Child("targetOnEndOfLevel", targets.transform).transform;
		follow.targetOnSpecialSection_CordsLadder = Widgets.Child("targetOnSpecialSection_CordsLadder", targets.transform, new Vector3(0f, 1f, 0f)).transform;
		follow.targetOnSpecialSection_Tyrolienne = Widgets.Child("targetOnSpecialSection_Tyrolienne", targets.transform, new Vector3(0f, 1f, 0f)).transform;
		follow.targetOnSpecialSection_Rouleau = Widgets.Child("targetOnSpecialSection_Rouleau", targets.transform).transform;
		follow.targetOnSpecialSection_Balancoire = Widgets.Child("targetOnSpecialSection_Balancoire", targets.transform).transform;
		follow.targetOnSpecialSection_Pillars = Widgets.Child("targetOnSpecialSection_Pillars", targets.transform, new Vector3(1f, 0f, 0f)).transform;
		follow.targetOnSpecialSection_Pillars_OnLeft = Widgets.Child("targetOnSpecialSection_Pillars_OnLeft", targets.transform, new Vector3(-1f, 0f, 0f)).transform;
		follow.targetOnSpecialSection_Pipes = Widgets.Child("targetOnSpecialSection_Pipes", targets.transform).transform;
		follow.targetOnSpecialSection_Halloween = Widgets.Child("targetOnSpecialSection_Halloween", targets.transform).transform;

		GameObject booObject = Widgets.Child("MrBoo", player.transform, new Vector3(0f, 0f, -5f));
		MrBoo mrBoo = booObject.AddComponent<MrBoo>();
		mrBoo.MrBoo_Object = Hidden(booObject, "MrBoo_Object");
		mrBoo.mAnim = mrBoo.MrBoo_Object.AddComponent<Animator>();
		mrBoo.obstacleLayerMask = 1 << RunnerContent.ObstacleLayer;

		GameObject passePartoutObject = Widgets.Child("PassePartout", player.transform, new Vector3(0f, 0f, 12f));
		PassePartout passePartout = passePartoutObject.AddComponent<PassePartout>();
		passePartout.PassePartout_Object = Hidden(passePartoutObject, "PassePartout_Object");
		passePartout.mAnim = passePartout.PassePartout_Object.AddComponent<Animator>();

		// trigger zone just ahead of the avatar (dodges)
		GameObject detectorObject = Widgets.Child("ObstacleDetector", player.transform);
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
		GameContent.CharacterCollection("CharacterCollection");

		// ---- the in-run HUD (AvatarController.HudCanvas)
		GameObject hud = new GameObject("HUD", typeof(RectTransform));
		hud.AddComponent<Canvas>();

		ScoreGUIManager scoreGUI = BuildScore(hud, mainCamera);
		hud.AddComponent<TimerGUIManager>();
		TutoGUIManager tuto = BuildTuto(hud);
		BonusGUIManager bonusGUI = BuildBonus(hud, mainCamera);
		BonusRunGUIManager bonusRunGUI = Widgets.UI("BonusRun", hud.transform).AddComponent<BonusRunGUIManager>();
		bonusRunGUI.scoreGUIManager = scoreGUI;
		bonusRunGUI.whiteTransparent = new Color(1f, 1f, 1f, 0f);
		bonusRunGUI.whiteOpaque = Color.white;
		SpecialGamePlayObjectivesHud specialHud = Widgets.UI("SpecialGamePlay", hud.transform).AddComponent<SpecialGamePlayObjectivesHud>();
		specialHud.hudBloc = Hidden(specialHud.gameObject, "hudBloc");
		ObjectivesHud objectivesHud = BuildObjectives(hud, runBonus);

		Image panelStart = Widgets.Picture("TapToStart", hud.transform);
		Button startButton = panelStart.gameObject.AddComponent<Button>();
		startButton.onClick.AddListener(delegate { runner.OnClickOnStart(true); });

		AwaitingTouchGUI awaiting = Widgets.UI("AwaitingTouch", hud.transform).AddComponent<AwaitingTouchGUI>();
		awaiting.touchEffect = Widgets.Picture("TouchEffect", awaiting.transform).gameObject;

		GameOverGUIManager gameOver = BuildGameOver(hud, xiti, achievements, objectives);
		// "Retry" after a lost level: another character of the level's type, then the level again. Closed in the results, which
		// are shown at the end of the run: its PlayerSelectionManager does not take the run's character before.
		if (!endless)
			gameOver.quickSelectManager = Widgets.QuickSelect(gameOver.popup, false, new Color(0f, 0f, 0f, 0.7f), hudTexts);
		gameOver.localeTexts = hudTexts.ToArray();

		// ---- the end-of-level riddle, in front of the camera (its letter buttons are touched through it)
		GameObject miniGame = Widgets.UI("MiniGame_EndOfLevel", cameraObject.transform);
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

		avatar.FakeProjector = Widgets.Child("FakeProjector", player.transform).AddComponent<SwiftShadow>();
		avatar.avatarPowerUpManager = powerUps;
		avatar.runnerController = runner;
		avatar.fakeRunnerController = fake;
		avatar.avatarJumps = jumps;
		avatar.avatarSlides = slides;
		avatar.particles = Widgets.Child("PickUpParticles", player.transform).AddComponent<ParticleSystem>();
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
		avatar.AnimalsLooseMoneyParticleSystem = Widgets.Child("AnimalsLooseMoney", player.transform).AddComponent<ParticleSystem>();
		avatar.MiniGame_EndOfLevel = miniGame;
		avatar.MiniGame_EndOfLevel_GameManager = riddle;
		avatar.HudCanvas = hud;

		// AvatarController gives them the avatar's capsule when it builds the avatar
		CapsuleCollider noCapsule = Widgets.Child("CapsuleCollider", player.transform).AddComponent<CapsuleCollider>();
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
		GameObject scoreObject = Widgets.UI("Score", hud.transform);
		ScoreGUIManager score = scoreObject.AddComponent<ScoreGUIManager>();
		score.mainCam = mainCamera;
		score.specialGamePlayCam = mainCamera;
		score.colorMessageForBallsBonus = Color.yellow;
		score.plainColorForBlackBg = new Color(0f, 0f, 0f, 0.7f);
		score.transparentColorForBlackBg = new Color(0f, 0f, 0f, 0f);

		// the pick-up effects (spawned by name)
		GameObject fxPool = Widgets.Child("FxPool", scoreObject.transform);
		SpawnPool pool = fxPool.AddComponent<SpawnPool>();
		pool.poolName = "IngameFx";
		pool._perPrefabPoolOptions.Add(new PrefabPool(RunnerContent.CoinFx.transform));
		pool._perPrefabPoolOptions.Add(new PrefabPool(RunnerContent.GoldCoinFx.transform));
		score.ballsPool = pool;

		Widgets.MakeButton("PauseButton", scoreObject.transform, score.OnPauseButton_Pressed);
		score.rouletteBloc_follow = Hidden(scoreObject, "rouletteBloc_follow");

		score.blackBG = Hidden(scoreObject, "blackBG");
		score.blackBG.AddComponent<Image>();
		score.pausePanel = Hidden(scoreObject, "pausePanel");
		Button resume = Widgets.MakeButton("ResumeButton", score.pausePanel.transform, score.OnResumeButton_Pressed);
		Button quit = Widgets.MakeButton("QuitButton", score.pausePanel.transform, score.DisplayConfirmQuit);
		hudTexts.Add(Widgets.Locale(Widgets.Label("Text", resume.transform), "[PAUSE-RESUME]"));
		hudTexts.Add(Widgets.Locale(Widgets.Label("Text", quit.transform), "[PAUSE-QUIT]"));

		score.confirmBoxBlackBGImage = Widgets.Picture("confirmQuitShade", scoreObject.transform);
		score.confirmBoxBlackBGImage.enabled = false;
		score.confirmBoxBlackBGRect = score.confirmBoxBlackBGImage.rectTransform;
		score.confirmBoxGameObject = Hidden(scoreObject, "confirmQuitBox");
		hudTexts.Add(Widgets.Locale(Widgets.Label("Message", score.confirmBoxGameObject.transform), "[CONFIRM-QUIT-RUN]"));
		Button confirmQuit = Widgets.MakeButton("ConfirmQuitButton", score.confirmBoxGameObject.transform, score.OnConfirmQuit);
		Button cancelQuit = Widgets.MakeButton("CancelButton", score.confirmBoxGameObject.transform, score.OnClose_ConfirmQuit);
		hudTexts.Add(Widgets.Locale(Widgets.Label("Text", confirmQuit.transform), "[YES]"));
		hudTexts.Add(Widgets.Locale(Widgets.Label("Text", cancelQuit.transform), "[NO]"));
		return score;
	}

	static TutoGUIManager BuildTuto(GameObject hud)
	{
		GameObject tutoObject = Widgets.UI("Tuto", hud.transform);
		TutoGUIManager tuto = tutoObject.AddComponent<TutoGUIManager>();
		tuto.tutoGUI = Hidden(tutoObject, "SwipePanel");
		tuto.arrow = Widgets.Picture("arrow", tuto.tutoGUI.transform).gameObject;
		tuto.hand = Widgets.Picture("hand", tuto.tutoGUI.transform).gameObject;
		tuto.textBackground = Hidden(tutoObject, "textBackground");
		tuto.textToDisplay = Widgets.Label("textToDisplay", tuto.textBackground.transform);
		tuto.TutoDwarf = Hidden(tutoObject, "TutoDwarf");
		tuto.startingPosition = Widgets.UI("startingPosition", tutoObject.transform).GetComponent<RectTransform>();
		tuto.finalPosition = Widgets.UI("finalPosition", tutoObject.transform).GetComponent<RectTransform>();
		tuto.finalPosition.anchoredPosition = new Vector2(0f, 150f);
		tuto.TutoArrowsBlock = Hidden(tutoObject, "ArrowsPanel");
		tuto.LeftArrow = Widgets.Picture("LeftArrow", tuto.TutoArrowsBlock.transform);
		tuto.RightArrow = Widgets.Picture("RightArrow", tuto.TutoArrowsBlock.transform);
		return tuto;
	}

	static BonusGUIManager BuildBonus(GameObject hud, Camera mainCamera)
	{
		GameObject bonusObject = Widgets.UI("Bonus", hud.transform);
		BonusGUIManager bonus = bonusObject.AddComponent<BonusGUIManager>();
		bonus.mainCamera = mainCamera;
		Image bar = Widgets.Picture("PowerUpProgressBar", bonusObject.transform);
		bonus.PowerUpProgressBar = bar.gameObject.AddComponent<RadialPowerUpProgressBar>();
		Image veil = Widgets.Picture("Veil", bonusObject.transform);
		veil.gameObject.SetActive(false);
		bonus.VeilImage = new Image[] { veil };
		return bonus;
	}

	static ObjectivesHud BuildObjectives(GameObject hud, AvatarRunBonusManager runBonus)
	{
		GameObject objectivesObject = Widgets.UI("Objectives", hud.transform);
		ObjectivesHud objectives = objectivesObject.AddComponent<ObjectivesHud>();
		GameObject bar = Widgets.UI("Bar", objectivesObject.transform);
		objectives.hud = bar.GetComponent<RectTransform>();
		objectives.objectiveBarToFill = new Image[3];
		objectives.stars = new Image[3];
		objectives.starsAnimated = new Image[3];
		objectives.toReachText = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			objectives.objectiveBarToFill[i] = Widgets.Picture("BarToFill" + i, bar.transform);
			objectives.objectiveBarToFill[i].fillAmount = 0f;
			objectives.stars[i] = Widgets.Picture("Star" + i, bar.transform);
			objectives.starsAnimated[i] = Widgets.Picture("StarAnimated" + i, bar.transform);
			objectives.toReachText[i] = Widgets.Label("ToReach" + i, bar.transform);
		}
		objectives.objectiveIcon = Widgets.Picture("objectiveIcon", bar.transform);

		// the objective's message in the middle of the screen, then "tap to start"
		GameObject blocMid = Widgets.UI("blocMidObjective", objectivesObject.transform);
		blocMid.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -600f);
		objectives.blocMidObjective = blocMid.GetComponent<RectTransform>();
		objectives.blocMidObjectiveText = Widgets.Label("blocMidObjectiveText", blocMid.transform);
		objectives.blocMidObjectiveIcon = Widgets.Picture("blocMidObjectiveIcon", blocMid.transform);
		objectives.blocMidStartMessage = Widgets.Picture("blocMidStartMessage", blocMid.transform);
		objectives.blocMidEaseType = LeanTweenType.easeOutBack;

		// Super Start: a button with its image (ObjectivesHud takes the Button of the image)
		Image superStart = Widgets.Picture("SuperStartButton", objectivesObject.transform);
		Button superStartComponent = superStart.gameObject.AddComponent<Button>();
		superStartComponent.onClick.AddListener(runBonus.OnActivate_SuperStart);
		Image superStart2 = Widgets.Picture("SuperStartButton2", objectivesObject.transform);
		superStart2.gameObject.AddComponent<Button>().onClick.AddListener(runBonus.OnActivate_SuperStart);
		objectives.superStartButton = superStart;
		objectives.superStartButton2 = superStart2;
		objectives.superStartButtonComponent = superStartComponent;
		objectives.superStartTextQty = Widgets.Label("superStartTextQty", superStart.transform);
		LocaleTextGUI instructions = Widgets.Locale(Widgets.Label("superStartTextInstructions", superStart.transform), "[SHOP-ITEMS-SUPER-START]");
		objectives.superStartTextInstructions = instructions.text;
		hudTexts.Add(instructions);

		objectives.PauseObjectiveIcon = Widgets.Picture("PauseObjectiveIcon", objectivesObject.transform);
		objectives.objectivesText_onPause = Widgets.Label("objectivesText_onPause", objectivesObject.transform);
		objectives.voidMiddlePos = Widgets.UI("voidMiddlePos", objectivesObject.transform).GetComponent<RectTransform>();
		return objectives;
	}

	static GameOverGUIManager BuildGameOver(GameObject hud, TestCallXiti xiti, AchievementManager achievements, AvatarObjectivesManager objectives)
	{
		GameObject gameOverObject = Widgets.UI("GameOver", hud.transform);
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

		Image blackBg = Widgets.Picture("blackBg", gameOverObject.transform);
		blackBg.gameObject.SetActive(false);
		gameOver.blackBg = blackBg.rectTransform;

		// results (story: stars, balls, gold; endless: distance and record)
		GameObject popup = Widgets.UI("popup", gameOverObject.transform);
		gameOver.popup = popup.GetComponent<RectTransform>();
		gameOver.statusText = Widgets.Label("statusText", popup.transform);
		gameOver.levelNameText = Widgets.Label("levelNameText", popup.transform);
		gameOver.world_Text = Widgets.Label("world_Text", popup.transform);
		gameOver.mainObjective_Text = Widgets.Label("mainObjective_Text", popup.transform);
		gameOver.mainObjective_Icon = Widgets.Picture("mainObjective_Icon", popup.transform);
		gameOver.objectivesTexts = new Text[3];
		gameOver.stars = new RectTransform[3];
		gameOver.starsImage = new Image[3];
		for (int i = 0; i < 3; i++)
		{
			gameOver.objectivesTexts[i] = Widgets.Label("objectivesText" + i, popup.transform);
			gameOver.starsImage[i] = Widgets.Picture("Star" + i, popup.transform);
			gameOver.stars[i] = gameOver.starsImage[i].rectTransform;
		}
		gameOver.Stamp = Widgets.Picture("Stamp", popup.transform);
		gameOver.perfectImages = new Image[] { Widgets.Picture("Perfect0", popup.transform), Widgets.Picture("Perfect1", popup.transform) };
		gameOver.finalBallsBloc = Widgets.UI("finalBallsBloc", popup.transform);
		gameOver.finalBalls = Widgets.Label("finalBalls", gameOver.finalBallsBloc.transform);
		gameOver.goldenPerfectBallIcon = Widgets.Picture("goldenPerfectBallIcon", popup.transform);
		gameOver.goldenPerfectBallIcon.enabled = false;
		gameOver.goldenPerfectBallText = Widgets.Label("goldenPerfectBallText", popup.transform);
		gameOver.goldenPerfectBallText.gameObject.SetActive(false);
		gameOver.playerIcon = Widgets.Picture("playerIcon", popup.transform);
		gameOver.CharacterTypeIcon = Widgets.Picture("CharacterTypeIcon", popup.transform);
		gameOver.clockIcon = Widgets.Picture("clockIcon", popup.transform);
		gameOver.clockValues = Widgets.Label("clockValues", popup.transform);
		gameOver.perfectBarToFill = Widgets.Picture("perfectBarToFill", popup.transform);
		gameOver.distanceResultForLadder = Widgets.Label("distanceResultForLadder", popup.transform);
		gameOver.newRecordTextForLadder = Widgets.Label("newRecordTextForLadder", popup.transform);
		gameOver.retryCurrentLevelButton = Widgets.MakeButton("RetryButton", popup.transform, gameOver.Retry);
		gameOver.nextLevelButton = Widgets.MakeButton("NextButton", popup.transform, gameOver.Next);
		Button mapButton = Widgets.MakeButton("MapButton", popup.transform, gameOver.BackToMap);
		Widgets.MakeButton("ShareButton", popup.transform, gameOver.ShareOnFacebook);

		// the retry (continue) dialog
		gameOver.confirmBoxBlackBGImage = Widgets.Shade("confirmShade", gameOverObject.transform);
		gameOver.confirmBoxBlackBGRect = gameOver.confirmBoxBlackBGImage.rectTransform;
		GameObject confirm = Widgets.Popup("confirmBox", gameOverObject.transform);
		gameOver.confirmBoxGameObject = confirm;
		LocaleTextGUI confirmTitle = Widgets.Locale(Widgets.Label("Title", confirm.transform), "[CONFIRM-RETRY-TITLE]");
		gameOver.confirmBoxText = Widgets.Label("Message", confirm.transform);
		gameOver.BuyRetry = Widgets.MakeButton("YesButton", confirm.transform, gameOver.OnConfirmDialogBox);
		gameOver.retryPriceText = Widgets.Label("retryPriceText", gameOver.BuyRetry.transform);
		gameOver.goldRetryIcon = Widgets.Picture("goldRetryIcon", gameOver.BuyRetry.transform);
		Button noButton = Widgets.MakeButton("NoButton", confirm.transform, gameOver.OnCloseConfirmBox);
		gameOver.videoButton = Widgets.MakeButton("VideoButton", confirm.transform, gameOver.OnWatchVideo).gameObject;
		GameObject topStats = Widgets.Popup("topStats", gameOverObject.transform);
		gameOver.topStats = topStats;
		gameOver.ballsText_topStats = Widgets.Label("ballsText_topStats", topStats.transform);
		gameOver.goldText_topStats = Widgets.Label("goldText_topStats", topStats.transform);

		// the HUD's fixed texts are translated with the results' ones (GameOverGUIManager.RefreshTexts, at Start)
		hudTexts.Add(confirmTitle);
		hudTexts.Add(Widgets.Locale(Widgets.Label("Text", noButton.transform), "[NO]"));
		hudTexts.Add(Widgets.Locale(Widgets.Label("Text", gameOver.retryCurrentLevelButton.transform), "[RESULTS-RETRY]"));
		hudTexts.Add(Widgets.Locale(Widgets.Label("Text", gameOver.nextLevelButton.transform), "[RESULTS-NEXT]"));
		hudTexts.Add(Widgets.Locale(Widgets.Label("Text", mapButton.transform), "[RESULTS-MAP]"));

		// the jail explanation, the first time a character is hurt
		gameOver.singleConfirmBoxBlackBGImage = Widgets.Shade("jailShade", gameOverObject.transform);
		gameOver.singleConfirmBoxBlackBGRect = gameOver.singleConfirmBoxBlackBGImage.rectTransform;
		GameObject single = Widgets.Popup("jailTutoBox", gameOverObject.transform);
		gameOver.singleConfirmBoxGameObject = single;
		Widgets.MakeButton("OkButton", single.transform, gameOver.OnCloseSingleConfirmBox);

		// the three-stars key
		gameOver.KeyOnThreeStars = Widgets.Picture("KeyOnThreeStars", popup.transform).rectTransform;
		gameOver.KeyOnThreeStars_Dummy_To = Widgets.UI("KeyOnThreeStars_Dummy_To", popup.transform).GetComponent<RectTransform>();
		gameOver.KeyOnThreeStars_Dummy_From = Widgets.UI("KeyOnThreeStars_Dummy_From", popup.transform).GetComponent<RectTransform>();

		// sharing an endless result
		gameOver.confirmBoxFacebookBlackBGImage = Widgets.Shade("facebookShade", gameOverObject.transform);
		gameOver.confirmBoxFacebookBlackBGRect = gameOver.confirmBoxFacebookBlackBGImage.rectTransform;
		GameObject facebook = Widgets.Popup("facebookBox", gameOverObject.transform);
		gameOver.confirmBoxFacebookGameObject = facebook;
		Widgets.MakeButton("PostButton", facebook.transform, gameOver.OnConfirmFacebookPost);
		Widgets.MakeButton("CloseButton", facebook.transform, gameOver.OnCloseConfirmBoxFacebook);
		return gameOver;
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

		riddle.PanelGrid = Widgets.UI("PanelGrid", miniGame.transform);
		riddle.PanelGrid.transform.localPosition = new Vector3(0f, -0.5f, 3f);
		// GameManager renames the buttons after their letters: Cells/Cell<row><column> mark the same places by a fixed name
		GameObject cells = Widgets.UI("Cells", miniGame.transform);
		cells.transform.localPosition = riddle.PanelGrid.transform.localPosition;
		for (int r = 0; r < 4; r++)
		{
			GameObject line = Widgets.UI("Line" + r, riddle.PanelGrid.transform);
			for (int c = 0; c < 4; c++)
			{
				Vector3 cellPosition = new Vector3(-0.75f + 0.5f * c, 0.75f - 0.5f * r, 0f);
				Widgets.UI("Cell" + r + c, cells.transform).transform.localPosition = cellPosition;
				GameObject button = Widgets.UI("Button" + r + c, line.transform);
				button.transform.localPosition = cellPosition;
				button.layer = RiddleLayer;
				button.AddComponent<Image>();
				BoxCollider box = button.AddComponent<BoxCollider>();
				box.size = new Vector3(0.4f, 0.4f, 0.1f);
				ButtonScript script = button.AddComponent<ButtonScript>();
				// the letter is the button's first Text (GameManager writes it through GetComponentInChildren<Text>)
				Widgets.Label("Letter", button.transform);
				script.LetterId = Widgets.Label("LetterId", button.transform);
				script.Line = Hidden(button, "Line");
			}
		}
		riddle.Hint = Hidden(miniGame, "Hint");

		GameObject timer = Widgets.UI("Timer", miniGame.transform);
		timer.AddComponent<Text>();
		riddle.timerObject = timer;
		riddle.timerBackGround = Widgets.Picture("timerBackGround", miniGame.transform);
		riddle.BarTimer = Widgets.Picture("BarTimer", miniGame.transform);
		riddle.BarTimer_Top = Widgets.Picture("BarTimer_Top", miniGame.transform);
		riddle.AnswerObject = Widgets.UI("AnswerObject", miniGame.transform);
		riddle.TextAnswer = Widgets.Label("TextAnswer", riddle.AnswerObject.transform);
		riddle.TextNumberLetter = Widgets.Label("TextNumberLetter", miniGame.transform);
		LocaleTextGUI numberLetter = Widgets.Locale(riddle.TextNumberLetter, "[RIDDLE-NB-LETTERS]");
		riddle.localizeTexts = new LocaleTextGUI[] { numberLetter };

		riddle.Tuto_PathImage = Widgets.Picture("Tuto_PathImage", miniGame.transform);
		riddle.Tuto_PathImage.gameObject.SetActive(false);
		riddle.Tuto_Hand = Widgets.Picture("Tuto_Hand", miniGame.transform);
		riddle.Tuto_Hand.gameObject.SetActive(false);
		// the tutorial hand goes over the buttons it clicks (10, 9, 13)
		riddle.TutoPos_1 = Widgets.UI("TutoPos_1", cells.transform.Find("Cell22"));
		riddle.TutoPos_2 = Widgets.UI("TutoPos_2", cells.transform.Find("Cell21"));
		riddle.TutoPos_3 = Widgets.UI("TutoPos_3", cells.transform.Find("Cell31"));

		Image blackBg = Widgets.Picture("BlackBlackingBG", miniGame.transform);
		riddle.BlackBlackingBG = blackBg.rectTransform;
		GameObject blocMid = Widgets.UI("BlocMid", miniGame.transform);
		blocMid.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -600f);
		riddle.BlocMid = blocMid.GetComponent<RectTransform>();
		riddle.RiddleInstructions = Widgets.Label("RiddleInstructions", blocMid.transform);
		GameObject blocDwarf = Widgets.UI("BlocDwarf", miniGame.transform);
		blocDwarf.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -600f);
		riddle.BlocDwarf = blocDwarf.GetComponent<RectTransform>();
		riddle.RiddleInstructions_Tuto = Widgets.Label("RiddleInstructions_Tuto", blocDwarf.transform);
		blocDwarf.SetActive(false);

		riddle.RiddleResultStatus = Widgets.Picture("RiddleResultStatus", miniGame.transform);
		riddle.RiddleResultStatus.gameObject.SetActive(false);

		// the age question, asked once
		riddle.confirmBoxBlackBGImage_AgeRequest = Widgets.Shade("ageShade", miniGame.transform);
		riddle.confirmBoxBlackBGRect_AgeRequest = riddle.confirmBoxBlackBGImage_AgeRequest.rectTransform;
		GameObject ageBox = Widgets.UI("AgeBox", miniGame.transform);
		LocaleTextGUI questionLocale = Widgets.Locale(Widgets.Label("Question", ageBox.transform), "[RIDDLE-AGE-QUESTION]");
		Button underTwelve = Widgets.MakeButton("UnderTwelveButton", ageBox.transform, delegate { riddle.OnChooseAgeInterval(0); });
		Button twelveAndMore = Widgets.MakeButton("TwelveAndMoreButton", ageBox.transform, delegate { riddle.OnChooseAgeInterval(1); });
		riddle.localizeTexts = new LocaleTextGUI[] {
			numberLetter, questionLocale,
			Widgets.Locale(Widgets.Label("Text", underTwelve.transform), "[RIDDLE-AGE-UNDER-12]"),
			Widgets.Locale(Widgets.Label("Text", twelveAndMore.transform), "[RIDDLE-AGE-12-AND-MORE]")
		};
		ageBox.SetActive(false);
		riddle.confirmBoxGameObject_AgeRequest = ageBox;
		Widgets.MakeButton("GiveUpButton", miniGame.transform, riddle.GiveUp_Riddle);
		return riddle;
	}

	// ---------------------------------------------------------------------------------------------------- helpers

	static Target_RunnerMetaData LaneTarget(GameObject runner, string name, float x)
	{
		GameObject lane = Widgets.Child(name, runner.transform, new Vector3(x, 0f, 0f));
		Target_RunnerMetaData target = lane.AddComponent<Target_RunnerMetaData>();
		target.mTransform = lane.transform;
		return target;
	}

	static GameObject Hidden(GameObject parent, string name)
	{
		GameObject go = parent.transform is RectTransform ? Widgets.UI(name, parent.transform) : Widgets.Child(name, parent.transform);
		go.SetActive(false);
		return go;
	}

	static AudioClip[] Clips(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
			clips[i] = Resources.Load<AudioClip>("Sounds/" + name + (i + 1));
		return clips;
	}
}
