// The small scene-building helpers the scene builders and the content share: plain objects, UI objects and widgets.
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
}
