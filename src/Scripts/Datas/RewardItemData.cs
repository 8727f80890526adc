public class RewardItemData : ShopItemData
{
	public float value;

	public float weight;
}
