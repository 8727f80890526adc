// The player: plays the part of Unity's runtime for the built game. It registers the game's scenes,
// loads scene 0, runs the frames and turns typed lines into touches, swipes, keys and button clicks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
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
		"commands: frames N | wait SECONDS | click PATH.Method [ARG] (or PATH.onClick) | tap PATH | touch PATH [PATH...] | swipe up|down|left|right\n" +
		"          key KEYCODE | type PATH TEXT | show | quit";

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
		case "tap":
			GameObject tapped = Find(rest);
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

	// click PATH.Method [ARG]: what a button's OnClick calls, a public method of a component of that object.
	static void Click(string rest)
	{
		int space = rest.IndexOf(' ');
		string target = space < 0 ? rest : rest.Substring(0, space);
		string arg = space < 0 ? null : rest.Substring(space + 1).Trim();
		int dot = target.LastIndexOf('.');
		if (dot < 0)
			throw new ArgumentException("click PATH.Method [ARG]");
		GameObject go = Find(target.Substring(0, dot));
		string method = target.Substring(dot + 1);
		foreach (Component component in go.GetComponents<Component>())
		{
			UnityEngine.Events.UnityEvent unityEvent = component.GetType().GetProperty(method)?.GetValue(component) as UnityEngine.Events.UnityEvent;
			if (unityEvent != null && arg == null)
			{
				// as a pointer would: a button that is not interactable does nothing
				if (component is Selectable && !((Selectable)component).interactable)
					Engine.Log(target + ": not interactable");
				else
					unityEvent.Invoke();
				return;
			}
			foreach (MethodInfo m in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != method || ps.Length != (arg == null ? 0 : 1))
					continue;
				object[] args = arg == null ? new object[0] : new object[] { Convert(arg, ps[0].ParameterType) };
				m.Invoke(component, args);
				return;
			}
		}
		throw new ArgumentException("no method " + method + " on " + target.Substring(0, dot));
	}

	static object Convert(string arg, Type type)
	{
		if (type.IsEnum)
			return Enum.Parse(type, arg, true);
		if (type == typeof(string))
			return arg;
		return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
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
