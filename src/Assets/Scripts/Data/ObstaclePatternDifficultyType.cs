// The game's own enum (missing from the sources), written from its callers (ZoneData, LDChecker, LadderModeData).
public enum ObstaclePatternDifficultyType
{
	EASY,
	MEDIUM,
	HARD
}
