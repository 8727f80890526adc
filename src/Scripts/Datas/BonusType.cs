// The game's own enum (missing from the sources), written from its callers (BonusData, AvatarPowerUpManager, PickUpBonus, AvatarBonusManager).
public enum BonusType
{
	SHIELD,
	INVULNERABILITY,
	MAGNET,
	TIME_SLOW,
	FAST_FORWARD,
	SUPER_START,
	GOLD_BALL,
	POWER_UP_GENERIC
}
