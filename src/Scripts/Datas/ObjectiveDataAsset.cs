using UnityEngine;

public class ObjectiveDataAsset : ScriptableObject
{
	public string name;

	public string editorName;

	public ObjectiveType type;

	public Sprite sprite;

	public string description;
}
