// The game's own locale label (missing from the sources), written from its callers: a Text and the LocalizationManager key
// whose text the screens holding it (MainMenuManager, ShopItemGUI, GameOverGUIManager...) put in it.
using UnityEngine;
using UnityEngine.UI;

public class LocaleTextGUI : MonoBehaviour
{
	public Text text;

	public string locale_key;
}
