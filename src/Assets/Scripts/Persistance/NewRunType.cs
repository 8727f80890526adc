// The game's own enum (missing from the sources), written from its callers (DataManager, MapManager, GameOverGUIManager).
// NONE first: DataManager.currentNewRunType is never initialised.
public enum NewRunType
{
	NONE,
	RETRY,
	NEXT,
	WORLD_RIDDLE
}
