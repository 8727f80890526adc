using System;
using UnityEngine;

public class CharacterData : ScriptableObject
{
	public int id;

	public int index;

	public string editorName;

	public string firstname;

	public string lastname;

	public string spriteName;

	public string nationalityName;

	public PlayerType playerType;

	[Space(12f)]
	public AvatarGabarit gabarit;

	public string headObjectName;

	public string playerMaterialName;

	[Space(12f)]
	public float boyardPrice;
	public float goldBoyardPrice;

	[Space(12f)]
	public float timeBonusEnigma;

	public float timeBonusPowerUp;

	[Space(20f)]
	public CharacterPlayerData playerCharacterData;

	public float cooldownDuration = 3600f;

	public string GetFullName()
	{
		return firstname + " " + lastname;
	}

	public void Hurt(DateTime now)
	{
		playerCharacterData.SetHurtCoolDown(cooldownDuration);
		playerCharacterData.Hurt(now);
	}

	public float GetCoolDownDuration()
	{
		return (float)playerCharacterData.GetCooldownDurationWithBonus(TimeSpan.FromSeconds(cooldownDuration)).TotalSeconds;
	}

	public void StopHurt()
	{
		playerCharacterData.StopHurt();
	}
}
