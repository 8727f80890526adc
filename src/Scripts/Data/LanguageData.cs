using UnityEngine;

public class LanguageData : ScriptableObject
{
	public LanguageInformation[] availableLanguages;

	public string defaultLangIdentifier = "french";
}
