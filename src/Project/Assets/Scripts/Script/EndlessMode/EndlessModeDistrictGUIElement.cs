// The game's own class (missing from the sources), written from its callers (EndlessModeGUIManager).
using UnityEngine;
using UnityEngine.UI;

// A district of the endless mode board: EndlessModeGUIManager.ChooseDistrict(this) selects it.
public class EndlessModeDistrictGUIElement : MonoBehaviour
{
	public DistrictData data;

	public Button mButton;
	public GameObject lockedBloc;
	public GameObject selectedBloc;

	// a district can be chosen once its first level is open
	public void Refresh(bool level0IsVisible)
	{
		mButton.interactable = level0IsVisible;
		lockedBloc.SetActive(!level0IsVisible);
	}

	public void Select(bool selected)
	{
		selectedBloc.SetActive(selected);
	}
}
