// The game's own save record (missing from the sources): PlayerDataManager.playerData, written from the fields its callers read.
using System;

[Serializable]
public class PlayerData
{
	public int currentBalls;
	public int currentMoney;
	public int currentNbStars;
	public int nbSuperStarts;

	public int lastLevelLoaded;
	public int lastDistrictLoaded;

	public int dailyEndlessRun_occurency;
	public int dailyEndless_bonusRunStatus;

	public int AgeInterval = -1;

	public DateTime lastDailyReward;
	public DateTime FirstDefiLocalNotif_Done;

	public bool TutoJailSeen;

	public PlayerDistrictData[] districts;
}
