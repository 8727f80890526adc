// Stand-in for NGUI's ByteReader (Tasharen, global namespace), written from the game's calls (LocalizationManager).
using System;
using System.Collections.Generic;
using UnityEngine;

public class ByteReader
{
	private string[] mLines;
	private int mOffset;

	public ByteReader(TextAsset asset)
	{
		string text = asset != null && asset.text != null ? asset.text : string.Empty;
		if (text.Length > 0 && text[0] == '\uFEFF')
			text = text.Substring(1);
		mLines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
	}

	public bool canRead { get { return mOffset < mLines.Length; } }

	public string ReadLine()
	{
		if (!canRead)
			return null;
		return mLines[mOffset++];
	}

	// `key = value` lines; `//` comments and lines without '=' are skipped; "\n" in a value is a new line
	public Dictionary<string, string> ReadDictionary()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		char[] separator = new char[] { '=' };
		while (canRead)
		{
			string line = ReadLine();
			if (line == null)
				break;
			if (line.StartsWith("//"))
				continue;
			string[] split = line.Split(separator, 2, StringSplitOptions.RemoveEmptyEntries);
			if (split.Length == 2)
			{
				string key = split[0].Trim();
				string val = split[1].Trim().Replace("\\n", "\n");
				dict[key] = val;
			}
		}
		return dict;
	}
}
