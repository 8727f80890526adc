using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSelectChoiceGUI : MonoBehaviour 
{
	public PlayerSelectionManager selectionManager;
	public Sprite nonSelectedSprite_owned;
	public Sprite nonSelectedSprite_unknown;
	public Sprite selectedSprite_owned;
	public Sprite selectedSprite_unknown;
	public Button button;
	public Image playerIcon;
	public Image statusIcon;
	public Color selectedColor;
	public Color normalColor;
	public Sprite lockSprite;
	public Sprite clockSprite;
	public Sprite endless_notAvailable_Sprite;
	public Text clockValues;

	public CharacterData characterData;
	DataManager dataManager;
	PlayerDataManager playerDataManager;
	TimeManager timeManager;

	/// <summary>
	/// Every sprite under the character sprites resource folder; GetSpriteByName searches this
	/// array.
	/// </summary>
	Sprite[] sprites;

	public Text playerName;

	/// <summary>
	/// Set to false by Activate in endless mode when this character's id is already in the list of
	/// characters played in the current tries.
	/// </summary>
	bool availableInEndless;

	/// <summary>
	/// When true, the character stays selectable in endless mode even if it was already played.
	/// </summary>
	bool isBonus;
	bool IsEndless;
	bool IsQuickSelect;


	// Use this for initialization
	void Start () 
	{
		timeManager = TimeManager.GetInstance ();
		sprites = Resources.LoadAll<Sprite>("DynamicData/Players/Players/Characters/Sprites/");
	}

	/// <summary>
	/// Only switching bonus on redraws the slot (and only once a character is assigned); switching
	/// it off leaves the current icons until the next Activate.
	/// </summary>
	public void SetBonus(bool _isBonus){
		isBonus = _isBonus;
		if (isBonus && characterData != null) {
			Activate (characterData, IsEndless,IsQuickSelect);
		}
	}

	/// <summary>
	/// Linear search by exact name; returns null when nothing matches, which leaves the player icon
	/// empty.
	/// </summary>
	Sprite GetSpriteByName(string name){
		
		foreach (Sprite s in sprites) {
			if (s.name.Equals (name)) {
				return s;
			}
		}
		return null;
	}

	/// <summary>
	/// Chooses one visual state: a lock if the character is not owned; a clock and a live countdown
	/// if it is owned but not playable outside endless mode; the endless-unavailable icon if it was
	/// already played and is not a bonus; otherwise no status icon and the selected tint.
	/// </summary>
	public void Activate(CharacterData _characterData, bool EndlessMode, bool QuickSelect)
	{
        playerDataManager = DataManager.GetInstance().getPlayerDataManager();

		IsEndless = EndlessMode;
		IsQuickSelect = QuickSelect;
		timeManager = TimeManager.GetInstance ();

		sprites = Resources.LoadAll<Sprite>("DynamicData/Players/Players/Characters/Sprites/");

        // Stops any countdown from an earlier call, so repeated Activate calls do not stack
        // timers.
        CancelInvoke("DisplayTimeLeft");
		characterData = _characterData;
		availableInEndless = true;
		if (IsEndless) {
			List<int> idList = playerDataManager.GetAlreadyPlayedCharactersInTries ();
			availableInEndless = !idList.Contains (_characterData.id);
		}

		playerIcon.sprite = GetSpriteByName(characterData.spriteName);

		if (characterData.playerCharacterData.possessed == false) {
			statusIcon.sprite = lockSprite;
			statusIcon.enabled = true;
			playerIcon.color = normalColor;
			clockValues.enabled = false;
		} else {
			// In endless mode an owned but unplayable character skips the clock and is judged only
			// on endless availability.
			if (EndlessMode == false && characterData.playerCharacterData.playable == false) {
				statusIcon.sprite = clockSprite;
				statusIcon.enabled = true;
				playerIcon.color = normalColor;
				clockValues.enabled = true;
                // Starts updating immediately, then repeats every 10 seconds.
                InvokeRepeating("DisplayTimeLeft", 0, 10);
			} else {
				if (IsEndless) {
					if (availableInEndless == false && isBonus == false) {
						statusIcon.sprite = endless_notAvailable_Sprite;
						statusIcon.enabled = true;
						playerIcon.color = normalColor;
					} else  {
						statusIcon.enabled = false;
						playerIcon.color = selectedColor;
					}
				} else {
					statusIcon.enabled = false;
					playerIcon.color = selectedColor;
				}
				clockValues.enabled = false;
			}
		}

	}

    /// <summary>
    /// While the character is hurt, this shows the remaining time; once it is not, Activate redraws
    /// the slot and cancels this timer, starting it again only if the character is still not
    /// playable.
    /// </summary>
    void DisplayTimeLeft()
    {
        if (characterData.playerCharacterData.CheckIfHurt(timeManager.GetUnbiasedTime()))
        {
            clockValues.text = StaticMath.FormatTimeInHoursMinutesSecondsShort(characterData.playerCharacterData.GetRemainingHurtTime(timeManager.GetUnbiasedTime()));
        } else
        {
            Activate(characterData, IsEndless, IsQuickSelect);
        }
    }

	public void OnPressOnPlayer_TryRedirection(){

		// Redirection only happens in quick select outside endless mode; the DataManager reference
		// is fetched on the first press.
		if (IsQuickSelect == true && IsEndless == false) {
			if (dataManager == null) {
				dataManager = DataManager.GetInstance ();
			}
			selectionManager.TryToRedirect(characterData,dataManager.GetCurrentLevelData());
		}

	}


	public void OnPressOnPlayer()
	{
		// A character already used in endless mode and not a bonus clears the selection rather
		// than being chosen.
		if (IsEndless == true && availableInEndless == false && isBonus == false) {
			selectionManager.SelectPlayer (null);
			playerName.text = string.Empty;
		} else {
			selectionManager.SelectPlayer (characterData);

			if (characterData.playerCharacterData.possessed == true) {
				button.image.sprite = selectedSprite_owned;
			} else {
				button.image.sprite = selectedSprite_unknown;
			}

			if (IsQuickSelect == true) {
				playerName.text = characterData.GetFullName ();
			}
		}
	}

	public void OnDeselect()
	{
		// Guards against deselecting a slot that was never given a character.
		if (characterData == null) {
			return;
		}

		if (characterData.playerCharacterData.possessed == true) {
			button.image.sprite = nonSelectedSprite_owned;
		} else {
			button.image.sprite = nonSelectedSprite_unknown;
		}

		if (IsQuickSelect == true) {
			playerName.text = string.Empty;
		}

	}

}
