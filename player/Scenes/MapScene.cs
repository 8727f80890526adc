// The "Map" scene as the Unity scene holds it: the district map (district and level nodes, Père Fouras access),
// the map HUD, the pre-run level box, the hints list, the world riddle board, the character board with its 3D preview
// and in-map shop, the Android back-key listener and the billing manager.
// Game references are wired here; the other engine-typed fields are left to the engine's serialized-field fill.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class MapScene
{
	public static void Build()
	{
		// --- character collection (its Awake sets the instance that PlayerSelectionManager.Awake reads)
		GameObject collectionObject = new GameObject("CharacterCollectionManager");
		CharacterCollectionManager collection = collectionObject.AddComponent<CharacterCollectionManager>();
		collection.characterGlobalCollection = new List<CharacterData>(GameContent.Characters);
		collection.allExistingCharacters = new List<CharacterData>(GameContent.Characters);
		collection.cooldownTimeBonuses = GameContent.CooldownSkills;

		// --- camera: MapManager.AutoFocus moves MapMovementManager.target, the camera rides on it
		GameObject movementObject = new GameObject("MapMovement");
		MapMovementManager mapMovement = movementObject.AddComponent<MapMovementManager>();
		GameObject cameraTarget = Child("CameraTarget", movementObject.transform);
		mapMovement.target = cameraTarget.transform;
		GameObject cameraObject = Child("MainCamera", cameraTarget.transform);
		cameraObject.tag = "MainCamera";
		cameraObject.transform.localPosition = new Vector3(0f, 0f, -10f);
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
		android.confirmBoxBlackBGImage = Shade("QuitAppShade", android.transform);
		android.confirmBoxBlackBGRect = android.confirmBoxBlackBGImage.rectTransform;
		android.confirmBoxGameObject = Box("QuitAppBox", android.transform, true).gameObject;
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
		RectTransform hud = Ui("Hud", canvas.transform);
		MapGUIManager mapGUI = hud.gameObject.AddComponent<MapGUIManager>();
		mapGUI.ballsText = Label("BallsText", hud);
		mapGUI.moneyText = Label("MoneyText", hud);
		mapGUI.starsText = Label("StarsText", hud);
		mapGUI.freeBallsVideoButton = new Button[] { MakeButton("FreeBallsVideoButton", hud, null), MakeButton("FreeBallsVideoButtonBig", hud, null) };
		MakeButton("HomeButton", hud, mapGUI.OnPressHomeButton);
		MakeButton("ShopButton", hud, mapGUI.OnBuyGoldenBallsPressed);

		// district navigation and hints button
		mapManager.districtNameText = Label("DistrictName", canvas.transform);
		mapManager.PrevDistrict = MakeButton("PrevDistrictButton", canvas.transform, () => mapManager.OnChangeDistrict_ButtonPressed(-1));
		mapManager.NextDistrict = MakeButton("NextDistrictButton", canvas.transform, () => mapManager.OnChangeDistrict_ButtonPressed(1));
		mapManager.Hints_Button = MakeButton("HintsButton", canvas.transform, mapManager.OnHintsButton_Pressed);

		// pre-run level box (MapManager.Awake closes it); the play / character buttons belong to PlayerSelectionManager
		Image levelShade = Picture("LevelShade", canvas.transform);
		levelShade.color = new Color(0f, 0f, 0f, 0f);
		mapManager.blackBg = levelShade.rectTransform;
		RectTransform levelBox = Ui("LevelBox", canvas.transform);
		mapManager.confirmLevelBox = levelBox;
		mapManager.confirmBoxLevelTitle = Label("Title", levelBox);
		mapManager.confirmBoxObjectiveTitle = Label("ObjectiveTitle", levelBox);
		mapManager.confirmBoxObjectiveIcon = Picture("ObjectiveIcon", levelBox);
		mapManager.stars = new Image[3];
		mapManager.numericObjectives = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			mapManager.stars[i] = Picture("Star" + (i + 1), levelBox);
			mapManager.numericObjectives[i] = Label("Objective" + (i + 1), levelBox);
		}
		mapManager.perfect = Picture("Perfect", levelBox);
		MakeButton("CloseButton", levelBox, mapManager.OnCloseConfirmBox);
		Button playButton = MakeButton("PlayButton", levelBox, null);
		Button selectPlayersButton = MakeButton("ChooseCharacterButton", levelBox, null);
		Image chosenCharacter = Picture("ChosenCharacter", levelBox);
		Image lockedCharacter = Picture("LockedCharacter", levelBox);
		lockedCharacter.gameObject.SetActive(false);
		Text clockValues = Label("ClockValues", levelBox);
		clockValues.gameObject.SetActive(false);

		// hints list (MapManager.Awake instantiates 15 HintGUI in the grid)
		RectTransform hintsBox = Box("HintsBox", canvas.transform, false);
		mapManager.hintsBox = hintsBox;
		mapManager.Hints_Grid = Ui("Grid", hintsBox);
		MakeButton("CloseButton", hintsBox, mapManager.OnCloseHints);
		mapManager.hintPrefab = BuildHintPrefab();

		// world riddle: shade, board (RiddleWorldGUIManager), answer result box
		Image riddleShade = Picture("RiddleShade", canvas.transform);
		riddleShade.color = new Color(0f, 0f, 0f, 0f);
		riddleShade.enabled = false;
		mapManager.blackBg_Transform = riddleShade;
		RiddleWorldGUIManager riddle = BuildRiddleBoard(canvas.transform, mapManager, mapGUI);
		RectTransform resultBox = Box("RiddleResultBox", canvas.transform, false);
		mapManager.riddleBoard_AnswerResult = resultBox;
		mapManager.RiddleAnswer_ResultText = Label("Text", resultBox);
		MakeButton("CloseButton", resultBox, mapManager.OnCloseRiddleBoard_AnswerResult);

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
		GameObject districtObject = Child("District" + (index + 1), map);
		districtObject.transform.localPosition = new Vector3(index * 20f, 0f, 0f);
		DistrictNodeGUI node = districtObject.AddComponent<DistrictNodeGUI>();
		node.district = district;
		node.Target = Child("Target", districtObject.transform).transform;

		node.levels = new LevelNodeGUI[district.levels.Length];
		for (int i = 0; i < node.levels.Length; i++)
			node.levels[i] = BuildLevelNode(i, districtObject.transform);

		node.accessBloc = Child("AccessBloc", districtObject.transform);
		node.accessBloc.transform.localPosition = new Vector3(8f, 0f, 0f);
		GameObject fouras = Child("PereFouras", node.accessBloc.transform);
		SpriteRenderer fourasSprite = fouras.AddComponent<SpriteRenderer>();
		fouras.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 0.2f);
		fouras.AddComponent<AudioSource>();
		PereFourasAccessWorldGUI access = fouras.AddComponent<PereFourasAccessWorldGUI>();
		access.Case = fourasSprite;
		access.halloTexture = Child("Halo", fouras.transform);
		access.halloTexture.AddComponent<SpriteRenderer>();
		access.districtData = district;
		access.map = mapManager;
		access.mAudioSource = fouras.GetComponent<AudioSource>();
		node.accessWorld = access;

		node.keysText = Child("KeysText", districtObject.transform).AddComponent<TextMesh>();
		node.indicesText = Child("IndicesText", districtObject.transform).AddComponent<TextMesh>();
		return node;
	}

	// A level node: world-space sprite with a collider (OnMouseUpAsButton), number, stars, key, perfect, halo.
	static LevelNodeGUI BuildLevelNode(int index, Transform district)
	{
		GameObject levelObject = Child("Level" + (index + 1), district);
		levelObject.transform.localPosition = new Vector3(-4f + (index % 3) * 4f, 3f - (index / 3) * 3f, 0f);
		SpriteRenderer sprite = levelObject.AddComponent<SpriteRenderer>();
		levelObject.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.2f);
		AudioSource audio = levelObject.AddComponent<AudioSource>();
		LevelNodeGUI node = levelObject.AddComponent<LevelNodeGUI>();
		node.mSpriteRenderer = sprite;
		node.mAudioSource = audio;
		node.Case = Child("Case", levelObject.transform).AddComponent<SpriteRenderer>();
		node.mText = Child("Number", levelObject.transform).AddComponent<TextMesh>();
		node.halloTexture = Child("Halo", levelObject.transform);
		node.halloTexture.AddComponent<SpriteRenderer>();
		node.halloTexture.SetActive(false);
		node.keyObject = Child("Key", levelObject.transform);
		node.keyObject.SetActive(false);
		node.perfectObject = Child("Perfect", levelObject.transform);
		node.perfectObject.SetActive(false);
		node.stars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			node.stars[i] = Child("Star" + (i + 1), levelObject.transform);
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
		hint.Hint_Icon = Picture("Icon", prefab.transform);
		hint.Hint_Icon_Index = Picture("IconIndex", prefab.transform);
		hint.Index_Text = Label("Index", prefab.transform);
		hint.Hint_Text = Label("Hint", prefab.transform);
		hint.IconKnown_Color = Color.white;
		hint.IconUnKnown_Color = new Color(0.4f, 0.4f, 0.4f, 1f);
		hint.IndexKnown_Color = Color.white;
		hint.IndexUnKnown_Color = new Color(0.4f, 0.4f, 0.4f, 1f);
		return prefab;
	}

	// The Père Fouras board: RiddleWorldGUIManager on an always-active holder, the board itself closed.
	static RiddleWorldGUIManager BuildRiddleBoard(Transform canvas, MapManager mapManager, MapGUIManager mapGUI)
	{
		RectTransform holder = Ui("RiddleWorld", canvas);
		RiddleWorldGUIManager riddle = holder.gameObject.AddComponent<RiddleWorldGUIManager>();
		riddle.MapManager = mapManager;
		riddle.mapGUI = mapGUI;

		RectTransform board = Box("RiddleBoard", holder, false);
		mapManager.riddleBoard = board;
		riddle.Instructions_Text = Label("Instructions", board);
		MakeButton("CloseButton", board, mapManager.OnCloseRiddleBoard);

		RectTransform answer = Ui("PanelAnswer", board);
		riddle.Panel_Answer = answer.gameObject;
		RectTransform input = Ui("AnswerInput", answer);
		input.gameObject.AddComponent<Image>();
		InputField field = input.gameObject.AddComponent<InputField>();
		riddle.Input_Riddle_Text = Label("Text", input);
		field.textComponent = riddle.Input_Riddle_Text;
		MakeButton("ValidateButton", answer, riddle.OnRiddle_AnswerValidated);
		riddle.Current_SkipButton = MakeButton("SkipButton", answer, riddle.OnRiddleSkipped);
		riddle.Current_SkipText_Price = Label("Price", riddle.Current_SkipButton.transform);

		RectTransform newChance = Ui("PanelNewChance", board);
		riddle.Panel_NewChance = newChance.gameObject;
		riddle.RemainingTime_Text = Label("RemainingTime", newChance);
		riddle.Cooldown_SkipButton = MakeButton("SkipButton", newChance, riddle.OnRiddleSkipped);
		riddle.Cooldown_SkipText_Price = Label("Price", riddle.Cooldown_SkipButton.transform);
		riddle.Cooldown_NewChanceButton = MakeButton("NewChanceButton", newChance, riddle.OnRiddle_NewChance);
		riddle.Cooldown_NewChanceText_Price = Label("Price", riddle.Cooldown_NewChanceButton.transform);
		riddle.Cooldown_VideoButton = MakeButton("VideoButton", newChance, riddle.OnRiddleWatchVideo);

		RectTransform notEnoughKeys = Ui("PanelNotEnoughKeys", board);
		riddle.Panel_NotEnoughKeys = notEnoughKeys.gameObject;
		riddle.NotEnoughKeys_TextQty = Label("KeysQty", notEnoughKeys);
		return riddle;
	}

	// The character board (PlayerSelectionManager, map configuration), its confirm boxes and the in-map shop.
	static PlayerSelectionManager BuildPlayerSelection(Transform canvas, MapManager mapManager, MapGUIManager mapGUI,
		MainMenuAndroid android, InAppManager inApp, AchievementManager achievementManager)
	{
		RectTransform root = Ui("PlayerSelection", canvas);
		PlayerSelectionManager selection = root.gameObject.AddComponent<PlayerSelectionManager>();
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
		selection.blackBg_playerBoard_image = Shade("PlayerShade", root);
		selection.blackBg_playerBoard_rect = selection.blackBg_playerBoard_image.rectTransform;
		RectTransform board = Box("PlayerBoard", root, true);
		selection.playerBoardPanel = board.gameObject;
		selection.currentTabText = Label("TypeTitle", board);
		selection.prevButton = MakeButton("PrevTypeButton", board, selection.OnPrevPressed);
		selection.nextButton = MakeButton("NextTypeButton", board, selection.OnNextPressed);
		MakeButton("CloseButton", board, () => selection.OnClosePlayerBoard(false));
		MakeButton("ShopButton", board, selection.OnBuyGoldenBallsPressed);

		RectTransform tiles = Ui("Players", board);
		int tileCount = 4;
		foreach (PlayerType type in selection.playerTypes)
		{
			int count = 0;
			foreach (CharacterData c in GameContent.Characters)
				if (c.playerType == type)
					count++;
			tileCount = Mathf.Max(tileCount, count);
		}
		selection.playersGUI = new PlayerSelectChoiceGUI[tileCount];
		for (int i = 0; i < tileCount; i++)
		{
			Button tileButton = MakeButton("Player" + (i + 1), tiles, null);
			PlayerSelectChoiceGUI tile = tileButton.gameObject.AddComponent<PlayerSelectChoiceGUI>();
			tileButton.onClick.AddListener(tile.OnPressOnPlayer);
			tile.selectionManager = selection;
			tile.button = tileButton;
			tile.playerIcon = Picture("Icon", tileButton.transform);
			tile.statusIcon = Picture("Status", tileButton.transform);
			tile.clockValues = Label("Clock", tileButton.transform);
			tile.playerName = Label("Name", tileButton.transform);
			tile.selectedColor = Color.white;
			tile.normalColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			selection.playersGUI[i] = tile;
		}

		// selected character: name, skill, special, preview rotation, jail
		selection.playerNameText = Label("PlayerName", board);
		selection.skillIcon = Picture("SkillIcon", board);
		selection.skillName = Label("SkillName", board);
		selection.skillDesc = Label("SkillDesc", board);
		selection.specialName = Label("SpecialName", board);
		selection.specialDesc = Label("SpecialDesc", board);
		selection.RotateLeftButton = MakeButton("RotateLeftButton", board, null).gameObject;
		selection.RotateRightButton = MakeButton("RotateRightButton", board, null).gameObject;
		selection.Jail = Picture("Jail", board).gameObject;
		selection.Jail.SetActive(false);
		selection.cooldownBloc = Ui("CooldownBloc", board).gameObject;
		selection.cooldownQty = Label("CooldownQty", selection.cooldownBloc.transform);

		RectTransform panelBuy = Ui("PanelBuy", board);
		selection.panelBuy = panelBuy.gameObject;
		selection.ballsButton = MakeButton("BallsButton", panelBuy, selection.OnPressBuyWithLowCurrency);
		selection.ballsButtonText = Label("Price", selection.ballsButton.transform);
		selection.goldButton = MakeButton("GoldButton", panelBuy, selection.OnPressBuyWithHighCurrency);
		selection.goldButtonText = Label("Price", selection.goldButton.transform);
		selection.goldButtonOnly = MakeButton("GoldButtonOnly", panelBuy, selection.OnPressBuyWithHighCurrency);
		selection.goldButtonOnlyText = Label("Price", selection.goldButtonOnly.transform);

		RectTransform panelSelect = Ui("PanelSelect", board);
		selection.panelSelect = panelSelect.gameObject;
		MakeButton("SelectButton", panelSelect, selection.OnSelectPlayerForRun);

		RectTransform panelRecup = Ui("PanelRecup", board);
		selection.panelRecup = panelRecup.gameObject;
		selection.timeLeft = Label("TimeLeft", panelRecup);
		selection.recupVideoPanel = MakeButton("VideoPanel", panelRecup, selection.OnWatchVideo).gameObject;
		selection.recupVideoPanelTimeLeftText = Label("TimeLeft", selection.recupVideoPanel.transform);
		selection.recupVideoBigButton = MakeButton("VideoBigButton", panelRecup, selection.OnWatchVideo).gameObject;
		selection.recupGoldPanel = MakeButton("GoldPanel", panelRecup, () => selection.OnRetriveCharacter(true)).gameObject;
		selection.recupGoldPanelText = Label("Price", selection.recupGoldPanel.transform);
		selection.recupGoldBigButton = MakeButton("GoldBigButton", panelRecup, () => selection.OnRetriveCharacter(true)).gameObject;
		selection.recupBallsPanel = MakeButton("BallsPanel", panelRecup, () => selection.OnRetriveCharacter(false)).gameObject;
		selection.recupBallsPanelText = Label("Price", selection.recupBallsPanel.transform);
		selection.recupBallsBigButton = MakeButton("BallsBigButton", panelRecup, () => selection.OnRetriveCharacter(false)).gameObject;

		// single confirm box (not enough balls / gold)
		selection.singleConfirmBoxBlackBGImage = Shade("SingleConfirmShade", root);
		selection.singleConfirmBoxBlackBGRect = selection.singleConfirmBoxBlackBGImage.rectTransform;
		RectTransform single = Box("SingleConfirmBox", root, true);
		selection.singleConfirmBoxGameObject = single.gameObject;
		localeTexts.Add(Locale("Title", single, "[CONFIRM-SINGLE-TITLE]"));
		selection.singleConfirmBoxText = Label("Text", single);
		MakeButton("OkButton", single, selection.OnCloseSingleConfirmBox);

		// confirm box (yes / no)
		selection.confirmBoxBlackBGImage = Shade("ConfirmShade", root);
		selection.confirmBoxBlackBGRect = selection.confirmBoxBlackBGImage.rectTransform;
		RectTransform confirm = Box("ConfirmBox", root, true);
		selection.confirmBoxGameObject = confirm.gameObject;
		selection.confirmBoxText = Label("Text", confirm);
		localeTexts.Add(Locale("Label", MakeButton("YesButton", confirm, selection.OnConfirmDialogBox).transform, "[YES]"));
		localeTexts.Add(Locale("Label", MakeButton("NoButton", confirm, selection.OnCloseConfirmBox).transform, "[NO]"));

		// no connection box
		selection.ConnectionStatus_SingleConfirmBoxBlackBGImage = Shade("NoConnectionShade", root);
		selection.ConnectionStatus_SingleConfirmBoxBlackBGRect = selection.ConnectionStatus_SingleConfirmBoxBlackBGImage.rectTransform;
		RectTransform noConnection = Box("NoConnectionBox", root, true);
		selection.ConnectionStatus_SingleConfirmBoxGameObject = noConnection.gameObject;
		Label("Text", noConnection);
		MakeButton("OkButton", noConnection, selection.OnCloseSingleConfirmBox_ConnectionStatus);

		// in-map shop: one ShopItemGUI per ball pack (BroadcastMessage "Activate" fills them); its children are MapGUIManager.BallPacks_Rect
		selection.shopPanelBlackBGImage = Shade("ShopShade", root);
		selection.shopPanelBlackBGRect = selection.shopPanelBlackBGImage.rectTransform;
		RectTransform shop = Box("ShopPanel", root, true);
		selection.shopPanelBoxGameObject = shop.gameObject;
		for (int i = 0; i < selection.shopPacksData.Length; i++)
		{
			RectTransform pack = Ui("Pack" + (i + 1), shop);
			ShopItemGUI item = pack.gameObject.AddComponent<ShopItemGUI>();
			item.itemData = selection.shopPacksData[i];
			item.icon = Picture("Icon", pack);
			item.itemName = Label("Name", pack);
			item.priceText = Label("Value", pack);
			item.timeToUpgradeText = Label("RealPrice", pack);
			int packIndex = i;
			item.buyButton = MakeButton("BuyButton", pack, () => selection.OnBuyPack_Pressed(packIndex));
		}
		MakeButton("CloseButton", shop, selection.OnCloseShopPanel);

		selection.localeTexts = localeTexts.ToArray();
		return selection;
	}

	// --- helpers

	static GameObject Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	static RectTransform Ui(string name, Transform parent)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return (RectTransform)go.transform;
	}

	// A popup closed as the scene holds it: scale zero ("open" tests compare localScale with Vector3.zero).
	static RectTransform Box(string name, Transform parent, bool active)
	{
		RectTransform box = Ui(name, parent);
		box.localScale = Vector3.zero;
		box.gameObject.SetActive(active);
		return box;
	}

	static Text Label(string name, Transform parent)
	{
		return Ui(name, parent).gameObject.AddComponent<Text>();
	}

	static Image Picture(string name, Transform parent)
	{
		return Ui(name, parent).gameObject.AddComponent<Image>();
	}

	// A black background faded in by LeanTween.alpha, off while its box is closed.
	static Image Shade(string name, Transform parent)
	{
		Image image = Picture(name, parent);
		image.color = new Color(0f, 0f, 0f, 0f);
		image.enabled = false;
		return image;
	}

	// A button as the scene holds it: its Image as target graphic, its OnClick bound to what the scene calls.
	static Button MakeButton(string name, Transform parent, UnityAction onClick)
	{
		Image image = Picture(name, parent);
		Button button = image.gameObject.AddComponent<Button>();
		button.targetGraphic = image;
		if (onClick != null)
			button.onClick.AddListener(onClick);
		return button;
	}

	static LocaleTextGUI Locale(string name, Transform parent, string key)
	{
		Text text = Label(name, parent);
		LocaleTextGUI locale = text.gameObject.AddComponent<LocaleTextGUI>();
		locale.text = text;
		locale.locale_key = key;
		return locale;
	}
}
