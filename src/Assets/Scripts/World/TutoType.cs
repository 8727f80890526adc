// The game's own enum (missing from the sources), written from its callers (TutoTrigger).
public enum TutoType
{
	SWIPE,
	TEXT
}
