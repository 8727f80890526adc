// The game's own save record (missing from the sources): what PlayerDataManager.GetPlayerAchievement returns.
using System;

[Serializable]
public class PlayerAchievement
{
	public AchievementType type;

	public int value;
}
