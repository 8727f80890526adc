using UnityEngine;

public class ShopItemData : ScriptableObject
{
	public int id;

	public string editorName;

	public string confirmBoxMsg;

	public string name;

	public MoneyType moneyType;

	public string iosSKU;

	public string androidSKU;

	public string realPrice;

	public Sprite sprite;

	public Sprite sprite_InShop;

	public bool isConsummable = true;
}
