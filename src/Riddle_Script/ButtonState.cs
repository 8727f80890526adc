// The game's own enum (missing from the sources), written from its callers (GameManager, ButtonScript).
public enum ButtonState
{
	IDLE,
	PRESSED,
	SELECTED,
	VALIDATE,
	IDLE_IMPOSSIBLE
}
