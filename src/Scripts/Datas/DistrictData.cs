using UnityEngine;

public class DistrictData : ScriptableObject
{
	public int id;

	public string districtName;

	public string districtShort;

	public string editorName;

	public DistrictType districtType;

	public string path;

	public int unlockNbStars;

	public LevelData[] levels;

	public bool DistrictToCome;

	public ZoneData endlessZoneData;

	public string RiddleAnswer;

	public int skipRiddlelValue;
}
