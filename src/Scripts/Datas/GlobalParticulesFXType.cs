// The game's own enum (missing from the sources), written from its callers (AmbianceIdentityData, AvatarController).
// Particle effect over the whole scene of a zone (AmbianceIdentityData.globalFXType).
public enum GlobalParticulesFXType
{
	NONE
}
