// The game's own enum (missing from the sources), written from its callers (ShopItemData, MainMenuManager, PlayerSelectionManager).
public enum MoneyType
{
	GOLD,
	BALLS,
	FREE,
	REAL_MONEY
}
