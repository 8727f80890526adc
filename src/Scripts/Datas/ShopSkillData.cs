using UnityEngine;

public class ShopSkillData : ShopItemData
{
	public BonusType bonusType;

	public float[] values;

	public float[] prices;

	public float[] upgradeDurations;

	public Sprite[] upgradeSprites;

	public float upgradeDuration;
}
