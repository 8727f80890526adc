/*
 * Persistent singleton that holds game-wide data and the current play selection across scenes.
 * Awake keeps the first instance and destroys later copies. It then sets up input, analytics, the
 * Facebook SDK, the Android trackers, sibling manager components, the loading screen and test
 * overrides. Start loads player configuration and data and initialises the game-center manager.
 * Lookups search the inspector arrays by id or type, and the current district, level and player
 * level data drive progression in LoadNextLevel and SetNewRun.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Analytics;
using Facebook.Unity;

using UnityEngine.SceneManagement;

public class DataManager : MonoBehaviour {
	
	/// <summary>
	/// Set by the first Awake. Later instances destroy their GameObject.
	/// </summary>
	private static DataManager instance;
	
	private PlayerDataManager		playerDataManager;
	private LevelLoader 			loadingScreen;	
	private LocalizationManager 	localizationManager;	
	private SocialManager 			socialManager;	
	private GameCenterLocalManager	gameCenterManager;

	public MusicController			ambianceController;
    public MusicController			musicController;

	bool 							isLoadingOver;

	public static ES2Settings		es2Settings;

	public GameObject				splashScreenPrefab;

	public int						CurrentScene{get;set;}
	public int						PreviousScene{get;set;}

	public bool					ShowDefi_LocalNotif{get;set;}

	public string iosAppID = "YOUR_IOS_APP_ID";

	
	private LanguageData			availableLanguages;
    private QualityAppSettings qualitySettings;

	/// <summary>
	/// -1 means no external tab is requested.
	/// </summary>
	private int externTabIndex=-1;
	public int ExternTabPanel {
		get{return externTabIndex;}
		set{
			externTabIndex = value;		
		}
	}

	private string currentRedirection=string.Empty;
	public CharacterData GetCurrentRedirection_CharacterData(){
		return currentRedirection_CharacterData;
	}

	public string GetCurrentUI_Redirection(){
		return currentRedirection;
	}

	private CharacterData currentRedirection_CharacterData;

	/// <summary>
	/// Stores the target identifier and character. Only "Map" loads a scene at once; other
	/// identifiers are only kept for GetCurrentUI_Redirection.
	/// </summary>
	public void SetPlayerSelection_Redirection(string identifier, CharacterData _char){
		currentRedirection = identifier;
		currentRedirection_CharacterData = _char;
		switch (currentRedirection) {
		case "Map":
				GetLevelLoader().LoadScene(currentRedirection);
				break;
		default:break;
		}
	}

	/// <summary>
	/// These values match Android's Configuration orientation and Surface rotation constants, which
	/// GetDeviceDefaultOrientation compares against.
	/// </summary>
	public static int ORIENTATION_UNDEFINED = 0;
	public static int ORIENTATION_PORTRAIT = 1;
	public static int ORIENTATION_LANDSCAPE = 2;
	public static int ROTATION_0 = 0;
	public static int ROTATION_180 = 2;
	public static int ROTATION_270 = 3;
	public static int ROTATION_90 = 1;
	public static int PORTRAIT = 0;
	public static int PORTRAIT_UPSIDEDOWN = 1;
    public static int LANDSCAPE= 2;
    public static int LANDSCAPE_LEFT = 3;

	AndroidJavaObject mConfig;
	AndroidJavaObject mWindowManager; 

	/// <summary>
	/// Android only: the window manager and configuration are fetched on the first call and cached.
	/// A device reporting landscape at rotation 0 or 180, or portrait at 90 or 270, has a landscape
	/// natural orientation. For example, rotation 1 with orientation 1 returns LANDSCAPE, and any
	/// other combination returns PORTRAIT.
	/// </summary>
	public int GetDeviceDefaultOrientation()
	{
		if(mWindowManager==null || mConfig==null)
		{
			using (AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
			{
				mWindowManager = activity.Call<AndroidJavaObject>("getSystemService", "window");
				mConfig = activity.Call<AndroidJavaObject>("getResources").Call<AndroidJavaObject>("getConfiguration");
			}
		}
		
	    int rotation = mWindowManager.Call<AndroidJavaObject>("getDefaultDisplay").Call<int>("getRotation");
	    int orientation = mConfig.Get<int>("orientation");
	    if (((rotation == ROTATION_0 || rotation == ROTATION_180) && orientation == ORIENTATION_LANDSCAPE) || 
	    	((rotation == ROTATION_90 || rotation == ROTATION_270) && orientation == ORIENTATION_PORTRAIT)) 
	        return LANDSCAPE;
	    else
	        return PORTRAIT;
	}

	/// <summary>
	/// Coroutine that waits for the request and logs either its body or its error.
	/// </summary>
	IEnumerator WaitForRequest(WWW www)
	{
	    yield return www;
	    
	    if (www.error == null)
	    {
	        Debug.Log("WWW Ok!: " + www.data);
	    } else {            
	        Debug.Log("WWW Error: "+ www.error);
	    }
	}

	AndroidJavaClass unityPlayer;
	AndroidJavaObject activity;




	public string googlePublicKey;

	public string Flurry_iosApiKey;
	public string Flurry_androidApiKey;

	public string androidAppToken;
	public string androidAppSecret;
	public string gcmProjectNumber;
	public string iosAppToken;
	public string iosAppSecret;
	
	public bool TestGD;

	IAnalytics service;

	public bool initDataDone;

	public string json_url;

	public GameData mGameData;
	public RunnerData runnerData;

	/// <summary>
	/// The duplicate check runs first, so any later copy is destroyed before it sets up services a
	/// second time.
	/// </summary>
	void Awake  () 
	{
		if(GetInstance()!=null)
		{
			Destroy(gameObject);
		}else{
			instance = this;
			DontDestroyOnLoad(gameObject);
			PreviousScene=-1;
			CurrentScene = SceneManager.GetActiveScene().buildIndex;

			InputManager.Init();
			TouchScreenKeyboard.hideInput=true;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			InitializeFB();
			service = MonoSingleton<Flurry>.Instance;
			if(service!=null)
				service.StartSession(Flurry_iosApiKey, Flurry_androidApiKey);
			FlurryAndroid.SetLogEnabled(true);

			// The platform test short-circuits, so the Android Java calls in
			// GetDeviceDefaultOrientation run only on Android.
			if( Application.platform == RuntimePlatform.Android && DataManager.GetInstance().GetDeviceDefaultOrientation () == DataManager.LANDSCAPE)
				IsAndroid_Tablet =true;

			else
				IsAndroid_Tablet = false;


			if(Application.platform == RuntimePlatform.Android)
				InitXiti();

			availableLanguages = Resources.Load<LanguageData>("Languages/AvailableLanguages");

			// The manager components are read from this same GameObject, which DontDestroyOnLoad
			// keeps alive across scenes.
			playerDataManager = GetComponent<PlayerDataManager>();
			socialManager = GetComponent<SocialManager>();
			gameCenterManager = GetComponent<GameCenterLocalManager>();
			localizationManager = gameObject.GetComponent<LocalizationManager>();

			// Reuses a LevelLoader already in the scene or creates one from the splash prefab. It
			// is then parented here so it survives scene loads along with this object.
			loadingScreen = (LevelLoader)FindObjectOfType(typeof( LevelLoader));
			if(loadingScreen==null && splashScreenPrefab!=null)
			{
				GameObject splash = (GameObject)Instantiate(splashScreenPrefab,Vector3.zero,Quaternion.identity);
				loadingScreen = splash.GetComponent<LevelLoader>();
			}
			if(loadingScreen!=null)
				loadingScreen.transform.parent = transform;

			initDataDone=true;

			// -1 means no ladder district has been chosen yet.
			CurrentDistrictIndex_ForLadder = -1;
			// Each test override applies only when its inspector fields are set.
			if(testParticularPlayer && chosen_CharacterData==null && character_ForTest!=null)
				chosen_CharacterData = character_ForTest;

			if(LadderMode && LadderModeTest)
			{
				currentLadderZone=LadderZoneDataForTest;
			}

			if(levelDataForTest!=null)
				currentLevelData = levelDataForTest;

			if(districtDataForTest!=null)
				currentDistrictData = districtDataForTest;
		}
	}


	/// <summary>
	/// Start runs after every Awake, so the player data manager is cached before the player
	/// configuration loads.
	/// </summary>
	void Start(){
		InitParameters();

		gameCenterManager.Init();
	}

	/// <summary>
	/// Receives the loaded build index and shifts the previous value into PreviousScene.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		PreviousScene = CurrentScene;
		CurrentScene = level;
	}

	public void SetBackToLadder(bool goBackToLadder){
		GoBackToLadder = goBackToLadder;
	}
	public bool GoBackToLadder{get;set;}
	private void OnHideUnity(bool isGameShown)
	{
		
	}
	
	#region Facebook Init
	private void InitializeFB()
	{
		// OnHideUnity is passed as the hide callback and has no body.
		FB.Init(OnInitComplete, OnHideUnity);
	}
	
	/// <summary>
	/// Callback from FB.Init. Activation and the app event are sent only when initialisation
	/// succeeded.
	/// </summary>
	private void OnInitComplete()
	{
		if (FB.IsInitialized)
		{
			Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
			FB.ActivateApp();
			
			FB.LogAppEvent("fb_mobile_activate_app");
		}
		else
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}
	#endregion
	
	/// <summary>
	/// Does nothing when there is no loading screen.
	/// </summary>
	public void LoadScene(string sceneName)
	{
		if(loadingScreen!=null)
			loadingScreen.LoadScene(sceneName);
	}
	
	public LevelLoader GetLevelLoader()
	{
		return loadingScreen;
	}

	public SocialManager GetSocialManager()
	{
		return socialManager;
	}
	
	/// <summary>
	/// isLoadingOver becomes true only after both loads return, and IsLoadingOver reports it to
	/// callers waiting on startup.
	/// </summary>
	private void InitParameters(){
		playerDataManager.LoadPlayerConf(availableLanguages);
		playerDataManager.LoadPlayerData();

		
		isLoadingOver = true;
	}
	
	public ZoneData GetCurrentLadderZone(){return currentLadderZone;}
	public void SetLadderZone(ZoneData zone){currentLadderZone = zone;}

	public LocalizationManager getLocalizationManager()
	{
		return localizationManager;
	}
	
	public bool IsLoadingOver()
	{
		return isLoadingOver;
	}
	
	public static DataManager GetInstance()
	{
		return instance;
	}
	
	public PlayerDataManager getPlayerDataManager()
	{
		return playerDataManager;
	}
	
	LevelData currentLevelData;
	/// <summary>
	/// In ladder mode the level comes from LadderModeData, indexed by the current zone's
	/// ladderWorldId, and currentLevelData is ignored.
	/// </summary>
	public LevelData GetCurrentLevelData()
	{
		
		if(LadderMode)
		{
			return LadderModeData.ladderLevels_Data[currentLadderZone.ladderWorldId];
		}
		return currentLevelData;
	}
	DistrictData currentDistrictData;
	public DistrictData GetCurrentDistrictData()
	{
		return currentDistrictData;
	}
	
	PlayerLevelData currentPlayerLevelData;
	
	public PlayerLevelData GetCurrentPlayerLevelData()
	{
		return currentPlayerLevelData;
	}
	
	public void SetCurrentPlayerLevelData(PlayerLevelData newCurrentLevel)
	{
		currentPlayerLevelData = newCurrentLevel;
	}
	
	public void SetNewLevel(LevelData _data)
	{
		currentLevelData = _data;
	}
	
	/// <summary>
	/// Also logs analytics events naming the district and level, and the chosen character, when
	/// these are set.
	/// </summary>
	public void SetNewLevelToRun(LevelData _data,PlayerLevelData _playerData, DistrictData _currentDistrict)
	{
		currentLevelData = _data;
		currentPlayerLevelData = _playerData;
		currentDistrictData = _currentDistrict;

		if(currentDistrictData!=null && currentLevelData!=null)
		{

			LogFlurryEvent("Level played : " + localizationManager.GetText(currentDistrictData.districtName) + " " +  currentDistrictData.id + " - " + currentLevelData.index);

		}

		if(chosen_CharacterData!=null)
		{
			LogFlurryEvent("Player chosen : " + chosen_CharacterData.id + " / " +  chosen_CharacterData.GetFullName());
		}
	}
	
	public int CurrentDistrictIndex_ForLadder {get;set;}
	public void SetCurrentDistrictIndex(int index){
		CurrentDistrictIndex_ForLadder = index;
		
	}
	/// <summary>
	/// This overload leaves currentPlayerLevelData unchanged and logs nothing.
	/// </summary>
	public void SetNewLevelToRun(LevelData _data,DistrictData _currentDistrict){
		currentLevelData = _data;
		currentDistrictData = _currentDistrict;
	}
	
	/// <summary>
	/// If the next level is accessible, it is set and the runner scene is loaded. If the current
	/// level is the last of its district, the next district in the array is chosen and its level 0
	/// loaded, or the map scene is loaded when none follows. A locked level that is not the last
	/// changes nothing.
	/// </summary>
	public void LoadNextLevel()
	{
		if(playerDataManager.HasAccessToLevel(currentLevelData.index+1, currentDistrictData.id))
		{
			SetNewLevelToRun(GetLevelDataByIndex(currentLevelData.index+1),
			                 playerDataManager.GetPlayerLevelDataByIndex(currentLevelData.index+1,currentDistrictData.id),
			                 currentDistrictData);
			loadingScreen.LoadScene("Runner-Aventure");
		}else{
			if (currentLevelData.index+1 == currentDistrictData.levels.Length)
			{
				bool change = false;
				// change is set on the matching district and used on the next pass, so the loop
				// stops at the entry after it. Ids [1,2,3] with current 2 select 3.
				for (int i = 0; i < districts.Length; i++) {
					if (change) {
						currentDistrictData = districts[i];
						break;
					}
					if (districts [i].id == currentDistrictData.id && i+1 < districts.Length) {
						change = true;		
					}			
				}
				if (change) {
					SetNewLevelToRun(GetLevelDataByIndex (0),
					                 playerDataManager.GetPlayerLevelDataByIndex (0, currentDistrictData.id),
					                 currentDistrictData);
					loadingScreen.LoadScene ("Runner-Aventure");
				} else {
					loadingScreen.LoadScene ("Map");
				}
			}
		}
	}
	
	/// <summary>
	/// Returns null when the index is at or past the level count. Otherwise it looks for a level
	/// whose index field matches, which need not be its array position.
	/// </summary>
	public LevelData		GetLevelDataByIndex(int index)
	{

		if(index>=currentDistrictData.levels.Length)
		{

			return null;
		}
		for(int i=0; i<currentDistrictData.levels.Length; i++)
		{
			if(currentDistrictData.levels[i].index == index)
			{

				return currentDistrictData.levels[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// This lookup and the ones after it scan their array in order and return the first match, or
	/// null when nothing matches.
	/// </summary>
	public DistrictData		GetDistrictDataByIndex(int id)
	{
		for(int i=0; i<districts.Length; i++)
		{
			if(districts[i].id == id)
			{
				return districts[i];
			}
		}
		
		return null;
	}
	
	public PowerUpData		GetPowerUpDataWithPlayerType(PlayerType type)
	{
		for(int i=0; i<powerUps.Length; i++)
		{
			if(powerUps[i].authorizedPlayerType == type)
			{
				return powerUps[i];
			}
		}
		
		return null;
	}
	
	public PowerUpData		GetPowerUpDataForCurrentPlayer()
	{
		if(chosen_CharacterData!=null)
			return GetPowerUpDataWithPlayerType(chosen_CharacterData.playerType);
		return null;
	}
	
	public RunBonusData		GetRunBonusData(RunBonusType type)
	{
		for(int i=0; i<runBonuses.Length; i++)
		{
			if(runBonuses[i].bonusType == type)
			{
				return runBonuses[i];
			}
		}
		
		return null;
	}

	/// <summary>
	/// Reads from LadderModeData whether or not LadderMode is on.
	/// </summary>
	public PowerUpData		GetGoldenBallPowerUpData()
	{
		return LadderModeData.goldenballPowerUpData;
	}
	
	public CodeRewardData 	GetReward(int id)
	{
		for(int i=0; i<codeRewards.Length; i++)
		{
			if(codeRewards[i].id == id)
			{
				return codeRewards[i];
			}
		}
		
		return null;
	}
	
	public AchievementData	GetAchievement(AchievementType type)
	{
		for(int i=0; i<achievements.Length; i++)
		{
			if(achievements[i].type == type)
			{
				return achievements[i];
			}
		}
		
		return null;
	}
	
	[Space(20)]
	public DistrictData[]	districts;
	
	
	[Space(20)]
	public PowerUpData[]	powerUps;
	
	
	[Space(20)]
	public ShopItemData[]	shopItems;
	
	
	[Space(20)]
	public RewardItemData[]	rewardItems;

	public RewardItemData[]	rewardItems_StrongValue;
	
	[Space(20)]
	public CodeRewardData[] codeRewards;
	
	
	[Space(20)]
	public RunBonusData[]	runBonuses;
	
	
	[Space(20)]
	public AchievementData[] achievements;
	
	public GameObject		loadingDataPrefab;
	
	public BonusData		genericBonusData;
	
	NewRunType currentNewRunType;
	
	public NewRunType GetNewRunType()
	{
		return currentNewRunType;
	}
	
	/// <summary>
	/// NEXT moves to the next accessible level in place, without loading a scene. At a district's
	/// last level, moving on also requires the current district's world riddle to be found. If it
	/// is not found, or no district follows, the run type becomes WORLD_RIDDLE.
	/// </summary>
	public void SetNewRun(NewRunType newRunType)
	{
		currentNewRunType = newRunType;
		if(currentNewRunType == NewRunType.NEXT)
		{
			
			if(playerDataManager.HasAccessToLevel(currentLevelData.index+1, currentDistrictData.id))
			{
				currentLevelData = GetLevelDataByIndex(currentLevelData.index+1);
				// currentLevelData already holds the new level, so its index is the incremented
				// one.
				currentPlayerLevelData = playerDataManager.GetPlayerLevelDataByIndex(currentLevelData.index,currentDistrictData.id);
			}
			else 
			{
				if(currentLevelData.index+1	== currentDistrictData.levels.Length)
				{
					bool change = false;
					for(int i=0; i<districts.Length; i++)
					{
						if(change)
						{
							currentDistrictData = districts[i];
							break;
						}
						if(districts[i].id==currentDistrictData.id&&i+1<districts.Length && playerDataManager.HasFoundWorldRiddle(currentDistrictData.id))
						{
							change = true;							
						}				
					}
					if(change)
					{
						currentLevelData = GetLevelDataByIndex(0);
						currentPlayerLevelData = playerDataManager.GetPlayerLevelDataByIndex(0,currentDistrictData.id);
					}else{
						currentNewRunType = NewRunType.WORLD_RIDDLE;
					}
				}
				
			}
			
		}
		
	}
	
	#region ManualTest
	
	[Space(20)]
	public bool LadderMode;
	public bool LadderModeTest;
	public ZoneData LadderZoneDataForTest;
	public LadderModeData LadderModeData;
	private ZoneData currentLadderZone;
	
	
	[Space(20)]
	public bool AccessUnlockedForTest;

	public bool ShopForTest;
	
	public bool GodModeOn;
	
	public LevelData levelDataForTest;
	public DistrictData districtDataForTest;
	
	[Space(20)]
	public bool testParticularPlayer;
	public CharacterData character_ForTest;
	public CharacterData chosen_CharacterData;
	
	public CharacterData usedCharacterForStory;
	
	#endregion

	/// <summary>
	/// Set in Awake: true only on Android devices whose natural orientation is landscape.
	/// </summary>
	[HideInInspector]
	public bool IsAndroid_Tablet;

	Texture2D facebookPicture;

	[HideInInspector]
	public int DisplayPopUp_PotentialItem_OnceOutOfTwo;


	#region "Xiti tracker"

	[HideInInspector]
	public AndroidJavaObject default_AndroidTracker;
	
	/// <summary>
	/// Creates the Android tracker only once, bound to the current Unity activity, and then sets
	/// its site and logging parameters.
	/// </summary>
	public void InitXiti()
	{
		if(default_AndroidTracker==null)
		{
			unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");	
			
			default_AndroidTracker = new AndroidJavaObject("com.atinternet.tracker.Tracker", activity);	

			default_AndroidTracker.Call("setSiteId", 0, null);
			default_AndroidTracker.Call("setDomain", "xiti.com", null);
			default_AndroidTracker.Call("setLog","YOUR_XITI_LOG", null);
			default_AndroidTracker.Call("setSecuredLog", "YOUR_XITI_SECURED_LOG", null);
		}
	}

	#endregion

	/// <summary>
	/// Skipped when there is no analytics service.
	/// </summary>
	public void LogFlurryEvent(string eventName){
		if(service!=null)
			service.LogEvent(eventName);
	}

	public bool m_gameInPause;
	/// <summary>
	/// Ends the timed start event on pause and begins it again on resume, so each foreground period
	/// is timed on its own.
	/// </summary>
	void OnApplicationPause(bool pause) 
	{ 
		m_gameInPause = pause;
		if (pause)
		{
			if (service == null) return;
			// end timed event
			service.EndLogEvent("APPLICATION_START");
		}
		else
		{
			if (service == null) return;
			// call on application start again
			service.BeginLogEvent("APPLICATION_START");                    
		}
	} 

	public bool instantiateCharacterForTest = true;
	
	/// <summary>
	/// Coroutine that reports connectivity through action: true when a request to a fixed web
	/// address completes without error, false otherwise. The request is disposed afterwards.
	/// </summary>
	public IEnumerator CheckInternetConnection(Action<bool> action){
		WWW www = new WWW("http://google.com");
		yield return www;
		
		if (www.error != null) {
			action(false);
		} else {
			action(true);
		}
		www.Dispose();
	}
		
}
