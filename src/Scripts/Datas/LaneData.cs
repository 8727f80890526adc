using UnityEngine;

public class LaneData : ScriptableObject
{
	public int id;

	public LaneType laneType;

	public string laneName = string.Empty;
}
