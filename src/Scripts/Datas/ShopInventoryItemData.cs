public class ShopInventoryItemData : ShopItemData
{
	public float price;

	public bool isSuperStart;
}
