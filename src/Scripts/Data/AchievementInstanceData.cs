public class AchievementInstanceData
{
	public AchievementType type;

	public int currentValue;

	public int nextValue;

	public int runOffset;

	public string gameCenterIdentifier;

	public AchievementInstanceData(AchievementType _type, int _nextValue, int _currentValue, string _gameCenterIdentifier)
	{
		currentValue = _currentValue;
		type = _type;
		nextValue = _nextValue;
		gameCenterIdentifier = _gameCenterIdentifier;
	}

	public override string ToString()
	{
		return string.Concat("AchievementInstande Data ( ", type, " ), currentValue : ", currentValue, ", nextValue : ", nextValue, ", runOffset : ", runOffset, ", gameCenterIdentifier : ", gameCenterIdentifier);
	}
}
