// The game's own enum (missing from the sources), written from its callers (MainMenuManager, PlayerSelectionManager).
public enum BuyResultType
{
	BUY_IN_APP,
	VIDEO,
	UPGRADE_ALREADY_IN_PROGRESS,
	NOT_ENOUGH_GOLD,
	NOT_ENOUGH_BALLS,
	BUY_UPGRADE_SKILL
}
