using System.Collections.Generic;
using UnityEngine;

public class LevelData : ScriptableObject
{
	public int index;

	public string levelName;

	public string path;

	public ZoneData zoneData;

	public bool IsFirstLevel;

	public ObjectiveData[] objectives;

	[Space(20f)]
	public BonusData[] bonusOrder;

	public Riddle_Sequence_Data Riddle_Sequence_Data;

	public float SpeedPercentage;

	public float Initial_Bonus_Chance;

	public float Incremental_Bonus_Chance;

	public float Initial_Gold_Chance;

	public float Incremental_Gold_Chance;

	public List<SpecialSectionData> SpecialSection;
}
