// The game's content (the assets a Unity project holds under Assets/ and the scenes reference):
// districts and levels, characters, power-ups, shop items, rewards, promo codes, run bonuses, achievements,
// ladder (endless) data. The plainest working set, built in code as ScriptableObjects.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameContent
{
	public static DistrictData[] Districts;
	public static CharacterData[] Characters;
	public static PowerUpData[] PowerUps;             // DataManager.powerUps: [0] magnet, [1] time slow, [2] invulnerability, [3] shield, [4] fast forward, [5] super start
	public static ShopItemData[] ShopItems;           // DataManager.shopItems ([0] is the riddle-time skill, PlayerSelectionManager reads it so)
	public static RewardItemData[] RewardItems, RewardItemsStrong;
	public static CodeRewardData[] CodeRewards;
	public static RunBonusData[] RunBonuses;
	public static AchievementData[] Achievements;
	public static LadderModeData Ladder;
	public static BonusData GenericBonus;

	public static ObjectiveDataAsset[] ObjectiveAssets; // indexed by (int)ObjectiveType
	public static PowerUpData SuperStartPowerUp;      // RunnerController.superStartBonus
	public static PowerUpData GoldenBallPowerUp;      // LadderModeData.goldenballPowerUpData

	// The shop arrays the menus hold (MainMenuManager, PlayerSelectionManager, InAppManager, DefiDeBlanche...)
	public static ShopSkillData[] Skills;              // MainMenuManager.shopSkillsData: the power-up skills, OnUpgradeSkill_1..4
	public static ShopSkillData[] ItemSkills;          // MainMenuManager.shopItemSkillsData: riddle time, cooldown, défi chance, OnUpgradeItemSkill_1..3
	public static ShopInventoryItemData[] InventoryItems; // MainMenuManager.shopItemsData: [0] super start (id 30, ShopItemGUI's own id)
	public static ShopBallsPackData[] BallPacks;       // MainMenuManager/PlayerSelectionManager.shopPacksData: gold ("boyards") packs, real money
	public static ShopPackData[] Packs;                // MainMenuManager.shopPacksData_divers: [0] skills, [1] items (gold), [2] premium, [3] all stars (real money)
	public static ShopItemData[] RealMoneyItems;       // InAppManager.productsItemData
	public static ShopPackData PremiumPack, AllStarsPack; // PlayerDataManager.premiumPackData / allStarsPackData
	public static ShopInventoryItemData SuperStartItem;   // AvatarRunBonusManager.shopItem_superStart
	public static ShopSkillData RiddleTimeSkill, CooldownSkill, DefiChanceSkill;
	public static ShopSkillData[] TimeBonusSkills;     // GameManager.timeBonus_Skills
	public static ShopSkillData[] CooldownSkills;      // CharacterCollectionManager.cooldownTimeBonuses
	public static ShopSkillData[] ChanceSkills;        // DefiDeBlanche.chance_Skills

	public static void Build()
	{
		BuildObjectives();
		BuildBonuses();
		BuildShop();
		BuildRewards();
		BuildCodes();
		BuildRunBonuses();
		BuildAchievements();
		BuildCharacters();
		BuildDistricts();
		BuildLadder();
	}

	static T Asset<T>(string assetName) where T : ScriptableObject
	{
		T asset = ScriptableObject.CreateInstance<T>();
		asset.name = assetName;
		return asset;
	}

	static void BuildObjectives()
	{
		ObjectiveAssets = new ObjectiveDataAsset[4];
		ObjectiveAssets[(int)ObjectiveType.SLOW_DOWN_DISTANCE] = Objective(ObjectiveType.SLOW_DOWN_DISTANCE, "Objective_SlowDownDistance", "[OBJECTIVE-SLOW-DOWN-DISTANCE]");
		ObjectiveAssets[(int)ObjectiveType.MAGNET_BOYARDS] = Objective(ObjectiveType.MAGNET_BOYARDS, "Objective_MagnetBoyards", "[OBJECTIVE-MAGNET-BOYARDS]");
		ObjectiveAssets[(int)ObjectiveType.INVULNERABILITY_DISTANCE] = Objective(ObjectiveType.INVULNERABILITY_DISTANCE, "Objective_InvulnerabilityDistance", "[OBJECTIVE-INVULNERABILITY-DISTANCE]");
		ObjectiveAssets[(int)ObjectiveType.SHIELD_TIME] = Objective(ObjectiveType.SHIELD_TIME, "Objective_ShieldTime", "[OBJECTIVE-SHIELD-TIME]");
	}

	static ObjectiveDataAsset Objective(ObjectiveType type, string editorName, string key)
	{
		ObjectiveDataAsset o = Asset<ObjectiveDataAsset>(editorName);
		o.name = key;
		o.editorName = editorName;
		o.type = type;
		o.description = key;
		return o;
	}

	static ObjectiveData[] Objectives(ObjectiveType type, float first, float second, float third)
	{
		ObjectiveDataAsset asset = ObjectiveAssets[(int)type];
		return new ObjectiveData[] {
			new ObjectiveData { value = first, assetRef = asset },
			new ObjectiveData { value = second, assetRef = asset },
			new ObjectiveData { value = third, assetRef = asset }
		};
	}

	static void BuildBonuses()
	{
		// power-up ids are the ids of the shop skills that lengthen them (AvatarPowerUpManager.GetDuration, PlayerSelectionManager)
		PowerUps = new PowerUpData[] {
			PowerUp(1, "PowerUp_Magnet", "[POWER-UP-MAGNET]", BonusType.MAGNET, PlayerType.ATTRACTION, 6f),
			PowerUp(2, "PowerUp_TimeSlow", "[POWER-UP-TIME-SLOW]", BonusType.TIME_SLOW, PlayerType.PERCEPTION, 5f),
			PowerUp(3, "PowerUp_Invulnerability", "[POWER-UP-INVINCIBLE]", BonusType.INVULNERABILITY, PlayerType.STRENGTH, 5f),
			PowerUp(4, "PowerUp_Shield", "[POWER-UP-SHIELD]", BonusType.SHIELD, PlayerType.RESISTANCE, 8f),
			PowerUp(90, "PowerUp_FastForward", "[POWER-UP-FAST-FORWARD]", BonusType.FAST_FORWARD, PlayerType.STRENGTH, 4f),
			PowerUp(91, "PowerUp_SuperStart", "[POWER-UP-SUPER-START]", BonusType.SUPER_START, PlayerType.STRENGTH, 6f)
		};
		SuperStartPowerUp = PowerUps[5];
		GoldenBallPowerUp = PowerUp(92, "PowerUp_GoldenBall", "[POWER-UP-GOLDEN-BALL]", BonusType.GOLD_BALL, PlayerType.STRENGTH, 0f);

		GenericBonus = Asset<BonusData>("Bonus_Generic");
		GenericBonus.id = 99;
		GenericBonus.name = "[POWER-UP-GENERIC]";
		GenericBonus.editorName = "Bonus_Generic";
		GenericBonus.type = BonusType.POWER_UP_GENERIC;
		GenericBonus.shortDescription = "[POWER-UP-GENERIC]";
		GenericBonus.helpText = "[POWER-UP-GENERIC]";
	}

	static PowerUpData PowerUp(int id, string editorName, string key, BonusType type, PlayerType playerType, float duration)
	{
		PowerUpData p = Asset<PowerUpData>(editorName);
		p.id = id;
		p.name = key;
		p.editorName = editorName;
		p.type = type;
		p.authorizedPlayerType = playerType;
		p.duration = duration;
		p.shortDescription = key;
		p.helpText = key;
		return p;
	}

	static void BuildShop()
	{
		RiddleTimeSkill = Skill(0, "Skill_RiddleTime", "[SHOP-SKILLS-RIDDLE-TIME]", BonusType.TIME_SLOW,
			new float[] { 10, 20, 30, 40, 50 }, new float[] { 100, 200, 400, 800, 1600 }, new float[] { 0, 60, 300, 900, 1800 });
		ShopSkillData magnet = Skill(1, "Skill_Magnet", "[SHOP-SKILLS-MAGNET]", BonusType.MAGNET,
			new float[] { 10, 20, 30, 40, 50 }, new float[] { 150, 300, 600, 1200, 2400 }, new float[] { 0, 120, 600, 1800, 3600 });
		ShopSkillData timeSlow = Skill(2, "Skill_TimeSlow", "[SHOP-SKILLS-TIME-SLOW]", BonusType.TIME_SLOW,
			new float[] { 10, 20, 30, 40, 50 }, new float[] { 150, 300, 600, 1200, 2400 }, new float[] { 0, 120, 600, 1800, 3600 });
		ShopSkillData invincible = Skill(3, "Skill_Invincible", "[SHOP-SKILLS-INVINCIBLE]", BonusType.INVULNERABILITY,
			new float[] { 10, 20, 30, 40, 50 }, new float[] { 150, 300, 600, 1200, 2400 }, new float[] { 0, 120, 600, 1800, 3600 });
		ShopSkillData shield = Skill(4, "Skill_Shield", "[SHOP-SKILLS-SHIELD]", BonusType.SHIELD,
			new float[] { 10, 20, 30, 40, 50 }, new float[] { 150, 300, 600, 1200, 2400 }, new float[] { 0, 120, 600, 1800, 3600 });
		CooldownSkill = Skill(7, "Skill_Cooldown", "[SHOP-SKILLS-COOLDOWN]", BonusType.SHIELD,
			new float[] { 10, 20, 30, 40, 50 }, new float[] { 100, 200, 400, 800, 1600 }, new float[] { 0, 60, 300, 900, 1800 });
		// its first upgrade is a short one (5 s of the device's clock)
		DefiChanceSkill = Skill(8, "Skill_DefiChance", "[SHOP-SKILLS-DEFI-CHANCE]", BonusType.MAGNET,
			new float[] { 10, 20, 30, 40, 50 }, new float[] { 100, 200, 400, 800, 1600 }, new float[] { 0, 5, 300, 900, 1800 });

		Skills = new ShopSkillData[] { magnet, timeSlow, invincible, shield };
		ItemSkills = new ShopSkillData[] { RiddleTimeSkill, CooldownSkill, DefiChanceSkill };
		TimeBonusSkills = new ShopSkillData[] { RiddleTimeSkill };
		CooldownSkills = new ShopSkillData[] { CooldownSkill };
		ChanceSkills = new ShopSkillData[] { DefiChanceSkill };

		SuperStartItem = Asset<ShopInventoryItemData>("Item_SuperStart");
		SuperStartItem.id = 30;
		SuperStartItem.editorName = "Item_SuperStart";
		SuperStartItem.name = "[SHOP-ITEMS-SUPER-START]";
		SuperStartItem.confirmBoxMsg = "[CONFIRM-BUY]";
		SuperStartItem.moneyType = MoneyType.GOLD;
		SuperStartItem.price = 2;
		SuperStartItem.isSuperStart = true;
		InventoryItems = new ShopInventoryItemData[] { SuperStartItem };

		BallPacks = new ShopBallsPackData[] {
			BallPack(40, "BallPack_10", "[SHOP-PACK-GOLD-1]", 10, "boyards_pack_10", "0,99 €"),
			BallPack(41, "BallPack_30", "[SHOP-PACK-GOLD-2]", 30, "boyards_pack_30", "2,99 €"),
			BallPack(42, "BallPack_100", "[SHOP-PACK-GOLD-3]", 100, "boyards_pack_100", "7,99 €")
		};

		ShopPackData skillsPack = Pack(50, "Pack_Skills", "[SHOP-PACK-SKILLS]", ShopPackType.SKILLS, MoneyType.GOLD, 20, 0, 0, string.Empty, string.Empty);
		skillsPack.linkedAssets = new Pack_LinkedAsset[] {
			new Pack_LinkedAsset { skill = invincible, factor = 1 },
			new Pack_LinkedAsset { skill = shield, factor = 1 }
		};
		ShopPackData itemsPack = Pack(51, "Pack_Items", "[SHOP-PACK-ITEMS]", ShopPackType.ITEM, MoneyType.GOLD, 10, 500, 0, string.Empty, string.Empty);
		itemsPack.linkedItems = new InventoryItem_LinkedAsset[] {
			new InventoryItem_LinkedAsset { item = SuperStartItem, quantity = 3 }
		};
		PremiumPack = Pack(52, "Pack_Premium", "[SHOP-PACK-PREMIUM]", ShopPackType.PREMIUM, MoneyType.REAL_MONEY, 0, 5000, 50, "pack_premium", "4,99 €");
		AllStarsPack = Pack(53, "Pack_AllStars", "[SHOP-PACK-ALL-STARS]", ShopPackType.ALL_STARS, MoneyType.REAL_MONEY, 0, 0, 0, "pack_all_stars", "9,99 €");
		Packs = new ShopPackData[] { skillsPack, itemsPack, PremiumPack, AllStarsPack };

		RealMoneyItems = new ShopItemData[] { BallPacks[0], BallPacks[1], BallPacks[2], PremiumPack, AllStarsPack };
		// the store's products, as the billing plugin's settings list them (by the items' SKU)
		VoxelBusters.NativePlugins.NPSettings.Billing.Products = new VoxelBusters.NativePlugins.BillingProduct[] {
			new VoxelBusters.NativePlugins.BillingProduct("Boyards 10", "boyards_pack_10", 0.99f),
			new VoxelBusters.NativePlugins.BillingProduct("Boyards 30", "boyards_pack_30", 2.99f),
			new VoxelBusters.NativePlugins.BillingProduct("Boyards 100", "boyards_pack_100", 7.99f),
			new VoxelBusters.NativePlugins.BillingProduct("Premium", "pack_premium", 4.99f, false),
			new VoxelBusters.NativePlugins.BillingProduct("All-Stars", "pack_all_stars", 9.99f, false)
		};

		ShopItems = new ShopItemData[] {
			RiddleTimeSkill, magnet, timeSlow, invincible, shield, CooldownSkill, DefiChanceSkill,
			SuperStartItem,
			BallPacks[0], BallPacks[1], BallPacks[2],
			skillsPack, itemsPack, PremiumPack, AllStarsPack
		};
	}

	static ShopSkillData Skill(int id, string editorName, string key, BonusType bonusType, float[] values, float[] prices, float[] durations)
	{
		ShopSkillData s = Asset<ShopSkillData>(editorName);
		s.id = id;
		s.editorName = editorName;
		s.name = key;
		s.confirmBoxMsg = "[CONFIRM-BUY]";
		s.moneyType = MoneyType.BALLS;
		s.bonusType = bonusType;
		s.values = values;
		s.prices = prices;
		s.upgradeDurations = durations;
		s.upgradeDuration = durations[durations.Length - 1];
		s.isConsummable = false;
		return s;
	}

	static ShopBallsPackData BallPack(int id, string editorName, string key, float value, string sku, string price)
	{
		ShopBallsPackData p = Asset<ShopBallsPackData>(editorName);
		p.id = id;
		p.editorName = editorName;
		p.name = key;
		p.confirmBoxMsg = "[CONFIRM-BUY]";
		p.moneyType = MoneyType.REAL_MONEY;
		p.value = value;
		p.androidSKU = sku;
		p.iosSKU = sku;
		p.realPrice = price;
		return p;
	}

	static ShopPackData Pack(int id, string editorName, string key, ShopPackType type, MoneyType moneyType, int price, int balls, int gold, string sku, string realPrice)
	{
		ShopPackData p = Asset<ShopPackData>(editorName);
		p.id = id;
		p.editorName = editorName;
		p.name = key;
		p.confirmBoxMsg = "[CONFIRM-BUY]";
		p.packType = type;
		p.moneyType = moneyType;
		p.price = price;
		p.ballsValue = balls;
		p.goldValue = gold;
		p.androidSKU = sku;
		p.iosSKU = sku;
		p.realPrice = realPrice;
		p.isConsummable = false;
		p.charactersLinked = new CharacterData[0];
		p.linkedAssets = new Pack_LinkedAsset[0];
		p.linkedItems = new InventoryItem_LinkedAsset[0];
		return p;
	}

	static void BuildRewards()
	{
		// Défi de Blanche: lost -> RewardItems, won -> RewardItemsStrong (weighted pick)
		RewardItems = new RewardItemData[] {
			Reward(60, "Reward_Balls_50", MoneyType.BALLS, 50, 50),
			Reward(61, "Reward_Balls_100", MoneyType.BALLS, 100, 30),
			Reward(62, "Reward_Gold_1", MoneyType.GOLD, 1, 20)
		};
		RewardItemsStrong = new RewardItemData[] {
			Reward(70, "Reward_Balls_300", MoneyType.BALLS, 300, 40),
			Reward(71, "Reward_Gold_3", MoneyType.GOLD, 3, 40),
			Reward(72, "Reward_Gold_5", MoneyType.GOLD, 5, 20)
		};
	}

	static RewardItemData Reward(int id, string editorName, MoneyType moneyType, float value, float weight)
	{
		RewardItemData r = Asset<RewardItemData>(editorName);
		r.id = id;
		r.editorName = editorName;
		r.name = moneyType == MoneyType.GOLD ? "[MONEY-NAME-STRONG]" : "[MONEY-NAME]";
		r.moneyType = moneyType;
		r.value = value;
		r.weight = weight;
		return r;
	}

	static void BuildCodes()
	{
		// MainMenuManager.IsValidCode: DateTime.Parse(validationDate).AddDays(15) >= now. ISO dates parse in every culture.
		CodeRewards = new CodeRewardData[] {
			Code(0, "BOYARD", DateTime.Now.ToString("yyyy-MM-dd"), false, 5, 0, 0),
			Code(1, "FORT2016", DateTime.Now.ToString("yyyy-MM-dd"), true, 0, 500, 2),
			Code(2, "VIEUXCODE", "2016-01-01", false, 10, 0, 0)
		};
	}

	static CodeRewardData Code(int id, string code, string date, bool dual, int gold, int copper, int superStart)
	{
		CodeRewardData c = Asset<CodeRewardData>("Code_" + code);
		c.id = id;
		c.code = code;
		c.validationDate = date;
		c.duration_NbDays = 15;
		c.DualReward = dual;
		c.gold = gold;
		c.copper = copper;
		c.superStart = superStart;
		return c;
	}

	static void BuildRunBonuses()
	{
		// AvatarRunBonusManager.OnNewKilometerReached: drop chances add up to 100
		RunBonuses = new RunBonusData[] {
			RunBonus(0, "RunBonus_BallMultiply", "[RUN-BONUS-BALL-MULTIPLY]", RunBonusType.BALL_MULTIPLY, 25, 10, 2),
			RunBonus(1, "RunBonus_BallsPack", "[RUN-BONUS-BALLS-PACK]", RunBonusType.BALLS_PACK, 25, 0, 50),
			RunBonus(2, "RunBonus_GoldenBall", "[RUN-BONUS-GOLDEN-BALL]", RunBonusType.GOLDEN_BALL, 10, 0, 1),
			RunBonus(3, "RunBonus_Arbitre", "[RUN-BONUS-ARBITRE]", RunBonusType.ARBITRE, 15, 15, 1),
			RunBonus(4, "RunBonus_Continue", "[RUN-BONUS-CONTINUE]", RunBonusType.CONTINUE, 10, 30, 1),
			RunBonus(5, "RunBonus_FastForward", "[RUN-BONUS-FAST-FORWARD]", RunBonusType.FAST_FORWARD, 15, 4, 1)
		};
	}

	static RunBonusData RunBonus(int id, string editorName, string key, RunBonusType type, int dropChance, int duration, int qty)
	{
		RunBonusData b = Asset<RunBonusData>(editorName);
		b.id = id;
		b.bonusName = editorName;
		b.localeIdentifier = key;
		b.bonusType = type;
		b.dropChance = dropChance;
		b.duration = duration;
		b.qty = qty;
		return b;
	}

	static void BuildAchievements()
	{
		// one AchievementData per type (AchievementManager.GatherRunAchievement adds them by type)
		Achievements = new AchievementData[] {
			Achievement(0, AchievementType.ACH_DISTANCE, new int[] { 500, 2000, 5000 }),
			Achievement(1, AchievementType.ACH_BALLS, new int[] { 100, 500, 2000 }),
			Achievement(2, AchievementType.ACH_GOLDEN_BALLS, new int[] { 5, 20 }),
			Achievement(3, AchievementType.ACH_RUN_START, new int[] { 1, 10, 50 }),
			Achievement(4, AchievementType.ACH_UNLOCK_CHARACTER, new int[] { 2, 5 }),
			Achievement(5, AchievementType.ACH_POWER_UP, new int[] { 5, 25 }),
			Achievement(6, AchievementType.ACH_ANIMAL_FEAR, new int[] { 3, 20 }),
			Achievement(7, AchievementType.ACH_DODGE_OBSTACLES, new int[] { 10, 50 }),
			Achievement(8, AchievementType.ACH_RUN_STRENGTH, new int[] { 1, 10 }),
			Achievement(9, AchievementType.ACH_RUN_RESIST, new int[] { 1, 10 }),
			Achievement(10, AchievementType.ACH_RUN_PERCEPTION, new int[] { 1, 10 }),
			Achievement(11, AchievementType.ACH_RUN_ATTRACTION, new int[] { 1, 10 }),
			Achievement(12, AchievementType.ACH_RUN_DISTRICT_1, new int[] { 2, 10 }),
			Achievement(13, AchievementType.ACH_RUN_DISTRICT_2, new int[] { 2, 10 })
		};
	}

	static AchievementData Achievement(int id, AchievementType type, int[] values)
	{
		AchievementData a = Asset<AchievementData>("Achievement_" + type);
		a.id = id;
		a.type = type;
		a.values = values;
		a.GlobalIdentifier = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
			a.GlobalIdentifier[i] = type.ToString().ToLowerInvariant() + "_" + values[i];
		return a;
	}

	static void BuildCharacters()
	{
		// Hugo is the free starter (no price, possessed in the asset): the player always owns one character.
		Characters = new CharacterData[] {
			Character(0, 0, "Hugo", "Bastien", PlayerType.STRENGTH, 0, 0, 0, 0, 0),
			Character(1, 1, "Clara", "Roche", PlayerType.RESISTANCE, 1, 500, 5, 0, 10),
			Character(2, 2, "Jules", "Vigie", PlayerType.PERCEPTION, 0, 800, 8, 10, 0),
			Character(3, 3, "Ines", "Aimant", PlayerType.ATTRACTION, 1, 1000, 10, 0, 10),
			Character(4, 4, "Max", "Colosse", PlayerType.STRENGTH, 0, 0, 15, 10, 10)
		};
		Characters[0].playerCharacterData.possessed = true;

		PremiumPack.charactersLinked = new CharacterData[] { Characters[4] };
		AllStarsPack.charactersLinked = new CharacterData[] { Characters[1], Characters[2], Characters[3], Characters[4] };
	}

	// A scene's CharacterCollectionManager holding every character and the cooldown skills.
	public static CharacterCollectionManager CharacterCollection(string objectName)
	{
		CharacterCollectionManager collection = new GameObject(objectName).AddComponent<CharacterCollectionManager>();
		collection.characterGlobalCollection = new List<CharacterData>(Characters);
		collection.allExistingCharacters = new List<CharacterData>(Characters);
		collection.cooldownTimeBonuses = CooldownSkills;
		return collection;
	}

	// The most characters of one of these types: the tiles a character board needs (PlayerSelectionManager.playersGUI).
	public static int MostOfOneType(PlayerType[] types)
	{
		int most = 0;
		foreach (PlayerType type in types)
		{
			int count = 0;
			foreach (CharacterData c in Characters)
				if (c.playerType == type)
					count++;
			most = Mathf.Max(most, count);
		}
		return most;
	}

	static CharacterData Character(int id, int index, string firstname, string lastname, PlayerType type, int gabaritIndex,
		float balls, float gold, float timeBonusEnigma, float timeBonusPowerUp)
	{
		CharacterData c = Asset<CharacterData>("Character_" + firstname);
		c.id = id;
		c.index = index;
		c.editorName = "Character_" + firstname;
		c.firstname = firstname;
		c.lastname = lastname;
		c.spriteName = "Sprite_" + firstname;
		c.nationalityName = "France";
		c.playerType = type;
		c.gabarit = Gabarit(gabaritIndex);
		c.headObjectName = "Head_" + firstname;
		RunnerContent.RegisterHead(c.headObjectName);
		c.playerMaterialName = "Material_" + firstname;
		c.boyardPrice = balls;
		c.goldBoyardPrice = gold;
		c.timeBonusEnigma = timeBonusEnigma;
		c.timeBonusPowerUp = timeBonusPowerUp;
		c.playerCharacterData = new CharacterPlayerData();
		return c;
	}

	static AvatarGabarit Gabarit(int index)
	{
		if (RunnerContent.Gabarits == null || RunnerContent.Gabarits.Length == 0)
			return null;
		return RunnerContent.Gabarits[Mathf.Min(index, RunnerContent.Gabarits.Length - 1)];
	}

	static ZoneData Zone(ZoneData[] zones, int index)
	{
		if (zones == null || index >= zones.Length)
			return null;
		return zones[index];
	}

	static void BuildDistricts()
	{
		Districts = new DistrictData[2];

		// district 1: the fort. Level objectives ask for the strength, resistance, attraction characters.
		Districts[0] = District(0, "[DISTRICT-1]", "D1", 0, "COFFRE", new LevelData[] {
			Level(0, 0, Objectives(ObjectiveType.INVULNERABILITY_DISTANCE, 20, 50, 80), PowerUps[2],
				Riddle("CLE", "ARTOSUNBILCMPEDG", 11, true)),
			Level(0, 1, Objectives(ObjectiveType.SHIELD_TIME, 3, 6, 10), PowerUps[3],
				Riddle("PORTE", "PORTASIELUNBCMDG", 1, false)),
			Level(0, 2, Objectives(ObjectiveType.MAGNET_BOYARDS, 5, 15, 30), PowerUps[0],
				Riddle("TRESOR", "SORAENUIRLMBTCDG", 13, false)),
			// six more: the world riddle asks for 9 keys of the district (RiddleWorldGUIManager.Init)
			Level(0, 3, Objectives(ObjectiveType.SLOW_DOWN_DISTANCE, 20, 50, 80), PowerUps[1],
				Riddle("TOUR", "TOURSAIEPLNBCMDG", 1, false)),
			Level(0, 4, Objectives(ObjectiveType.INVULNERABILITY_DISTANCE, 30, 60, 90), PowerUps[2],
				Riddle("CORDE", "CORDLAIENPSBTMUG", 1, false)),
			Level(0, 5, Objectives(ObjectiveType.SHIELD_TIME, 4, 8, 12), PowerUps[3],
				Riddle("CELLULE", "CELLBELUAIRTSOPN", 1, false)),
			Level(0, 6, Objectives(ObjectiveType.MAGNET_BOYARDS, 10, 20, 35), PowerUps[0],
				Riddle("BOYARD", "BOYASEDRILTCMPNU", 1, false)),
			Level(0, 7, Objectives(ObjectiveType.SLOW_DOWN_DISTANCE, 30, 60, 90), PowerUps[1],
				Riddle("MAITRE", "MAITSOERLUNBCPDG", 1, false)),
			Level(0, 8, Objectives(ObjectiveType.INVULNERABILITY_DISTANCE, 40, 80, 120), PowerUps[2],
				Riddle("FOURAS", "FOURBCSAEILTMNPD", 1, false))
		});

		// district 2: the armoury. Unlocked with stars.
		Districts[1] = District(1, "[DISTRICT-2]", "D2", 5, "ARMURE", new LevelData[] {
			Level(1, 0, Objectives(ObjectiveType.SLOW_DOWN_DISTANCE, 20, 50, 80), PowerUps[1],
				Riddle("EPEE", "TORSAEPELUNECMDG", 6, false)),
			Level(1, 1, Objectives(ObjectiveType.INVULNERABILITY_DISTANCE, 30, 60, 100), PowerUps[2],
				Riddle("BOUCLIER", "BOUCREILANSTMPDG", 1, false)),
			Level(1, 2, Objectives(ObjectiveType.SHIELD_TIME, 4, 8, 12), PowerUps[3],
				Riddle("CASQUE", "LIRNBMPDCASQTOEU", 9, false))
		});
		Districts[0].levels[0].IsFirstLevel = true;
		Districts[0].levels[0].zoneData = RunnerContent.TutoZone;
		// the armoury's second level: its track ends (EndOfLevel) a few sections after the start
		Districts[1].levels[1].SpecialSection.Add(new SpecialSectionData { LaneName = RunnerContent.SpecialEnd, Initial_Section_Chance = 0f, Incremental_Section_Chance = 10f });

		for (int d = 0; d < Districts.Length; d++)
		{
			ZoneData endless = Zone(RunnerContent.EndlessZones, d);
			ZoneData story = Zone(RunnerContent.Zones, d);
			if (endless != null && endless.ladderDistrictData == null)
				endless.ladderDistrictData = Districts[d];
			if (story != null && story.ladderDistrictData == null)
				story.ladderDistrictData = Districts[d];
			if (story != null && story.parentZone == null)
				story.parentZone = endless != null ? endless : story;
		}
	}

	static DistrictData District(int id, string key, string shortName, int unlockNbStars, string riddleAnswer, LevelData[] levels)
	{
		DistrictData d = Asset<DistrictData>("District_" + (id + 1));
		d.id = id;
		d.districtName = key;
		d.districtShort = shortName;
		d.editorName = "District_" + (id + 1);
		d.path = "Districts/District_" + (id + 1);
		d.unlockNbStars = unlockNbStars;
		d.levels = levels;
		d.DistrictToCome = false;
		d.endlessZoneData = Zone(RunnerContent.EndlessZones, id);
		d.RiddleAnswer = riddleAnswer;
		d.skipRiddlelValue = 10;
		return d;
	}

	static LevelData Level(int district, int index, ObjectiveData[] objectives, BonusData powerUp, Riddle_Sequence_Data riddle)
	{
		LevelData l = Asset<LevelData>("Level_" + (district + 1) + "_" + (index + 1));
		l.index = index;
		l.levelName = "Level_" + (district + 1) + "_" + (index + 1);
		l.path = "Districts/District_" + (district + 1) + "/Level_" + (index + 1);
		l.zoneData = Zone(RunnerContent.Zones, district);
		l.objectives = objectives;
		l.bonusOrder = new BonusData[] { GenericBonus, powerUp };
		l.Riddle_Sequence_Data = riddle;
		l.SpeedPercentage = 100f;
		l.Initial_Bonus_Chance = 40f;
		l.Incremental_Bonus_Chance = 20f;
		l.Initial_Gold_Chance = 10f;
		l.Incremental_Gold_Chance = 5f;
		l.SpecialSection = new List<SpecialSectionData>(RunnerContent.SpecialSections);
		return l;
	}

	// 4x4 letter grid (row by row); the answer is a path of neighbouring cells (GameManager.AddNearButtons).
	// indexFirstLetter counts from 1 (GameManager.ShowFirstLetter)
	static Riddle_Sequence_Data Riddle(string answer, string grid, int indexFirstLetter, bool tuto)
	{
		Riddle_Sequence_Data r = new Riddle_Sequence_Data();
		r.Answer = answer;
		r.LetterGrid = grid;
		r.IndexFirstLetter = indexFirstLetter;
		r.Duration = 60f;
		r.IsTuto = tuto;
		return r;
	}

	static void BuildLadder()
	{
		Ladder = Asset<LadderModeData>("LadderModeData");
		Ladder.ladderLevels_Data = new LevelData[Districts.Length];
		for (int d = 0; d < Districts.Length; d++)
		{
			// endless: no end, the objective thresholds are never reached
			LevelData l = Level(d, 0, Objectives(ObjectiveType.INVULNERABILITY_DISTANCE, 99999, 199999, 299999), GenericBonus, new Riddle_Sequence_Data { Answer = string.Empty, LetterGrid = string.Empty });
			l.name = "Ladder_" + (d + 1);
			l.levelName = "Ladder_" + (d + 1);
			l.path = "Ladder/Ladder_" + (d + 1);
			l.zoneData = Zone(RunnerContent.EndlessZones, d);
			l.Initial_Gold_Chance = 20f;
			l.Incremental_Gold_Chance = 10f;
			Ladder.ladderLevels_Data[d] = l;
		}
		Ladder.goldenballPowerUpData = GoldenBallPowerUp;
		Ladder.easyLaneQuantity = 5;
		Ladder.mediumLaneQuantity = 5;
		Ladder.priceForNewRun = 5;
	}
}
