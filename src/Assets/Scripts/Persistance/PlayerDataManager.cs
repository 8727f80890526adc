// The game's own save-game owner (missing from the sources), written from its callers: a component on the DataManager object, over Easy Save 2.
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerDataManager : MonoBehaviour {

	private static PlayerDataManager instance;

	public static ES2Settings		es2Settings;
	public static string			GlobalSavePath;

	public PlayerData				playerData;

	public ShopPackData				premiumPackData;
	public ShopPackData				allStarsPackData;

	// settings (settings.txt)
	private LanguageData			availableLanguages;
	private LanguageInformation		currentLang;
	private string					savedLangIdentifier;
	private bool					soundOn = true;
	private bool					soundFX_On = true;
	private bool					notifOn = true;

	// progression (player.txt)
	private bool					hasPremium;
	private bool					hasAllStars;
	private string					patchNoteRead = string.Empty;
	private Dictionary<int,int>		shopItemLevels = new Dictionary<int,int>();
	private Dictionary<int,DateTime>	upgradeEndTimes = new Dictionary<int,DateTime>();
	private Dictionary<AchievementType,int>	achievementValues = new Dictionary<AchievementType,int>();
	private List<int>				earnedCodeRewards = new List<int>();
	private List<string>			tutosSeen = new List<string>();

	// endless daily series (dailyRuns.txt)
	private List<PlayerEndlessModeTry>	tries = new List<PlayerEndlessModeTry>();
	private DateTime				runSeriesDay;

	// characters as the game data ships them, before any save is applied
	private Dictionary<CharacterData,bool>	defaultPossessed = new Dictionary<CharacterData,bool>();

	// the level whose perfect reward was given by the last SaveLevelCleared
	private int						justRewardedDistrictId = -1;
	private int						justRewardedLevelIndex = -1;

	public static PlayerDataManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		if(instance != null && instance != this)
			return;
		instance = this;

		es2Settings = new ES2Settings();
		GlobalSavePath = Application.persistentDataPath;

		// read now, so that the screens' Awake and Start find the save whatever their order with DataManager.Start
		LoadSettings();
		LoadPlayerData();
	}

	void OnLevelWasLoaded(int level)
	{
		if(instance != this)
			return;
		ApplyCharactersData();
	}

	#region Files

	string SettingsFile(string tag)
	{
		return GlobalSavePath + "/settings.txt?tag=" + tag;
	}

	string PlayerFile(string tag)
	{
		return GlobalSavePath + "/player.txt?tag=" + tag;
	}

	string DailyRunsFile(string tag)
	{
		return GlobalSavePath + "/dailyRuns.txt?tag=" + tag;
	}

	T LoadOr<T>(string identifier, T defaultValue)
	{
		if(ES2.Exists(identifier))
			return ES2.Load<T>(identifier);
		return defaultValue;
	}

	DateTime LoadDateOr(string identifier, DateTime defaultValue)
	{
		if(ES2.Exists(identifier))
			return DateTime.FromBinary(ES2.Load<long>(identifier));
		return defaultValue;
	}

	string Join(List<int> list)
	{
		string s = string.Empty;
		for(int i=0; i<list.Count; i++)
			s += (i > 0 ? "," : string.Empty) + list[i];
		return s;
	}

	List<int> SplitInts(string s)
	{
		List<int> list = new List<int>();
		if(string.IsNullOrEmpty(s))
			return list;
		string[] parts = s.Split(',');
		for(int i=0; i<parts.Length; i++)
		{
			int v;
			if(int.TryParse(parts[i], out v))
				list.Add(v);
		}
		return list;
	}

	DataManager GetDataManager()
	{
		if(DataManager.GetInstance() != null)
			return DataManager.GetInstance();
		return GetComponent<DataManager>();
	}

	DateTime GetNow()
	{
		if(TimeManager.GetInstance() != null)
			return TimeManager.GetInstance().GetUnbiasedTime();
		return DateTime.Now;
	}

	#endregion

	#region Settings

	void LoadSettings()
	{
		soundOn = LoadOr<bool>(SettingsFile("Sound"), true);
		soundFX_On = LoadOr<bool>(SettingsFile("SoundFX"), true);
		notifOn = LoadOr<bool>(SettingsFile("Notif"), true);
		savedLangIdentifier = LoadOr<string>(SettingsFile("Language"), string.Empty);
	}

	public void LoadPlayerConf(LanguageData _availableLanguages)
	{
		availableLanguages = _availableLanguages;
		LoadSettings();

		currentLang = null;
		if(availableLanguages != null && availableLanguages.availableLanguages != null && availableLanguages.availableLanguages.Length > 0)
		{
			currentLang = GetLanguage(savedLangIdentifier);
			if(currentLang == null)
				currentLang = GetLanguage(availableLanguages.defaultLangIdentifier);
			if(currentLang == null)
				currentLang = availableLanguages.availableLanguages[0];

			LocalizationManager localizationManager = GetComponent<LocalizationManager>();
			if(localizationManager != null)
				localizationManager.setCurrentLanguage(currentLang);
		}

		RefreshMusicControllers();
	}

	LanguageInformation GetLanguage(string identifier)
	{
		if(string.IsNullOrEmpty(identifier))
			return null;
		for(int i=0; i<availableLanguages.availableLanguages.Length; i++)
		{
			if(availableLanguages.availableLanguages[i].identifier == identifier)
				return availableLanguages.availableLanguages[i];
		}
		return null;
	}

	public LanguageInformation getCurrentLang()
	{
		return currentLang;
	}

	public LanguageInformation OnChangeLanguage()
	{
		if(availableLanguages == null || availableLanguages.availableLanguages == null || availableLanguages.availableLanguages.Length == 0)
			return currentLang;

		int index = Array.IndexOf(availableLanguages.availableLanguages, currentLang);
		currentLang = availableLanguages.availableLanguages[(index + 1) % availableLanguages.availableLanguages.Length];

		LocalizationManager localizationManager = GetComponent<LocalizationManager>();
		if(localizationManager != null)
			localizationManager.setCurrentLanguage(currentLang);

		savedLangIdentifier = currentLang.identifier;
		ES2.Save<string>(savedLangIdentifier, SettingsFile("Language"));
		return currentLang;
	}

	public bool IsSoundOn()
	{
		return soundOn;
	}

	public bool IsSoundFX_On()
	{
		return soundFX_On;
	}

	public bool IsNotifOn()
	{
		return notifOn;
	}

	public void saveSound(bool on)
	{
		soundOn = on;
		ES2.Save<bool>(soundOn, SettingsFile("Sound"));
		RefreshMusicControllers();
	}

	public void saveSoundFX(bool on)
	{
		soundFX_On = on;
		ES2.Save<bool>(soundFX_On, SettingsFile("SoundFX"));
	}

	public void saveNotif(bool on)
	{
		notifOn = on;
		ES2.Save<bool>(notifOn, SettingsFile("Notif"));
	}

	void RefreshMusicControllers()
	{
		DataManager dataManager = GetDataManager();
		if(dataManager == null)
			return;
		if(dataManager.musicController != null)
			dataManager.musicController.RefreshSoundOn();
		if(dataManager.ambianceController != null)
			dataManager.ambianceController.RefreshSoundOn();
	}

	#endregion

	#region Load / Save

	public void LoadPlayerData()
	{
		DataManager dataManager = GetDataManager();

		playerData = new PlayerData();
		hasPremium = false;
		hasAllStars = false;
		patchNoteRead = string.Empty;
		shopItemLevels.Clear();
		upgradeEndTimes.Clear();
		achievementValues.Clear();
		earnedCodeRewards.Clear();
		tutosSeen.Clear();
		tries.Clear();
		justRewardedDistrictId = -1;
		justRewardedLevelIndex = -1;

		DistrictData[] districts = dataManager != null && dataManager.districts != null ? dataManager.districts : new DistrictData[0];
		playerData.districts = new PlayerDistrictData[districts.Length];
		for(int i=0; i<districts.Length; i++)
		{
			PlayerDistrictData district = new PlayerDistrictData();
			district.id = districts[i].id;
			int nbLevels = districts[i].levels != null ? districts[i].levels.Length : 0;
			district.levels = new PlayerLevelData[nbLevels];
			for(int j=0; j<nbLevels; j++)
			{
				district.levels[j] = new PlayerLevelData();
				district.levels[j].levelIndex = districts[i].levels[j] != null ? districts[i].levels[j].index : j;
			}
			playerData.districts[i] = district;
		}

		if(ES2.Exists(PlayerFile("currentBalls")))
		{
			playerData.currentBalls = LoadOr<int>(PlayerFile("currentBalls"), 0);
			playerData.currentMoney = LoadOr<int>(PlayerFile("currentMoney"), 0);
			playerData.nbSuperStarts = LoadOr<int>(PlayerFile("nbSuperStarts"), 0);
			playerData.lastLevelLoaded = LoadOr<int>(PlayerFile("lastLevelLoaded"), 0);
			playerData.lastDistrictLoaded = LoadOr<int>(PlayerFile("lastDistrictLoaded"), 0);
			playerData.AgeInterval = LoadOr<int>(PlayerFile("AgeInterval"), -1);
			playerData.lastDailyReward = LoadDateOr(PlayerFile("lastDailyReward"), DateTime.MinValue);
			playerData.FirstDefiLocalNotif_Done = LoadDateOr(PlayerFile("FirstDefiLocalNotif_Done"), DateTime.MinValue);
			playerData.TutoJailSeen = LoadOr<bool>(PlayerFile("TutoJailSeen"), false);

			for(int i=0; i<playerData.districts.Length; i++)
			{
				PlayerDistrictData district = playerData.districts[i];
				string districtKey = "District_" + district.id;
				district.lastLevelUnlockedId = LoadOr<int>(PlayerFile(districtKey + "_lastLevelUnlockedId"), -1);
				district.foundRiddle = LoadOr<bool>(PlayerFile(districtKey + "_foundRiddle"), false);
				district.lastRiddleTry_DateTime = LoadDateOr(PlayerFile(districtKey + "_lastRiddleTry"), DateTime.MinValue);
				for(int j=0; j<district.levels.Length; j++)
				{
					string levelKey = districtKey + "_Level_" + district.levels[j].levelIndex;
					district.levels[j].nbStars = LoadOr<int>(PlayerFile(levelKey + "_nbStars"), 0);
					district.levels[j].hasPerfect = LoadOr<bool>(PlayerFile(levelKey + "_hasPerfect"), false);
				}
			}

			hasPremium = LoadOr<bool>(PlayerFile("Premium"), false);
			hasAllStars = LoadOr<bool>(PlayerFile("AllStars"), false);
			patchNoteRead = LoadOr<string>(PlayerFile("PatchNoteRead"), string.Empty);

			List<int> shopIds = SplitInts(LoadOr<string>(PlayerFile("ShopItems"), string.Empty));
			for(int i=0; i<shopIds.Count; i++)
			{
				shopItemLevels[shopIds[i]] = LoadOr<int>(PlayerFile("ShopItem_" + shopIds[i] + "_level"), -1);
				if(ES2.Exists(PlayerFile("ShopItem_" + shopIds[i] + "_upgradeEnd")))
					upgradeEndTimes[shopIds[i]] = LoadDateOr(PlayerFile("ShopItem_" + shopIds[i] + "_upgradeEnd"), DateTime.MinValue);
			}

			foreach(AchievementType type in Enum.GetValues(typeof(AchievementType)))
			{
				if(ES2.Exists(PlayerFile("Achievement_" + type)))
					achievementValues[type] = ES2.Load<int>(PlayerFile("Achievement_" + type));
			}

			earnedCodeRewards = SplitInts(LoadOr<string>(PlayerFile("CodeRewardsEarned"), string.Empty));

			string tutos = LoadOr<string>(PlayerFile("TutosSeen"), string.Empty);
			if(!string.IsNullOrEmpty(tutos))
				tutosSeen.AddRange(tutos.Split(','));
		}
		else
		{
			// new save: the first level of the first district is open
			if(playerData.districts.Length > 0)
			{
				playerData.districts[0].lastLevelUnlockedId = 0;
				playerData.lastDistrictLoaded = playerData.districts[0].id;
			}
			SavePlayerData();
		}

		if(ES2.Exists(DailyRunsFile("RunSeries_Day")))
		{
			runSeriesDay = LoadDateOr(DailyRunsFile("RunSeries_Day"), GetNow());
			playerData.dailyEndlessRun_occurency = LoadOr<int>(DailyRunsFile("dailyEndlessRun_occurency"), 0);
			playerData.dailyEndless_bonusRunStatus = LoadOr<int>(DailyRunsFile("dailyEndless_bonusRunStatus"), 1);
			int nbTries = LoadOr<int>(DailyRunsFile("Tries"), 0);
			for(int i=0; i<nbTries; i++)
			{
				PlayerEndlessModeTry savedTry = new PlayerEndlessModeTry();
				savedTry.characterId = LoadOr<int>(DailyRunsFile("Try_" + i + "_characterId"), -1);
				savedTry.districtId = LoadOr<int>(DailyRunsFile("Try_" + i + "_districtId"), 0);
				savedTry.distance = LoadOr<int>(DailyRunsFile("Try_" + i + "_distance"), 0);
				tries.Add(savedTry);
			}
		}
		if(!ES2.Exists(DailyRunsFile("RunSeries_Day")) || GetRemainingTimeToNext_RunSeries().CompareTo(TimeSpan.Zero) <= 0)
		{
			SetNewDay_RunSeries(GetNow());
		}

		RefreshNbStars();
		ApplyCharactersData();
	}

	void SavePlayerData()
	{
		ES2.Save<int>(playerData.currentBalls, PlayerFile("currentBalls"));
		ES2.Save<int>(playerData.currentMoney, PlayerFile("currentMoney"));
		ES2.Save<int>(playerData.nbSuperStarts, PlayerFile("nbSuperStarts"));
		ES2.Save<int>(playerData.lastLevelLoaded, PlayerFile("lastLevelLoaded"));
		ES2.Save<int>(playerData.lastDistrictLoaded, PlayerFile("lastDistrictLoaded"));
		ES2.Save<int>(playerData.AgeInterval, PlayerFile("AgeInterval"));
		ES2.Save<long>(playerData.lastDailyReward.ToBinary(), PlayerFile("lastDailyReward"));
		ES2.Save<long>(playerData.FirstDefiLocalNotif_Done.ToBinary(), PlayerFile("FirstDefiLocalNotif_Done"));
		ES2.Save<bool>(playerData.TutoJailSeen, PlayerFile("TutoJailSeen"));

		for(int i=0; i<playerData.districts.Length; i++)
		{
			PlayerDistrictData district = playerData.districts[i];
			string districtKey = "District_" + district.id;
			ES2.Save<int>(district.lastLevelUnlockedId, PlayerFile(districtKey + "_lastLevelUnlockedId"));
			ES2.Save<bool>(district.foundRiddle, PlayerFile(districtKey + "_foundRiddle"));
			ES2.Save<long>(district.lastRiddleTry_DateTime.ToBinary(), PlayerFile(districtKey + "_lastRiddleTry"));
			for(int j=0; j<district.levels.Length; j++)
			{
				string levelKey = districtKey + "_Level_" + district.levels[j].levelIndex;
				ES2.Save<int>(district.levels[j].nbStars, PlayerFile(levelKey + "_nbStars"));
				ES2.Save<bool>(district.levels[j].hasPerfect, PlayerFile(levelKey + "_hasPerfect"));
			}
		}

		ES2.Save<bool>(hasPremium, PlayerFile("Premium"));
		ES2.Save<bool>(hasAllStars, PlayerFile("AllStars"));
		ES2.Save<string>(patchNoteRead, PlayerFile("PatchNoteRead"));

		List<int> shopIds = new List<int>(shopItemLevels.Keys);
		ES2.Save<string>(Join(shopIds), PlayerFile("ShopItems"));
		for(int i=0; i<shopIds.Count; i++)
		{
			ES2.Save<int>(shopItemLevels[shopIds[i]], PlayerFile("ShopItem_" + shopIds[i] + "_level"));
			if(upgradeEndTimes.ContainsKey(shopIds[i]))
				ES2.Save<long>(upgradeEndTimes[shopIds[i]].ToBinary(), PlayerFile("ShopItem_" + shopIds[i] + "_upgradeEnd"));
			else if(ES2.Exists(PlayerFile("ShopItem_" + shopIds[i] + "_upgradeEnd")))
				ES2.Delete(PlayerFile("ShopItem_" + shopIds[i] + "_upgradeEnd"));
		}

		foreach(KeyValuePair<AchievementType,int> pair in achievementValues)
			ES2.Save<int>(pair.Value, PlayerFile("Achievement_" + pair.Key));

		ES2.Save<string>(Join(earnedCodeRewards), PlayerFile("CodeRewardsEarned"));
		ES2.Save<string>(string.Join(",", tutosSeen.ToArray()), PlayerFile("TutosSeen"));
	}

	void SaveDailyRuns()
	{
		ES2.Save<long>(runSeriesDay.ToBinary(), DailyRunsFile("RunSeries_Day"));
		ES2.Save<int>(playerData.dailyEndlessRun_occurency, DailyRunsFile("dailyEndlessRun_occurency"));
		ES2.Save<int>(playerData.dailyEndless_bonusRunStatus, DailyRunsFile("dailyEndless_bonusRunStatus"));
		ES2.Save<int>(tries.Count, DailyRunsFile("Tries"));
		for(int i=0; i<tries.Count; i++)
		{
			ES2.Save<int>(tries[i].characterId, DailyRunsFile("Try_" + i + "_characterId"));
			ES2.Save<int>(tries[i].districtId, DailyRunsFile("Try_" + i + "_districtId"));
			ES2.Save<int>(tries[i].distance, DailyRunsFile("Try_" + i + "_distance"));
		}
	}

	public void ResetProgression()
	{
		if(ES2.Exists(GlobalSavePath + "/player.txt"))
			ES2.Delete(GlobalSavePath + "/player.txt");
		if(ES2.Exists(GlobalSavePath + "/dailyRuns.txt"))
			ES2.Delete(GlobalSavePath + "/dailyRuns.txt");

		foreach(KeyValuePair<CharacterData,bool> pair in defaultPossessed)
		{
			if(pair.Key == null)
				continue;
			pair.Key.playerCharacterData.possessed = pair.Value;
			pair.Key.playerCharacterData.currentWeightForSelection = CharacterCollectionManager.DEFAULT_WEIGHT;
			pair.Key.StopHurt();
		}
	}

	public void LoadSavesFromCloud()
	{
		// no cloud save here: the only save is the local one
		LoadPlayerData();
	}

	public void OnUserSignedIn()
	{
		// no cloud save to merge with the game services user
	}

	#endregion

	#region Characters

	void ApplyCharactersData()
	{
		CharacterCollectionManager collectionManager = FindObjectOfType<CharacterCollectionManager>();
		if(collectionManager != null)
		{
			if(collectionManager.characterGlobalCollection != null)
				for(int i=0; i<collectionManager.characterGlobalCollection.Count; i++)
					ApplyCharacterData(collectionManager.characterGlobalCollection[i]);
			if(collectionManager.allExistingCharacters != null)
				for(int i=0; i<collectionManager.allExistingCharacters.Count; i++)
					ApplyCharacterData(collectionManager.allExistingCharacters[i]);
		}

		DataManager dataManager = GetDataManager();
		if(dataManager != null)
		{
			ApplyCharacterData(dataManager.chosen_CharacterData);
			ApplyCharacterData(dataManager.usedCharacterForStory);
		}
	}

	void ApplyCharacterData(CharacterData character)
	{
		if(character == null || character.playerCharacterData == null)
			return;

		RememberDefault(character);

		string characterKey = "Character_" + character.id;
		if(ES2.Exists(PlayerFile(characterKey + "_possessed")))
		{
			character.playerCharacterData.possessed = ES2.Load<bool>(PlayerFile(characterKey + "_possessed"));
			character.playerCharacterData.playable = LoadOr<bool>(PlayerFile(characterKey + "_playable"), true);
			character.playerCharacterData.SetHurtDateFromBinary(LoadOr<long>(PlayerFile(characterKey + "_hurtDate"), DateTime.MinValue.ToBinary()));
			character.playerCharacterData.SetHurtCoolDown(character.cooldownDuration);
		}
		else
		{
			character.playerCharacterData.possessed = defaultPossessed[character];
			character.playerCharacterData.playable = true;
		}
	}

	void RememberDefault(CharacterData character)
	{
		if(!defaultPossessed.ContainsKey(character))
			defaultPossessed[character] = character.playerCharacterData.possessed;
	}

	void SaveCharacter(CharacterData character)
	{
		RememberDefault(character);

		string characterKey = "Character_" + character.id;
		ES2.Save<bool>(character.playerCharacterData.possessed, PlayerFile(characterKey + "_possessed"));
		ES2.Save<bool>(character.playerCharacterData.playable, PlayerFile(characterKey + "_playable"));
		ES2.Save<long>(character.playerCharacterData.GetHurtDate().ToBinary(), PlayerFile(characterKey + "_hurtDate"));
	}

	public void SavePlayerHurt(CharacterData character)
	{
		SaveCharacter(character);
	}

	public void SavePlayerPlayable(CharacterData character)
	{
		SaveCharacter(character);
	}

	public void BuyPlayer(CharacterData character, MoneyType moneyType, AchievementManager achievementManager)
	{
		Pay(moneyType, moneyType == MoneyType.GOLD ? character.goldBoyardPrice : character.boyardPrice);
		UnlockCharacter(character, achievementManager);
		SavePlayerData();
	}

	public void BuyRetrievePlayer(CharacterData character, int price, MoneyType moneyType)
	{
		Pay(moneyType, price);
		character.StopHurt();
		SaveCharacter(character);
		SavePlayerData();
	}

	void UnlockCharacter(CharacterData character, AchievementManager achievementManager)
	{
		if(character == null || character.playerCharacterData.possessed)
			return;
		RememberDefault(character);

		character.playerCharacterData.possessed = true;
		character.StopHurt();
		SaveCharacter(character);

		if(achievementManager != null)
			achievementManager.UpdateAchievement(AchievementType.ACH_UNLOCK_CHARACTER, 1, true, true);
	}

	public List<CharacterData> GetPlayersToBeRefund()
	{
		// no character of an older version has to be refunded
		return new List<CharacterData>();
	}

	public void SetPatchNoteRead()
	{
		DataManager dataManager = GetDataManager();
		patchNoteRead = dataManager != null && dataManager.runnerData != null ? dataManager.runnerData.version : string.Empty;
		SavePlayerData();
	}

	#endregion

	#region Currencies

	public bool HasEnoughCredits(MoneyType moneyType, float price)
	{
		switch(moneyType)
		{
		case MoneyType.GOLD:
			return playerData.currentMoney >= price;
		case MoneyType.BALLS:
			return playerData.currentBalls >= price;
		}
		return true;
	}

	void Pay(MoneyType moneyType, float price)
	{
		int amount = Mathf.CeilToInt(price);
		if(moneyType == MoneyType.GOLD)
			playerData.currentMoney = Mathf.Max(0, playerData.currentMoney - amount);
		else if(moneyType == MoneyType.BALLS)
			playerData.currentBalls = Mathf.Max(0, playerData.currentBalls - amount);
	}

	void Credit(MoneyType moneyType, int amount)
	{
		if(moneyType == MoneyType.GOLD)
			playerData.currentMoney += amount;
		else if(moneyType == MoneyType.BALLS)
			playerData.currentBalls += amount;
	}

	public void SaveCheatValues(int balls, int gold)
	{
		playerData.currentBalls += balls;
		playerData.currentMoney += gold;
		SavePlayerData();
	}

	public void BuyRetry(int price)
	{
		Pay(MoneyType.GOLD, price);
		SavePlayerData();
	}

	public void PayForRiddles(int price)
	{
		Pay(MoneyType.GOLD, price);
		SavePlayerData();
	}

	public void ConsumeSuperStart()
	{
		if(playerData.nbSuperStarts > 0)
			playerData.nbSuperStarts--;
		SavePlayerData();
	}

	#endregion

	#region Shop

	public ShopItemData GetShopItemData(int shopItemId)
	{
		DataManager dataManager = GetDataManager();
		if(dataManager == null || dataManager.shopItems == null)
			return null;
		for(int i=0; i<dataManager.shopItems.Length; i++)
		{
			if(dataManager.shopItems[i] != null && dataManager.shopItems[i].id == shopItemId)
				return dataManager.shopItems[i];
		}
		return null;
	}

	public int GetPlayerShopItemLevel(int shopItemId)
	{
		int level;
		if(shopItemLevels.TryGetValue(shopItemId, out level))
			return level;
		return -1;
	}

	public bool HasPlayerCompletedLevel(int shopItemId)
	{
		DateTime end;
		if(upgradeEndTimes.TryGetValue(shopItemId, out end))
			return GetNow().CompareTo(end) >= 0;
		return true;
	}

	public TimeSpan GetUpgradeRemainingTime(ShopSkillData skillItem)
	{
		DateTime end;
		if(skillItem == null || !upgradeEndTimes.TryGetValue(skillItem.id, out end))
			return TimeSpan.Zero;
		TimeSpan remaining = end.Subtract(GetNow());
		if(remaining.CompareTo(TimeSpan.Zero) < 0)
			return TimeSpan.Zero;
		return remaining;
	}

	public float GetShopSkillDataPriceForRemainingTime(ShopSkillData skillData)
	{
		// one gold per started 10 minutes, as the world riddle's new chance
		return Mathf.Ceil((float)GetUpgradeRemainingTime(skillData).TotalMinutes / 10f);
	}

	public void EndUpgradeTime(ShopSkillData skillData)
	{
		if(skillData == null || !upgradeEndTimes.ContainsKey(skillData.id))
			return;
		upgradeEndTimes.Remove(skillData.id);
		SavePlayerData();
	}

	public bool HasPremium()
	{
		return hasPremium;
	}

	public bool HasAllStars()
	{
		return hasAllStars;
	}

	public void BuyLocalProduct(ShopItemData data, bool isUpgrade = false, bool isRestore = false, AchievementManager achievementManager = null)
	{
		if(data == null)
			return;

		if(data is ShopBallsPackData)
		{
			playerData.currentMoney += (int)((ShopBallsPackData)data).value;
		}
		else if(data is ShopSkillData)
		{
			ShopSkillData skillData = (ShopSkillData)data;
			if(isUpgrade)
			{
				Pay(MoneyType.GOLD, GetShopSkillDataPriceForRemainingTime(skillData));
				upgradeEndTimes.Remove(skillData.id);
			}
			else
			{
				int nextLevel = GetPlayerShopItemLevel(skillData.id) + 1;
				if(nextLevel >= skillData.prices.Length)
					return;
				if(!isRestore)
					Pay(skillData.moneyType, skillData.prices[nextLevel]);
				shopItemLevels[skillData.id] = nextLevel;

				if(skillData.upgradeDurations != null && nextLevel < skillData.upgradeDurations.Length && skillData.upgradeDurations[nextLevel] > 0)
					upgradeEndTimes[skillData.id] = GetNow().AddSeconds(skillData.upgradeDurations[nextLevel]);
				else
					upgradeEndTimes.Remove(skillData.id);
			}
		}
		else if(data is ShopInventoryItemData)
		{
			ShopInventoryItemData itemData = (ShopInventoryItemData)data;
			if(!isRestore)
				Pay(itemData.moneyType, itemData.price);
			if(itemData.isSuperStart)
				playerData.nbSuperStarts++;
			else
				shopItemLevels[itemData.id] = 0;
		}
		else if(data is ShopPackData)
		{
			ShopPackData packData = (ShopPackData)data;
			bool alreadyOwned = GetPlayerShopItemLevel(packData.id) > -1;

			if(!(isRestore && alreadyOwned))
			{
				if(!isRestore)
					Pay(packData.moneyType, packData.price);

				playerData.currentBalls += packData.ballsValue;
				playerData.currentMoney += packData.goldValue;

				if(packData.charactersLinked != null)
					for(int i=0; i<packData.charactersLinked.Length; i++)
						UnlockCharacter(packData.charactersLinked[i], achievementManager);

				if(packData.linkedAssets != null)
				{
					for(int i=0; i<packData.linkedAssets.Length; i++)
					{
						ShopSkillData skill = packData.linkedAssets[i].skill;
						if(skill == null || skill.prices == null || skill.prices.Length == 0)
							continue;
						shopItemLevels[skill.id] = Mathf.Min(GetPlayerShopItemLevel(skill.id) + packData.linkedAssets[i].factor, skill.prices.Length - 1);
						upgradeEndTimes.Remove(skill.id);
					}
				}

				if(packData.linkedItems != null)
				{
					for(int i=0; i<packData.linkedItems.Length; i++)
					{
						ShopInventoryItemData item = packData.linkedItems[i].item;
						if(item == null)
							continue;
						if(item.isSuperStart)
							playerData.nbSuperStarts += packData.linkedItems[i].quantity;
						else
							shopItemLevels[item.id] = 0;
					}
				}

				shopItemLevels[packData.id] = 0;
			}

			if(packData.packType == ShopPackType.PREMIUM)
				hasPremium = true;
			else if(packData.packType == ShopPackType.ALL_STARS)
				hasAllStars = true;
		}

		SavePlayerData();
	}

	#endregion

	#region Daily reward, codes

	public RewardItemData GetDailyReward(bool hasWon)
	{
		DataManager dataManager = GetDataManager();
		RewardItemData[] list = hasWon ? dataManager.rewardItems_StrongValue : dataManager.rewardItems;
		if(list == null || list.Length == 0)
			list = hasWon ? dataManager.rewardItems : dataManager.rewardItems_StrongValue;
		if(list == null || list.Length == 0)
			return null;

		float totalWeight = 0;
		for(int i=0; i<list.Length; i++)
			totalWeight += Mathf.Max(0f, list[i].weight);
		if(totalWeight <= 0)
			return list[UnityEngine.Random.Range(0, list.Length)];

		float pick = UnityEngine.Random.value * totalWeight;
		for(int i=0; i<list.Length; i++)
		{
			pick -= Mathf.Max(0f, list[i].weight);
			if(pick <= 0)
				return list[i];
		}
		return list[list.Length - 1];
	}

	public void SaveDailyReward(RewardItemData reward, DateTime date)
	{
		if(reward != null)
			Credit(reward.moneyType, (int)reward.value);
		playerData.lastDailyReward = date;
		SavePlayerData();
	}

	public PlayerReward GetPlayerReward(int rewardId)
	{
		PlayerReward reward = new PlayerReward();
		reward.id = rewardId;
		reward.earned = earnedCodeRewards.Contains(rewardId);
		return reward;
	}

	public void SaveCodeReward(CodeRewardData codeReward)
	{
		if(codeReward == null || earnedCodeRewards.Contains(codeReward.id))
			return;
		playerData.currentMoney += codeReward.gold;
		playerData.currentBalls += codeReward.copper;
		playerData.nbSuperStarts += codeReward.superStart;
		earnedCodeRewards.Add(codeReward.id);
		SavePlayerData();
	}

	#endregion

	#region Levels and districts

	public PlayerDistrictData GetPlayerDistrictData(int districtId)
	{
		for(int i=0; i<playerData.districts.Length; i++)
		{
			if(playerData.districts[i].id == districtId)
				return playerData.districts[i];
		}
		return null;
	}

	int GetDistrictPosition(int districtId)
	{
		for(int i=0; i<playerData.districts.Length; i++)
		{
			if(playerData.districts[i].id == districtId)
				return i;
		}
		return -1;
	}

	public PlayerLevelData GetPlayerLevelDataByIndex(int levelIndex, int districtId)
	{
		PlayerDistrictData district = GetPlayerDistrictData(districtId);
		if(district == null)
			return null;
		for(int i=0; i<district.levels.Length; i++)
		{
			if(district.levels[i].levelIndex == levelIndex)
				return district.levels[i];
		}
		return null;
	}

	public bool HasAccessToLevel_NoFreeAccess(int levelIndex, int districtId)
	{
		PlayerDistrictData district = GetPlayerDistrictData(districtId);
		if(district == null || levelIndex < 0 || levelIndex >= district.levels.Length)
			return false;
		return levelIndex <= district.lastLevelUnlockedId;
	}

	public bool HasAccessToLevel(int levelIndex, int districtId)
	{
		DataManager dataManager = GetDataManager();
		if(dataManager != null && dataManager.AccessUnlockedForTest)
		{
			PlayerDistrictData district = GetPlayerDistrictData(districtId);
			return district != null && levelIndex >= 0 && levelIndex < district.levels.Length;
		}

		return HasAccessToLevel_NoFreeAccess(levelIndex, districtId);
	}

	public bool CanLoadNextDistrictLevel(int levelIndex, int districtId)
	{
		PlayerDistrictData district = GetPlayerDistrictData(districtId);
		int position = GetDistrictPosition(districtId);
		if(district == null || levelIndex < district.levels.Length || position + 1 >= playerData.districts.Length)
			return false;
		return HasAccessToLevel_NoFreeAccess(0, playerData.districts[position + 1].id);
	}

	public bool HasFoundWorldRiddle(int districtId)
	{
		PlayerDistrictData district = GetPlayerDistrictData(districtId);
		return district != null && district.foundRiddle;
	}

	public bool HasAlreadyPerfectReward(int districtId, int levelIndex)
	{
		PlayerLevelData level = GetPlayerLevelDataByIndex(levelIndex, districtId);
		if(level == null || !level.hasPerfect)
			return false;
		return !(districtId == justRewardedDistrictId && levelIndex == justRewardedLevelIndex);
	}

	public void SetLastNodes(int levelIndex, int districtId)
	{
		playerData.lastLevelLoaded = levelIndex;
		playerData.lastDistrictLoaded = districtId;
		SavePlayerData();
	}

	public void SaveLevelCleared(int nbStars, bool perfect, int nbBalls = 0, int nbGoldenBalls = 0)
	{
		DataManager dataManager = GetDataManager();
		DistrictData districtData = dataManager.GetCurrentDistrictData();
		LevelData levelData = dataManager.GetCurrentLevelData();

		playerData.currentBalls += nbBalls;
		playerData.currentMoney += nbGoldenBalls;

		justRewardedDistrictId = -1;
		justRewardedLevelIndex = -1;

		if(districtData != null && levelData != null)
		{
			PlayerDistrictData district = GetPlayerDistrictData(districtData.id);
			PlayerLevelData level = GetPlayerLevelDataByIndex(levelData.index, districtData.id);

			if(level != null)
			{
				level.nbStars = Mathf.Clamp(Mathf.Max(level.nbStars, nbStars), 0, 3);

				if(perfect && !level.hasPerfect)
				{
					level.hasPerfect = true;
					if(dataManager.runnerData != null)
						playerData.currentMoney += dataManager.runnerData.nbGoldWhenPerfect;
					justRewardedDistrictId = districtData.id;
					justRewardedLevelIndex = levelData.index;
				}

				// a level won (one star at least) opens the next one, the last one opens the next district's first level
				if(nbStars > 0)
				{
					int position = Array.IndexOf(district.levels, level);
					if(position + 1 < district.levels.Length)
					{
						district.lastLevelUnlockedId = Mathf.Max(district.lastLevelUnlockedId, district.levels[position + 1].levelIndex);
					}
					else
					{
						int districtPosition = GetDistrictPosition(districtData.id);
						if(districtPosition + 1 < playerData.districts.Length)
						{
							PlayerDistrictData nextDistrict = playerData.districts[districtPosition + 1];
							nextDistrict.lastLevelUnlockedId = Mathf.Max(nextDistrict.lastLevelUnlockedId, 0);
						}
					}
				}
			}
		}

		RefreshNbStars();
		SavePlayerData();
	}

	void RefreshNbStars()
	{
		int nbStars = 0;
		for(int i=0; i<playerData.districts.Length; i++)
			for(int j=0; j<playerData.districts[i].levels.Length; j++)
				nbStars += playerData.districts[i].levels[j].nbStars;
		playerData.currentNbStars = nbStars;
	}

	public void SaveRiddleFound(int districtId, bool found)
	{
		PlayerDistrictData district = GetPlayerDistrictData(districtId);
		if(district == null)
			return;

		if(found)
		{
			district.foundRiddle = true;
			int position = GetDistrictPosition(districtId);
			if(position + 1 < playerData.districts.Length)
				playerData.districts[position + 1].lastLevelUnlockedId = Mathf.Max(playerData.districts[position + 1].lastLevelUnlockedId, 0);
		}
		else
		{
			// a wrong answer starts the 24 hours before the next try
			district.lastRiddleTry_DateTime = GetNow();
		}
		SavePlayerData();
	}

	public void ResetLastRiddleTry(int districtId)
	{
		PlayerDistrictData district = GetPlayerDistrictData(districtId);
		if(district == null)
			return;
		district.lastRiddleTry_DateTime = DateTime.MinValue;
		SavePlayerData();
	}

	#endregion

	#region Endless mode

	public PlayerEndlessModeTry GetTryResult(int index)
	{
		if(index >= 0 && index < tries.Count)
			return tries[index];
		return null;
	}

	public List<int> GetAlreadyPlayedCharactersInTries()
	{
		List<int> ids = new List<int>();
		for(int i=0; i<tries.Count; i++)
		{
			if(tries[i].characterId != -1)
				ids.Add(tries[i].characterId);
		}
		return ids;
	}

	public TimeSpan GetRemainingTimeToNext_RunSeries()
	{
		// the series lasts until midnight of the day it started
		return runSeriesDay.Date.AddDays(1).Subtract(GetNow());
	}

	public void SetNewDay_RunSeries(DateTime day)
	{
		runSeriesDay = day;
		tries.Clear();
		playerData.dailyEndlessRun_occurency = 0;
		playerData.dailyEndless_bonusRunStatus = 1;
		SaveDailyRuns();
	}

	public void LoadNewDailyRun(int districtId, CharacterData character)
	{
		PlayerEndlessModeTry newTry = new PlayerEndlessModeTry();
		newTry.characterId = character != null ? character.id : -1;
		newTry.districtId = districtId;
		tries.Add(newTry);
		playerData.dailyEndlessRun_occurency++;
		SaveDailyRuns();
	}

	public void PlayBonusRun()
	{
		playerData.dailyEndless_bonusRunStatus = 2;
		SaveDailyRuns();
	}

	public void BuyNewRun()
	{
		DataManager dataManager = GetDataManager();
		Pay(MoneyType.GOLD, dataManager.LadderModeData != null ? dataManager.LadderModeData.priceForNewRun : 0);
		SavePlayerData();
	}

	public void SaveNewDailyRun(int districtId, int distance, int characterId)
	{
		for(int i=tries.Count-1; i>=0; i--)
		{
			if(tries[i].characterId == characterId)
			{
				tries[i].districtId = districtId;
				tries[i].distance = distance;
				break;
			}
		}
		SaveDailyRuns();

		string bestScoreFile = DailyRunsFile("BestScore_" + districtId + "_score");
		if(distance > LoadOr<int>(bestScoreFile, 0))
			ES2.Save<int>(distance, bestScoreFile);
	}

	public void SaveEndlessResults(int nbBalls, int nbGoldenBalls)
	{
		playerData.currentBalls += nbBalls;
		playerData.currentMoney += nbGoldenBalls;
		SavePlayerData();
	}

	#endregion

	#region Achievements

	public PlayerAchievement GetPlayerAchievement(AchievementType type)
	{
		PlayerAchievement achievement = new PlayerAchievement();
		achievement.type = type;
		int value;
		if(achievementValues.TryGetValue(type, out value))
			achievement.value = value;
		return achievement;
	}

	public bool IsAchievementAlreadyUnlocked(AchievementType type, int value)
	{
		int current;
		return achievementValues.TryGetValue(type, out current) && current >= value;
	}

	void StoreAchievement(AchievementInstanceData achievement)
	{
		if(achievement == null)
			return;
		int value = achievement.currentValue + achievement.runOffset;
		int current;
		if(!achievementValues.TryGetValue(achievement.type, out current) || value > current)
			achievementValues[achievement.type] = value;
	}

	public void SaveSingleAchievement(AchievementInstanceData achievement)
	{
		StoreAchievement(achievement);
		SavePlayerData();
	}

	public void SaveNewAchievements(List<AchievementInstanceData> achievements)
	{
		for(int i=0; i<achievements.Count; i++)
			StoreAchievement(achievements[i]);
		SavePlayerData();
	}

	#endregion

	#region Tutorials, age

	public bool HasSeenTuto(SpecialSectionType type)
	{
		return tutosSeen.Contains(type.ToString());
	}

	public void SaveTutoSeen(SpecialSectionType type)
	{
		if(!tutosSeen.Contains(type.ToString()))
			tutosSeen.Add(type.ToString());
		SavePlayerData();
	}

	public void SaveTutoJailSeen()
	{
		playerData.TutoJailSeen = true;
		SavePlayerData();
	}

	public void SaveAgeInterval(int interval)
	{
		playerData.AgeInterval = interval;
		SavePlayerData();
	}

	#endregion
}
