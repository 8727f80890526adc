/*
 * Runs the character picker shown over the level map, plus a compact quick-select variant. It
 * splits the shared character collection into four type tabs, fills a fixed set of selection
 * slots, and stores the final pick in DataManager.chosen_CharacterData. Start, a redirect or
 * opening the board builds the lists through RefreshPlayers or SetAlteredPlayersList, which call
 * InitCharactersList and then OnTabsUpdate; OnTabsUpdate ends by pressing one slot, and
 * SelectPlayer fills the detail panels and 3D preview for a picked character. Each character's
 * possessed, hurt and playable flags decide whether the buy, recovery or select panel appears, and
 * purchases and recoveries go through confirmation boxes into PlayerDataManager. Modal panels open
 * and close with LeanTween fades, and each close clears its open flag only when the fade
 * completes.
 */
using ES2Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerSelectionManager : MonoBehaviour {

	/// <summary>
	/// Compact mode. It skips music, back-menu events, the 3D preview and the detail panels, and
	/// SelectPlayer writes the pick straight into chosen_CharacterData.
	/// </summary>
	public bool QuickSelect = false;
	/// <summary>
	/// Lets a possessed character count as a valid choice even when its playable flag is off. When
	/// picking a slot, it skips characters already used in the current tries instead of hurt ones.
	/// </summary>
	public bool EndlessMode = false;

	public MainMenuAndroid androidMenuListener;

	private DataManager dataManager;

	private PlayerDataManager playerDataManager;
	private LevelLoader levelLoader;
	private LocalizationManager localizationManager;
	private CharacterCollectionManager characterCollectionManager;


	public MapGUIManager mapGUI;
	public MapManager mapManager;

	public Color plainColorForBlackBg;
	public Color transparentColorForBlackBg;

	public Image blackBg_playerBoard_image;
	public RectTransform blackBg_playerBoard_rect;
	public GameObject playerBoardPanel;

	public LocaleTextGUI[] localeTexts;

	public Button nextButton;
	public Button prevButton;

	public int currentTabIndex;
	public PlayerType[] playerTypes;

	public Text currentTabText;

	public Image skillIcon;
	public Text playerNameText;
	public Text skillName;
	public Text skillDesc;
	public Text specialName;
	public Text specialDesc;
	public Text cooldownQty;
	public Text timeLeft;

	public Button ballsButton;
	public Text ballsButtonText;
	public Button goldButton;
	public Text goldButtonText;
	public Button goldButtonOnly;
	public Text goldButtonOnlyText;

	public GameObject panelBuy;
	public GameObject panelSelect;
	public GameObject panelRecup;

	public GameObject cooldownBloc;

	public Sprite[] skillIcons;
	public Sprite[] gpsIcons;

	public PlayerSelectChoiceGUI[] playersGUI;

	[Space(12)]
	public List<CharacterData> characters;
	public List<CharacterData> strickers;
	public List<CharacterData> defensers;
	public List<CharacterData> middles;
	public List<CharacterData> goalKeepers;

	/// <summary>
	/// Character last passed to SelectPlayer. The buy, recovery, timer and price code all read it,
	/// and OnSelectPlayerForRun copies it into DataManager.
	/// </summary>
	private CharacterData selectedCharacter;

	/// <summary>
	/// Slot index into playersGUI and the current tab's list. OnTabsUpdate presses the slot at this
	/// index, so it must stay below the number of slots.
	/// </summary>
	private int currentPlayerSelectedIndex;

	public Button playButton;
	public Button selectPlayersButton;
	public Image chosenCharacter;
	public Image lockedCharacter;
	public Text clockValues;

	public GameObject recupVideoPanel;
	public GameObject recupVideoBigButton;
	public GameObject recupGoldPanel;
	public GameObject recupGoldBigButton;
	public GameObject recupBallsPanel;
	public GameObject recupBallsBigButton;
	public Text recupGoldPanelText;
	public Text recupBallsPanelText;
	public Text recupVideoPanelTimeLeftText;

	public bool CheckAtStart = true;
	public Color noCharacterSelectedColor;
	public Color characterSelectedColor;

	private TimeManager timeManager;

	/// <summary>
	/// Minutes of hurt time left at or above which the video recovery stays disabled and shows a
	/// countdown instead.
	/// </summary>
	private float TIME_BEFORE_VIDEO = 10f;

	/// <summary>
	/// Every character sprite, loaded once in Init and searched by name in GetSpriteByName.
	/// </summary>
	private Sprite[] sprites;

	/// <summary>
	/// Remaining hurt time cached by DisplayTimeLeft. CalculatePriceToRetrivePlayer reads this
	/// cached value, so the timer must have run for the selected character before a price is shown
	/// or charged.
	/// </summary>
	private TimeSpan currentTimeLeft;

	private bool buyPlayer;
	private bool retrievePlayer;
	public Sprite emptyCharacter;
	/// <summary>
	/// True from opening the board until its closing fade completes. OnDisplayPlayerSelectionBoard
	/// returns early while it is set.
	/// </summary>
	private bool playerSelectionEnabled;

	private InputManager inputController;


	private SocialManager socialManager;

	private MusicController tracksController;
	private MusicController ambianceController;

	public bool IsPLayerPanelEnabled()
	{
		return playerSelectionEnabled;
	}

	void Awake ()
	{
		Init ();
	}

	public InAppManager inAppManager;

	/// <summary>
	/// Fetches the shared managers. Awake calls this, and RefreshChosenCharacter calls it again
	/// when dataManager is still null, so an early external call still finds its references.
	/// </summary>
	private void Init ()
	{
		dataManager = DataManager.GetInstance ();
		socialManager = dataManager.GetSocialManager ();
		levelLoader = dataManager.GetLevelLoader ();
		localizationManager = dataManager.getLocalizationManager ();
		playerDataManager = dataManager.getPlayerDataManager ();

		characterCollectionManager = CharacterCollectionManager.GetInstance ();
	
		// Loads every sprite under this Resources folder up front, so portraits can be found by
		// name without further loads.
		sprites = Resources.LoadAll<Sprite> ("DynamicData/Players/Players/Characters/Sprites/");
		RefreshChosenCharacter (false);
		inputController = InputManager.GetInstance ();

		// Only the full screen disables EasyTouch auto-select and switches audio: ambiance stops
		// and the menu track starts.
		if (!QuickSelect) {
			EasyTouch.SetEnableAutoSelect (false);
			tracksController = dataManager.musicController;
			ambianceController = dataManager.ambianceController;
			ambianceController.stopSound ();
			tracksController.playSound ("MENU", true);
		}
	}

	/// <summary>
	/// List of the tab drawn by the last OnTabsUpdate. It stays null until the first tab update,
	/// which keeps the slide handlers inactive until then.
	/// </summary>
	List <CharacterData> chosenList;

	void Start ()
	{
		// Several methods also fetch timeManager lazily, because they can be called before Start.
		timeManager = TimeManager.GetInstance ();

		if (!QuickSelect) {
			inAppManager.InitProducts ();
			androidMenuListener.AddNewMenuEvent (MenuWindowType.MAP_BACK);
		}

		// With no pending redirect character, the board is filled normally and the slot is reset.
		// A pending redirect is cleared instead, and the lists are not built here.
		if (dataManager.GetCurrentRedirection_CharacterData () == null) {
			RefreshPlayers (true);
		} else {
			dataManager.SetPlayerSelection_Redirection (string.Empty, null);
		}

		// Quick select outside endless mode narrows the lists to the type that the current level's
		// first objective asks for.
		if (QuickSelect && !EndlessMode) {
			SetAlteredPlayersList (null);
		}
	}

	public void OnGetFreeBall ()
	{
		socialManager.LoadVideoForFreeBalls (null);
	}

	/// <summary>
	/// Linear scan for the first sprite whose name matches exactly. It returns null when none
	/// matches.
	/// </summary>
	private Sprite GetSpriteByName (string name)
	{
		foreach (Sprite s in sprites) {
			if (s.name.Equals (name))
				return s;

		}

		return null;
	}

	public bool IsChoiceCorrect (bool checkRightType)
	{
		// A choice counts only if a character is chosen and possessed, and then either its
		// playable flag is set (full mode, or quick select with CheckAtStart off) or EndlessMode
		// is on. So in quick select with CheckAtStart on and outside endless mode, nothing passes.
		bool playable = (dataManager.chosen_CharacterData != null && dataManager.chosen_CharacterData.playerCharacterData.possessed && ((dataManager.chosen_CharacterData.playerCharacterData.playable && !QuickSelect) || (dataManager.chosen_CharacterData.playerCharacterData.playable && QuickSelect && !CheckAtStart) || EndlessMode));
		if (checkRightType) {
			playable = playable && IsRightType ();
		}
		return playable;
	}

	/// <summary>
	/// Recolours the play and select buttons and, in full mode, the portrait, using the same test
	/// as IsChoiceCorrect. It can run from Init during Awake, hence the lazy Init.
	/// </summary>
	public void RefreshChosenCharacter (bool checkRightType)
	{
		if (dataManager == null)
			Init ();

		bool playable = (dataManager.chosen_CharacterData != null && dataManager.chosen_CharacterData.playerCharacterData.possessed && ((dataManager.chosen_CharacterData.playerCharacterData.playable && !QuickSelect) || (dataManager.chosen_CharacterData.playerCharacterData.playable && QuickSelect && !CheckAtStart) || EndlessMode));
		if (checkRightType) {
			playable = playable && IsRightType ();
		}
		playButton.image.color = (playable) ? characterSelectedColor : noCharacterSelectedColor;
		if (!QuickSelect)
			selectPlayersButton.image.color = (playable) ? characterSelectedColor : noCharacterSelectedColor;

		if (!QuickSelect) {

			if (playable) {
				chosenCharacter.enabled = true;
				chosenCharacter.sprite = GetSpriteByName (dataManager.chosen_CharacterData.spriteName);
				lockedCharacter.gameObject.SetActive (false); 
				clockValues.gameObject.SetActive (false);
				// The test above lets the playable flag be off only in EndlessMode. In that case
				// the portrait is greyed, the lock and clock are shown, and
				// DisplayPlayerHurtTimeLeft updates the clock now and then every 10 seconds.
				if (dataManager.chosen_CharacterData.playerCharacterData.playable) {
					chosenCharacter.color = characterSelectedColor; 
				} else {
					chosenCharacter.color = noCharacterSelectedColor; 
					lockedCharacter.gameObject.SetActive (true); 
					clockValues.gameObject.SetActive (true);
					InvokeRepeating ("DisplayPlayerHurtTimeLeft", 0, 10);
				}
			} else {
				// With no valid choice, only the sprite changes to the placeholder; the lock,
				// clock and colour keep their earlier state.
				chosenCharacter.sprite = emptyCharacter;
			}
		}
	}

	/// <summary>
	/// Writes the clock only while the chosen character is still hurt; once the time is over, the
	/// last text stays.
	/// </summary>
	private void DisplayPlayerHurtTimeLeft ()
	{
		if (dataManager.chosen_CharacterData.playerCharacterData.CheckIfHurt (timeManager.GetUnbiasedTime ())) {
			clockValues.text = StaticMath.FormatTimeLeftInMinutessAndSeconds (dataManager.chosen_CharacterData.playerCharacterData.GetRemainingHurtTime (timeManager.GetUnbiasedTime ()));
		}
	}

	/// <summary>
	/// Checks whether the chosen character's type suits the level's first objective. The level
	/// comes from mapManager's chosen level, or from DataManager when there is no mapManager. A
	/// mapManager with no chosen level accepts any type.
	/// </summary>
	private bool IsRightType ()
	{
		LevelData level = null;
		if (mapManager != null && mapManager.GetCurrentChosenLevelData () == null) {
			return true;
		} else if (mapManager != null && mapManager.GetCurrentChosenLevelData () != null) {
			level = mapManager.GetCurrentChosenLevelData ();
		} else if (mapManager == null) {
			level = dataManager.GetCurrentLevelData ();
		}

		// Only objective 0 is read. For example, a SHIELD_TIME level accepts only RESISTANCE, and
		// objectives other than the four typed kinds accept every type.
		ObjectiveType type = level.objectives [0].assetRef.type;
		bool _result = false;

		switch (type) {
		case ObjectiveType.SLOW_DOWN_DISTANCE:
			_result = (dataManager.chosen_CharacterData.playerType == PlayerType.PERCEPTION);
			break;
		case ObjectiveType.MAGNET_BOYARDS:
			_result = (dataManager.chosen_CharacterData.playerType == PlayerType.ATTRACTION);
			break;
		case ObjectiveType.INVULNERABILITY_DISTANCE:
			_result = (dataManager.chosen_CharacterData.playerType == PlayerType.STRENGTH);
			break;
		case ObjectiveType.SHIELD_TIME:
			_result = (dataManager.chosen_CharacterData.playerType == PlayerType.RESISTANCE);
			break;
		default:
			_result = true;
			break;
		}
		return _result;
	}

	public void OnPressPlayButton ()
	{
		// Play starts the level only if a character is chosen, its playable flag is set and its
		// type fits the level. Otherwise the board opens with no preset character.
		if (dataManager.chosen_CharacterData == null || (dataManager.chosen_CharacterData != null && !dataManager.chosen_CharacterData.playerCharacterData.playable || (dataManager.chosen_CharacterData != null && !IsRightType ()))) {
			OnDisplayPlayerSelectionBoard (null);
            
		} else {
			mapManager.OnConfirmPlayLevel ();
		}
	}

	/// <summary>
	/// Rebuilds the four per-type lists from the global collection and picks the starting tab,
	/// sometimes also the slot. With checkPlayers outside endless mode, it looks for a usable
	/// character. Otherwise it keeps a chosen character's position, or in endless mode finds one
	/// not yet played.
	/// </summary>
	private void InitCharactersList (bool checkPlayers)
	{
		timeManager = TimeManager.GetInstance ();

		// The full lists allow tab switching; the filtered overload turns it off.
		canSwitchPlayerTypesTab = true;
		characters = new List<CharacterData> ();
		// characters now points at the collection manager's own list, and the new list above is
		// dropped. The index sort below therefore reorders that shared collection in place.
		characters = characterCollectionManager.characterGlobalCollection;
		strickers = new List<CharacterData> ();
		defensers = new List<CharacterData> ();
		middles = new List<CharacterData> ();
		goalKeepers = new List<CharacterData> ();

		characters.Sort ((c1, c2) => c1.index.CompareTo (c2.index));

		// Tab order used everywhere: 0 STRENGTH, 1 PERCEPTION, 2 RESISTANCE, 3 ATTRACTION. A
		// character of any other type appears in no tab.
		foreach (CharacterData c_d in characters) {
			if (c_d.playerType == PlayerType.STRENGTH) {
				strickers.Add (c_d);
			} else if (c_d.playerType == PlayerType.PERCEPTION) {
				middles.Add (c_d);
			} else if (c_d.playerType == PlayerType.RESISTANCE) {
				defensers.Add (c_d);
			} else if (c_d.playerType == PlayerType.ATTRACTION) {
				goalKeepers.Add (c_d);
			}
		}

		strickers.Sort ((c1, c2) => c1.index.CompareTo (c2.index));
		defensers.Sort ((c1, c2) => c1.index.CompareTo (c2.index));
		goalKeepers.Sort ((c1, c2) => c1.index.CompareTo (c2.index));
		middles.Sort ((c1, c2) => c1.index.CompareTo (c2.index));

		nextButton.gameObject.SetActive (true);
		prevButton.gameObject.SetActive (true);

		//START AT THE RIGHT TAB
		if (checkPlayers && !EndlessMode) {
			// A chosen character that is not hurt keeps the current tab and slot, because
			// OnTabsUpdate(false) keeps the index. Otherwise tabs 0 to 3 are searched in order for
			// the first one holding a possessed, unhurt character.
			bool isCharacterSelected = dataManager.chosen_CharacterData != null;
			if (isCharacterSelected && !dataManager.chosen_CharacterData.playerCharacterData.CheckIfHurt (timeManager.GetUnbiasedTime ())) {
				OnTabsUpdate (false);
			} else {
				if (!EndlessMode) {
					bool isTabFound = false;
					//strickers
					for (int i = 0; i < strickers.Count; i++) {
						if (strickers [i].playerCharacterData.possessed && !strickers [i].playerCharacterData.CheckIfHurt (timeManager.GetUnbiasedTime ())) {
							currentTabIndex = 0;
							isTabFound = true;
							break;
						}
					}
                    
					if (!isTabFound) {
						// middles
						for (int j = 0; j < middles.Count; j++) {
							if (middles [j].playerCharacterData.possessed && !middles [j].playerCharacterData.CheckIfHurt (timeManager.GetUnbiasedTime ())) {
								isTabFound = true;
								currentTabIndex = 1;
								break;
							}
						}
					}
                    
					if (!isTabFound) {
						//defensers
						for (int k = 0; k < defensers.Count; k++) {
							if (defensers [k].playerCharacterData.possessed && !defensers [k].playerCharacterData.CheckIfHurt (timeManager.GetUnbiasedTime ())) {
								isTabFound = true;
								currentTabIndex = 2;
								break;
							}
						}
					}
                    
					if (!isTabFound) {
						//goalKeepers
						for (int m = 0; m < goalKeepers.Count; m++) {
							if (goalKeepers [m].playerCharacterData.possessed && !goalKeepers [m].playerCharacterData.CheckIfHurt (timeManager.GetUnbiasedTime ())) {
								isTabFound = true;
								currentTabIndex = 3;
								break;
							}
						}
					}
                    
					if (!isTabFound) {
						//characters hurted, update character for select quickest
						List<CharacterData> sortedByHurtTimes = new List<CharacterData> ();
						// No tab has a usable character. Owned characters with the playable flag
						// off are collected and sorted by remaining hurt time, so index 0 is the
						// one that recovers first; for example, 12 minutes left comes before 40.
						for (int i = 0; i < characters.Count; i++) {
							if (characters [i].playerCharacterData.possessed && !characters [i].playerCharacterData.playable) {
								sortedByHurtTimes.Add (characters [i]);
							}
						}
                        
                        
						sortedByHurtTimes.Sort ((c1, c2) => c1.playerCharacterData.GetRemainingHurtTime (timeManager.GetUnbiasedTime ()).CompareTo (c2.playerCharacterData.GetRemainingHurtTime (timeManager.GetUnbiasedTime ())));
						CharacterData characterToSelect = sortedByHurtTimes [0];
                        
						// Opens that character's tab and sets the slot to its position in the
						// per-type list, matched by id. The OnTabsUpdate(false) call after this
						// switch keeps that index instead of resetting it.
						switch (characterToSelect.playerType) {
						case PlayerType.STRENGTH:
							currentTabIndex = 0;
							for (int i = 0; i < strickers.Count; i++) {
								if (strickers [i].id == characterToSelect.id) {
									currentPlayerSelectedIndex = i;
									break;
								}
							}
							break;
						case PlayerType.PERCEPTION:
							currentTabIndex = 1;
							for (int i = 0; i < middles.Count; i++) {
								if (middles [i].id == characterToSelect.id) {
									currentPlayerSelectedIndex = i;
									break;
								}
							}
							break;
						case PlayerType.RESISTANCE:
							currentTabIndex = 2;
							for (int i = 0; i < defensers.Count; i++) {
								if (defensers [i].id == characterToSelect.id) {
									currentPlayerSelectedIndex = i;
									break;
								}
							}
							break;
						case PlayerType.ATTRACTION:
							currentTabIndex = 3;
							for (int i = 0; i < goalKeepers.Count; i++) {
								if (goalKeepers [i].id == characterToSelect.id) {
									currentPlayerSelectedIndex = i;
									break;
								}
							}
							break;
						}
                    
						OnTabsUpdate (false);
					} else {
						OnTabsUpdate (true);
					}
				} else {
					OnTabsUpdate (true);
				}
			}
		} else {
			// Without the usable-character search, a chosen character keeps its tab and slot. With
			// none chosen, endless mode takes the first possessed character missing from
			// GetAlreadyPlayedCharactersInTries, scanning tabs 0 to 3. Outside endless mode
			// nothing is drawn here.
			bool isCharacterSelected = dataManager.chosen_CharacterData != null;
			if (isCharacterSelected) {
				OnTabsUpdate (false);
			} else {
				if (EndlessMode) {
					bool isTabFound = false;
                    
					List<int> playedCharacters = playerDataManager.GetAlreadyPlayedCharactersInTries ();
                    
					for (int i = 0; i < strickers.Count; i++) {
						if (strickers [i].playerCharacterData.possessed && !playedCharacters.Contains (strickers [i].id)) {
							currentTabIndex = 0;
							currentPlayerSelectedIndex = i;
							isTabFound = true;
							break;                       
						}
					}
                    
					if (!isTabFound) {
						for (int i = 0; i < middles.Count; i++) {
							if (middles [i].playerCharacterData.possessed && !playedCharacters.Contains (middles [i].id)) {
								isTabFound = true;
								currentTabIndex = 1;
								currentPlayerSelectedIndex = i;                   
								break;
							}
						}
					}
                    
					if (!isTabFound) {
						for (int i = 0; i < defensers.Count; i++) {
							if (defensers [i].playerCharacterData.possessed && !playedCharacters.Contains (defensers [i].id)) {
								isTabFound = true;
								currentTabIndex = 2;
								currentPlayerSelectedIndex = i;                     
								break;
							}
						}
					}
                    
					if (!isTabFound) {
						for (int i = 0; i < goalKeepers.Count; i++) {
							if (goalKeepers [i].playerCharacterData.possessed && !playedCharacters.Contains (goalKeepers [i].id)) {
								isTabFound = true;
								currentTabIndex = 3;
								currentPlayerSelectedIndex = i;
								break;
							}
						}
					}
                    
					// If every possessed character has already been played, the tab and slot keep
					// their previous values.
					OnTabsUpdate (false);
				}
			}
		}
	}

	/// <summary>
	/// Builds lists holding only the type that matches the objective, so at most the list for
	/// newTabIndex has entries. Tab switching and the arrows are turned off. Any other objective
	/// leaves all four lists empty.
	/// </summary>
	private void InitCharactersList (ObjectiveType type, int newTabIndex)
	{
		canSwitchPlayerTypesTab = false;
		characters = new List<CharacterData> ();
		characters = characterCollectionManager.characterGlobalCollection;
		strickers = new List<CharacterData> ();
		defensers = new List<CharacterData> ();
		middles = new List<CharacterData> ();
		goalKeepers = new List<CharacterData> ();
        
		characters.Sort ((c1, c2) => c1.index.CompareTo (c2.index));
        
		foreach (CharacterData c_d in characters) {
			if (c_d.playerType == PlayerType.STRENGTH && type == ObjectiveType.INVULNERABILITY_DISTANCE) {
				strickers.Add (c_d);
			} else if (c_d.playerType == PlayerType.RESISTANCE && type == ObjectiveType.SHIELD_TIME) {
				defensers.Add (c_d);
			} else if (c_d.playerType == PlayerType.ATTRACTION && type == ObjectiveType.MAGNET_BOYARDS) {
				goalKeepers.Add (c_d);
			} else if (c_d.playerType == PlayerType.PERCEPTION && type == ObjectiveType.SLOW_DOWN_DISTANCE) {
				middles.Add (c_d);
			}
		}
        
		strickers.Sort ((c1, c2) => c1.index.CompareTo (c2.index));
		defensers.Sort ((c1, c2) => c1.index.CompareTo (c2.index));
		goalKeepers.Sort ((c1, c2) => c1.index.CompareTo (c2.index));
		middles.Sort ((c1, c2) => c1.index.CompareTo (c2.index));
        
		// OnTabsUpdate(true) resets the slot. The arrows are hidden after that call, which
		// overrides the visibility OnTabsUpdate set.
		currentTabIndex = newTabIndex;
		OnTabsUpdate (true);
        
		nextButton.gameObject.SetActive (false);
		prevButton.gameObject.SetActive (false);
	}

	/// <summary>
	/// Builds the board for the current level. A typed first objective gets the single-tab filtered
	/// view on that type's tab; anything else, including no level, gets all tabs. A given character
	/// is then pressed in its tab.
	/// </summary>
	private void SetAlteredPlayersList (CharacterData _charToDisplay)
	{
		int newTabIndex = 0;

		LevelData level = (mapManager != null) ? mapManager.GetCurrentChosenLevelData () : dataManager.GetCurrentLevelData ();
		// With no level the type is cast from -1, which matches no case, so the default branch
		// handles it.
		ObjectiveType type = (level != null) ? level.objectives [0].assetRef.type : (ObjectiveType)(-1);
        

		switch (type) {
		case ObjectiveType.SHIELD_TIME:
			{
				newTabIndex = 2;
				InitCharactersList (type, newTabIndex);
                
				if (_charToDisplay != null) {
					SelectCharacter_FromRedirection (_charToDisplay, newTabIndex);
				}
				break;
			}

		case ObjectiveType.MAGNET_BOYARDS:
			{
				newTabIndex = 3;
				InitCharactersList (type, newTabIndex);

				if (_charToDisplay != null) {
					SelectCharacter_FromRedirection (_charToDisplay, newTabIndex);
				}
                
				break;
			}

		case ObjectiveType.INVULNERABILITY_DISTANCE:
			{
				newTabIndex = 0;
				InitCharactersList (type, newTabIndex);

				if (_charToDisplay != null) {
					SelectCharacter_FromRedirection (_charToDisplay, newTabIndex);
				}
				break;
			}

		case ObjectiveType.SLOW_DOWN_DISTANCE:
			{
				newTabIndex = 1;
				InitCharactersList (type, newTabIndex);

				if (_charToDisplay != null) {
					SelectCharacter_FromRedirection (_charToDisplay, newTabIndex);
				}
                
				break;
			}
        
			
		default:
			{
				// Full lists with the usable-character search. A given character's type then
				// overrides the tab; for example, ATTRACTION opens tab 3.
				InitCharactersList (true);

				if (_charToDisplay != null) {
					switch (_charToDisplay.playerType) {
					case PlayerType.RESISTANCE:
						newTabIndex = 2;
                        
						break;
					case PlayerType.ATTRACTION:
						newTabIndex = 3;
						break;
					case PlayerType.STRENGTH:
						newTabIndex = 0;
						break;
					case PlayerType.PERCEPTION:
						newTabIndex = 1;
						break;
					}
				}
                
				if (_charToDisplay != null) {
					SelectCharacter_FromRedirection (_charToDisplay, newTabIndex);
				}
                
				break;
			}
		}
	}

	/// <summary>
	/// Draws the current tab with a reset slot, then presses the slot whose characterData is the
	/// same object as the given character.
	/// </summary>
	void SelectCharacter (CharacterData _charToDisplay, int index)
	{
			currentPlayerSelectedIndex = index;
    
			OnTabsUpdate (true);


			for (int i = 0; i < playersGUI.Length; i++) {
				if (playersGUI [i].characterData == _charToDisplay) {
					playersGUI [i].OnPressOnPlayer ();
					break;
				}
			}
	}

	/// <summary>
	/// Switches to the given tab, then presses the slot holding the same character object. If no
	/// slot holds it, the slot picked by OnTabsUpdate stays pressed.
	/// </summary>
	void SelectCharacter_FromRedirection (CharacterData _charToDisplay, int index)
	{
		currentTabIndex = index;
		OnTabsUpdate (true);

		for (int i = 0; i < playersGUI.Length; i++) {
			if (playersGUI [i].characterData == _charToDisplay) {
				playersGUI [i].OnPressOnPlayer ();
				break;
			}
		}
	}

	/// <summary>
	/// Refreshes the labels and rebuilds the lists; the usable-character search runs only when
	/// there is no map GUI. OnTabsUpdate then runs again with the caller's flag, so true picks a
	/// fresh slot in the chosen tab.
	/// </summary>
	public void RefreshPlayers (bool resetCurrentPlayer)
	{
		RefreshTexts ();

		if (mapGUI != null) {
			InitCharactersList (false);
			OnTabsUpdate (resetCurrentPlayer);
		} else {
			InitCharactersList (true);
			OnTabsUpdate (resetCurrentPlayer);
		}
	}

	public void RefreshTexts ()
	{
		// Null entries in localeTexts are skipped.
		for (int i = 0; i < localeTexts.Length; i++) {
			if (localeTexts [i] != null)
				localeTexts [i].text.text = localizationManager.GetText (localeTexts [i].locale_key);
		}
	}
    
	public void OnNextPressed ()
	{
		// Moves one tab and stops at the ends of playerTypes. OnTabsUpdate(true) then picks the
		// first usable slot of the new tab.
		if (currentTabIndex + 1 < playerTypes.Length) {
			currentTabIndex++;
			currentPlayerSelectedIndex = 0;
			OnTabsUpdate (true);
		}
	}

	public void OnPrevPressed ()
	{
		// Same as the next arrow, but in the other direction and stopping at tab 0.
		if (currentTabIndex - 1 >= 0) {
			currentTabIndex--;
			currentPlayerSelectedIndex = 0;
			OnTabsUpdate (true);
		}
	}

	/// <summary>
	/// Redraws the current tab: title, arrows, slot contents and the highlighted slot, which it
	/// presses last. With resetPLayerIndex, the slot becomes the first possessed one that is
	/// unplayed (endless) or unhurt (otherwise), falling back to 0. Without it, the caller's index
	/// stays.
	/// </summary>
	public void OnTabsUpdate (bool resetPLayerIndex)
	{
		if (timeManager == null) {
			timeManager = TimeManager.GetInstance ();
		}

		if (resetPLayerIndex) {
			currentPlayerSelectedIndex = 0;
		}
			
		// Titles come from keys built from the tab index; for example, tab 2 reads
		// [PLAYER-TYPE-2].
		currentTabText.text = localizationManager.GetText ("[PLAYER-TYPE-" + currentTabIndex + "]");

		// Arrows are hidden when the current level's first objective is one of the four typed
		// kinds, because those levels show one type. This check runs when resetting outside
		// endless mode, and in full mode in every case. Otherwise each arrow shows only if a
		// neighbouring tab exists, so tab 0 shows only next.
		if (!EndlessMode && resetPLayerIndex && dataManager.GetCurrentLevelData () != null && dataManager.GetCurrentLevelData ().objectives != null) {
			if (dataManager.GetCurrentLevelData ().objectives [0].assetRef.type == ObjectiveType.INVULNERABILITY_DISTANCE || dataManager.GetCurrentLevelData ().objectives [0].assetRef.type == ObjectiveType.MAGNET_BOYARDS || dataManager.GetCurrentLevelData ().objectives [0].assetRef.type == ObjectiveType.SHIELD_TIME || dataManager.GetCurrentLevelData ().objectives [0].assetRef.type == ObjectiveType.SLOW_DOWN_DISTANCE) {
				prevButton.gameObject.SetActive (false);
				nextButton.gameObject.SetActive (false);
			} else {
				prevButton.gameObject.SetActive (currentTabIndex > 0);
				nextButton.gameObject.SetActive (currentTabIndex < playerTypes.Length - 1);
			}
		} else {
			if (!QuickSelect && dataManager.GetCurrentLevelData () != null && dataManager.GetCurrentLevelData ().objectives != null) {
				if (dataManager.GetCurrentLevelData ().objectives [ 0 ].assetRef.type == ObjectiveType.INVULNERABILITY_DISTANCE || dataManager.GetCurrentLevelData ().objectives [ 0 ].assetRef.type == ObjectiveType.MAGNET_BOYARDS || dataManager.GetCurrentLevelData ().objectives [ 0 ].assetRef.type == ObjectiveType.SHIELD_TIME || dataManager.GetCurrentLevelData ().objectives [ 0 ].assetRef.type == ObjectiveType.SLOW_DOWN_DISTANCE) {
					prevButton.gameObject.SetActive (false);
					nextButton.gameObject.SetActive (false);
				} else {
					prevButton.gameObject.SetActive (currentTabIndex > 0);
					nextButton.gameObject.SetActive (currentTabIndex < playerTypes.Length - 1);
				}
			} else {
				prevButton.gameObject.SetActive (currentTabIndex > 0);
				nextButton.gameObject.SetActive (currentTabIndex < playerTypes.Length - 1);
			}
		}
        
		// All slots are hidden first, so slots past the new list's length don't keep the previous
		// tab's characters.
		for (int i = 0; i < playersGUI.Length; i++) {
			playersGUI [i].gameObject.SetActive (false);
		}
        
		chosenList = null;
        
		switch (currentTabIndex) {
		case 0:
			chosenList = strickers;
			break;
		case 1:
			chosenList = middles;
			break;
		case 2:
			chosenList = defensers;
			break;
		case 3:
			chosenList = goalKeepers;
			break;
		}
        
		// Slots are filled only when the whole list fits in playersGUI; a longer list leaves every
		// slot hidden.
		if (chosenList.Count <= playersGUI.Length) {
			for (int i = 0; i < chosenList.Count; i++) {
				playersGUI [i].gameObject.SetActive (true);
				playersGUI [i].Activate (chosenList [i], EndlessMode, QuickSelect);
			}
		}
        
		List<int> playedCharacters = playerDataManager.GetAlreadyPlayedCharactersInTries ();
        
		// For example, with [not possessed, possessed but hurt, possessed and healthy] outside
		// endless mode, the index becomes 2. If nothing qualifies, it stays 0.
		if (resetPLayerIndex) {
			for (int i = 0; i < chosenList.Count; i++) {
				if (chosenList [i].playerCharacterData.possessed) {
					if (EndlessMode && !playedCharacters.Contains (chosenList [i].id)) {
						currentPlayerSelectedIndex = i;
						break;
					} else {
						if (!EndlessMode) {
							if (!chosenList [i].playerCharacterData.CheckIfHurt (timeManager.GetUnbiasedTime ())) {
								currentPlayerSelectedIndex = i;
								break;
							}                        
						}
					}
				}
			}
		}
        
		// The press happens after Activate has filled the slots, so the pressed slot holds this
		// tab's character.
		playersGUI [currentPlayerSelectedIndex].OnPressOnPlayer ();
	}

	/// <summary>
	/// Commits the previewed character as the run's choice and updates the portrait. It then closes
	/// with startRun true, so the closing fade ends in OnPressPlayButton.
	/// </summary>
	public void OnSelectPlayerForRun ()
	{
		dataManager.chosen_CharacterData = selectedCharacter;
		RefreshChosenCharacter (false);
		OnClosePlayerBoard (true);
	}

	/// <summary>
	/// Looks for any possessed character with its playable flag set, limited to _char's type when
	/// the level's first objective is typed. Only if _char is given and no such character exists
	/// does it store a redirection to the Map with _char, the value Start checks for.
	/// </summary>
	public void TryToRedirect (CharacterData _char, LevelData _level)
	{
		bool useTypeFilter = false;
		if (_level != null && _level.objectives != null && _level.objectives.Length > 0) {
			if (_level.objectives [0].assetRef.type == ObjectiveType.INVULNERABILITY_DISTANCE || _level.objectives [0].assetRef.type == ObjectiveType.MAGNET_BOYARDS || _level.objectives [0].assetRef.type == ObjectiveType.SHIELD_TIME || _level.objectives [0].assetRef.type == ObjectiveType.SLOW_DOWN_DISTANCE) {
				useTypeFilter = true;
			}                
		}
        
		bool oneFoundPossessedAndPlayable = false;
		for (int i = 0; i < characters.Count; i++) {
			if (!useTypeFilter) {
				if (characters [i].playerCharacterData.possessed && characters [i].playerCharacterData.playable) {
					oneFoundPossessedAndPlayable = true;
					break;
				}
			} else {
				if (_char != null && characters [i].playerType == _char.playerType) {
					if (characters [i].playerCharacterData.possessed && characters [i].playerCharacterData.playable) {
						oneFoundPossessedAndPlayable = true;
						break;
					}                        
				}
			}
		}
        
		if (_char == null || oneFoundPossessedAndPlayable) {
			return;
		} else {
			dataManager.SetPlayerSelection_Redirection ("Map", _char);
		}
	}

	/// <summary>
	/// Makes data the previewed character. Full mode shows the 3D body and the buy, recovery or
	/// select panel with skill texts; quick select commits the pick to chosen_CharacterData. Any
	/// running per-second recovery timer is cancelled first.
	/// </summary>
	public void SelectPlayer (CharacterData data)
	{
		selectedCharacter = data;

		CancelInvoke ("DisplayTimeLeft");

		if (!QuickSelect) {
			InstantiateCharacterBody (selectedCharacter);
		} else if (EndlessMode) {
			for (int i = 0; i < playersGUI.Length; i++) {
				playersGUI [i].OnDeselect ();
			}

			if (selectedCharacter == null) {
				dataManager.chosen_CharacterData = selectedCharacter;
				RefreshChosenCharacter (!EndlessMode);

				return;
			}
		}

		// Other slots lose their highlight, and the slot with the same id becomes
		// currentPlayerSelectedIndex, which keeps vertical slides in step with taps.
		for (int i = 0; i < playersGUI.Length; i++) {
			if (playersGUI [i].characterData != null && playersGUI [i].characterData.id != selectedCharacter.id) {
				playersGUI [i].OnDeselect ();
			} else if (playersGUI [i].characterData != null && playersGUI [i].characterData.id == selectedCharacter.id) {
				currentPlayerSelectedIndex = i;
			}
		}

		if (QuickSelect) {
			// A null selection keeps the previous choice. The type check against the level applies
			// only outside endless mode.
			if (selectedCharacter != null)
				dataManager.chosen_CharacterData = selectedCharacter;
			RefreshChosenCharacter (!EndlessMode);
		}

		if (!QuickSelect) {
			playerNameText.text = selectedCharacter.GetFullName ();

			// Not owned: show the buy panel. The balls button works only for a positive price the
			// player can afford. The gold button needs only a positive price, because
			// CheckCurrencies handles a shortfall. A zero balls price swaps both buttons for the
			// single gold button.
			if (!selectedCharacter.playerCharacterData.possessed) {
				panelBuy.SetActive (true);
				panelSelect.SetActive (false);
				cooldownBloc.SetActive (true);
				panelRecup.SetActive (false);

				ballsButton.interactable = (selectedCharacter.boyardPrice > 0 && playerDataManager.HasEnoughCredits (MoneyType.BALLS, selectedCharacter.boyardPrice));
				ballsButtonText.text = "" + selectedCharacter.boyardPrice;
				goldButton.interactable = selectedCharacter.goldBoyardPrice > 0;
				goldButtonText.text = "" + selectedCharacter.goldBoyardPrice;

				if (selectedCharacter.boyardPrice == 0) {
					ballsButton.gameObject.SetActive (false);
					goldButton.gameObject.SetActive (false);

					goldButtonOnly.gameObject.SetActive (true);
					goldButtonOnly.interactable = selectedCharacter.goldBoyardPrice > 0;
					goldButtonOnlyText.text = "" + selectedCharacter.goldBoyardPrice;

				} else {
					ballsButton.gameObject.SetActive (true);
					goldButton.gameObject.SetActive (true);
					goldButtonOnly.gameObject.SetActive (false);
				}
				                

				// The cast applies before the division, so minutes are truncated; for example, 330
				// gives 5.
				cooldownQty.text = ((int)selectedCharacter.GetCoolDownDuration () / 60) + " " + localizationManager.GetText ("[PLAYER-MINUTES]");

			} else if (selectedCharacter.playerCharacterData.possessed && !selectedCharacter.playerCharacterData.playable) {
				panelBuy.SetActive (false);
				panelSelect.SetActive (false);
				cooldownBloc.SetActive (false);
				panelRecup.SetActive (true);

				InvokeRepeating ("DisplayTimeLeft", 0, 1);

			} else {
				panelBuy.SetActive (false);
				panelSelect.SetActive (true);
				cooldownBloc.SetActive (true);
				panelRecup.SetActive (false);
				cooldownQty.text = ((int)selectedCharacter.GetCoolDownDuration () / 60) + " " + localizationManager.GetText ("[PLAYER-MINUTES]");
			}

			// Power-up time is the character's own bonus plus the value at the bought level of the
			// power-up tied to its type; a negative level adds nothing. For example, bonus 2 with
			// level 1 of values [1, 3] shows 5.
			float extraPowerUpTime = selectedCharacter.timeBonusPowerUp;

			PowerUpData powerUpData = dataManager.GetPowerUpDataWithPlayerType (selectedCharacter.playerType);
			int powerUpLevel = playerDataManager.GetPlayerShopItemLevel (powerUpData.id);
			ShopSkillData powerUpSkill = ((ShopSkillData)playerDataManager.GetShopItemData (powerUpData.id));

			if (powerUpLevel >= 0) {                   
				extraPowerUpTime += powerUpSkill.values [powerUpLevel];
			}

			// The first shop item is used as the general time skill. Its value at the bought level
			// is added to timeBonusEnigma in specialDesc, and a negative level adds 0.
			ShopSkillData standardTime = ((ShopSkillData)dataManager.shopItems [0]);
			int timeLevel = playerDataManager.GetPlayerShopItemLevel (standardTime.id);

			float timeSkill = 0;
			if (timeLevel >= 0) {
				timeSkill = standardTime.values [timeLevel];
			}

			// Each type has its own texts and icon slot: STRENGTH 0, RESISTANCE 1, PERCEPTION 2,
			// ATTRACTION 3. This order differs from the tab order, and skillIcons needs at least
			// four sprites.
			switch (selectedCharacter.playerType) {
			case PlayerType.STRENGTH:
				skillName.text = localizationManager.GetText ("[SHOP-SKILLS-INVINCIBLE]");
				skillDesc.text = localizationManager.GetText ("[SHOP-SKILLS-INVINCIBLE-DESCRIPTION-SHORT]");
				specialName.text = localizationManager.GetText ("[SHOP-SKILLS-INVINCIBLE-DESCRIPTION-PLAYER]").Replace ("%X%", "" + extraPowerUpTime);
				skillIcon.sprite = skillIcons [0];
				break;
			case PlayerType.RESISTANCE:
				skillName.text = localizationManager.GetText ("[SHOP-SKILLS-SHIELD]");
				skillDesc.text = localizationManager.GetText ("[SHOP-SKILLS-SHIELD-DESCRIPTION-SHORT]");
				specialName.text = localizationManager.GetText ("[SHOP-SKILLS-SHIELD-DESCRIPTION-PLAYER]").Replace ("%X%", "" + extraPowerUpTime);
				skillIcon.sprite = skillIcons [1];
				break;
			case PlayerType.PERCEPTION:
				skillName.text = localizationManager.GetText ("[SHOP-SKILLS-TIME-SLOW]");
				skillDesc.text = localizationManager.GetText ("[SHOP-SKILLS-TIME-SLOW-DESCRIPTION-SHORT]");
				specialName.text = localizationManager.GetText ("[SHOP-SKILLS-TIME-SLOW-DESCRIPTION-PLAYER]").Replace ("%X%", "" + extraPowerUpTime);
				skillIcon.sprite = skillIcons [2];
				break;
			case PlayerType.ATTRACTION:
				skillName.text = localizationManager.GetText ("[SHOP-SKILLS-MAGNET]");
				skillDesc.text = localizationManager.GetText ("[SHOP-SKILLS-MAGNET-DESCRIPTION-SHORT]");
				specialName.text = localizationManager.GetText ("[SHOP-SKILLS-MAGNET-DESCRIPTION-PLAYER]").Replace ("%X%", "" + extraPowerUpTime);
				skillIcon.sprite = skillIcons [3];
				break;
			}
			specialDesc.text = localizationManager.GetText ("[SHOP-SPECIAL-PLAYERS-TRICKS-BONUS-TIME]").Replace ("%X%", "" + (selectedCharacter.timeBonusEnigma + timeSkill));

		}
    
	}

	private void DisplayButtons ()
	{
		// Prices come from currentTimeLeft, so DisplayTimeLeft calls this only after updating it.
		// Gold buttons are only ever enabled here; balls buttons are set both ways.
		if (playerDataManager.HasEnoughCredits (MoneyType.GOLD, CalculatePriceToRetrivePlayer (true))) {
			recupGoldPanel.GetComponent<Button> ().interactable = true;
			recupGoldBigButton.GetComponent<Button> ().interactable = true;
		}
        
		if (playerDataManager.HasEnoughCredits (MoneyType.BALLS, CalculatePriceToRetrivePlayer (false))) {
			recupBallsPanel.GetComponent<Button> ().interactable = true;
			recupBallsBigButton.GetComponent<Button> ().interactable = true;
		} else {
			recupBallsPanel.GetComponent<Button> ().interactable = false;
			recupBallsBigButton.GetComponent<Button> ().interactable = false;
		}
	}

	/// <summary>
	/// Parameterless overload for UI events; opens the board with no preset character.
	/// </summary>
	public void OnDisplayPlayerSelectionBoard ()
	{
		OnDisplayPlayerSelectionBoard (null);
	}

	public void OnDisplayPlayerSelectionBoard (CharacterData _charToDisplay)
	{
		// Ignores repeated opens until the closing fade of the previous open has completed.
		if (playerSelectionEnabled) {
			Debug.Log ("RETURN .?");
			return;
		}

		androidMenuListener.AddNewMenuEvent (MenuWindowType.MAP_CHOOSE_PLAYER);

		playerSelectionEnabled = true;

		// Fades the dimmer in over 0.2 s and scales the panel up from zero over 0.3 s. Update
		// treats a panel scale of exactly zero as closed, so input works once scaling starts.
		LeanTween.alpha (blackBg_playerBoard_rect, plainColorForBlackBg.a, .2f).setFromColor (transparentColorForBlackBg);
    
		LeanTween.scale (playerBoardPanel, new Vector3 (1, 1, 1), .3f).setFrom (Vector3.zero);
    
		blackBg_playerBoard_image.enabled = true;
    
		// The lists are rebuilt at every open, so the tabs follow the current level's objective.
		SetAlteredPlayersList (_charToDisplay);
	}
    
	/// <summary>
	/// Set by OnClosePlayerBoard and read when its fade completes. It keeps its last value until
	/// the next close.
	/// </summary>
	private bool LaunchGameDirectlyAfterClosingPlayerBoard = false;

	/// <summary>
	/// Starts the closing fade. The board counts as open until OnCompleteFadeFromBlack_playerBoard
	/// runs.
	/// </summary>
	public void OnClosePlayerBoard (bool startRun)
	{
		
		LaunchGameDirectlyAfterClosingPlayerBoard = startRun;
		LeanTween.alpha (blackBg_playerBoard_rect, transparentColorForBlackBg.a, .2f).setFromColor (plainColorForBlackBg).setOnComplete (OnCompleteFadeFromBlack_playerBoard);
		LeanTween.scale (playerBoardPanel, Vector3.zero, .3f).setFrom (new Vector3 (1, 1, 1));
		androidMenuListener.AddNewMenuEvent (MenuWindowType.MAP_PRE_RUN);
	}
    
	private void OnCompleteFadeFromBlack_playerBoard ()
	{
		blackBg_playerBoard_image.enabled = false;
    
		playerSelectionEnabled = false;

		// This colour checks only that a character is chosen, not the full IsChoiceCorrect test.
		playButton.image.color = (dataManager.chosen_CharacterData != null) ? characterSelectedColor : noCharacterSelectedColor;
    
		// Starting the run goes through OnPressPlayButton, which checks again and can reopen the
		// board instead.
		if (LaunchGameDirectlyAfterClosingPlayerBoard) {
			OnPressPlayButton ();
		}
	}
    
	public void OnPressBuyWithHighCurrency ()
	{
		CheckCurrencies (MoneyType.GOLD);
	}
    
	public void OnPressBuyWithLowCurrency ()
	{
		CheckCurrencies (MoneyType.BALLS);
	}

	/// <summary>
	/// Per-second recovery timer for the previewed character. It caches the remaining time, updates
	/// prices and buttons, and chooses between the video and paid recovery.
	/// </summary>
	void DisplayTimeLeft ()
	{
		if (selectedCharacter.playerCharacterData.CheckIfHurt (timeManager.GetUnbiasedTime ())) {
			currentTimeLeft = selectedCharacter.playerCharacterData.GetRemainingHurtTime (timeManager.GetUnbiasedTime ());
			timeLeft.text = StaticMath.FormatTimeInHoursMinutesSeconds (currentTimeLeft);
			DisplayButtons ();
            
			// For example, with 25 minutes left the video stays disabled and its label counts down
			// the 15 minutes until it unlocks, while gold and balls prices are shown. Below 10
			// minutes, the video is enabled if SocialManager has one; otherwise only paid recovery
			// is offered.
			if (currentTimeLeft.TotalMinutes >= TIME_BEFORE_VIDEO) {
				recupGoldPanel.SetActive (true);
				recupVideoPanel.GetComponent<Button> ().interactable = false;
				recupVideoBigButton.GetComponent<Button> ().interactable = false;
				recupVideoPanelTimeLeftText.gameObject.SetActive (true);
				recupVideoPanelTimeLeftText.text = StaticMath.FormatTimeInHoursMinutesSecondsShort (TimeSpan.FromMinutes (currentTimeLeft.TotalMinutes - TIME_BEFORE_VIDEO));
				recupGoldPanelText.text = CalculatePriceToRetrivePlayer (true).ToString ();
				recupBallsPanelText.text = CalculatePriceToRetrivePlayer (false).ToString ();                
			} else {
				recupVideoPanelTimeLeftText.gameObject.SetActive (false);
				if (socialManager.IsVideoAvailable ()) {
					recupVideoPanelTimeLeftText.gameObject.SetActive (false);
					recupVideoPanel.GetComponent<Button> ().interactable = true;
					recupVideoBigButton.GetComponent<Button> ().interactable = true;
					recupVideoPanel.SetActive (true); 
				} else {
					recupVideoPanelTimeLeftText.gameObject.SetActive (false);
					recupVideoPanel.GetComponent<Button> ().interactable = false;
					recupVideoBigButton.GetComponent<Button> ().interactable = false;
					recupGoldPanel.SetActive (true);
					recupGoldPanelText.text = CalculatePriceToRetrivePlayer (true).ToString ();
					recupBallsPanelText.text = CalculatePriceToRetrivePlayer (false).ToString ();
				}
			}
		} else {
			// Once the hurt time is over, SelectPlayer runs again, which cancels this timer and
			// redraws the panels.
			SelectPlayer (selectedCharacter);
		}        
	}
    
    
	/// <summary>
	/// Recovery price from the cached currentTimeLeft; hard currency is gold, and the soft price is
	/// 100 times larger.
	/// </summary>
	private int CalculatePriceToRetrivePlayer (bool hardCurrency)
	{
		int price;
		if (currentTimeLeft.CompareTo (System.TimeSpan.Zero) <= 0) {
			price = 0;
		} else {
			// Half a unit per minute left, rounded up. For example, 25 minutes costs 13 gold or
			// 1300 balls, and no time left costs nothing.
			price = (int)System.Math.Ceiling (currentTimeLeft.TotalMinutes / 2);
		}
        
		if (hardCurrency) {
			return price;
		} else {
			return price * 100;
		}        
	}
    
	/// <summary>
	/// Currency picked in the last CheckCurrencies; OnProductBought charges in this currency.
	/// </summary>
	private MoneyType currentChosenMoneyType;
    
	/// <summary>
	/// Records the currency, then confirms at once when the player can afford it, or shows the
	/// not-enough box. resultType starts as BUY_IN_APP and keeps that value in the affordable case.
	/// </summary>
	private void CheckCurrencies (MoneyType moneyType)
	{
		currentChosenMoneyType = moneyType;
		bool enough = false;
		BuyResultType resultType = BuyResultType.BUY_IN_APP;
        
		if (moneyType == MoneyType.GOLD) {
			enough = playerDataManager.HasEnoughCredits (MoneyType.GOLD, selectedCharacter.goldBoyardPrice);
			if (!enough) {
				resultType = BuyResultType.NOT_ENOUGH_GOLD;
			}
		} else if (moneyType == MoneyType.BALLS) {
			enough = playerDataManager.HasEnoughCredits (MoneyType.BALLS, selectedCharacter.boyardPrice);
			if (!enough) {
				resultType = BuyResultType.NOT_ENOUGH_BALLS;
			}
		}
        
		switch (resultType) {
		case BuyResultType.BUY_IN_APP:    
			ConfirmBoxDisplay ();
			break;
		case BuyResultType.NOT_ENOUGH_BALLS:
			DisplaySingleConfirmBox (resultType);                  
			break;
		case BuyResultType.NOT_ENOUGH_GOLD:
			DisplaySingleConfirmBox (resultType);   
			break;
		case BuyResultType.VIDEO:
			break;
		}
	}
    
	/// <summary>
	/// Set when the single box opens; cleared only when its closing fade completes.
	/// </summary>
	bool singleConfirmBoxDisplayed = false;
	public RectTransform singleConfirmBoxBlackBGRect;
	public Image singleConfirmBoxBlackBGImage;
	public GameObject singleConfirmBoxGameObject;
	public Text singleConfirmBoxText;
    
	/// <summary>
	/// Message shown by the last single box. Its closing fade reads it to decide whether the shop
	/// follows.
	/// </summary>
	private BuyResultType currentResultType;
    
	/// <summary>
	/// Shows the one-button message box for a currency shortfall, with the same 0.2 s fade and 0.3
	/// s scale as the board.
	/// </summary>
	void DisplaySingleConfirmBox (BuyResultType resultType)
	{
		currentResultType = resultType;
		if (resultType == BuyResultType.NOT_ENOUGH_BALLS) {
			singleConfirmBoxText.text = localizationManager.GetText ("[CONFIRM-SINGLE-NOT-ENOUGH-BALLS]");
		} else if (resultType == BuyResultType.NOT_ENOUGH_GOLD) {
			singleConfirmBoxText.text = localizationManager.GetText ("[CONFIRM-SINGLE-NOT-ENOUGH-GOLD]");
		}
		androidMenuListener.AddNewMenuEvent (MenuWindowType.MAP_SHOP_CONFIRM_CLOSE);
		singleConfirmBoxBlackBGImage.enabled = true;
		singleConfirmBoxDisplayed = true;    
		LeanTween.alpha (singleConfirmBoxBlackBGRect, plainColorForBlackBg.a, .2f).setFromColor (transparentColorForBlackBg);
        
		LeanTween.scale (singleConfirmBoxGameObject, new Vector3 (1, 1, 1), .3f).setFrom (Vector3.zero);
	}
    
	public void OnCloseSingleConfirmBox ()
	{
		LeanTween.alpha (singleConfirmBoxBlackBGRect, transparentColorForBlackBg.a, .2f).setFromColor (plainColorForBlackBg).setOnComplete (OnCompleteFadeFromBlack_singleConfirmBox);
        
		LeanTween.scale (singleConfirmBoxGameObject, Vector3.zero, .3f).setFrom (new Vector3 (1, 1, 1));
		androidMenuListener.AddNewMenuEvent (MenuWindowType.MAP_CHOOSE_PLAYER);
	}
    
	/// <summary>
	/// Only the not-enough-gold message leads on to the shop panel after closing; the balls message
	/// just closes.
	/// </summary>
	private void OnCompleteFadeFromBlack_singleConfirmBox ()
	{
		singleConfirmBoxBlackBGImage.enabled = false;
		singleConfirmBoxDisplayed = false;
        
		if (currentResultType == BuyResultType.NOT_ENOUGH_GOLD) {
			DisplayShopPanel ();
		}
	}
    
	/// <summary>
	/// Keeps the ConfirmBoxDisplay overloads and ConfirmBoxDisplayPack from stacking dialogs. It is
	/// cleared when the closing fade completes.
	/// </summary>
	bool confirmBoxDisplayed = false;
	public RectTransform confirmBoxBlackBGRect;
	public Image confirmBoxBlackBGImage;
	public GameObject confirmBoxGameObject;
	public Text confirmBoxText;
    
	public AchievementManager achievementManager;
    
	/// <summary>
	/// Shows the confirm dialog with a localized text key. It does nothing while a dialog is
	/// already up.
	/// </summary>
	void ConfirmBoxDisplay (string text)
	{
		if (confirmBoxDisplayed) {
			return;
		}
        
        
		confirmBoxText.text = localizationManager.GetText (text);
		androidMenuListener.AddNewMenuEvent (MenuWindowType.MAP_SHOP_CONFIRM_BUY);
		confirmBoxBlackBGImage.enabled = true;
		confirmBoxDisplayed = true;    
		LeanTween.alpha (confirmBoxBlackBGRect, plainColorForBlackBg.a, .2f).setFromColor (transparentColorForBlackBg);
        
		LeanTween.scale (confirmBoxGameObject, new Vector3 (1, 1, 1), .3f).setFrom (Vector3.zero);
	}
    
	/// <summary>
	/// Purchase path: skips the dialog and confirms at once with buyPlayer set.
	/// </summary>
	void ConfirmBoxDisplay ()
	{
		if (confirmBoxDisplayed) {
			return;
		}
        
		buyPlayer = true;
		OnConfirmDialogBox ();
	}
    
	/// <summary>
	/// Recovery path: skips the dialog and confirms at once with retrievePlayer set.
	/// </summary>
	void ConfirmBoxRetrievePlayerDisplay ()
	{
		if (confirmBoxDisplayed) {
			return;
		}
        
		retrievePlayer = true;
		OnConfirmDialogBox ();
	}
    
	public void OnWatchVideo ()
	{
		socialManager.LoadVideoForRetrievePlayer (null);
	}
    
	/// <summary>
	/// Currency chosen in the last OnRetriveCharacter; OnPlayerRetrieved reads it.
	/// </summary>
	private bool isUsingHardCurrency =false;
    
	/// <summary>
	/// Confirms recovery when the player can afford the current price in the chosen currency.
	/// </summary>
	public void OnRetriveCharacter (bool hardCurrency)
	{
		isUsingHardCurrency = hardCurrency;
		if (playerDataManager.HasEnoughCredits (hardCurrency?MoneyType.GOLD : MoneyType.BALLS, CalculatePriceToRetrivePlayer (hardCurrency))) {
			ConfirmBoxRetrievePlayerDisplay ();
		} else {
			// A balls shortfall shows nothing here; DisplayButtons has already disabled the balls
			// recovery buttons in that case.
			if (hardCurrency) {                
				DisplaySingleConfirmBox (BuyResultType.NOT_ENOUGH_GOLD);
			}
		}
	}

	/// <summary>
	/// Applies the pending action only when DataManager.ShopForTest is set, checking buyPlayer,
	/// then retrievePlayer, then buyPack. buyPlayer and retrievePlayer are cleared whether or not
	/// anything ran.
	/// </summary>
	public void OnConfirmDialogBox ()
	{
		if (dataManager.ShopForTest) {
			if (buyPlayer) {
				OnProductBought ();

			} else if (retrievePlayer) {
				OnPlayerRetrieved ();
			} else if (buyPack) {
				playerDataManager.BuyLocalProduct (currentPack, false, false, achievementManager);
				mapGUI.Refresh ();
			}
		}
		buyPlayer = false;
		retrievePlayer = false;
	}

	/// <summary>
	/// After BuyPlayer, the lists are rebuilt without resetting the slot. The character is then
	/// selected again so the panels show its new state.
	/// </summary>
	private void OnProductBought ()
	{
		playerDataManager.BuyPlayer (selectedCharacter, currentChosenMoneyType, achievementManager);
		RefreshPlayers (false);
		mapGUI.Refresh ();
		SelectPlayer (selectedCharacter);
	}

	/// <summary>
	/// The price is computed again from currentTimeLeft at confirmation, using the value cached by
	/// the latest timer tick.
	/// </summary>
	public void OnPlayerRetrieved ()
	{
		if (isUsingHardCurrency) {
			playerDataManager.BuyRetrievePlayer (selectedCharacter, CalculatePriceToRetrivePlayer (isUsingHardCurrency), MoneyType.GOLD);
		} else {           
			playerDataManager.BuyRetrievePlayer (selectedCharacter, CalculatePriceToRetrivePlayer (isUsingHardCurrency), MoneyType.BALLS);
		}
		 
		RefreshPlayers (false);
		mapGUI.Refresh ();
	}

	/// <summary>
	/// Starts the dialog's closing fade; the back-menu event for the board is restored only while
	/// the board is open.
	/// </summary>
	public void OnCloseConfirmBox ()
	{    
    
		LeanTween.alpha (confirmBoxBlackBGRect, transparentColorForBlackBg.a, .2f).setFromColor (plainColorForBlackBg).setOnComplete (OnCompleteFadeFromBlack_confirmBox);
        
		LeanTween.scale (confirmBoxGameObject, Vector3.zero, .3f).setFrom (new Vector3 (1, 1, 1));
		if (playerSelectionEnabled) {
			androidMenuListener.AddNewMenuEvent (MenuWindowType.MAP_CHOOSE_PLAYER);
		}
	}
    
	private void OnCompleteFadeFromBlack_confirmBox ()
	{
		confirmBoxBlackBGImage.enabled = false;
		confirmBoxDisplayed = false;
	}
    
    
    
	public RectTransform ConnectionStatus_SingleConfirmBoxBlackBGRect;
	public Image ConnectionStatus_SingleConfirmBoxBlackBGImage;
	public GameObject ConnectionStatus_SingleConfirmBoxGameObject;
    
	/// <summary>
	/// Shows the no-connection popup. No open flag guards it.
	/// </summary>
	void DisplaySimplePopupNoConnection ()
	{
		ConnectionStatus_SingleConfirmBoxBlackBGImage.enabled = true;
        
		LeanTween.alpha (ConnectionStatus_SingleConfirmBoxBlackBGRect, plainColorForBlackBg.a, .2f).setFromColor (transparentColorForBlackBg);
        
		LeanTween.scale (ConnectionStatus_SingleConfirmBoxGameObject, new Vector3 (1, 1, 1), .3f).setFrom (Vector3.zero);
	}

	/// <summary>
	/// Closes the no-connection popup; its dimmer image turns off when the fade completes.
	/// </summary>
	public void OnCloseSingleConfirmBox_ConnectionStatus ()
	{
		LeanTween.alpha (ConnectionStatus_SingleConfirmBoxBlackBGRect, transparentColorForBlackBg.a, .2f).setFromColor (plainColorForBlackBg).setOnComplete (OnCompleteFadeFromBlack_SingleConfirmBox_ConnectionStatus);
        
		LeanTween.scale (ConnectionStatus_SingleConfirmBoxGameObject, Vector3.zero, .3f).setFrom (new Vector3 (1, 1, 1));
	}
    
    
	private void OnCompleteFadeFromBlack_SingleConfirmBox_ConnectionStatus ()
	{
		ConnectionStatus_SingleConfirmBoxBlackBGImage.enabled = false;
	}
    
    
	/// <summary>
	/// Stops OnBuyGoldenBallsPressed from reopening the shop until the shop's closing fade
	/// completes.
	/// </summary>
	bool shopPanelDisplayed = false;
	public RectTransform shopPanelBlackBGRect;
	public Image shopPanelBlackBGImage;
	public GameObject shopPanelBoxGameObject;
    
	/// <summary>
	/// BroadcastMessage calls Activate on every component in the shop hierarchy that has it; a
	/// receiver is optional.
	/// </summary>
	private void DisplayShop ()
	{
		shopPanelBoxGameObject.BroadcastMessage ("Activate", SendMessageOptions.DontRequireReceiver);
        
		shopPanelBlackBGImage.enabled = true;
		shopPanelDisplayed = true;    
		LeanTween.alpha (shopPanelBlackBGRect, plainColorForBlackBg.a, 0.2f).setFromColor (transparentColorForBlackBg);
        
		LeanTween.scale (shopPanelBoxGameObject, new Vector3 (1, 1, 1), 0.3f).setFrom (Vector3.zero);
        
		androidMenuListener.AddNewMenuEvent (MenuWindowType.MAP_SHOP);
	}
    
	/// <summary>
	/// Checks connectivity in a coroutine started on DataManager, then shows either the shop or the
	/// no-connection popup from the callback.
	/// </summary>
	private void DisplayShopPanel ()
	{
		dataManager.StartCoroutine (dataManager.CheckInternetConnection (isConnected => {
			if (!isConnected) {            
				DisplaySimplePopupNoConnection ();
			} else {
				DisplayShop ();
			}
		}));
	}
    
	private void OnCompleteFadeFromBlack_shopPanel ()
	{
    
		shopPanelBlackBGImage.enabled = false;
		shopPanelDisplayed = false;
	}
    
	/// <summary>
	/// The back-menu event returns to the board if it is open, otherwise to none.
	/// </summary>
	public void OnCloseShopPanel ()
	{
    
		LeanTween.alpha (shopPanelBlackBGRect, transparentColorForBlackBg.a, .2f).setFromColor (plainColorForBlackBg).setOnComplete (OnCompleteFadeFromBlack_shopPanel);
        
		LeanTween.scale (shopPanelBoxGameObject, Vector3.zero, .3f).setFrom (new Vector3 (1, 1, 1));
		if (playerSelectionEnabled) {
			androidMenuListener.AddNewMenuEvent (MenuWindowType.MAP_CHOOSE_PLAYER);
		} else {
			androidMenuListener.AddNewMenuEvent (MenuWindowType.NONE);
		}
	}
    
	/// <summary>
	/// Stores the pack index on the map GUI, then starts the in-app purchase of that pack.
	/// </summary>
	public void OnBuyPack_Pressed (int index)
	{
		mapGUI.currentBoyarPackIndex = index;
		inAppManager.Buy (shopPacksData [index]);
	}

	public ShopBallsPackData[] shopPacksData;
	/// <summary>
	/// Pack set by CheckBallsPackBuy and used by ConfirmBoxDisplayPack and OnConfirmDialogBox.
	/// </summary>
	private ShopBallsPackData currentPack;
    
	/// <summary>
	/// Remembers the pack at index. An index past the array end or an empty entry leaves the
	/// previous pack.
	/// </summary>
	private void CheckBallsPackBuy (int index)
	{
		if (index >= shopPacksData.Length) {
			return;
		}
        
		ShopBallsPackData data = shopPacksData [index];
        
		if (data == null) {
			return;
		}
        
		currentPack = data;
	}

	/// <summary>
	/// Set when a pack confirmation starts. OnConfirmDialogBox buys currentPack only when the two
	/// other flags are clear.
	/// </summary>
	private bool buyPack = false;
    
	/// <summary>
	/// Free packs confirm at once. Others show the dialog, with %X% in the pack's message replaced
	/// by its localized name.
	/// </summary>
	private void ConfirmBoxDisplayPack ()
	{
		if (confirmBoxDisplayed || currentPack == null) {
			return;
		}
        
		buyPack = true;
        
		if (currentPack.moneyType == MoneyType.FREE) {
			OnConfirmDialogBox ();
		} else {
			confirmBoxText.text = localizationManager.GetText (currentPack.confirmBoxMsg).Replace ("%X%", localizationManager.GetText (currentPack.name));
			androidMenuListener.AddNewMenuEvent (MenuWindowType.MAP_SHOP_CONFIRM_BUY);
			confirmBoxBlackBGImage.enabled = true;
			confirmBoxDisplayed = true;    
			LeanTween.alpha (confirmBoxBlackBGRect, plainColorForBlackBg.a, .2f).setFromColor (transparentColorForBlackBg);
        
			LeanTween.scale (confirmBoxGameObject, new Vector3 (1, 1, 1), .3f).setFrom (Vector3.zero);
		}
	}
    
    
	/// <summary>
	/// Opens the shop only if it is not already shown.
	/// </summary>
	public void OnBuyGoldenBallsPressed ()
	{
		if (!shopPanelDisplayed) {
			DisplayShopPanel ();
		}
	}
    
    
	/// <summary>
	/// 3D preview of the previewed character; replaced on each InstantiateCharacterBody call.
	/// </summary>
	private GameObject currentAvatar;
	/// <summary>
	/// Keeps RotateCharacterBody looping; OnStopRotateCharacterBody clears it.
	/// </summary>
	private bool canRotate = false;
	public RuntimeAnimatorController idleController;
	public RuntimeAnimatorController idleController_woman;

	public Avatar refAvatar;
    
	public Material ballMaterial;
	private Renderer headMeshRenderer;
	private GameObject currentBall;
	public RuntimeAnimatorController ballAnimController;
    
	public GameObject RotateLeftButton;
	public GameObject RotateRightButton;
	public GameObject Jail;
    
	/// <summary>
	/// Builds the 3D preview: the body prefab from the gabarit, a head rebuilt on its bones,
	/// materials, layer and a pose that depends on ownership.
	/// </summary>
	private void InstantiateCharacterBody (CharacterData player)
	{
		// The previous preview is destroyed at once, before the new one is built.
		DestroyImmediate (currentAvatar);
        
		GameObject avatarPrefab = Resources.Load<GameObject> ("DynamicData/Players/Gabarits/" + player.gabarit.prefabName);
        
		// If the gabarit's prefab is missing, nothing is built and the old preview is already
		// gone.
		if (avatarPrefab != null) {
			currentAvatar = Instantiate (avatarPrefab);
			currentAvatar.transform.position = new Vector3 (-518.04f, 438.063f, 0);
            
           
			Animator animator = currentAvatar.GetComponent<Animator> ();
			if (player.gabarit.type == AvatarGabaritType.FEMME) {
				animator.runtimeAnimatorController = idleController_woman;
			} else {
				animator.runtimeAnimatorController = idleController;
			}
			// The head prefab is only a source. ProcessBonedObject rebuilds its skinned mesh on
			// the avatar's bones into newHeadMesh, and the source copy is destroyed afterwards.
			GameObject headMesh = (GameObject)Instantiate (Resources.Load ("DynamicData/Players/Players/Characters/Meshes/" + player.headObjectName));
            
			if (headMesh != null) {
				headMesh.transform.SetParent (currentAvatar.transform, false);
				headMesh.transform.localPosition = Vector3.zero;

				SkinnedMeshRenderer meshRenderer = headMesh.GetComponentInChildren<SkinnedMeshRenderer> ();
				if (meshRenderer != null) {
					ProcessBonedObject (meshRenderer, currentAvatar.transform);
                    
					if (newHeadMesh != null) {
						headMeshRenderer = newHeadMesh.GetComponent<Renderer> ();
                        
						// The material goes on the rebuilt head, not on the source copy being
						// destroyed.
						headMeshRenderer.material = Resources.Load ("DynamicData/Players/Players/Characters/Materials/" + player.playerMaterialName) as Material;
					}
				}
				Destroy (headMesh);
			}

			// FindChild looks up children by name or path under the avatar.
			Transform headTransform = currentAvatar.transform.FindChild ("Player_bn_head002");
			if (headTransform != null) {
				headTransform.gameObject.SetActive (true);
			}
            
			// The avatar's second child is destroyed. The rebuilt head was appended as the last
			// child, so child order decides what is removed.
			Transform wornHead = currentAvatar.transform.GetChild (1);
			if (wornHead != null) {
				DestroyImmediate (wornHead.gameObject);
			}
            
			// The body child is found by the gabarit's mesh name and given the gabarit's shared
			// material.
			Transform bodyMesh = currentAvatar.transform.FindChild (player.gabarit.bodyMeshName);
            
			Material mat = Resources.Load ("DynamicData/Players/Players/Shared/" + player.gabarit.bodyMaterialName) as Material;
			bodyMesh.GetComponent<Renderer> ().material = mat;
            
			// Turned 180 degrees about Y; the rotate buttons add to this.
			currentAvatar.transform.Rotate (new Vector3 (0, 180, 0));
            
			// Every object in the avatar hierarchy still on Default moves to 3D-UI; objects on
			// other layers are left as they are.
			SetLayerRecursive (currentAvatar.transform, LayerMask.NameToLayer ("3D-UI"), LayerMask.NameToLayer ("Default"));
            
    
			Jail.SetActive (false);
            
			// Not owned: locked idle pose, raised by 0.4. Hurt: jail pose and the jail, with
			// rotation off. Otherwise: rotation buttons only.
			if (!player.playerCharacterData.possessed) {
				animator.Play ("Idle_Locked");
				RotateLeftButton.SetActive (true);
				RotateRightButton.SetActive (true);
				currentAvatar.transform.position = new Vector3 (currentAvatar.transform.position.x, currentAvatar.transform.position.y + 0.4f, currentAvatar.transform.position.z);
			} else if (!player.playerCharacterData.playable) {
				animator.Play ("Idle_Jail");
				RotateLeftButton.SetActive (false);
				RotateRightButton.SetActive (false);
				Jail.SetActive (true);
			} else {
				RotateLeftButton.SetActive (true);
				RotateRightButton.SetActive (true);
			}
		}
        
        
	}

	/// <summary>
	/// Sets only objects currently on whereLayer, but recurses through every child whatever its
	/// layer.
	/// </summary>
	public static void SetLayerRecursive (Transform tr, int layer, int whereLayer)
	{
		GameObject gO = tr.gameObject;
		if (gO.layer == whereLayer)
			gO.layer = layer;

		foreach (Transform t in tr)
			SetLayerRecursive (t, layer, whereLayer);
	}

	/// <summary>
	/// Starts a rotation loop that runs until OnStopRotateCharacterBody clears canRotate.
	/// </summary>
	public void OnStartRotateCharacterBody (int direction)
	{
		canRotate = true;
		StartCoroutine (RotateCharacterBody (direction));

	}

	public void OnStopRotateCharacterBody ()
	{
		canRotate = false;
	}

	/// <summary>
	/// Turns 5 degrees per step with a 0.01 s wait. A wait cannot end before the next frame, so the
	/// speed depends on frame rate. Any direction other than 1 or -1 just waits until stopped.
	/// </summary>
	IEnumerator RotateCharacterBody (int direction)
	{
		while (canRotate) {
			if (currentAvatar != null) {
				if (direction == 1) {
					currentAvatar.transform.Rotate (new Vector3 (0, 5, 0));
				} else if (direction == -1) {
					currentAvatar.transform.Rotate (new Vector3 (0, -5, 0));
				}
			}

			yield return new WaitForSeconds (.01f);
		}
	}
    
    
	/// <summary>
	/// Head object built by the latest ProcessBonedObject; InstantiateCharacterBody reads it right
	/// after that call.
	/// </summary>
	private GameObject newHeadMesh;

	/// <summary>
	/// Copies a skinned mesh onto another skeleton. A new object under parent gets a
	/// SkinnedMeshRenderer with the source mesh and materials, bound to the parent's transforms
	/// that share the source bone names. A name not found under parent leaves a null bone.
	/// </summary>
	private void ProcessBonedObject (SkinnedMeshRenderer ThisRenderer, Transform parent)
	{
		// Create a GameObject to hold our skinned mesh
		newHeadMesh = new GameObject (ThisRenderer.gameObject.name);
		newHeadMesh.transform.SetParent (parent, false);
        
		// Add a skinned mesh renderer component
		SkinnedMeshRenderer newRenderer = newHeadMesh.AddComponent (typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		newRenderer.quality = SkinQuality.Bone4;
       
		// Create a new bone structure for the mesh
		Transform[] newBones = new Transform[ThisRenderer.bones.Length];
		for (int i = 0; i < ThisRenderer.bones.Length; i++) {
			newBones [i] = FindChildByName (ThisRenderer.bones [i].name, parent);
		}
		// Assign the updated bone structure to the new mesh
		newRenderer.bones = newBones;
		// Assign the original meshes
		newRenderer.sharedMesh = ThisRenderer.sharedMesh;
		// Assign any materials
		newRenderer.materials = ThisRenderer.materials;
	}
    
	// Retrieve the transform of a bone that matches the search string
	private Transform FindChildByName (string ThisName, Transform ThisGObj)
	{
		// Depth-first and checks the node itself first, so when names repeat, the first match in
		// hierarchy order wins.
		if (ThisGObj.name == ThisName)
			return ThisGObj.transform;
        
		foreach (Transform childT in ThisGObj) {
			Transform found = FindChildByName (ThisName, childT);
			if (found != null) {
				return found;
			}
		}
    
    
    
		return null;
	}
    
	/// <summary>
	/// Seconds during which further slide input is ignored after a slide.
	/// </summary>
	private float slideInputCooldown = .25f;
    
	/// <summary>
	/// Blocks slides for slideInputCooldown seconds, then allows them again.
	/// </summary>
	private IEnumerator WaitForSlideCooldown ()
	{
		canSlide = false;
		yield return new WaitForSeconds (slideInputCooldown);
		canSlide = true;
	}
    
	/// <summary>
	/// The filtered InitCharactersList clears this so horizontal slides can't leave the objective's
	/// tab; the full overload sets it again.
	/// </summary>
	private bool canSwitchPlayerTypesTab = true;
	private bool canSlide = true;
    
	/// <summary>
	/// Moves one tab in the factor's direction, stopping at the ends. It is blocked during the
	/// cooldown, while tabs are locked, or before any tab has been drawn.
	/// </summary>
	private void TryToSlideHorizontal (int factor)
	{			
        
		if (chosenList == null || !canSlide || !canSwitchPlayerTypesTab)
			return;
        
		if (factor > 0) {      
			if (currentTabIndex + 1 < playerTypes.Length) {
				currentTabIndex++;
				OnTabsUpdate (true);
				StartCoroutine (WaitForSlideCooldown ());
			}
		} else {
			if (currentTabIndex - 1 >= 0) {
				currentTabIndex--;
				OnTabsUpdate (true);
				StartCoroutine (WaitForSlideCooldown ());
			}
		}
	}
    
	/// <summary>
	/// A positive factor moves the highlight up (index - 1), a negative one down, within
	/// chosenList, and the slot at the new index is pressed.
	/// </summary>
	private void TryToSlideVertical (int factor)
	{
		if (chosenList == null || !canSlide)
			return;
        
		if (factor > 0) {      
			if (currentPlayerSelectedIndex - 1 >= 0) {
				currentPlayerSelectedIndex--;
				playersGUI [ currentPlayerSelectedIndex ].OnPressOnPlayer ();   
				StartCoroutine (WaitForSlideCooldown ());
			}
		} else {
			if (currentPlayerSelectedIndex + 1 < chosenList.Count) {
				currentPlayerSelectedIndex++;
				playersGUI [ currentPlayerSelectedIndex ].OnPressOnPlayer ();
				StartCoroutine (WaitForSlideCooldown ());
			}
		}        
	}
    
	/// <summary>
	/// Ignores input while the board's scale is exactly zero. Vertical slides work only in full
	/// mode: sliding up calls TryToSlideVertical(-1), which moves to the next slot. A positive
	/// horizontal direction calls TryToSlideHorizontal(-1), the previous tab. Only one input is
	/// handled per frame, in this order.
	/// </summary>
	void Update ()
	{
		if ((playerBoardPanel != null && playerBoardPanel.transform.localScale == Vector3.zero)) {
			return;
		}
        
		if (!QuickSelect && inputController.SlidesUp) {           
			TryToSlideVertical (-1);                
		} else if (!QuickSelect && inputController.SlidesDown) {
			TryToSlideVertical (1);                
		} else if (inputController.HorizontalInputs && inputController.HorizontalRawDir > 0) {
			TryToSlideHorizontal (-1);
		} else if (inputController.HorizontalInputs && inputController.HorizontalRawDir < 0) {  
			TryToSlideHorizontal (1);
		}
    
	}
    
    
	/// <summary>
	/// Returns the previewed character, which can differ from DataManager's chosen one until
	/// OnSelectPlayerForRun commits it.
	/// </summary>
	public CharacterData GetCurrentChosenCharacter ()
	{
		return selectedCharacter;
	}
}
