// The game's own enum (missing from the sources), written from its callers (ObjectiveDataAsset, PlayerSelectionManager).
public enum ObjectiveType
{
	SLOW_DOWN_DISTANCE,
	MAGNET_BOYARDS,
	INVULNERABILITY_DISTANCE,
	SHIELD_TIME
}
