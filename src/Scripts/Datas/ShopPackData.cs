using UnityEngine;

public class ShopPackData : ShopItemData
{
	public ShopPackType packType;

	public int price;

	public int ballsValue;

	public int goldValue;

	public CharacterData[] charactersLinked;

	public Pack_LinkedAsset[] linkedAssets;

	public InventoryItem_LinkedAsset[] linkedItems;
}
