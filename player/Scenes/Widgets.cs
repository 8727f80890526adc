// The small scene-building helpers the scene builders and the content share: plain objects, UI objects and widgets,
// and the quick character selection that the Home and runner scenes both hold.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Widgets
{
	// a plain object under a parent
	public static GameObject Child(string name, Transform parent)
	{
		return Child(name, parent, Vector3.zero);
	}

	public static GameObject Child(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = localPosition;
		return go;
	}

	// a UI object (RectTransform); a root one without parent
	public static GameObject UI(string name, Transform parent)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	// a popup box closed as the scene holds it: scale zero (the menus open it by scaling it up, "open" tests compare with zero)
	public static GameObject Popup(string name, Transform parent)
	{
		GameObject go = UI(name, parent);
		go.transform.localScale = Vector3.zero;
		return go;
	}

	public static Text Label(string name, Transform parent)
	{
		return UI(name, parent).AddComponent<Text>();
	}

	public static Image Picture(string name, Transform parent)
	{
		return UI(name, parent).AddComponent<Image>();
	}

	// the black background of a popup, faded in by LeanTween.alpha: transparent, its image off while the popup is closed
	public static Image Shade(string name, Transform parent)
	{
		Image image = Picture(name, parent);
		image.color = new Color(0f, 0f, 0f, 0f);
		image.enabled = false;
		return image;
	}

	// a button as the scene holds it: its Image as target graphic, its OnClick bound to what the inspector sets (none if null)
	public static Button MakeButton(string name, Transform parent, UnityAction onClick)
	{
		Image image = Picture(name, parent);
		Button button = image.gameObject.AddComponent<Button>();
		button.targetGraphic = image;
		if (onClick != null)
			button.onClick.AddListener(onClick);
		return button;
	}

	// a button held down: its EventTrigger calls onPress when a finger is put down on it, onRelease when it is lifted
	public static GameObject HeldButton(string name, Transform parent, UnityAction onPress, UnityAction onRelease)
	{
		EventTrigger trigger = MakeButton(name, parent, null).gameObject.AddComponent<EventTrigger>();
		trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerDown });
		trigger.triggers[0].callback.AddListener(onPress);
		trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerUp });
		trigger.triggers[1].callback.AddListener(onRelease);
		return trigger.gameObject;
	}

	// the key a screen's RefreshTexts puts in a Text
	public static LocaleTextGUI Locale(Text text, string key)
	{
		LocaleTextGUI locale = text.gameObject.AddComponent<LocaleTextGUI>();
		locale.text = text;
		locale.locale_key = key;
		return locale;
	}

	// a character board's tiles (PlayerSelectChoiceGUI), prefix1..count: the button with the character's icon, status, clock, name
	public static PlayerSelectChoiceGUI[] PlayerTiles(Transform parent, string prefix, int count, PlayerSelectionManager selection)
	{
		PlayerSelectChoiceGUI[] tiles = new PlayerSelectChoiceGUI[count];
		for (int i = 0; i < count; i++)
		{
			Button button = MakeButton(prefix + (i + 1), parent, null);
			PlayerSelectChoiceGUI tile = button.gameObject.AddComponent<PlayerSelectChoiceGUI>();
			button.onClick.AddListener(tile.OnPressOnPlayer);
			tile.selectionManager = selection;
			tile.button = button;
			tile.playerIcon = Picture("Icon", button.transform);
			tile.statusIcon = Picture("Status", button.transform);
			tile.clockValues = Label("Clock", button.transform);
			tile.playerName = Label("Name", button.transform);
			tile.selectedColor = Color.white;
			tile.normalColor = Color.grey;
			tiles[i] = tile;
		}
		return tiles;
	}

	// The quick character selection: QuickPlayersSelectionManager and the PlayerSelectionManager (quick select) it drives, with a
	// tile per character of a type, and the free-run and single confirm boxes of the endless branch. Endless in "Home", a lost story
	// level's retry in the runner. Its labels go to the scene's texts; the scene wires its managers.
	public static QuickPlayersSelectionManager QuickSelect(Transform parent, bool endless, Color plain, List<LocaleTextGUI> texts)
	{
		GameObject root = UI("QuickSelect", parent);
		QuickPlayersSelectionManager quick = root.AddComponent<QuickPlayersSelectionManager>();
		quick.AppearsOnLadderScene = false;
		quick.IsFromMainMenu = endless;
		quick.plainColorForBlackBg = plain;
		quick.transparentColorForBlackBg = new Color(0f, 0f, 0f, 0f);

		quick.quickSelect_BlackBGImage = Shade("QuickSelectBlackBg", root.transform);
		quick.quickSelect_BlackBGRect = quick.quickSelect_BlackBGImage.rectTransform;
		GameObject box = Popup("QuickSelectBox", root.transform);
		quick.quickSelect_GameObject = box;
		quick.localeTexts = new LocaleTextGUI[] { Locale(Label("Title", box.transform), "[QUICK-SELECT-TITLE]") };
		MakeButton("CloseButton", box.transform, quick.OnClose_QuickSelect);

		PlayerSelectionManager selection = UI("PlayerSelection", box.transform).AddComponent<PlayerSelectionManager>();
		quick.selectionManager = selection;
		selection.QuickSelect = true;
		selection.EndlessMode = endless;
		selection.CheckAtStart = endless;
		selection.plainColorForBlackBg = plain;
		selection.transparentColorForBlackBg = quick.transparentColorForBlackBg;
		selection.characterSelectedColor = Color.white;
		selection.noCharacterSelectedColor = Color.grey;
		selection.playerBoardPanel = box;
		selection.playerTypes = new PlayerType[] { PlayerType.STRENGTH, PlayerType.PERCEPTION, PlayerType.RESISTANCE, PlayerType.ATTRACTION };
		selection.currentTabText = Label("PlayerType", box.transform);
		selection.prevButton = MakeButton("PrevButton", box.transform, selection.OnPrevPressed);
		selection.nextButton = MakeButton("NextButton", box.transform, selection.OnNextPressed);
		selection.playButton = MakeButton("PlayButton", box.transform, quick.OnChoosePLayerComplete_QuickSelect);
		texts.Add(Locale(Label("Label", selection.playButton.transform), "[MENU-PLAY]"));

		// as many tiles as the longest list of one type; in a story level, a tile sends to the map when none of its type can play
		selection.playersGUI = PlayerTiles(UI("Players", box.transform).transform, "Player_", GameContent.MostOfOneType(selection.playerTypes), selection);
		foreach (PlayerSelectChoiceGUI tile in selection.playersGUI)
			tile.button.onClick.AddListener(tile.OnPressOnPlayer_TryRedirection);
		quick.playersGUI = selection.playersGUI;

		quick.confirmBoxBlackBGImage_freeRun = Shade("FreeRunBlackBg", root.transform);
		quick.confirmBoxBlackBGRect__freeRun = quick.confirmBoxBlackBGImage_freeRun.rectTransform;
		quick.confirmBoxGameObject_freeRun = Popup("FreeRunBox", root.transform);
		quick.confirmBoxText_freeRun = Label("Text", quick.confirmBoxGameObject_freeRun.transform);
		texts.Add(Locale(Label("Label", MakeButton("YesButton", quick.confirmBoxGameObject_freeRun.transform, quick.OnConfirmDialogBox_freeRun).transform), "[YES]"));
		texts.Add(Locale(Label("Label", MakeButton("NoButton", quick.confirmBoxGameObject_freeRun.transform, quick.OnCloseConfirmBox_freeRun).transform), "[NO]"));

		quick.singleConfirmBoxBlackBGImage = Shade("SingleConfirmBlackBg", root.transform);
		quick.singleConfirmBoxBlackBGRect = quick.singleConfirmBoxBlackBGImage.rectTransform;
		quick.singleConfirmBoxGameObject = Popup("SingleConfirmBox", root.transform);
		quick.singleConfirmBox_TitleText = Label("Title", quick.singleConfirmBoxGameObject.transform);
		quick.singleConfirmBoxText = Label("Text", quick.singleConfirmBoxGameObject.transform);
		MakeButton("OkButton", quick.singleConfirmBoxGameObject.transform, quick.OnCloseSingleConfirmBox);

		// the map board's parts (buy / retrieve panels, confirm boxes, shop, preview) that a quick selection does not use: each empty
		// widget field gets its widget in a hidden board
		GameObject mapBoard = UI("MapBoard", selection.transform);
		mapBoard.SetActive(false);
		foreach (FieldInfo field in typeof(PlayerSelectionManager).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.GetValue(selection) != null)
				continue;
			if (field.FieldType == typeof(GameObject))
				field.SetValue(selection, UI(field.Name, mapBoard.transform));
			else if (typeof(Component).IsAssignableFrom(field.FieldType) && field.FieldType.Namespace != null && field.FieldType.Namespace.StartsWith("UnityEngine") && !field.FieldType.IsAbstract)
				field.SetValue(selection, UI(field.Name, mapBoard.transform).AddComponent(field.FieldType));
		}
		return quick;
	}
}
