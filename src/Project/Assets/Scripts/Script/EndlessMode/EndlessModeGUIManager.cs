/*
 * Drives the endless-mode screen. It lists district tiles, shows one run element for each recorded
 * try, and lets the player pick a district and then a slot, which opens the board and quick
 * character selection. Awake caches the data manager, loads the character sprites and hides the
 * run status panel. Start fetches the other managers and schedules GetTimeLeft right away and then
 * every second. Init rebuilds the try list from player data, and GetTimeLeft calls Init(false)
 * when the run-series countdown runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndlessModeGUIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, while the other managers are set in Start; Init and GetTimeLeft use those, so
    /// they must not run before Start.
    /// </summary>
    private DataManager dataManager;
    private PlayerDataManager playerDataManager;
    private LocalizationManager localizationManager;

    public EndlessModeDistrictGUIElement[] endlessDistricts;
    public QuickPlayersSelectionManager quickSelectManager;
    public EndlessModeGUIRunElement Button_NewRun;
    public Button Button_NewRun_2;
    /// <summary>
    /// Run elements cloned by Init, one per recorded try; Init destroys their parent objects and
    /// clears the list before rebuilding it.
    /// </summary>
    private List<EndlessModeGUIRunElement> endlessModeTries = new List<EndlessModeGUIRunElement>();

    public Text timeLeftText;
    private TimeManager timeManager;

    /// <summary>
    /// Lets DisplayBoard activate the board only once; only Init with totalReset clears it.
    /// </summary>
    private bool boardDisplayed = false;
    public GameObject boardBloc;
    public CanvasGroup runStatusCanvasGroup;

    private CharacterCollectionManager collectionManager;
    private List<CharacterData> characters = new List<CharacterData>();
    private List<CharacterPlayerData> playerCharacters = new List<CharacterPlayerData>();

    /// <summary>
    /// Loaded once in Awake from the characters sprite folder and searched by name in
    /// GetSpriteByName.
    /// </summary>
    private Sprite[] sprites;

    void Awake()
    {
        dataManager = DataManager.GetInstance();
        this.sprites = Resources.LoadAll<Sprite>("DynamicData/Players/Players/Characters/Sprites/");
        Hide();
    }

    public void OnVideoOrTryBought()
    {
        for(int i=0; i< this.endlessModeTries.Count; i++)
        {
            this.endlessModeTries[i].OnVideoOrTryBought();
        }
    }

    void Start()
    {
        this.localizationManager = this.dataManager.getLocalizationManager();
        this.collectionManager = CharacterCollectionManager.GetInstance();
        this.playerDataManager = this.dataManager.getPlayerDataManager();
        this.timeManager = TimeManager.GetInstance();
        InvokeRepeating("GetTimeLeft", 0, 1f);
    }

    /// <summary>
    /// Linear search by exact, case-sensitive name; with no match it returns null, and ShowTry then
    /// receives null as the sprite.
    /// </summary>
    private Sprite GetSpriteByName(string name)
    {
        foreach (Sprite s in this.sprites)
        {
            if (s.name.Equals(name))
            {
                return s;
            }
        }

        return null;
    }

    EndlessModeGUIRunElement foundElement = null;
    public Text remainingPlayersText;
    public Text astuceChooseDistrictText;


    public void Hide()
    {
        this.runStatusCanvasGroup.alpha = 0;
    }

    /// <summary>
    /// totalReset also refreshes every district tile and clears the selected district and board
    /// flag; the timer passes false, so the current district choice survives a new run-series day.
    /// </summary>
    public void Init(bool totalReset)
    {
        astuceChooseDistrictText.enabled = true;

        if (this.endlessModeTries != null)
        {
            for (int i = 0; i < this.endlessModeTries.Count; i++)
            {
                // Each clone was made from the template's parent, so that parent object is
                // destroyed, taking the element with it.
                DestroyImmediate(this.endlessModeTries[i].gameObject.transform.parent.gameObject);
            }


            this.endlessModeTries.Clear();
        }

        

        this.playerCharacters.Clear();
        this.foundElement = null;

        PlayerData playerData = this.playerDataManager.playerData;
        this.characters = this.collectionManager.characterGlobalCollection;

        // Only possessed characters count, and their number sets how many try slots exist.
        for (int i = 0; i < this.characters.Count; i++)
        {
            if (this.characters[i].playerCharacterData.possessed)
            {
                this.playerCharacters.Add(this.characters[i].playerCharacterData);
            }
        }

        // One slot per owned character plus one extra; with 4 owned characters there are 5 slots.
        int fullListCount = ((this.playerCharacters.Count + 1));

        int displayedTriesCount = 0;
        // Queries try indices 0 up to the owned count inclusive; a null result or a characterId of
        // -1 means that slot is unused and gets no element.
        for (int i = 0; i < this.playerCharacters.Count + 1; i++)
        {
            PlayerEndlessModeTry tryResult = this.playerDataManager.GetTryResult(i);
            CharacterData character = null;

            if (tryResult != null && tryResult.characterId != -1)
            {
                character = this.collectionManager.GetCharacterDataById(tryResult.characterId);
                displayedTriesCount++;
                // Clones the template's parent and places the copy under the same container as the
                // template's parent; passing false keeps its local position, rotation and scale.
                foundElement = Instantiate(Button_NewRun.transform.parent.gameObject).GetComponentInChildren<EndlessModeGUIRunElement>();
                foundElement.transform.parent.SetParent(Button_NewRun.transform.parent.parent, false);
                foundElement.ShowTry(character, GetSpriteByName(character.spriteName));
                this.endlessModeTries.Add(foundElement);
            }
        }

        // True only when every slot, the extra one included, has a recorded try; for example, 4
        // owned and 5 tries gives true.
        bool gameAlreadyStarted = displayedTriesCount > (this.playerCharacters.Count);

        // True when exactly the owned count of tries is recorded, leaving only the extra slot; 4
        // owned and 4 tries gives true, 3 tries gives false.
        bool lastSlotIsSelected = displayedTriesCount + 1 == this.playerCharacters.Count + 1; //+1 for the last slot

        Button_NewRun.StaticRefresh(gameAlreadyStarted, lastSlotIsSelected);
        // Removing listeners first keeps repeated Init calls from stacking ChooseSlot handlers.
        Button_NewRun.mButton.onClick.RemoveAllListeners();
        Button_NewRun.mButton.onClick.AddListener(() => ChooseSlot(Button_NewRun));

        if(gameAlreadyStarted)
        {
        }
        else
        {
            Button_NewRun_2.interactable = true;
        }

        Button_NewRun_2.onClick.RemoveAllListeners();
        // The second button also opens the template slot, so both buttons share its IsBonus value.
        Button_NewRun_2.onClick.AddListener(() => ChooseSlot(Button_NewRun));


        // Shows recorded tries over total slots, for example 2/5.
        this.remainingPlayersText.text = this.localizationManager.GetText("[TIP-REMAINING-ENDLESS-TRIES]") + " " + displayedTriesCount + "/" + fullListCount;

        


        if (totalReset)
        {
            for (int i = 0; i < endlessDistricts.Length; i++)
            {
                // District id 3 always shows its first level; the others show it only when player
                // data grants access to level 0 for that district id.
                bool level0IsVisible = endlessDistricts[i].data.id == 3 || this.playerDataManager.HasAccessToLevel(0, endlessDistricts[i].data.id);
                endlessDistricts[i].Refresh(level0IsVisible);
            }

            this.selectedDistrictGUI = null;
            this.boardDisplayed = false;
        }
    }

    /// <summary>
    /// Once the remaining time is zero or negative, it starts a new run-series day from the time
    /// manager's unbiased time and rebuilds the try list without a total reset.
    /// </summary>
    private void GetTimeLeft()
    {
        this.timeLeftText.text = StaticMath.FormatTimeInHoursMinutesSecondsShort(this.playerDataManager.GetRemainingTimeToNext_RunSeries());

        if(this.playerDataManager.GetRemainingTimeToNext_RunSeries().CompareTo(System.TimeSpan.Zero) <= 0)
        {
            this.playerDataManager.SetNewDay_RunSeries(this.timeManager.GetUnbiasedTime());
            this.Init(false);
        }
    }

    private EndlessModeDistrictGUIElement selectedDistrictGUI;
    /// <summary>
    /// Maps an index to its tile; an index outside the array does nothing.
    /// </summary>
    public void ChooseDistrictByIndex(int index)
    {
        for (int i = 0; i < endlessDistricts.Length; i++)
        {
            if(index == i)
            {
                ChooseDistrict(endlessDistricts[i]);
                break;
            }
        }
    }

    public void ChooseDistrict(EndlessModeDistrictGUIElement districtGUI)
    {
        // Choosing the current tile again does nothing, so the ladder zone and district index are
        // not set a second time.
        if (this.selectedDistrictGUI == districtGUI)
        {
            return;
        }

        if(!Button_NewRun_2.gameObject.activeInHierarchy)
        {
            Button_NewRun_2.gameObject.SetActive(true);
        }

        astuceChooseDistrictText.enabled = false;
        runStatusCanvasGroup.alpha = 1;
        selectedDistrictGUI = districtGUI;

        this.dataManager.LadderMode = true;
        this.dataManager.SetLadderZone(districtGUI.data.endlessZoneData);
        districtGUI.Select(true);

        // Deselects every other tile and stores the chosen tile's array position as the current
        // district index.
        for (int i = 0; i < endlessDistricts.Length; i++)
        {
            if(endlessDistricts[i] != this.selectedDistrictGUI)
            {
                endlessDistricts[i].Select(false);
            }
            else
            {
                this.dataManager.SetCurrentDistrictIndex(i);
            }
        }
    }

    private EndlessModeGUIRunElement currentSlot;
    public void ChooseSlot(EndlessModeGUIRunElement slot)
    {
        currentSlot = slot;
        StartCoroutine(DisplayBoard());
        quickSelectManager.SetIsBonus(slot.IsBonus);
        quickSelectManager.DisplayQuickCharacterSelect(false);

        // For a bonus slot the first player entry is pressed automatically, so the selection
        // manager's player list must not be empty.
        if(slot.IsBonus)
        {
            quickSelectManager.selectionManager.playersGUI[0].OnPressOnPlayer();
        }
    }

    /// <summary>
    /// Never yields a frame, so StartCoroutine runs it to the end at once: the first call activates
    /// the board and later calls return early.
    /// </summary>
    IEnumerator DisplayBoard()
    {
        if(boardDisplayed)
        {
            yield break;
        }

        boardDisplayed = true;
        this.boardBloc.SetActive(true);
    }
}
