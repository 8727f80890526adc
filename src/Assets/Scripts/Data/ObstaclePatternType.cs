// The game's own enum (missing from the sources), written from its callers (ZoneData).
public enum ObstaclePatternType
{
	NONE
}
