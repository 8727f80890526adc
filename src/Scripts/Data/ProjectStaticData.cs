using UnityEngine;

public class ProjectStaticData : ScriptableObject
{
	public string colorForNewWord = "[c85000]";

	public string colorText = "[FFFFFF]";

	public string mainMenuAudioClipName = "Theme01_Loop";

	public string overrideEbookAudioClipName = string.Empty;

	public string facebookLink = "http://www.facebook.com/examplestudio";
}
