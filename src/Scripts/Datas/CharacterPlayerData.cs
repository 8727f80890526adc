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
		TimeSpan timeSinceHurt = now.Subtract(hurtDate);
		if (timeSinceHurt.CompareTo(TimeSpan.Zero) <= 0)
		{
			hurtDate = now;
		}
		TimeSpan remaining = GetCooldownDurationWithBonus(hurtDuration).Subtract(timeSinceHurt);
		if (remaining.CompareTo(TimeSpan.Zero) <= 0)
		{
			StopHurt();
			return TimeSpan.Zero;
		}
		if (remaining.CompareTo(GetCooldownDurationWithBonus(hurtDuration)) > 0)
		{
			remaining = GetCooldownDurationWithBonus(hurtDuration);
		}
		return remaining;
	}

	public TimeSpan GetCooldownDurationWithBonus(TimeSpan duration)
	{
        float bonusPercent = 0f;
		if (cooldownTimeBonuses != null)
		{
			foreach (ShopSkillData shopSkillData in cooldownTimeBonuses)
			{
				int playerShopItemLevel = playerDataManager.GetPlayerShopItemLevel(shopSkillData.id);
				if (playerShopItemLevel > -1)
				{
					bonusPercent += shopSkillData.values[playerShopItemLevel];
				}
			}
		}
		float reductionSeconds = (float)duration.TotalSeconds * bonusPercent / 100f;
		return TimeSpan.FromSeconds(duration.TotalSeconds - reductionSeconds);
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
