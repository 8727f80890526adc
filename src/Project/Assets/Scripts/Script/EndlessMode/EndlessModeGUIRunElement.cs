// The game's own class (missing from the sources), written from its callers (EndlessModeGUIManager).
using UnityEngine;
using UnityEngine.UI;

// A try slot of the endless mode board (EndlessModeGUIManager.Button_NewRun): its button opens the character
// choice for a new daily run (EndlessModeGUIManager adds the listener). The day's tries are copies of it showing
// the character who ran (EndlessModeGUIManager.Init); each sits under its own parent GameObject.
public class EndlessModeGUIRunElement : MonoBehaviour
{
	public Button mButton;

	// the daily bonus run slot: the last slot of the day, once every character has run (free, any character)
	public bool IsBonus;

	// shown when the slot is the last one of the day, the bonus run
	public GameObject lastSlotBloc;

	// a try already run today: its character
	public Image characterIcon;
	public Text characterName;

	public void StaticRefresh(bool gameAlreadyStarted, bool lastSlotIsSelected)
	{
		mButton.interactable = !gameAlreadyStarted;
		IsBonus = lastSlotIsSelected;
		lastSlotBloc.SetActive(lastSlotIsSelected);
	}

	public void ShowTry(CharacterData character, Sprite sprite)
	{
		mButton.interactable = false;
		lastSlotBloc.SetActive(false);
		characterIcon.sprite = sprite;
		characterName.text = character.GetFullName();
	}

	public void OnVideoOrTryBought()
	{
		mButton.interactable = true;
	}
}
