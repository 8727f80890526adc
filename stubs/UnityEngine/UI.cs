// Stand-in for UnityEngine.UI (Text, Image, Button, InputField, Selectable...), UnityEngine.Events (UnityEvent),
// Canvas and CanvasGroup (Unity engine and its UI package), written from the game's calls: plain state the player can print and set.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> m_Listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_Listeners.Add(call); }
		// Unity keeps the listeners set in the scene's inspector; here the scene builders add theirs by AddListener, so they go too
		public void RemoveAllListeners() { m_Listeners.Clear(); }

		public void Invoke()
		{
			foreach (UnityAction a in m_Listeners.ToArray()) a();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}

	public enum EventTriggerType
	{
		PointerDown = 2,
		PointerUp = 3
	}

	// The event entries a scene sets on a UI object: what a finger put down on it, or lifted, calls.
	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID;
			public UnityEvent callback = new UnityEvent();
		}

		public List<Entry> triggers = new List<Entry>();
	}
}

// Imported by the game but unused: one real type so that the namespace exists.
namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Behaviour
	{
		internal float m_Alpha = 1f;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		internal Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		internal string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : MaskableGraphic
	{
		internal Sprite m_Sprite;
		internal float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock b = new ColorBlock();
				b.normalColor = Color.white;
				return b;
			}
		}
	}

	public class Selectable : UIBehaviour
	{
		internal bool m_Interactable = true;
		internal ColorBlock m_Colors;
		internal Graphic m_TargetGraphic;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

		// The Image the UI menu gives a button.
		public Image image
		{
			get
			{
				Image i = m_TargetGraphic as Image;
				if (i == null)
				{
					i = GetComponent<Image>();
					if (i == null) i = gameObject.AddComponent<Image>();
					m_TargetGraphic = i;
				}
				return i;
			}
			set { m_TargetGraphic = value; }
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		internal ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class InputField : Selectable
	{
		internal string m_Text = "";
		internal Text m_TextComponent;

		// The shown Text follows the field's text.
		public string text
		{
			get { return m_Text; }
			set
			{
				m_Text = value ?? "";
				if (m_TextComponent != null) m_TextComponent.text = m_Text;
			}
		}

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
	}
}
