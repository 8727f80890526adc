// The player: plays the part of Unity's runtime for the built game. It registers the game's scenes,
// loads scene 0, runs the frames and turns typed lines into touches, swipes, keys and button clicks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Game
{
	public static string DefaultDataFolder()
	{
		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FortBoyardRunner");
	}

	// Starts the game as Unity's player does: scenes registered, scene 0 loaded, one frame run.
	public static void Start(string dataFolder)
	{
		Engine.Reset(Path.Combine(AppContext.BaseDirectory, "Resources"), dataFolder);
		RunnerContent.Build();
		GameContent.Build();
		Engine.RegisterScene("Boot", BootScene.Build);
		Engine.RegisterScene("Home", HomeScene.Build);
		Engine.RegisterScene("Map", MapScene.Build);
		Engine.RegisterScene("Bus", () => { });
		Engine.RegisterScene("Runner-Aventure", RunnerScene.BuildAdventure);
		Engine.RegisterScene("Runner-Endless", RunnerScene.BuildEndless);
		Engine.Boot();
		Engine.Frame();
	}

	public const string Help =
		"commands: frames N | wait SECONDS | click PATH | hold PATH SECONDS | tap PATH | touch PATH [PATH...] | swipe up|down|left|right\n" +
		"          key KEYCODE | type PATH TEXT | push DEEPLINK | show | quit";

	// Runs one typed line; what it prints goes through Engine.Log.
	public static void Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0)
		{
			Engine.Frame();
			return;
		}
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (command)
		{
		case "frames":
			Engine.RunFrames(int.Parse(rest, CultureInfo.InvariantCulture));
			return;
		case "wait":
			Engine.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture));
			return;
		case "click":
			Click(rest);
			break;
		case "hold":
			// hold PATH SECONDS: a finger put down on that control, kept there, lifted (its EventTrigger's PointerDown, PointerUp)
			int last = rest.LastIndexOf(' ');
			string control = rest.Substring(0, last);
			GameObject held = Find(control);
			if (!Pressable(held, control))
				break;
			EventTrigger trigger = held.GetComponent<EventTrigger>();
			Fire(trigger, EventTriggerType.PointerDown);
			Engine.RunSeconds(float.Parse(rest.Substring(last + 1), CultureInfo.InvariantCulture));
			Fire(trigger, EventTriggerType.PointerUp);
			break;
		case "tap":
			GameObject tapped = Find(rest);
			if (!tapped.activeInHierarchy || !OnScreen(tapped.transform.position))
			{
				Engine.Log("(" + rest + " is not shown)");
				break;
			}
			tapped.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			tapped.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			tapped.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
			break;
		case "touch":
			// touch PATH [PATH...]: a finger down on the first object, moved over the others, lifted after the last.
			List<Vector2> points = new List<Vector2>();
			foreach (string touched in rest.Split(' ', StringSplitOptions.RemoveEmptyEntries))
				points.Add(Camera.main.WorldToScreenPoint(Find(touched).transform.position));
			Input.Drag(points.ToArray());
			Engine.RunFrames(points.Count);
			break;
		case "swipe":
			EasyTouch.SwipeType swipe = (EasyTouch.SwipeType)Enum.Parse(typeof(EasyTouch.SwipeType), rest, true);
			Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
			Vector2 move = swipe == EasyTouch.SwipeType.Left ? new Vector2(-1f, 0f) : swipe == EasyTouch.SwipeType.Right ? new Vector2(1f, 0f)
				: swipe == EasyTouch.SwipeType.Up ? new Vector2(0f, 1f) : new Vector2(0f, -1f);
			Input.Drag(centre, centre + move * (Screen.width * 0.4f));
			EasyTouch.SimulateSwipe(swipe);
			Engine.Frame();
			break;
		case "key":
			Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
			Engine.Frame();
			break;
		case "type":
			int cut = rest.IndexOf(' ');
			string path = cut < 0 ? rest : rest.Substring(0, cut);
			Find(path).GetComponent<InputField>().text = cut < 0 ? "" : rest.Substring(cut + 1);
			break;
		case "push":
			// push LINK: a push notification with that deep link arrives and is opened (Urban Airship)
			UrbanAirship.UAirship.SimulateDeepLink(rest);
			break;
		case "show":
			Engine.Log(Show());
			return;
		case "quit":
			Engine.QuitRequested = true;
			return;
		default:
			Engine.Log(Help);
			return;
		}
		Engine.Frame();
	}

	static GameObject Find(string path)
	{
		GameObject go = Engine.FindPath(path);
		if (go == null)
			throw new ArgumentException("no object at " + path);
		return go;
	}

	// click PATH: presses the Button at PATH as Unity's UI does: its OnClick listeners run.
	static void Click(string path)
	{
		GameObject go = Find(path);
		Button button = go.GetComponent<Button>();
		if (button == null)
			throw new ArgumentException("no button at " + path);
		if (Pressable(go, path))
			button.onClick.Invoke();
	}

	// as Unity's UI: a control that is not interactable or not shown (inactive, or in a popup scaled to zero) takes no touch
	static bool Pressable(GameObject go, string path)
	{
		Selectable selectable = go.GetComponent<Selectable>();
		if (selectable != null && selectable.interactable && selectable.isActiveAndEnabled && !Hidden(selectable.transform))
			return true;
		Engine.Log("(" + path + " takes no click)");
		return false;
	}

	static void Fire(EventTrigger trigger, EventTriggerType type)
	{
		if (trigger == null)
			return;
		foreach (EventTrigger.Entry entry in trigger.triggers)
			if (entry.eventID == type)
				entry.callback.Invoke();
	}

	static bool Hidden(Transform t)
	{
		for (; t != null; t = t.parent)
			if (t.localScale == Vector3.zero)
				return true;
		return false;
	}

	// in front of the main camera and inside the screen
	static bool OnScreen(Vector3 position)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(position);
		return p.z > 0f && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
	}

	// show: the active scene, its active panels and each active text with its path.
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("scene ").Append(Engine.ActiveSceneName).Append('\n');
		foreach (GameObject root in Engine.RootObjects())
			Describe(root.transform, sb);
		return sb.ToString().TrimEnd('\n');
	}

	static void Describe(Transform t, StringBuilder sb)
	{
		if (!t.gameObject.activeSelf || t.localScale == Vector3.zero)
			return;
		string name = t.gameObject.name.ToLowerInvariant();
		if (name.Contains("panel") || name.Contains("popup") || name.Contains("box") || name.Contains("board"))
			sb.Append("[panel] ").Append(Engine.PathOf(t.gameObject)).Append('\n');
		Text text = t.GetComponent<Text>();
		if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
			sb.Append(Engine.PathOf(t.gameObject)).Append(": ").Append(text.text).Append('\n');
		foreach (Transform child in t)
			Describe(child, sb);
	}
}
