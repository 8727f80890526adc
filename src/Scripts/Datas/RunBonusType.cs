// The game's own enum (missing from the sources), written from its callers (RunBonusData, AvatarRunBonusManager, DataManager).
public enum RunBonusType
{
	BALL_MULTIPLY,
	BALLS_PACK,
	GOLDEN_BALL,
	ARBITRE,
	CONTINUE,
	FAST_FORWARD
}
