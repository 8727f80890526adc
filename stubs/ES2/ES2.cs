// Stand-in for Easy Save 2 (ES2, ES2Settings, namespace ES2Internal), written from the game's calls.
// Identifiers are "path?tag=name" (path relative to Application.persistentDataPath, or absolute);
// a file holds its tags as one JSON object (System.Text.Json, public fields included).
using System.Collections.Generic;
using ES2Internal;

public class ES2Settings
{
	public string tag = "";
}

public static class ES2
{
	public static void Save<T>(T param, string identifier)
	{
		Save(param, identifier, null);
	}

	public static void Save<T>(T param, string identifier, ES2Settings settings)
	{
		ES2File file = new ES2File(identifier, settings);
		Dictionary<string, string> tags = file.tag.Length == 0 ? new Dictionary<string, string>() : file.Read();
		tags[file.tag] = ES2File.Serialize(param);
		file.Write(tags);
	}

	public static T Load<T>(string identifier)
	{
		return Load<T>(identifier, null);
	}

	public static T Load<T>(string identifier, ES2Settings settings)
	{
		ES2File file = new ES2File(identifier, settings);
		string json;
		if (!file.Read().TryGetValue(file.tag, out json))
			throw new System.IO.IOException("Easy Save 2: tag '" + file.tag + "' not found in " + file.path);
		return ES2File.Deserialize<T>(json);
	}

	public static bool Exists(string identifier)
	{
		return Exists(identifier, null);
	}

	public static bool Exists(string identifier, ES2Settings settings)
	{
		ES2File file = new ES2File(identifier, settings);
		if (!System.IO.File.Exists(file.path))
			return false;
		return file.tag.Length == 0 || file.Read().ContainsKey(file.tag);
	}

	public static void Delete(string identifier)
	{
		Delete(identifier, null);
	}

	public static void Delete(string identifier, ES2Settings settings)
	{
		ES2File file = new ES2File(identifier, settings);
		if (!System.IO.File.Exists(file.path))
			return;
		if (file.tag.Length == 0)
		{
			System.IO.File.Delete(file.path);
			return;
		}
		Dictionary<string, string> tags = file.Read();
		if (tags.Remove(file.tag))
			file.Write(tags);
	}
}
