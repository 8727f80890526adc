// The game's own class (missing from the sources), written from its callers (RunnerController, AvatarController, GameOverGUIManager, ObjectivesHud, LDChecker).
using UnityEngine;
using System.Collections;

// Follows the level's objectives (LevelData.objectives: three thresholds of one ObjectiveDataAsset type) through the
// run's events, drives the objectives bar (ObjectivesHud) and ends the level when the last threshold is reached.
public class AvatarObjectivesManager : MonoBehaviour {

	public ObjectivesHud hud;

	DataManager dataManager;
	AvatarPowerUpManager powerUpManager;

	ObjectiveData[] objectives;
	int nbObjectivesReached = 0;
	float currentValue = 0f;
	bool allObjectivesReached = false;
	bool levelCompletedToSend = false;
	bool IsLadderOn = false;

	public void Init()
	{
		dataManager = DataManager.GetInstance();
		IsLadderOn = dataManager.LadderMode;

		ResetTime();

		if (IsLadderOn)
		{
			hud.DisableHudForLadderMode(dataManager.LadderModeData);
			return;
		}

		LevelData levelData = dataManager.GetCurrentLevelData();
		if (levelData == null || levelData.objectives == null || levelData.objectives.Length == 0)
		{
			return;
		}

		objectives = levelData.objectives;

		hud.SetHudParameters(0, objectives[0].value, objectives);

		powerUpManager = AvatarPowerUpManager.GetInstance();
		if (powerUpManager == null || objectives[0].assetRef == null)
		{
			return;
		}

		switch (objectives[0].assetRef.type)
		{
			case ObjectiveType.SHIELD_TIME:
				powerUpManager.OnShieldTimeUpdate += OnObjectiveUpdate;
				break;
			case ObjectiveType.INVULNERABILITY_DISTANCE:
				powerUpManager.OnInvulnerabilityDistanceUpdate += OnObjectiveUpdate;
				break;
			case ObjectiveType.SLOW_DOWN_DISTANCE:
				powerUpManager.OnSlowDownDistanceUpdate += OnObjectiveUpdate;
				break;
			case ObjectiveType.MAGNET_BOYARDS:
				powerUpManager.OnGloveBallsUpdate += OnObjectiveUpdate;
				break;
		}
	}

	void OnObjectiveUpdate(float value)
	{
		if (objectives == null || allObjectivesReached)
		{
			return;
		}

		currentValue = value;
		hud.UpdateValue(currentValue);

		while (nbObjectivesReached < objectives.Length && currentValue >= objectives[nbObjectivesReached].value)
		{
			nbObjectivesReached++;
			hud.NewStepReached();
		}

		if (nbObjectivesReached >= objectives.Length)
		{
			allObjectivesReached = true;
			StopListening();

			// the level ends on the next frame: ending it stops the power-up whose update is calling here
			levelCompletedToSend = true;
		}
	}

	void Update()
	{
		if (levelCompletedToSend)
		{
			levelCompletedToSend = false;
			LDChecker.GetInstance().OnPlayerAchievedAllObjectives();
		}
	}

	// number of stars won: objectives reached so far
	public int SendObjectivesResult()
	{
		return nbObjectivesReached;
	}

	public void ResetTime()
	{
		StopListening();

		nbObjectivesReached = 0;
		currentValue = 0f;
		allObjectivesReached = false;
		levelCompletedToSend = false;
	}

	void StopListening()
	{
		if (powerUpManager != null)
		{
			powerUpManager.OnShieldTimeUpdate -= OnObjectiveUpdate;
			powerUpManager.OnInvulnerabilityDistanceUpdate -= OnObjectiveUpdate;
			powerUpManager.OnSlowDownDistanceUpdate -= OnObjectiveUpdate;
			powerUpManager.OnGloveBallsUpdate -= OnObjectiveUpdate;
		}
	}
}
