// The game's own enum (missing from the sources), written from its callers (CharacterData, PlayerSelectionManager...).
// Order of PlayerSelectionManager's tabs: strikers, middles, defenders, goal keepers.
public enum PlayerType
{
	STRENGTH,
	PERCEPTION,
	RESISTANCE,
	ATTRACTION
}
