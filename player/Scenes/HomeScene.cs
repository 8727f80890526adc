// Scene "Home" as the Unity scene holds it: the persistent DataManager object (it destroys itself when one survives from an
// earlier load) and the main menu: MainMenuManager with its HUD, options, shops, popups, the Défi de Blanche panel,
// the endless mode board and its quick character selection, the back-key router and the in-app purchase manager.
// Game references are wired here, and the buttons' OnClick as the inspector sets them; engine-typed fields left empty are
// filled by the engine, as a scene's widgets.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class HomeScene
{
	static readonly Color BlackBgColor = new Color(0f, 0f, 0f, 0.75f);
	static readonly Color TransparentColor = new Color(0f, 0f, 0f, 0f);

	static List<LocaleTextGUI> menuLocaleTexts;

	public static void Build()
	{
		menuLocaleTexts = new List<LocaleTextGUI>();

		BuildDataManager();

		GameContent.CharacterCollection("CharacterCollection");

		AchievementManager achievementManager = new GameObject("AchievementManager").AddComponent<AchievementManager>();

		MainMenuAndroid android = new GameObject("MainMenuAndroid").AddComponent<MainMenuAndroid>();
		InAppManager inApp = new GameObject("InAppManager").AddComponent<InAppManager>();

		GameObject menuRoot = Widgets.UI("MainMenu", null);
		MainMenuManager menu = menuRoot.AddComponent<MainMenuManager>();

		// back key router
		android.mainMenuManager = menu;
		android.plainColorForBlackBg = BlackBgColor;
		android.transparentColorForBlackBg = TransparentColor;
		Image quitBg = Widgets.Shade("QuitAppBlackBg", android.transform);
		android.confirmBoxBlackBGImage = quitBg;
		android.confirmBoxBlackBGRect = quitBg.rectTransform;
		android.confirmBoxGameObject = Widgets.Popup("QuitAppBox", android.transform);
		Localized("Text", android.confirmBoxGameObject.transform, "[QUIT-APP-CONFIRM]");
		Localized("Label", Widgets.MakeButton("YesButton", android.confirmBoxGameObject.transform, android.OnExitGame).transform, "[YES]");
		Localized("Label", Widgets.MakeButton("NoButton", android.confirmBoxGameObject.transform, android.OnCloseConfirmBox).transform, "[NO]");

		// in-app purchases
		inApp.shopMenu = menu;
		inApp.productsItemData = GameContent.RealMoneyItems;
		inApp.waitingForBuyingToBeComplete = Widgets.UI("WaitingForPurchase", inApp.transform);

		menu.androidMenuListener = android;
		menu.inAppManager = inApp;
		menu.achievementManager = achievementManager;
		menu.selectedTabColor = Color.white;
		menu.unSelectedTabColor = Color.grey;
		menu.Option_GreenColor = Color.green;
		menu.Option_RedColor = Color.red;
		menu.plainColorForRewardPanel = BlackBgColor;
		menu.transparentColorForRewardPanel = TransparentColor;
		menu.plainColorForBlackBg = BlackBgColor;
		menu.transparentColorForBlackBg = TransparentColor;
		menu.textFromColor = new Color(1f, 1f, 1f, 0f);
		menu.textToColor = Color.white;
		menu.normalColor = ColorBlock.defaultColorBlock;
		ColorBlock highlight = ColorBlock.defaultColorBlock;
		highlight.normalColor = Color.yellow;
		menu.highlightColor = highlight;

		menu.shopItemsData = GameContent.InventoryItems;
		menu.shopSkillsData = GameContent.Skills;
		menu.shopItemSkillsData = GameContent.ItemSkills;
		menu.shopPacksData = GameContent.BallPacks;
		menu.shopPacksData_divers = GameContent.Packs;

		menu.ShopBalls_Boyards_Xiti = Xiti("Xiti_ShopBoyards", menuRoot.transform, "boutique_boyards");
		menu.ShopBalls_Packs_Xiti = Xiti("Xiti_ShopPacks", menuRoot.transform, "boutique_packs");
		menu.ShopSkills_Skills_Xiti = Xiti("Xiti_ShopSkills", menuRoot.transform, "boutique_competences");
		menu.ShopSkills_Items_Xiti = Xiti("Xiti_ShopItems", menuRoot.transform, "boutique_objets");

		BuildHud(menu, menuRoot.transform);
		BuildOptions(menu, menuRoot.transform);
		BuildShop(menu, menuRoot.transform);
		BuildShopPacks(menu, menuRoot.transform);
		BuildPopups(menu, menuRoot.transform);
		BuildCode(menu, menuRoot.transform);
		BuildDailyReward(menu, menuRoot.transform, android);
		QuickPlayersSelectionManager quickSelect = Widgets.QuickSelect(menuRoot.transform, true, BlackBgColor, menuLocaleTexts);
		quickSelect.androidMenuListener = android;
		quickSelect.mainMenu = menu;
		BuildEndless(menu, menuRoot.transform, quickSelect);
		android.quickSelectManager = quickSelect;

		menu.particles_OnBoyardBought = Widgets.UI("BoyardParticles", menuRoot.transform).AddComponent<ParticleSystem>();
		menu.guiAudioSource = Widgets.UI("GuiAudio", menuRoot.transform).AddComponent<AudioSource>();

		menu.localeTexts = menuLocaleTexts.ToArray();
	}

	// The DataManager object: the game's data and the persistent managers, its two music players and the loading screen prefab.
	static void BuildDataManager()
	{
		GameObject go = new GameObject("DataManager");
		DataManager dataManager = go.AddComponent<DataManager>();
		go.AddComponent<TimeManager>();
		PlayerDataManager playerDataManager = go.AddComponent<PlayerDataManager>();
		go.AddComponent<SocialManager>();
		GameCenterLocalManager gameCenter = go.AddComponent<GameCenterLocalManager>();
		go.AddComponent<LocalizationManager>();
		go.AddComponent<UrbanAirshipBehaviour>();

		dataManager.ambianceController = Music("AmbianceController", go.transform);
		dataManager.musicController = Music("MusicController", go.transform);
		dataManager.splashScreenPrefab = LoadingScreenPrefab();
		dataManager.loadingDataPrefab = Engine.NewPrefab("LoadingData");

		dataManager.runnerData = RunnerContent.Runner;
		dataManager.districts = GameContent.Districts;
		dataManager.powerUps = GameContent.PowerUps;
		dataManager.shopItems = GameContent.ShopItems;
		dataManager.rewardItems = GameContent.RewardItems;
		dataManager.rewardItems_StrongValue = GameContent.RewardItemsStrong;
		dataManager.codeRewards = GameContent.CodeRewards;
		dataManager.runBonuses = GameContent.RunBonuses;
		dataManager.achievements = GameContent.Achievements;
		dataManager.genericBonusData = GameContent.GenericBonus;
		dataManager.LadderModeData = GameContent.Ladder;

		// test flags: only the shop's local-currency purchases are on (MainMenuManager.OnConfirmDialogBox needs it)
		dataManager.ShopForTest = true;
		dataManager.LadderMode = false;
		dataManager.LadderModeTest = false;
		dataManager.AccessUnlockedForTest = false;
		dataManager.GodModeOn = false;
		dataManager.testParticularPlayer = false;

		playerDataManager.premiumPackData = GameContent.PremiumPack;
		playerDataManager.allStarsPackData = GameContent.AllStarsPack;

		gameCenter.LeaderboardsGlobalIdentifiers = new string[GameContent.Districts.Length];
		for (int i = 0; i < GameContent.Districts.Length; i++)
			gameCenter.LeaderboardsGlobalIdentifiers[i] = "leaderboard_district_" + (i + 1);
		gameCenter.AllWorld_LeaderboardIdentifier = "leaderboard_all_districts";
	}

	static MusicController Music(string name, Transform parent)
	{
		GameObject go = Widgets.Child(name, parent);
		go.AddComponent<AudioSource>();
		return go.AddComponent<MusicController>();
	}

	// DataManager.splashScreenPrefab: the loading screen (LevelLoader) with its camera (off until a load) and the canvas that
	// camera renders.
	static GameObject LoadingScreenPrefab()
	{
		GameObject prefab = Engine.NewPrefab("LoadingScreen");
		LevelLoader loader = prefab.AddComponent<LevelLoader>();

		GameObject cameraObject = Widgets.Child("LoadingCamera", prefab.transform);
		loader.mCamera = cameraObject.AddComponent<Camera>();
		cameraObject.SetActive(false);

		GameObject canvas = Widgets.UI("LoadingCanvas", cameraObject.transform);
		loader.mCanvasRect = canvas.GetComponent<RectTransform>();
		loader.whiteBackground = Widgets.Picture("WhiteBackground", canvas.transform);
		loader.logo = Widgets.Picture("Logo", canvas.transform);
		loader.rotateLogo = Widgets.Picture("RotateLogo", canvas.transform);
		loader.text = Widgets.Label("LoadingTip", canvas.transform);
		loader.supText = Widgets.Label("SupText", canvas.transform);
		loader.whiteBackground.color = new Color(1f, 1f, 1f, 0f);
		loader.logo.color = new Color(1f, 1f, 1f, 0f);
		loader.rotateLogo.color = new Color(1f, 1f, 1f, 0f);
		loader.text.color = new Color(0f, 0f, 0f, 0f);
		loader.TrucsDeMerdeAFade = new Image[0];
		loader.randomTexts = new string[] { "[LOADING-TIP-1]", "[LOADING-TIP-2]", "[LOADING-TIP-3]" };
		return prefab;
	}

	// The main menu HUD (MainMenuHud): counters, play / shops / défi / options buttons.
	static void BuildHud(MainMenuManager menu, Transform parent)
	{
		GameObject hud = Widgets.UI("Hud", parent);
		menu.MainMenuHud = hud;
		menu.MainMenuObjectsToDisable_OnEndless = new GameObject[] { hud };

		menu.ballsText = Widgets.Label("BallsText", hud.transform);
		menu.moneyText = Widgets.Label("MoneyText", hud.transform);
		menu.starsText = Widgets.Label("StarsText", hud.transform);

		Button play = Widgets.MakeButton("PlayButton", hud.transform, menu.OnPlayButtonPressed);
		Localized("Label", play.transform, "[MENU-PLAY]");

		Button shop = Widgets.MakeButton("ShopButton", hud.transform, menu.OnShopButtonPressed);
		menu.shopButton = shop.GetComponent<Image>();
		Localized("Label", shop.transform, "[MENU-SHOP]");
		menu.capsuleShopButton = Widgets.Picture("CapsuleShopButton", shop.transform);
		menu.nbShopItemsToBuy = Widgets.Label("NbShopItemsToBuy", menu.capsuleShopButton.transform);

		Button shopPacks = Widgets.MakeButton("ShopPacksButton", hud.transform, menu.OnShop_Packs_ButtonPressed);
		menu.shopButton_Packs = shopPacks.GetComponent<Image>();
		Localized("Label", shopPacks.transform, "[MENU-SHOP-GOLD-BUTTON]");

		Button options = Widgets.MakeButton("OptionsButton", hud.transform, menu.OnSettingsButtonPressed);
		Localized("Label", options.transform, "[MENU-OPTIONS]");

		menu.DailyRewardButton = Widgets.MakeButton("DailyRewardButton", hud.transform, menu.OnPlayDailyReward);
		menu.DailyRewardButton_Text = Widgets.Label("DailyRewardButtonText", menu.DailyRewardButton.transform);
		menu.DailyRewardButton_Icon = Widgets.Picture("DailyRewardButtonIcon", menu.DailyRewardButton.transform);
		menu.dailyRewardText = menu.DailyRewardButton_Text.GetComponent<RectTransform>();

		menu.freeBallsVideoButton = new Button[2];
		menu.freeBallsVideoButton[0] = Widgets.MakeButton("FreeBallsVideoButton", hud.transform, menu.OnGetFreeBall);

		menu.SocialShit_Button = Widgets.MakeButton("GameServicesButton", hud.transform, menu.OnConnectToGameCenterButton_Pressed);
		menu.panelSocialShit = Widgets.UI("GameServicesPanel", hud.transform);
		Widgets.MakeButton("LeaderboardsButton", menu.panelSocialShit.transform, menu.OnLeaderboardsButtonPressed);
		Widgets.MakeButton("AchievementsButton", menu.panelSocialShit.transform, menu.OnAchievementsButtonPressed);
		menu.panelSocialShit.SetActive(false);
		menu.shareButton = Widgets.MakeButton("ShareButton", hud.transform, menu.OnShareButtonPressed);
		Widgets.MakeButton("MoreGamesButton", hud.transform, menu.OnMoreGamesPressed);
		Widgets.MakeButton("TeamButton", hud.transform, menu.OnTeamButtonPressed);
	}

	static void BuildOptions(MainMenuManager menu, Transform parent)
	{
		Image bg = Widgets.Shade("OptionsBlackBg", parent);
		menu.blackBg_image = bg;
		menu.blackBg_options = bg.rectTransform;

		GameObject panel = Widgets.Popup("OptionsPanel", parent);
		menu.optionsPanel = panel;
		Localized("Title", panel.transform, "[MENU-OPTIONS]");

		Button sound = Widgets.MakeButton("SoundButton", panel.transform, menu.OnToggleSound);
		Localized("Label", sound.transform, "[OPT-MUSIC]");
		menu.soundButton_Image = sound.GetComponent<Image>();
		menu.soundButton_Text = Widgets.Label("State", sound.transform);

		Button soundFX = Widgets.MakeButton("SoundFXButton", panel.transform, menu.OnToggleSound_FX);
		Localized("Label", soundFX.transform, "[OPT-SOUND-FX]");
		menu.soundFX_Button_Image = soundFX.GetComponent<Image>();
		menu.soundFX_Button_Text = Widgets.Label("State", soundFX.transform);

		Button notif = Widgets.MakeButton("NotificationsButton", panel.transform, menu.OnToggleNotifications);
		Localized("Label", notif.transform, "[OPT-NOTIFICATIONS]");
		menu.notifButton_Image = notif.GetComponent<Image>();
		menu.notifButton_Text = Widgets.Label("State", notif.transform);

		Button flag = Widgets.MakeButton("LanguageButton", panel.transform, menu.OnChangeFlag);
		Localized("Label", flag.transform, "[OPT-LANGUAGE]");
		menu.flagImage = Widgets.Picture("Flag", flag.transform);

		Localized("Label", Widgets.MakeButton("CodeButton", panel.transform, menu.OnCodePressed).transform, "[OPT-CODE]");
		Localized("Label", Widgets.MakeButton("CreditsButton", panel.transform, menu.OnPressOnCredits).transform, "[OPT-CREDITS]");
		Localized("Label", Widgets.MakeButton("NewsButton", panel.transform, menu.OnPressOnNouveautes).transform, "[OPT-NEWS]");
		Localized("Label", Widgets.MakeButton("EraseButton", panel.transform, menu.OnPressOnEraseProgression).transform, "[OPT-ERASE]");
		Widgets.MakeButton("CloudButton", panel.transform, menu.OnTryToLoadSavesFromCloud_ButtonPressed);
		Widgets.MakeButton("SupportButton", panel.transform, menu.DisplaySupport);
		Widgets.MakeButton("CloseButton", panel.transform, menu.OnCloseOptions);

		menu.creditsGameObject = Widgets.UI("CreditsPanel", panel.transform);
		Widgets.MakeButton("CloseButton", menu.creditsGameObject.transform, menu.OnCloseCredits);
		menu.creditsGameObject.SetActive(false);
		menu.nouveautesGameObject = Widgets.UI("NewsPanel", panel.transform);
		Widgets.MakeButton("CloseButton", menu.nouveautesGameObject.transform, menu.OnCloseNouveautes);
		menu.nouveautesGameObject.SetActive(false);
	}

	// The upgrade shop: tab 0 power-up skills, tab 1 items (super start, item skills), tab 2 bundles bought with gold.
	static void BuildShop(MainMenuManager menu, Transform parent)
	{
		Image bg = Widgets.Shade("ShopBlackBg", parent);
		menu.blackBg_shop_image = bg;
		menu.blackBg_shop_rect = bg.rectTransform;

		GameObject panel = Widgets.Popup("ShopPanel", parent);
		menu.shopPanel = panel;

		Widgets.MakeButton("CloseButton", panel.transform, menu.OnCloseShop);
		menu.tabs_panels = Tabs(panel.transform, new string[] { "SkillsPanel", "ItemsPanel", "LocalPacksPanel" },
			new string[] { "[MENU-SHOP-SKILLS]", "[MENU-SHOP-ITEMS]", "[MENU-SHOP-LOCAL-PACKS]" },
			new UnityAction[] { menu.OnPressTab_1, menu.OnPressTab_2, menu.OnPressTab_3 }, out menu.tabs_texts, out menu.tabs_images);

		menu.capsuleSkillsItems = Widgets.Picture("CapsuleSkills", menu.tabs_texts[0].transform);
		menu.nbSkillsToBuy = Widgets.Label("NbSkillsToBuy", menu.capsuleSkillsItems.transform);
		menu.capsuleShopItems = Widgets.Picture("CapsuleItems", menu.tabs_texts[1].transform);
		menu.nbItemsToBuy = Widgets.Label("NbItemsToBuy", menu.capsuleShopItems.transform);

		// shopSkillsData[i]: OnUpgradeSkill_(i+1)_Pressed, finish now OnCompleteSkillUpgrade(i)
		UnityAction[] skillActions = { menu.OnUpgradeSkill_1_Pressed, menu.OnUpgradeSkill_2_Pressed, menu.OnUpgradeSkill_3_Pressed, menu.OnUpgradeSkill_4_Pressed };
		for (int i = 0; i < GameContent.Skills.Length; i++)
		{
			int index = i;
			ShopEntry("Skill_" + (i + 1), menu.tabs_panels[0].transform, GameContent.Skills[i], skillActions[i], () => menu.OnCompleteSkillUpgrade(index));
		}

		// shopItemsData[0]: OnBuyItem_1_Pressed; shopItemSkillsData[i]: OnUpgradeItemSkill_(i+1)_Pressed, OnCompleteItemSkillUpgrade(i)
		ShopEntry("Item_1", menu.tabs_panels[1].transform, GameContent.InventoryItems[0], menu.OnBuyItem_1_Pressed, null);
		UnityAction[] itemSkillActions = { menu.OnUpgradeItemSkill_1_Pressed, menu.OnUpgradeItemSkill_2_Pressed, menu.OnUpgradeItemSkill_3_Pressed };
		for (int i = 0; i < GameContent.ItemSkills.Length; i++)
		{
			int index = i;
			ShopEntry("ItemSkill_" + (i + 1), menu.tabs_panels[1].transform, GameContent.ItemSkills[i], itemSkillActions[i], () => menu.OnCompleteItemSkillUpgrade(index));
		}

		// bundles bought with gold: shopPacksData_divers[0] and [1] (OnBuyPack_Divers_Pressed 0 / 1)
		ShopEntry("Pack_1", menu.tabs_panels[2].transform, GameContent.Packs[0], () => menu.OnBuyPack_Divers_Pressed(0), null);
		ShopEntry("Pack_2", menu.tabs_panels[2].transform, GameContent.Packs[1], () => menu.OnBuyPack_Divers_Pressed(1), null);

		menu.tabs_panels[1].SetActive(false);
		menu.tabs_panels[2].SetActive(false);
	}

	// The gold shop: tab 0 premium and all-stars packs (shopPacksData_divers[2], [3]), tab 1 gold packs (shopPacksData), real money.
	static void BuildShopPacks(MainMenuManager menu, Transform parent)
	{
		Image bg = Widgets.Shade("ShopPacksBlackBg", parent);
		menu.blackBg_shop_image_packs = bg;
		menu.blackBg_shop_rect_packs = bg.rectTransform;

		GameObject panel = Widgets.Popup("ShopPacksPanel", parent);
		menu.shopPanel_packs = panel;

		Widgets.MakeButton("CloseButton", panel.transform, menu.OnCloseShop_Packs);
		menu.tabs_panels_packs = Tabs(panel.transform, new string[] { "PacksPanel", "GoldPanel" }, new string[] { "[MENU-SHOP-PACKS]", "[MENU-SHOP-GOLD]" },
			new UnityAction[] { menu.OnPressTab_4, menu.OnPressTab_5 }, out menu.tabs_texts_packs, out menu.tabs_images_packs);

		// shopPacksData_divers[2] and [3], real money (OnBuyPack_Divers_Pressed 2 / 3); the menu's own restore buttons
		// (OnRestorePremiumPack_Pressed), ShopItemGUI hides the entries' restore button
		ShopItemGUI premium = ShopEntry("Premium", menu.tabs_panels_packs[0].transform, GameContent.Packs[2], () => menu.OnBuyPack_Divers_Pressed(2), null);
		menu.buyPremiumPack_Button = premium.buyButton;
		menu.restorePremiumPack_Button = Widgets.MakeButton("RestorePremiumButton", menu.tabs_panels_packs[0].transform, () => menu.OnRestorePremiumPack_Pressed(0));
		ShopItemGUI allStars = ShopEntry("AllStars", menu.tabs_panels_packs[0].transform, GameContent.Packs[3], () => menu.OnBuyPack_Divers_Pressed(3), null);
		menu.buyAllStarsPack_Button = allStars.buyButton;
		menu.restoreAllStarsPack_Button = Widgets.MakeButton("RestoreAllStarsButton", menu.tabs_panels_packs[0].transform, () => menu.OnRestorePremiumPack_Pressed(1));

		// shopPacksData[i]: OnBuyBallPack_Pressed(i), real money
		menu.BallPacks_Rect = new RectTransform[GameContent.BallPacks.Length];
		for (int i = 0; i < GameContent.BallPacks.Length; i++)
		{
			int index = i;
			menu.BallPacks_Rect[i] = ShopEntry("GoldPack_" + (i + 1), menu.tabs_panels_packs[1].transform, GameContent.BallPacks[i], () => menu.OnBuyBallPack_Pressed(index), null).GetComponent<RectTransform>();
		}

		menu.freeBallsVideoButton[1] = Widgets.MakeButton("FreeBallsVideoButton", menu.tabs_panels_packs[1].transform, menu.OnGetFreeBall);

		menu.tabs_panels_packs[0].SetActive(false);
	}

	// A shop's tabs: Tab_1.. (the button, its image and label) and the panel each shows.
	static GameObject[] Tabs(Transform panel, string[] panelNames, string[] keys, UnityAction[] actions, out Button[] buttons, out Image[] images)
	{
		buttons = new Button[keys.Length];
		images = new Image[keys.Length];
		GameObject[] panels = new GameObject[keys.Length];
		for (int i = 0; i < keys.Length; i++)
		{
			buttons[i] = Widgets.MakeButton("Tab_" + (i + 1), panel, actions[i]);
			images[i] = buttons[i].GetComponent<Image>();
			Localized("Label", buttons[i].transform, keys[i]);
			panels[i] = Widgets.UI(panelNames[i], panel);
		}
		return panels;
	}

	// One shop entry (ShopItemGUI) wired to its item. localeTexts: [0] name, [1] description, [2] a skill's current value ("%X%");
	// a gold pack's [0] is the "free" label.
	static ShopItemGUI ShopEntry(string name, Transform parent, ShopItemData data, UnityAction onBuy, UnityAction onComplete)
	{
		GameObject go = Widgets.UI(name, parent);
		ShopItemGUI entry = go.AddComponent<ShopItemGUI>();
		entry.itemData = data;
		entry.levelOnSPrite_Color = Color.white;
		entry.levelOffSPrite_Color = Color.grey;

		string descriptionKey = data.name.Substring(0, data.name.Length - 1) + "-DESCRIPTION]";
		entry.itemName = Widgets.Label("Name", go.transform);
		entry.itemDescription = Widgets.Label("Description", go.transform);
		entry.icon = Widgets.Picture("Icon", go.transform);
		entry.priceText = Widgets.Label("Price", go.transform);
		entry.qty_text = Widgets.Label("Quantity", go.transform);
		entry.buyButton = Widgets.MakeButton("BuyButton", go.transform, onBuy);
		entry.restoreButton = Widgets.MakeButton("RestoreButton", go.transform, null);
		entry.restoreButton.gameObject.SetActive(false);	// the packs' own restore buttons do it (RestorePremiumButton...)
		// the timed upgrade's "complete now", shown by a skill's entry while it upgrades
		entry.completeButton = Widgets.MakeButton("CompleteButton", go.transform, onComplete);
		entry.completeButton.gameObject.SetActive(false);

		ShopSkillData skill = data as ShopSkillData;
		if (skill != null)
		{
			entry.hasLevels = true;
			Text value = Widgets.Label("Value", go.transform);
			entry.localeTexts = new LocaleTextGUI[] {
				Widgets.Locale(entry.itemName, data.name),
				Widgets.Locale(entry.itemDescription, descriptionKey),
				Widgets.Locale(value, "[SHOP-SKILLS-VALUE]")
			};
			entry.timeToUpgradeText = Widgets.Label("UpgradeDuration", go.transform);
			entry.priceText_ToRemain = Widgets.Label("PriceToComplete", entry.completeButton.transform);
			entry.completeUpgradeText = Widgets.Label("Label", entry.completeButton.transform);
			entry.timeLeft = Widgets.Label("TimeLeft", entry.completeButton.transform);
			GameObject levels = Widgets.UI("Levels", go.transform);
			entry.levels = new Image[skill.prices.Length];
			for (int i = 0; i < entry.levels.Length; i++)
				entry.levels[i] = Widgets.Picture("Level_" + (i + 1), levels.transform);
		}
		else if (data is ShopBallsPackData)
		{
			entry.hasLevels = false;
			entry.levels = new Image[0];
			Text free = Widgets.Label("FreeLabel", go.transform);
			entry.localeTexts = new LocaleTextGUI[] { Widgets.Locale(free, "[SHOP-PACK-FREE]"), Widgets.Locale(entry.itemName, data.name) };
			entry.timeToUpgradeText = Widgets.Label("RealPrice", go.transform);
		}
		else
		{
			entry.hasLevels = false;
			entry.levels = new Image[0];
			entry.localeTexts = new LocaleTextGUI[] { Widgets.Locale(entry.itemName, data.name), Widgets.Locale(entry.itemDescription, descriptionKey) };
			if (data.moneyType == MoneyType.REAL_MONEY)
			{
				// the store's price; the local price label is not shown
				entry.timeToUpgradeText = Widgets.Label("RealPrice", go.transform);
				entry.priceText.gameObject.SetActive(false);
			}
		}
		return entry;
	}

	// The menu's popups (opened by scaling them from zero) and their black backgrounds.
	static void BuildPopups(MainMenuManager menu, Transform parent)
	{
		Image bg;

		bg = Widgets.Shade("SingleConfirmBlackBg", parent);
		menu.singleConfirmBoxBlackBGImage = bg;
		menu.singleConfirmBoxBlackBGRect = bg.rectTransform;
		menu.singleConfirmBoxGameObject = Widgets.Popup("SingleConfirmBox", parent);
		Localized("Title", menu.singleConfirmBoxGameObject.transform, "[CONFIRM-SINGLE-TITLE]");
		menu.singleConfirmBoxText = Widgets.Label("Text", menu.singleConfirmBoxGameObject.transform);
		Widgets.MakeButton("OkButton", menu.singleConfirmBoxGameObject.transform, menu.OnCloseSingleConfirmBox);

		bg = Widgets.Shade("ConfirmBlackBg", parent);
		menu.confirmBoxBlackBGImage = bg;
		menu.confirmBoxBlackBGRect = bg.rectTransform;
		menu.confirmBoxGameObject = Widgets.Popup("ConfirmBox", parent);
		menu.confirmBoxText = Widgets.Label("Text", menu.confirmBoxGameObject.transform);
		Localized("Label", Widgets.MakeButton("YesButton", menu.confirmBoxGameObject.transform, menu.OnConfirmDialogBox).transform, "[YES]");
		Localized("Label", Widgets.MakeButton("NoButton", menu.confirmBoxGameObject.transform, menu.OnCloseConfirmBox).transform, "[NO]");

		bg = Widgets.Shade("PatchNoteBlackBg", parent);
		menu.singleConfirmBoxBlackBGImage_patchNote = bg;
		menu.singleConfirmBoxBlackBGRect_patchNote = bg.rectTransform;
		GameObject patchNote = Widgets.Popup("PatchNoteBox", parent);
		menu.singleConfirmBoxGameObject_patchNote = patchNote;
		menu.singleConfirmBoxText_patchNote = Widgets.Label("Text", patchNote.transform);
		menu.version_text = Widgets.Label("Version", patchNote.transform);
		menu.logoRefund = Widgets.Picture("LogoRefund", patchNote.transform);
		menu.logoRefund.gameObject.SetActive(false);
		menu.patchNote_yesButton = Widgets.MakeButton("YesButton", patchNote.transform, menu.OnConfirmDialogBox_patchNote).gameObject;
		menu.patchNote_noButton = Widgets.MakeButton("NoButton", patchNote.transform, menu.OnCloseSingleConfirmBox_patchNote).gameObject;
		menu.patchNote_nextButton = Widgets.MakeButton("NextButton", patchNote.transform, menu.OnNextPatchNote_Pressed).gameObject;
		menu.nextButton_text = Widgets.Label("Label", menu.patchNote_nextButton.transform);

		bg = Widgets.Shade("PotentialItemBlackBg", parent);
		menu.singleConfirmBoxBlackBGImage_potentialItem = bg;
		menu.singleConfirmBoxBlackBGRect_potentialItem = bg.rectTransform;
		GameObject potential = Widgets.Popup("PotentialItemBox", parent);
		menu.singleConfirmBoxGameObject_potentialItem = potential;
		menu.potentialItemIcon = Widgets.Picture("Icon", potential.transform);
		menu.singleConfirmBoxText_potentialItem = Widgets.Label("Text", potential.transform);
		menu.singleConfirmBoxText_potentialItem2 = Widgets.Label("Confirmation", potential.transform);
		Localized("Label", Widgets.MakeButton("YesButton", potential.transform, menu.OnConfirmDialogBox_potentialItem).transform, "[YES]");
		Localized("Label", Widgets.MakeButton("NoButton", potential.transform, menu.OnCloseSingleConfirmBox_potentialItem).transform, "[NO]");

		bg = Widgets.Shade("ModeChoiceBlackBg", parent);
		menu.singleConfirmBoxBlackBGImage_modeChoice = bg;
		menu.singleConfirmBoxBlackBGRect_modeChoice = bg.rectTransform;
		GameObject modeChoice = Widgets.Popup("ModeChoiceBox", parent);
		menu.singleConfirmBoxGameObject_modeChoice = modeChoice;
		menu.singleConfirmBoxText_modeChoice = Localized("Text", modeChoice.transform, "[MENU-MODE-CHOICE]");
		Button adventure = Widgets.MakeButton("AdventureButton", modeChoice.transform, menu.OnConfirmDialogBox_modeChoice_Story);
		Localized("Label", adventure.transform, "[MENU-MODE-ADVENTURE]");
		menu.AdventureMode_GlowImage = Widgets.Picture("Glow", adventure.transform);
		menu.AdventureMode_GlowImage.enabled = false;
		Button endless = Widgets.MakeButton("EndlessButton", modeChoice.transform, menu.OnConfirmDialogBox_modeChoice_Endless);
		Localized("Label", endless.transform, "[MENU-MODE-ENDLESS]");
		menu.EndlessMode_GlowImage = Widgets.Picture("Glow", endless.transform);
		menu.EndlessMode_GlowImage.enabled = false;
		Widgets.MakeButton("CloseButton", modeChoice.transform, menu.OnCloseSingleConfirmBox_modeChoice);

		bg = Widgets.Shade("NoConnectionBlackBg", parent);
		menu.ConnectionStatus_SingleConfirmBoxBlackBGImage = bg;
		menu.ConnectionStatus_SingleConfirmBoxBlackBGRect = bg.rectTransform;
		menu.ConnectionStatus_SingleConfirmBoxGameObject = Widgets.Popup("NoConnectionBox", parent);
		Localized("Text", menu.ConnectionStatus_SingleConfirmBoxGameObject.transform, "[MENU-NO-CONNECTION]");
		Widgets.MakeButton("OkButton", menu.ConnectionStatus_SingleConfirmBoxGameObject.transform, menu.OnCloseSingleConfirmBox_ConnectionStatus);

		bg = Widgets.Shade("CloudBlackBg", parent);
		menu.ConfirmBox_CloudOverwrite_BlackBGImage = bg;
		menu.ConfirmBox_CloudOverwrite_RectTransform = bg.rectTransform;
		menu.ConfirmBox_CloudOverwrite_GameObject = Widgets.Popup("CloudBox", parent);
		Localized("Text", menu.ConfirmBox_CloudOverwrite_GameObject.transform, "[CLOUD-CONFIRM]");
		Localized("Label", Widgets.MakeButton("YesButton", menu.ConfirmBox_CloudOverwrite_GameObject.transform, menu.OnConfirmConfirmBox_Cloud).transform, "[YES]");
		Localized("Label", Widgets.MakeButton("NoButton", menu.ConfirmBox_CloudOverwrite_GameObject.transform, menu.OnCloseConfirmBox_Cloud).transform, "[NO]");
	}

	// The gift code board (opened from the options) and the reward panel it shows.
	static void BuildCode(MainMenuManager menu, Transform parent)
	{
		menu.blackBg_Transform = Widgets.Shade("CodeBlackBg", parent);

		GameObject board = Widgets.Popup("CodeBoard", parent);
		menu.codeBoard = board.GetComponent<RectTransform>();
		Localized("Title", board.transform, "[CODE-TITLE]");
		menu.codeInput = Widgets.UI("CodeInput", board.transform).AddComponent<InputField>();
		menu.codeBoard_ResultText = Widgets.Label("ResultText", board.transform);
		Button validate = Widgets.MakeButton("ValidateButton", board.transform, menu.OnCodeValidate);
		Localized("Label", validate.transform, "[YES]");
		Widgets.MakeButton("CloseButton", board.transform, menu.OnCloseRiddleBoard_AnswerResult);
		board.SetActive(false);

		GameObject reward = Widgets.UI("RewardCodePanel", parent);
		menu.RewardCode_Panel = reward;
		menu.rewardBlackBG_Code = Widgets.Picture("BlackBg", reward.transform);
		menu.rewardQtyTtextTitle_Code = Localized("Title", reward.transform, "[CODE-VALIDATION-CORRECT]");
		menu.rewardCode_SingleIcon = Widgets.Picture("Icon", reward.transform);
		menu.rewardQtyTtext_Code = Widgets.Label("Quantity", reward.transform);
		menu.rewardCode_DualIcon_1 = Widgets.Picture("Icon_1", reward.transform);
		menu.rewardQtyTtext_Code_Dual_1 = Widgets.Label("Quantity_1", reward.transform);
		menu.rewardCode_DualIcon_2 = Widgets.Picture("Icon_2", reward.transform);
		menu.rewardQtyTtext_Code_Dual_2 = Widgets.Label("Quantity_2", reward.transform);
		reward.SetActive(false);
	}

	// The Défi de Blanche panel (shown by MainMenuManager under the wind transition) with the DefiDeBlanche roulette on it.
	static void BuildDailyReward(MainMenuManager menu, Transform parent, MainMenuAndroid android)
	{
		GameObject panel = Widgets.UI("DailyRewardPanel", parent);
		menu.dailyRewardPanel = panel;
		menu.dailyRewardCanvasGroup = panel.AddComponent<CanvasGroup>();

		DefiDeBlanche defi = panel.AddComponent<DefiDeBlanche>();
		menu.DefiDeBlanche = defi;
		android.DefiDeBlanche = defi;
		defi.MainMenuManager = menu;
		defi.chance_Skills = GameContent.ChanceSkills;
		defi.plainColorForBlackBg = BlackBgColor;
		defi.transparentColorForBlackBg = TransparentColor;

		GameObject wheel = Widgets.UI("Wheel", panel.transform);
		defi.WheelAnimator = wheel.AddComponent<Animator>();
		defi.WheelMeshRenderer = wheel.AddComponent<MeshRenderer>();
		defi.BallMeshRenderer = Widgets.UI("Ball", wheel.transform).AddComponent<MeshRenderer>();
		defi.mAudio = wheel.AddComponent<AudioSource>();

		Image choiceBg = Widgets.Shade("ColorChoiceBlackBg", panel.transform);
		defi.confirmBoxDisplayed_defi_BlackBGImage = choiceBg;
		defi.confirmBoxDisplayed_defi_BlackBGRect = choiceBg.rectTransform;
		defi.confirmBoxDisplayed_defi_GameObject = Widgets.Popup("ColorChoiceBox", panel.transform);
		Localized("Text", defi.confirmBoxDisplayed_defi_GameObject.transform, "[DEFI-CHOOSE-COLOR]");
		Widgets.MakeButton("BlueButton", defi.confirmBoxDisplayed_defi_GameObject.transform, () => defi.OnChoose_Color(0));
		Widgets.MakeButton("WhiteButton", defi.confirmBoxDisplayed_defi_GameObject.transform, () => defi.OnChoose_Color(1));
		Widgets.MakeButton("CloseButton", defi.confirmBoxDisplayed_defi_GameObject.transform, defi.OnCloseDefiDeBlanche);

		Image tutoBg = Widgets.Shade("DefiTutoBlackBg", panel.transform);
		defi.singleConfirmBoxBlackBGImage = tutoBg;
		defi.singleConfirmBoxBlackBGRect = tutoBg.rectTransform;
		defi.singleConfirmBoxGameObject = Widgets.Popup("DefiTutoBox", panel.transform);
		Localized("Text", defi.singleConfirmBoxGameObject.transform, "[DEFI-TUTO]");
		Widgets.MakeButton("OkButton", defi.singleConfirmBoxGameObject.transform, defi.OnCloseDefiTuto);

		menu.rewardBlackBG = Widgets.Picture("RewardBlackBg", panel.transform);
		menu.rewardQtyTtextTitle = Localized("RewardTitle", panel.transform, "[DEFI-REWARD-TITLE]");
		menu.rewardIcon = Widgets.Picture("RewardIcon", panel.transform);
		menu.rewardQtyTtext = Widgets.Label("RewardQuantity", panel.transform);
		menu.rewardQtyTtext.gameObject.SetActive(false);

		panel.SetActive(false);
	}

	// The endless mode: EndlessModeGUIManager (always there, MainMenuManager calls its Init before showing the panel)
	// and the panel it drives (districts to choose, the new-run slot, the day's tries).
	static void BuildEndless(MainMenuManager menu, Transform parent, QuickPlayersSelectionManager quickSelect)
	{
		EndlessModeGUIManager endless = Widgets.UI("EndlessMode", parent).AddComponent<EndlessModeGUIManager>();
		menu.endlessModeManager = endless;
		endless.quickSelectManager = quickSelect;

		GameObject panel = Widgets.UI("EndlessModePanel", parent);
		menu.EndlessModePanel = panel;
		menu.mainMenuPanel = menu.MainMenuHud.GetComponent<RectTransform>();
		menu.endlessMenuPanel = panel.GetComponent<RectTransform>();
		Widgets.MakeButton("BackButton", panel.transform, () => menu.OnCancelEndlessMode(false));
		Widgets.MakeButton("BuyGoldenBallsButton", panel.transform, menu.OnBuyGoldenBallsPressed);

		GameObject districts = Widgets.UI("Districts", panel.transform);
		endless.endlessDistricts = new EndlessModeDistrictGUIElement[GameContent.Districts.Length];
		for (int i = 0; i < GameContent.Districts.Length; i++)
		{
			GameObject districtObject = Widgets.UI("District_" + (i + 1), districts.transform);
			EndlessModeDistrictGUIElement element = districtObject.AddComponent<EndlessModeDistrictGUIElement>();
			element.data = GameContent.Districts[i];
			districtObject.AddComponent<Image>();
			element.mButton = districtObject.AddComponent<Button>();
			element.mButton.onClick.AddListener(() => endless.ChooseDistrict(element));
			Localized("Name", districtObject.transform, GameContent.Districts[i].districtName);
			element.lockedBloc = Widgets.UI("Locked", districtObject.transform);
			element.selectedBloc = Widgets.UI("Selected", districtObject.transform);
			element.selectedBloc.SetActive(false);
			endless.endlessDistricts[i] = element;
		}
		endless.astuceChooseDistrictText = Localized("ChooseDistrictTip", panel.transform, "[ENDLESS-CHOOSE-DISTRICT]");

		GameObject runStatus = Widgets.UI("RunStatus", panel.transform);
		endless.runStatusCanvasGroup = runStatus.AddComponent<CanvasGroup>();
		endless.remainingPlayersText = Widgets.Label("RemainingTries", runStatus.transform);
		endless.timeLeftText = Widgets.Label("TimeLeft", runStatus.transform);

		// the row of slots: the new-run slot, under its own parent as the day's tries copied from it
		GameObject tries = Widgets.UI("Tries", runStatus.transform);
		GameObject slot = Widgets.UI("NewRunSlot", Widgets.UI("Slot", tries.transform).transform);
		EndlessModeGUIRunElement runElement = slot.AddComponent<EndlessModeGUIRunElement>();
		slot.AddComponent<Image>();
		runElement.mButton = slot.AddComponent<Button>();
		runElement.lastSlotBloc = Widgets.UI("LastSlot", slot.transform);
		runElement.lastSlotBloc.SetActive(false);
		runElement.characterIcon = Widgets.Picture("CharacterIcon", slot.transform);
		runElement.characterName = Widgets.Label("CharacterName", slot.transform);
		endless.Button_NewRun = runElement;

		endless.Button_NewRun_2 = Widgets.MakeButton("NewRunButton", runStatus.transform, null);
		Localized("Label", endless.Button_NewRun_2.transform, "[MENU-PLAY]");
		endless.Button_NewRun_2.gameObject.SetActive(false);

		endless.boardBloc = Widgets.UI("Board", panel.transform);
		endless.boardBloc.SetActive(false);

		panel.SetActive(false);
	}

	// ---- widgets

	// a label whose text MainMenuManager.RefreshTexts puts from its key
	static Text Localized(string name, Transform parent, string key)
	{
		Text t = Widgets.Label(name, parent);
		menuLocaleTexts.Add(Widgets.Locale(t, key));
		return t;
	}

	static TestCallXiti Xiti(string name, Transform parent, string screenName)
	{
		TestCallXiti xiti = Widgets.UI(name, parent).AddComponent<TestCallXiti>();
		xiti.screenName = screenName;
		xiti.chapter1 = "boutique";
		return xiti;
	}
}
