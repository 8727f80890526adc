// The game's own enum (missing from the sources), written from its caller UrbanAirshipBehaviour.
public enum DeepLinkRedirectType
{
	NONE,
	ADVENTURE_MODE,
	ENDLESS_MODE,
	CODE
}
