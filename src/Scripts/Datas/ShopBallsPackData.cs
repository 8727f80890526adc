public class ShopBallsPackData : ShopItemData
{
	public float value;

	public int maxPerDay;
}
