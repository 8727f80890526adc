// The game's own class (missing from the sources), written from its callers (EndlessModeGUIManager).
using UnityEngine;
using UnityEngine.UI;

// A try slot of the endless mode board (EndlessModeGUIManager.Button_NewRun): its button opens the character
// choice for a new daily run (EndlessModeGUIManager adds the listener).
public class EndlessModeGUIRunElement : MonoBehaviour
{
	public Button mButton;

	// the daily bonus run slot
	public bool IsBonus;

	// shown when the next try is the last one of the day (a video or gold is needed)
	public GameObject lastSlotBloc;

	public void StaticRefresh(bool gameAlreadyStarted, bool lastSlotIsSelected)
	{
		mButton.interactable = !gameAlreadyStarted;
		lastSlotBloc.SetActive(lastSlotIsSelected);
	}

	public void OnVideoOrTryBought()
	{
		mButton.interactable = true;
	}
}
