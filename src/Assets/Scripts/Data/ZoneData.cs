/*
 * Asset describing a ladder zone: name, world id, first and last lane prefabs, and lane pools
 * split by straight, left-curve and right-curve shape. It also holds the district, parent zone and
 * ambiance. ZoneLaneData ties a lane name to its obstacle difficulty and type.
 */
using UnityEngine;

public class ZoneData : ScriptableObject {

	public string			Name;

	public int				ladderWorldId;

    public GameObject firstLane;
    public GameObject lastLane;

    public ZoneLaneData[] straightLanes;
	public ZoneLaneData[] leftCurveLanes;
	public ZoneLaneData[] rightCurveLanes;

	public DistrictData		ladderDistrictData;

	public ZoneData			parentZone;

	public AmbianceIdentityData ambiance;
}


[System.Serializable]
public class ZoneLaneData {
	public string laneName;
	public ObstaclePatternDifficultyType difficulty;
	public ObstaclePatternType type;
}
