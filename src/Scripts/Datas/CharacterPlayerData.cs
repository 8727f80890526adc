using System;

[Serializable]
public class CharacterPlayerData
{
	public bool possessed;

	public float currentWeightForSelection = CharacterCollectionManager.DEFAULT_WEIGHT;

	public bool playable = true;

	private DateTime hurtDate;

	private TimeSpan hurtDuration;

	private PlayerDataManager playerDataManager;

	private ShopSkillData[] cooldownTimeBonuses;

	public void SetPlayerDataManager(PlayerDataManager playerDataManager)
	{
		this.playerDataManager = playerDataManager;
	}

	public void SetBonusList(ShopSkillData[] timeBonuses)
	{
		cooldownTimeBonuses = timeBonuses;
	}

	public void SetHurtCoolDown(float seconds)
	{
		hurtDuration = TimeSpan.FromSeconds(seconds);
	}

	public DateTime GetHurtDate()
	{
		return hurtDate;
	}

	public void SetHurtDateFromBinary(long binaryDate)
	{
		hurtDate = DateTime.FromBinary(binaryDate);
	}

	public void Hurt(DateTime now)
	{
		playable = false;
		hurtDate = now;
	}

	public TimeSpan GetRemainingHurtTime(DateTime now)
	{
		TimeSpan timeSpan = now.Subtract(hurtDate);
		if (timeSpan.CompareTo(TimeSpan.Zero) <= 0)
		{
			hurtDate = now;
		}
		TimeSpan timeSpan2 = GetCooldownDurationWithBonus(hurtDuration).Subtract(timeSpan);
		if (timeSpan2.CompareTo(TimeSpan.Zero) <= 0)
		{
			StopHurt();
			return TimeSpan.Zero;
		}
		if (timeSpan2.CompareTo(GetCooldownDurationWithBonus(hurtDuration)) > 0)
		{
			timeSpan2 = GetCooldownDurationWithBonus(hurtDuration);
		}
		return timeSpan2;
	}

	public TimeSpan GetCooldownDurationWithBonus(TimeSpan duration)
	{
        float num = 0f;
		if (cooldownTimeBonuses != null)
		{
			ShopSkillData[] array = cooldownTimeBonuses;
			foreach (ShopSkillData shopSkillData in array)
			{
				int playerShopItemLevel = playerDataManager.GetPlayerShopItemLevel(shopSkillData.id);
				if (playerShopItemLevel > -1)
				{
					num += shopSkillData.values[playerShopItemLevel];
				}
			}
		}
		float num2 = (float)duration.TotalSeconds * num / 100f;
		return TimeSpan.FromSeconds(duration.TotalSeconds - (double)num2);
	}

	public bool CheckIfHurt(DateTime now)
	{
		if (!playable)
		{
			return CheckIfStillHurt(now);
		}
		return false;
	}

	private bool CheckIfStillHurt(DateTime now)
	{
		if (GetRemainingHurtTime(now).CompareTo(TimeSpan.Zero) <= 0)
		{
			StopHurt();
			return false;
		}
		return true;
	}

	public void StopHurt()
	{
		playable = true;
	}
}
