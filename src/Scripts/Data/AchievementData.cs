using UnityEngine;

public class AchievementData : ScriptableObject
{
	public int id;

	public AchievementType type;

	public int[] values;

	public string[] GlobalIdentifier;
}
