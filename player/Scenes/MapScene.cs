// The "Map" scene as the Unity scene holds it: the district map (district and level nodes, Père Fouras access),
// the map HUD, the pre-run level box, the hints list, the world riddle board, the character board with its 3D preview
// and in-map shop, the Android back-key listener and the billing manager.
// Game references are wired here; the other engine-typed fields are left to the engine's serialized-field fill.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class MapScene
{
	public static void Build()
	{
		// --- character collection (its Awake sets the instance that PlayerSelectionManager.Awake reads)
		GameContent.CharacterCollection("CharacterCollectionManager");

		// --- camera: MapManager.AutoFocus moves MapMovementManager.target, the camera rides on it
		GameObject movementObject = new GameObject("MapMovement");
		MapMovementManager mapMovement = movementObject.AddComponent<MapMovementManager>();
		GameObject cameraTarget = Widgets.Child("CameraTarget", movementObject.transform);
		mapMovement.target = cameraTarget.transform;
		GameObject cameraObject = Widgets.Child("MainCamera", cameraTarget.transform, new Vector3(0f, 0f, -10f));
		cameraObject.tag = "MainCamera";
		Camera mainCamera = cameraObject.AddComponent<Camera>();
		mainCamera.orthographic = true;
		mainCamera.orthographicSize = 5f;

		// --- the 3D character preview: PlayerSelectionManager.InstantiateCharacterBody puts the gabarit at (-518.04, 438.063, 0)
		GameObject previewObject = new GameObject("CharacterPreviewCamera");
		previewObject.transform.position = new Vector3(-518.04f, 439f, -5f);
		Camera previewCamera = previewObject.AddComponent<Camera>();
		previewCamera.orthographic = true;
		previewCamera.orthographicSize = 1.5f;
		previewCamera.depth = 10f;

		// --- managers without a view
		TestCallXiti xiti = new GameObject("Xiti").AddComponent<TestCallXiti>();
		AchievementManager achievementManager = new GameObject("AchievementManager").AddComponent<AchievementManager>();
		MapManager mapManager = new GameObject("MapManager").AddComponent<MapManager>();
		MainMenuAndroid android = new GameObject("MainMenuAndroid").AddComponent<MainMenuAndroid>();
		android.plainColorForBlackBg = new Color(0f, 0f, 0f, 0.5f);
		android.transparentColorForBlackBg = new Color(0f, 0f, 0f, 0f);
		android.confirmBoxBlackBGImage = Widgets.Shade("QuitAppShade", android.transform);
		android.confirmBoxBlackBGRect = android.confirmBoxBlackBGImage.rectTransform;
		android.confirmBoxGameObject = Widgets.Popup("QuitAppBox", android.transform);
		InAppManager inApp = new GameObject("InAppManager").AddComponent<InAppManager>();

		// --- the world map: one node per district, a level node for each of its levels
		GameObject map = new GameObject("Map");
		DistrictNodeGUI[] districtNodes = new DistrictNodeGUI[GameContent.Districts.Length];
		for (int d = 0; d < districtNodes.Length; d++)
			districtNodes[d] = BuildDistrict(GameContent.Districts[d], d, map.transform, mapManager);

		// --- the canvas
		GameObject canvas = new GameObject("MapCanvas", typeof(RectTransform));
		canvas.AddComponent<Canvas>();

		// map HUD: balls / gold / stars, free-balls video buttons, home and shop buttons
		GameObject hud = Widgets.UI("Hud", canvas.transform);
		MapGUIManager mapGUI = hud.AddComponent<MapGUIManager>();
		mapGUI.ballsText = Widgets.Label("BallsText", hud.transform);
		mapGUI.moneyText = Widgets.Label("MoneyText", hud.transform);
		mapGUI.starsText = Widgets.Label("StarsText", hud.transform);
		mapGUI.freeBallsVideoButton = new Button[] { Widgets.MakeButton("FreeBallsVideoButton", hud.transform, null), Widgets.MakeButton("FreeBallsVideoButtonBig", hud.transform, null) };
		Widgets.MakeButton("HomeButton", hud.transform, mapGUI.OnPressHomeButton);
		Widgets.MakeButton("ShopButton", hud.transform, mapGUI.OnBuyGoldenBallsPressed);

		// district navigation and hints button
		mapManager.districtNameText = Widgets.Label("DistrictName", canvas.transform);
		mapManager.PrevDistrict = Widgets.MakeButton("PrevDistrictButton", canvas.transform, () => mapManager.OnChangeDistrict_ButtonPressed(-1));
		mapManager.NextDistrict = Widgets.MakeButton("NextDistrictButton", canvas.transform, () => mapManager.OnChangeDistrict_ButtonPressed(1));
		mapManager.Hints_Button = Widgets.MakeButton("HintsButton", canvas.transform, mapManager.OnHintsButton_Pressed);

		// pre-run level box (MapManager.Awake closes it); the play / character buttons belong to PlayerSelectionManager
		Image levelShade = Widgets.Picture("LevelShade", canvas.transform);
		levelShade.color = new Color(0f, 0f, 0f, 0f);
		mapManager.blackBg = levelShade.rectTransform;
		GameObject levelBox = Widgets.UI("LevelBox", canvas.transform);
		mapManager.confirmLevelBox = levelBox.GetComponent<RectTransform>();
		mapManager.confirmBoxLevelTitle = Widgets.Label("Title", levelBox.transform);
		mapManager.confirmBoxObjectiveTitle = Widgets.Label("ObjectiveTitle", levelBox.transform);
		mapManager.confirmBoxObjectiveIcon = Widgets.Picture("ObjectiveIcon", levelBox.transform);
		mapManager.stars = new Image[3];
		mapManager.numericObjectives = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			mapManager.stars[i] = Widgets.Picture("Star" + (i + 1), levelBox.transform);
			mapManager.numericObjectives[i] = Widgets.Label("Objective" + (i + 1), levelBox.transform);
		}
		mapManager.perfect = Widgets.Picture("Perfect", levelBox.transform);
		Widgets.MakeButton("CloseButton", levelBox.transform, mapManager.OnCloseConfirmBox);
		Button playButton = Widgets.MakeButton("PlayButton", levelBox.transform, null);
		Button selectPlayersButton = Widgets.MakeButton("ChooseCharacterButton", levelBox.transform, null);
		Image chosenCharacter = Widgets.Picture("ChosenCharacter", levelBox.transform);
		Image lockedCharacter = Widgets.Picture("LockedCharacter", levelBox.transform);
		lockedCharacter.gameObject.SetActive(false);
		Text clockValues = Widgets.Label("ClockValues", levelBox.transform);
		clockValues.gameObject.SetActive(false);

		// hints list (MapManager.Awake instantiates 15 HintGUI in the grid)
		GameObject hintsBox = Widgets.Popup("HintsBox", canvas.transform);
		hintsBox.SetActive(false);
		mapManager.hintsBox = hintsBox.GetComponent<RectTransform>();
		mapManager.Hints_Grid = Widgets.UI("Grid", hintsBox.transform).transform;
		Widgets.MakeButton("CloseButton", hintsBox.transform, mapManager.OnCloseHints);
		mapManager.hintPrefab = BuildHintPrefab();

		// world riddle: shade, board (RiddleWorldGUIManager), answer result box
		mapManager.blackBg_Transform = Widgets.Shade("RiddleShade", canvas.transform);
		RiddleWorldGUIManager riddle = BuildRiddleBoard(canvas.transform, mapManager, mapGUI);
		GameObject resultBox = Widgets.Popup("RiddleResultBox", canvas.transform);
		resultBox.SetActive(false);
		mapManager.riddleBoard_AnswerResult = resultBox.GetComponent<RectTransform>();
		mapManager.RiddleAnswer_ResultText = Widgets.Label("Text", resultBox.transform);
		Widgets.MakeButton("CloseButton", resultBox.transform, mapManager.OnCloseRiddleBoard_AnswerResult);

		// character selection
		PlayerSelectionManager selection = BuildPlayerSelection(canvas.transform, mapManager, mapGUI, android, inApp, achievementManager);
		selection.playButton = playButton;
		selection.selectPlayersButton = selectPlayersButton;
		selection.chosenCharacter = chosenCharacter;
		selection.lockedCharacter = lockedCharacter;
		selection.clockValues = clockValues;
		playButton.onClick.AddListener(selection.OnPressPlayButton);
		selectPlayersButton.onClick.AddListener(selection.OnDisplayPlayerSelectionBoard);
		foreach (Button freeBalls in mapGUI.freeBallsVideoButton)
			freeBalls.onClick.AddListener(selection.OnGetFreeBall);
		mapGUI.BallPacks_Rect = new RectTransform[selection.shopPacksData.Length];
		for (int i = 0; i < selection.shopPacksData.Length; i++)
			mapGUI.BallPacks_Rect[i] = (RectTransform)selection.shopPanelBoxGameObject.transform.GetChild(i);

		// --- references between the managers
		mapManager.playerSelectionBoard = selection;
		mapManager.districts = districtNodes;
		mapManager.mapMovement = mapMovement;
		mapManager.m_xiti = xiti;
		mapManager.riddleManager = riddle;
		mapMovement.mapManager = mapManager;
		mapMovement.playerSelectionBoard = selection;
		android.playerGUI = selection;
		inApp.guiManager = mapGUI;
		inApp.productsItemData = GameContent.RealMoneyItems;

		// the view starts on the first district
		cameraTarget.transform.position = districtNodes[0].Target.position;
	}

	// A district: DistrictNodeGUI with its focus point, level nodes, counters and the Père Fouras access (gate of the next district).
	static DistrictNodeGUI BuildDistrict(DistrictData district, int index, Transform map, MapManager mapManager)
	{
		GameObject districtObject = Widgets.Child("District" + (index + 1), map, new Vector3(index * 20f, 0f, 0f));
		DistrictNodeGUI node = districtObject.AddComponent<DistrictNodeGUI>();
		node.district = district;
		node.Target = Widgets.Child("Target", districtObject.transform).transform;

		node.levels = new LevelNodeGUI[district.levels.Length];
		for (int i = 0; i < node.levels.Length; i++)
			node.levels[i] = BuildLevelNode(i, districtObject.transform);

		node.accessBloc = Widgets.Child("AccessBloc", districtObject.transform, new Vector3(0f, -4.5f, 0f));
		GameObject fouras = Widgets.Child("PereFouras", node.accessBloc.transform);
		SpriteRenderer fourasSprite = fouras.AddComponent<SpriteRenderer>();
		fouras.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 0.2f);
		fouras.AddComponent<AudioSource>();
		PereFourasAccessWorldGUI access = fouras.AddComponent<PereFourasAccessWorldGUI>();
		access.Case = fourasSprite;
		access.halloTexture = Widgets.Child("Halo", fouras.transform);
		access.halloTexture.AddComponent<SpriteRenderer>();
		access.districtData = district;
		access.map = mapManager;
		access.mAudioSource = fouras.GetComponent<AudioSource>();
		node.accessWorld = access;

		node.keysText = Widgets.Child("KeysText", districtObject.transform).AddComponent<TextMesh>();
		node.indicesText = Widgets.Child("IndicesText", districtObject.transform).AddComponent<TextMesh>();
		return node;
	}

	// A level node: world-space sprite with a collider (OnMouseUpAsButton), number, stars, key, perfect, halo.
	static LevelNodeGUI BuildLevelNode(int index, Transform district)
	{
		// three a row, inside the portrait screen of the map camera (orthographic size 5)
		GameObject levelObject = Widgets.Child("Level" + (index + 1), district, new Vector3(-2f + (index % 3) * 2f, 3f - (index / 3) * 3f, 0f));
		SpriteRenderer sprite = levelObject.AddComponent<SpriteRenderer>();
		levelObject.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.2f);
		AudioSource audio = levelObject.AddComponent<AudioSource>();
		LevelNodeGUI node = levelObject.AddComponent<LevelNodeGUI>();
		node.mSpriteRenderer = sprite;
		node.mAudioSource = audio;
		node.Case = Widgets.Child("Case", levelObject.transform).AddComponent<SpriteRenderer>();
		node.mText = Widgets.Child("Number", levelObject.transform).AddComponent<TextMesh>();
		node.halloTexture = Widgets.Child("Halo", levelObject.transform);
		node.halloTexture.AddComponent<SpriteRenderer>();
		node.halloTexture.SetActive(false);
		node.keyObject = Widgets.Child("Key", levelObject.transform);
		node.keyObject.SetActive(false);
		node.perfectObject = Widgets.Child("Perfect", levelObject.transform);
		node.perfectObject.SetActive(false);
		node.stars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			node.stars[i] = Widgets.Child("Star" + (i + 1), levelObject.transform);
			node.stars[i].SetActive(false);
		}
		return node;
	}

	// The HintGUI prefab MapManager instantiates.
	static GameObject BuildHintPrefab()
	{
		GameObject prefab = Engine.NewPrefab("HintGUI");
		prefab.AddComponent<RectTransform>();
		HintGUI hint = prefab.AddComponent<HintGUI>();
		hint.Hint_Icon = Widgets.Picture("Icon", prefab.transform);
		hint.Hint_Icon_Index = Widgets.Picture("IconIndex", prefab.transform);
		hint.Index_Text = Widgets.Label("Index", prefab.transform);
		hint.Hint_Text = Widgets.Label("Hint", prefab.transform);
		hint.IconKnown_Color = Color.white;
		hint.IconUnKnown_Color = new Color(0.4f, 0.4f, 0.4f, 1f);
		hint.IndexKnown_Color = Color.white;
		hint.IndexUnKnown_Color = new Color(0.4f, 0.4f, 0.4f, 1f);
		return prefab;
	}

	// The Père Fouras board: RiddleWorldGUIManager on an always-active holder, the board itself closed.
	static RiddleWorldGUIManager BuildRiddleBoard(Transform canvas, MapManager mapManager, MapGUIManager mapGUI)
	{
		GameObject holder = Widgets.UI("RiddleWorld", canvas);
		RiddleWorldGUIManager riddle = holder.AddComponent<RiddleWorldGUIManager>();
		riddle.MapManager = mapManager;
		riddle.mapGUI = mapGUI;

		GameObject board = Widgets.Popup("RiddleBoard", holder.transform);
		board.SetActive(false);
		mapManager.riddleBoard = board.GetComponent<RectTransform>();
		riddle.Instructions_Text = Widgets.Label("Instructions", board.transform);
		Widgets.MakeButton("CloseButton", board.transform, mapManager.OnCloseRiddleBoard);

		GameObject answer = Widgets.UI("PanelAnswer", board.transform);
		riddle.Panel_Answer = answer;
		GameObject input = Widgets.UI("AnswerInput", answer.transform);
		input.AddComponent<Image>();
		InputField field = input.AddComponent<InputField>();
		riddle.Input_Riddle_Text = Widgets.Label("Text", input.transform);
		field.textComponent = riddle.Input_Riddle_Text;
		Widgets.MakeButton("ValidateButton", answer.transform, riddle.OnRiddle_AnswerValidated);
		riddle.Current_SkipButton = Widgets.MakeButton("SkipButton", answer.transform, riddle.OnRiddleSkipped);
		riddle.Current_SkipText_Price = Widgets.Label("Price", riddle.Current_SkipButton.transform);

		GameObject newChance = Widgets.UI("PanelNewChance", board.transform);
		riddle.Panel_NewChance = newChance;
		riddle.RemainingTime_Text = Widgets.Label("RemainingTime", newChance.transform);
		riddle.Cooldown_SkipButton = Widgets.MakeButton("SkipButton", newChance.transform, riddle.OnRiddleSkipped);
		riddle.Cooldown_SkipText_Price = Widgets.Label("Price", riddle.Cooldown_SkipButton.transform);
		riddle.Cooldown_NewChanceButton = Widgets.MakeButton("NewChanceButton", newChance.transform, riddle.OnRiddle_NewChance);
		riddle.Cooldown_NewChanceText_Price = Widgets.Label("Price", riddle.Cooldown_NewChanceButton.transform);
		riddle.Cooldown_VideoButton = Widgets.MakeButton("VideoButton", newChance.transform, riddle.OnRiddleWatchVideo);

		GameObject notEnoughKeys = Widgets.UI("PanelNotEnoughKeys", board.transform);
		riddle.Panel_NotEnoughKeys = notEnoughKeys;
		riddle.NotEnoughKeys_TextQty = Widgets.Label("KeysQty", notEnoughKeys.transform);
		return riddle;
	}

	// The character board (PlayerSelectionManager, map configuration), its confirm boxes and the in-map shop.
	static PlayerSelectionManager BuildPlayerSelection(Transform canvas, MapManager mapManager, MapGUIManager mapGUI,
		MainMenuAndroid android, InAppManager inApp, AchievementManager achievementManager)
	{
		GameObject root = Widgets.UI("PlayerSelection", canvas);
		PlayerSelectionManager selection = root.AddComponent<PlayerSelectionManager>();
		selection.QuickSelect = false;
		selection.EndlessMode = false;
		selection.CheckAtStart = true;
		selection.androidMenuListener = android;
		selection.mapGUI = mapGUI;
		selection.mapManager = mapManager;
		selection.inAppManager = inApp;
		selection.achievementManager = achievementManager;
		selection.plainColorForBlackBg = new Color(0f, 0f, 0f, 0.5f);
		selection.transparentColorForBlackBg = new Color(0f, 0f, 0f, 0f);
		selection.characterSelectedColor = Color.white;
		selection.noCharacterSelectedColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		selection.playerTypes = new PlayerType[] { PlayerType.STRENGTH, PlayerType.PERCEPTION, PlayerType.RESISTANCE, PlayerType.ATTRACTION };
		selection.skillIcons = new Sprite[4];	// by PlayerType: invincible, shield, time slow, magnet
		selection.shopPacksData = GameContent.BallPacks;
		List<LocaleTextGUI> localeTexts = new List<LocaleTextGUI>();

		// the board (closed: scale zero)
		selection.blackBg_playerBoard_image = Widgets.Shade("PlayerShade", root.transform);
		selection.blackBg_playerBoard_rect = selection.blackBg_playerBoard_image.rectTransform;
		GameObject board = Widgets.Popup("PlayerBoard", root.transform);
		selection.playerBoardPanel = board;
		selection.currentTabText = Widgets.Label("TypeTitle", board.transform);
		selection.prevButton = Widgets.MakeButton("PrevTypeButton", board.transform, selection.OnPrevPressed);
		selection.nextButton = Widgets.MakeButton("NextTypeButton", board.transform, selection.OnNextPressed);
		Widgets.MakeButton("CloseButton", board.transform, () => selection.OnClosePlayerBoard(false));
		Widgets.MakeButton("ShopButton", board.transform, selection.OnBuyGoldenBallsPressed);

		selection.playersGUI = Widgets.PlayerTiles(Widgets.UI("Players", board.transform).transform, "Player", Mathf.Max(4, GameContent.MostOfOneType(selection.playerTypes)), selection);

		// selected character: name, skill, special, preview rotation, jail
		selection.playerNameText = Widgets.Label("PlayerName", board.transform);
		selection.skillIcon = Widgets.Picture("SkillIcon", board.transform);
		selection.skillName = Widgets.Label("SkillName", board.transform);
		selection.skillDesc = Widgets.Label("SkillDesc", board.transform);
		selection.specialName = Widgets.Label("SpecialName", board.transform);
		selection.specialDesc = Widgets.Label("SpecialDesc", board.transform);
		selection.RotateLeftButton = Widgets.HeldButton("RotateLeftButton", board.transform, () => selection.OnStartRotateCharacterBody(-1), selection.OnStopRotateCharacterBody);
		selection.RotateRightButton = Widgets.HeldButton("RotateRightButton", board.transform, () => selection.OnStartRotateCharacterBody(1), selection.OnStopRotateCharacterBody);
		selection.Jail = Widgets.Picture("Jail", board.transform).gameObject;
		selection.Jail.SetActive(false);
		selection.cooldownBloc = Widgets.UI("CooldownBloc", board.transform);
		selection.cooldownQty = Widgets.Label("CooldownQty", selection.cooldownBloc.transform);

		GameObject panelBuy = Widgets.UI("PanelBuy", board.transform);
		selection.panelBuy = panelBuy;
		selection.ballsButton = Widgets.MakeButton("BallsButton", panelBuy.transform, selection.OnPressBuyWithLowCurrency);
		selection.ballsButtonText = Widgets.Label("Price", selection.ballsButton.transform);
		selection.goldButton = Widgets.MakeButton("GoldButton", panelBuy.transform, selection.OnPressBuyWithHighCurrency);
		selection.goldButtonText = Widgets.Label("Price", selection.goldButton.transform);
		selection.goldButtonOnly = Widgets.MakeButton("GoldButtonOnly", panelBuy.transform, selection.OnPressBuyWithHighCurrency);
		selection.goldButtonOnlyText = Widgets.Label("Price", selection.goldButtonOnly.transform);

		GameObject panelSelect = Widgets.UI("PanelSelect", board.transform);
		selection.panelSelect = panelSelect;
		Widgets.MakeButton("SelectButton", panelSelect.transform, selection.OnSelectPlayerForRun);

		GameObject panelRecup = Widgets.UI("PanelRecup", board.transform);
		selection.panelRecup = panelRecup;
		selection.timeLeft = Widgets.Label("TimeLeft", panelRecup.transform);
		selection.recupVideoPanel = Widgets.MakeButton("VideoPanel", panelRecup.transform, selection.OnWatchVideo).gameObject;
		selection.recupVideoPanelTimeLeftText = Widgets.Label("TimeLeft", selection.recupVideoPanel.transform);
		selection.recupVideoBigButton = Widgets.MakeButton("VideoBigButton", panelRecup.transform, selection.OnWatchVideo).gameObject;
		selection.recupGoldPanel = Widgets.MakeButton("GoldPanel", panelRecup.transform, () => selection.OnRetriveCharacter(true)).gameObject;
		selection.recupGoldPanelText = Widgets.Label("Price", selection.recupGoldPanel.transform);
		selection.recupGoldBigButton = Widgets.MakeButton("GoldBigButton", panelRecup.transform, () => selection.OnRetriveCharacter(true)).gameObject;
		selection.recupBallsPanel = Widgets.MakeButton("BallsPanel", panelRecup.transform, () => selection.OnRetriveCharacter(false)).gameObject;
		selection.recupBallsPanelText = Widgets.Label("Price", selection.recupBallsPanel.transform);
		selection.recupBallsBigButton = Widgets.MakeButton("BallsBigButton", panelRecup.transform, () => selection.OnRetriveCharacter(false)).gameObject;

		// single confirm box (not enough balls / gold)
		selection.singleConfirmBoxBlackBGImage = Widgets.Shade("SingleConfirmShade", root.transform);
		selection.singleConfirmBoxBlackBGRect = selection.singleConfirmBoxBlackBGImage.rectTransform;
		GameObject single = Widgets.Popup("SingleConfirmBox", root.transform);
		selection.singleConfirmBoxGameObject = single;
		localeTexts.Add(Widgets.Locale(Widgets.Label("Title", single.transform), "[CONFIRM-SINGLE-TITLE]"));
		selection.singleConfirmBoxText = Widgets.Label("Text", single.transform);
		Widgets.MakeButton("OkButton", single.transform, selection.OnCloseSingleConfirmBox);

		// confirm box (yes / no)
		selection.confirmBoxBlackBGImage = Widgets.Shade("ConfirmShade", root.transform);
		selection.confirmBoxBlackBGRect = selection.confirmBoxBlackBGImage.rectTransform;
		GameObject confirm = Widgets.Popup("ConfirmBox", root.transform);
		selection.confirmBoxGameObject = confirm;
		selection.confirmBoxText = Widgets.Label("Text", confirm.transform);
		localeTexts.Add(Widgets.Locale(Widgets.Label("Label", Widgets.MakeButton("YesButton", confirm.transform, selection.OnConfirmDialogBox).transform), "[YES]"));
		localeTexts.Add(Widgets.Locale(Widgets.Label("Label", Widgets.MakeButton("NoButton", confirm.transform, selection.OnCloseConfirmBox).transform), "[NO]"));

		// no connection box
		selection.ConnectionStatus_SingleConfirmBoxBlackBGImage = Widgets.Shade("NoConnectionShade", root.transform);
		selection.ConnectionStatus_SingleConfirmBoxBlackBGRect = selection.ConnectionStatus_SingleConfirmBoxBlackBGImage.rectTransform;
		GameObject noConnection = Widgets.Popup("NoConnectionBox", root.transform);
		selection.ConnectionStatus_SingleConfirmBoxGameObject = noConnection;
		Widgets.Label("Text", noConnection.transform);
		Widgets.MakeButton("OkButton", noConnection.transform, selection.OnCloseSingleConfirmBox_ConnectionStatus);

		// in-map shop: one ShopItemGUI per ball pack (BroadcastMessage "Activate" fills them); its children are MapGUIManager.BallPacks_Rect
		selection.shopPanelBlackBGImage = Widgets.Shade("ShopShade", root.transform);
		selection.shopPanelBlackBGRect = selection.shopPanelBlackBGImage.rectTransform;
		GameObject shop = Widgets.Popup("ShopPanel", root.transform);
		selection.shopPanelBoxGameObject = shop;
		for (int i = 0; i < selection.shopPacksData.Length; i++)
		{
			GameObject pack = Widgets.UI("Pack" + (i + 1), shop.transform);
			ShopItemGUI item = pack.AddComponent<ShopItemGUI>();
			item.itemData = selection.shopPacksData[i];
			item.icon = Widgets.Picture("Icon", pack.transform);
			item.itemName = Widgets.Label("Name", pack.transform);
			item.priceText = Widgets.Label("Value", pack.transform);
			item.timeToUpgradeText = Widgets.Label("RealPrice", pack.transform);
			int packIndex = i;
			item.buyButton = Widgets.MakeButton("BuyButton", pack.transform, () => selection.OnBuyPack_Pressed(packIndex));
			// a ball pack has no timed upgrade to complete nor purchase to restore: those buttons stay hidden
			item.completeButton = Widgets.MakeButton("CompleteButton", pack.transform, null);
			item.completeButton.gameObject.SetActive(false);
			item.restoreButton = Widgets.MakeButton("RestoreButton", pack.transform, null);
			item.restoreButton.gameObject.SetActive(false);
		}
		Widgets.MakeButton("CloseButton", shop.transform, selection.OnCloseShopPanel);

		selection.localeTexts = localeTexts.ToArray();
		return selection;
	}
}
