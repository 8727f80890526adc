/*
 * Tracks progress during a run toward the next locked tier of each achievement type and reports
 * each tier when it is reached. Start builds one entry per type from the first value the player
 * has not unlocked. It then subscribes only to the distance, score, gold, fear and dodge events
 * whose type has an entry. Each event overwrites the entry's run offset. When stored progress plus
 * the offset reaches the target, the tier is reported and the entry moves to the next higher value
 * and is saved, or is dropped if there is none.
 */
using UnityEngine;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;

public class AchievementManager : MonoBehaviour {

    DataManager                     dataManager;
    PlayerDataManager               playerDataManager;
    
    AchievementData[]               achievements;

    /// <summary>
    /// Keyed by type, so each type tracks a single target tier at a time.
    /// </summary>
    Dictionary<AchievementType,AchievementInstanceData> runAchievements =
        new Dictionary<AchievementType,AchievementInstanceData>();

    AvatarController                avatarController;
    DistanceManager                 distanceManager;
    ScoreManager                    scoreManager;

    /// <summary>
    /// Only caches singleton references. The player data manager and the run entries are set up in
    /// Start.
    /// </summary>
    void Awake() 
    {
        dataManager = DataManager.GetInstance();
        achievements = dataManager.achievements;
        distanceManager = DistanceManager.GetInstance();
        scoreManager = ScoreManager.GetInstance();
        avatarController = AvatarController.GetInstance();
    }

    /// <summary>
    /// Handlers are removed with new delegate instances. Removal still works because delegates with
    /// the same target and method compare equal.
    /// </summary>
    void OnDisable()
    {
        if (distanceManager != null)
            distanceManager.OnDistanceUpdate -= new DistanceManager.DistanceUpdate(OnDistanceUpdate);
        if (scoreManager != null)
        {
            scoreManager.OnScoreUpdate -= new ScoreManager.ScoreUpdate(OnScoreUpdate);
            scoreManager.OnGoldUpdate -= new ScoreManager.GoldUpdate(OnGoldUpdate);
        }

        if (avatarController != null)
            avatarController.OnFearObstacle -= new AvatarController.FearUpdate(OnFearObstacle);
    }

    /// <summary>
    /// The dodge handler is removed only here and not in OnDisable, so it stays attached while the
    /// component is disabled.
    /// </summary>
    void OnDestroy()
    {
        if (avatarController != null)
            avatarController.fakeRunnerController.OnDodgeNewObstacle -= new FakeRunnerController.ObstacleDodgingUpdate(OnDodgeObstacle);
    }

	/// <summary>
	/// Subscriptions depend on GatherRunAchievement having run first. A type with every tier
	/// unlocked gets no entry and so no handler.
	/// </summary>
	void Start () 
    {
        playerDataManager = dataManager.getPlayerDataManager();
        GatherRunAchievement();

        if (runAchievements.ContainsKey(AchievementType.ACH_DISTANCE) && distanceManager != null)
            distanceManager.OnDistanceUpdate += new DistanceManager.DistanceUpdate(OnDistanceUpdate);

        if (runAchievements.ContainsKey(AchievementType.ACH_BALLS) && scoreManager != null)
            scoreManager.OnScoreUpdate += new ScoreManager.ScoreUpdate(OnScoreUpdate);

        if (runAchievements.ContainsKey(AchievementType.ACH_GOLDEN_BALLS) && scoreManager != null)
            scoreManager.OnGoldUpdate += new ScoreManager.GoldUpdate(OnGoldUpdate);

        if (runAchievements.ContainsKey(AchievementType.ACH_ANIMAL_FEAR) && avatarController != null)
            avatarController.OnFearObstacle += new AvatarController.FearUpdate(OnFearObstacle);

        if (runAchievements.ContainsKey(AchievementType.ACH_DODGE_OBSTACLES) && avatarController != null)
            avatarController.fakeRunnerController.OnDodgeNewObstacle += new FakeRunnerController.ObstacleDodgingUpdate(OnDodgeObstacle);
	}

    /// <summary>
    /// Event values are cast to int, which truncates fractions: distance 152.9 becomes 152. The
    /// value is passed as an absolute offset (incrementValue false), replacing the previous one.
    /// </summary>
    void OnDistanceUpdate(float value)
    {
        UpdateAchievement(AchievementType.ACH_DISTANCE, (int)value, false,false);
    }

    void OnDodgeObstacle(float val)
    {
        UpdateAchievement(AchievementType.ACH_DODGE_OBSTACLES, (int)val, false,false);
    }

    void OnScoreUpdate(float value)
    {
        UpdateAchievement(AchievementType.ACH_BALLS, (int)value, false, false);
    }

