using System;

[Serializable]
public class Pack_LinkedAsset
{
	public ShopSkillData skill;

	public int factor = 1;
}
