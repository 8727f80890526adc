// The game's own enum (missing from the sources), written from its callers (AvatarController).
public enum SyncAnimation_Fx_Type
{
	MONKEY_BAR_LEFT,
	MONKEY_BAR_RIGHT
}
