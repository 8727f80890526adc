// The game's own enum (missing from the sources), written from its callers (ShopPackData, MainMenuManager, ShopItemGUI).
public enum ShopPackType
{
	ITEM,
	SKILLS,
	PREMIUM,
	ALL_STARS
}
