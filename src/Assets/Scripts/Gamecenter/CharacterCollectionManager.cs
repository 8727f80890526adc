/*
 * Holds the character catalogue and picks a random owned character of a given player type by
 * weight. Start connects each character's player data to the player data manager and the cooldown
 * bonuses. Each pick lowers the chosen character's weight by one, stopping at 1, so repeats become
 * less likely. Once no candidate is above 1, every candidate is reset to DEFAULT_WEIGHT.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterCollectionManager : MonoBehaviour 
{
	private static CharacterCollectionManager instance;
	public List <CharacterData> characterGlobalCollection;
	public List <CharacterData> allExistingCharacters;
	public static float DEFAULT_WEIGHT = 10;
	private PlayerDataManager playerDataManager;
	public ShopSkillData[] cooldownTimeBonuses;
	
	public static CharacterCollectionManager GetInstance()
	{
		return instance;
	}
	
	/// <summary>
	/// The last instance to wake becomes the singleton, with no duplicate check.
	/// </summary>
	private void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		playerDataManager = PlayerDataManager.GetInstance();
		foreach(CharacterData charaData in characterGlobalCollection)
		{
			charaData.playerCharacterData.SetPlayerDataManager(playerDataManager);
			charaData.playerCharacterData.SetBonusList(cooldownTimeBonuses);
		}
	}
	
	public CharacterData GetCharacterDataById(int id)
	{
		foreach(CharacterData charaData in characterGlobalCollection)
		{
			if(charaData.id == id)
			{
				return charaData;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Only possessed characters of the type are candidates. An empty candidate list makes the
	/// weighted pick return null.
	/// </summary>
	public CharacterData GetCharacterOfType(PlayerType type)
	{
		List <CharacterData> charactersOfGoodType = new List<CharacterData>();
		foreach(CharacterData charaData in characterGlobalCollection)
		{
			if(charaData.playerType == type && charaData.playerCharacterData.possessed)
			{
				Debug.Log("ADD : " + charaData.GetFullName());
				charactersOfGoodType.Add(charaData);
			}
		}
		return RandomizeCharacterSelection(charactersOfGoodType);
	}
	
	private CharacterData RandomizeCharacterSelection(List <CharacterData> listOfPossibleCharacters)
	{
		float totalWeight = GetTotalWeight(listOfPossibleCharacters);
		Debug.Log (totalWeight);
		// Float Random.Range includes both ends, so the draw lies in [1, totalWeight]. Weights 10
		// and 4 give a draw in [1, 14]: draws up to 10 select the first character, and larger
		// draws select the second.
		CharacterData characterChosen = GetWeightedRandomCharacter(listOfPossibleCharacters, Random.Range(1, totalWeight));
		if(characterChosen!=null && characterChosen.playerCharacterData.currentWeightForSelection>1)
			characterChosen.playerCharacterData.currentWeightForSelection--;
		CheckForResetWeights(listOfPossibleCharacters);
		return characterChosen;
	}
	
	private float GetTotalWeight(List <CharacterData> listOfPossibleCharacters)
	{
		float total = 0;
		foreach(CharacterData charaData in listOfPossibleCharacters)
		{
			total = total + charaData.playerCharacterData.currentWeightForSelection;
		}
		return total;
	}
	
	/// <summary>
	/// Adds weights in list order and returns the first character whose running total reaches
	/// randomNumber. Returns null only when the draw is above the total or the list is empty.
	/// </summary>
	private CharacterData GetWeightedRandomCharacter(List <CharacterData> listOfPossibleCharacters, float randomNumber)
	{
		float current = 0;
		Debug.Log(randomNumber);
		foreach(CharacterData charaData in listOfPossibleCharacters)
		{
			Debug.Log("1 - " + current);
			current = current + charaData.playerCharacterData.currentWeightForSelection;
			Debug.Log("2 - " + current);
			if(current >= randomNumber)
			{
				Debug.Log(charaData.GetFullName());
				return charaData;
			}
		}
		return null;
	}
	
	private void CheckForResetWeights(List <CharacterData> listOfPossibleCharacters)
	{
		if(NeedsResetWeights(listOfPossibleCharacters))
		{
			ProcessResetWeights(listOfPossibleCharacters);
		}
	}
	
	/// <summary>
	/// True when no candidate has a weight above 1, which includes an empty list.
	/// </summary>
	private bool NeedsResetWeights(List <CharacterData> listOfPossibleCharacters)
	{
		foreach(CharacterData charaData in listOfPossibleCharacters)
		{
			if(charaData.playerCharacterData.currentWeightForSelection>1)
			{
				return false;
			}
		}
		return true;
	}
	
	private void ProcessResetWeights(List <CharacterData> listOfPossibleCharacters)
	{
		for(int i = 0; i<listOfPossibleCharacters.Count;i++)
		{
			listOfPossibleCharacters[i].playerCharacterData.currentWeightForSelection = DEFAULT_WEIGHT;
		}
	}
	
}
