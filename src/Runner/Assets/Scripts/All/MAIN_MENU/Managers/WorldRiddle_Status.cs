// The game's own enum (missing from the sources), written from its caller RiddleWorldGUIManager.
public enum WorldRiddle_Status
{
	NONE,
	CURRENT_TRY,
	COOLDOWN_IN_PROGRESS,
	NOT_ENOUGH_KEYS
}
