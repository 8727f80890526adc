using System;

[Serializable]
public class InventoryItem_LinkedAsset
{
	public ShopInventoryItemData item;

	public int quantity;
}
