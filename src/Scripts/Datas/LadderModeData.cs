using UnityEngine;

public class LadderModeData : ScriptableObject
{
	public LevelData[] ladderLevels_Data;

	public PowerUpData goldenballPowerUpData;

	public int easyLaneQuantity = 5;

	public int mediumLaneQuantity = 5;

	public int priceForNewRun = 5;
}
