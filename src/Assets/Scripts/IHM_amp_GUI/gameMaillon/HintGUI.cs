/*
 * Fills one hint row: Init colors the icon, index badge and text as known or unknown, shows the
 * row number, and writes either the answer in upper case or a localized placeholder.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintGUI : MonoBehaviour
{
	public Text Index_Text;
	public Text Hint_Text;
	public Image Hint_Icon;
	public Image Hint_Icon_Index;

	public Color IconKnown_Color;
	public Color IconUnKnown_Color;
	
	public Color IndexKnown_Color;
	public Color IndexUnKnown_Color;
	
	DataManager dataManager;
	LocalizationManager localizationManager;
	
	void Awake() {
		dataManager=DataManager.GetInstance();
		localizationManager=dataManager.getLocalizationManager();
	}

	public void Init(bool knownHint, Riddle_Sequence_Data data, int index)
	{
		Hint_Icon.color=knownHint?IconKnown_Color:IconUnKnown_Color;
		Hint_Icon_Index.color=knownHint?Color.white:IconUnKnown_Color;
		Hint_Text.color=knownHint?IconKnown_Color:IconUnKnown_Color;
		Index_Text.color=knownHint?IndexKnown_Color:IndexUnKnown_Color;
		// Index is zero-based, so index 0 is shown as 1.
		Index_Text.text=""+(index+1);
		if (knownHint)
		{
			Hint_Text.text=data.Answer.ToUpper();
		}
		else
		{
			Hint_Text.text=localizationManager.GetText("[HINT-UNKNOWN]");
		}
	}

	public void ResetHintGUI(int index){
		// Passing null data works because the unknown branch never reads it.
		Init(false, null, index);
	}
}