    void OnGoldUpdate(float value)
    {
        UpdateAchievement(AchievementType.ACH_GOLDEN_BALLS, (int)value, false, false);
    }

    void OnFearObstacle(float value)
    {
        UpdateAchievement(AchievementType.ACH_ANIMAL_FEAR, (int)value, false, false);
    }

    /// <summary>
    /// For each achievement, takes the first value in array order that is not yet unlocked, then
    /// stops. With values {100, 500, 1000} and 100 unlocked, the entry targets 500 and starts from
    /// the player's stored value for that type.
    /// </summary>
    void GatherRunAchievement() 
    {
        for(int i=0; i<achievements.Length; i++)
        {
            for(int j=0; j<achievements[i].values.Length; j++)
            {
                if(!IsAchievementAlreadyUnlocked(achievements[i].type, achievements[i].values[j]))
                {
                    string gcID = string.Empty;
                    // GlobalIdentifier may be shorter than values. Tiers without an id keep an
                    // empty identifier.
                    if(j<achievements[i].GlobalIdentifier.Length)
                        gcID = achievements[i].GlobalIdentifier[j];

                    runAchievements.Add(achievements[i].type, new AchievementInstanceData(achievements[i].type, 
                                                                                          achievements[i].values[j],
                                                                                          playerDataManager.GetPlayerAchievement(achievements[i].type).value,gcID));
                    break;
                }
            }
        }
    }

    public bool IsAchievementAlreadyUnlocked(AchievementType type, int value)
    {
        return playerDataManager.IsAchievementAlreadyUnlocked(type, value);
    }

    /// <summary>
    /// incrementValue true adds offsetValue to runOffset, and false replaces it. saveNow adds a
    /// save before reporting when the target is reached. Types without an entry are ignored.
    /// </summary>
    public void UpdateAchievement(AchievementType type, int offsetValue,bool saveNow,bool incrementValue)
    {
        if(runAchievements.ContainsKey(type))
        {
            if(incrementValue)
                runAchievements[type].runOffset += offsetValue;
            else
                runAchievements[type].runOffset = offsetValue;

            // Character unlocks are saved on every update, even when no tier is reached.
            if(type == AchievementType.ACH_UNLOCK_CHARACTER)
            {
                playerDataManager.SaveSingleAchievement(runAchievements[type]);
            }

            // Example: currentValue 300, runOffset 250 and nextValue 500 give 550 >= 500, so the
            // tier completes.
            if((runAchievements[type].currentValue + runAchievements[type].runOffset) >= runAchievements[type].nextValue)
            {
                if(saveNow)
                {
                    playerDataManager.SaveSingleAchievement(runAchievements[type]);
                }

                string reportedID = runAchievements[type].gameCenterIdentifier;
                // Reports 100 percent for the current tier's id, and the callback only logs the
                // outcome. reportedID is captured before the entry's identifier is advanced below,
                // so the log names the reported tier.
                NPBinding.GameServices.ReportProgressWithGlobalID(reportedID, 100,
                                                                  delegate (bool _status, string _error) {
                        if (_status)  Debug.Log(string.Format("Request to report progress of achievement with GID= {0} finished successfully.", reportedID));
                        else
                        {
                            Debug.Log(string.Format("Request to report progress of achievement with GID= {0} failed.", reportedID));
                            Debug.Log(string.Format("Error= {0}.", _error));
                        }
                 });



                AchievementData data = dataManager.GetAchievement(type);
                if(data!=null)
                {
                    bool found = false;
                    // Picks the first value in array order that is greater than the reached
                    // target. With values {100, 500, 1000} and target 500, the next target becomes
                    // 1000. If no value is larger, the entry is saved and then removed, so later
                    // events for this type are ignored.
                    for(int i=0; i<data.values.Length; i++)
                    {
                        if(data.values[i]>runAchievements[type].nextValue)
                        {
                            found = true;
                            runAchievements[type].nextValue = data.values[i];

                            string gcID = string.Empty;
                            if(i<data.GlobalIdentifier.Length)
                                gcID = data.GlobalIdentifier[i];

                            runAchievements[type].gameCenterIdentifier = gcID;
                            break;
                        }
                    }

                    playerDataManager.SaveSingleAchievement(runAchievements[type]);
                    if(!found)
                        runAchievements.Remove(type);
                }
            }
        }
    }

    /// <summary>
    /// Saves every entry still tracked at the end of the run. Types already finished were saved and
    /// removed in UpdateAchievement.
    /// </summary>
    public void SaveAchievements_OnRunComplete()
    {
        playerDataManager.SaveNewAchievements(new List<AchievementInstanceData>(runAchievements.Values));
    }
	
}
