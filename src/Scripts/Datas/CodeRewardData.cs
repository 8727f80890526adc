using UnityEngine;

public class CodeRewardData : ScriptableObject
{
	public int id;

	public bool DualReward;

	public string code;

	public string validationDate;

	public int duration_NbDays;

	public int gold;

	public int copper;

	public int superStart;
}
