// The game's own enum (missing from the sources), written from its callers (GameManager).
public enum GameState
{
	PREVIEW,
	PLAYING,
	FINISHED,
	TIME_OVER
}
