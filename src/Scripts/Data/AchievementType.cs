// The game's own enum (missing from the sources), written from its callers (AchievementData, AchievementManager, RunnerController, AvatarPowerUpManager).
public enum AchievementType
{
	ACH_DISTANCE,
	ACH_BALLS,
	ACH_GOLDEN_BALLS,
	ACH_ANIMAL_FEAR,
	ACH_DODGE_OBSTACLES,
	ACH_UNLOCK_CHARACTER,
	ACH_POWER_UP,
	ACH_RUN_START,
	ACH_RUN_STRENGTH,
	ACH_RUN_RESIST,
	ACH_RUN_PERCEPTION,
	ACH_RUN_ATTRACTION,
	ACH_RUN_DISTRICT_1,
	ACH_RUN_DISTRICT_2,
	ACH_RUN_DISTRICT_3,
	ACH_RUN_DISTRICT_4
}
