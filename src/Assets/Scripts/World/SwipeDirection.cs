// The game's own enum (missing from the sources), written from its callers (TutoTrigger, TutoGUIManager).
public enum SwipeDirection
{
	NONE,
	UP,
	DOWN,
	LEFT,
	RIGHT
}
