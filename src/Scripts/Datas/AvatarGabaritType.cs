// The game's own enum (missing from the sources), written from its callers (AvatarGabarit, AvatarController, PlayerSelectionManager).
public enum AvatarGabaritType
{
	HOMME,
	FEMME
}
