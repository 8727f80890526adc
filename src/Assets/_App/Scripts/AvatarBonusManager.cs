/*
 * Decides, for each track section, whether a bonus or a gold ball appears, and sends picked-up
 * bonuses either to the power-up manager or to event listeners. A section is identified by its
 * Transform and that transform's position, so a new transform or a moved one triggers a fresh
 * random roll. Each failed roll raises the next section's chance by the level's incremental value,
 * and a success resets it. Awake caches the managers and level data, and Start sets
 * avatarController, which IsNextGoldenBallActive needs.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarBonusManager : MonoBehaviour
{
    public delegate void BonusUpdate(float value);
    public event BonusUpdate OnBonusUpdate;
    public event BonusUpdate OnSpecialGamePlaysUpdate;

    // static instance
    private static AvatarBonusManager instance;

    // properties
    private int currentBonusIndex = -1;
    private DataManager dataManager;
    private LevelData currentLevelData;
    private PowerUpData[] powerUps;
    private AvatarPowerUpManager avatarPowerUpManager;
    private AvatarRunBonusManager avatarRunBonusManager;
    private int nbOfPickedBonus = 0;
    private int nbOfPickedSG = 0;
    private Transform rootSection;
    /// <summary>
    /// Set when this section's roll succeeded; uniqueBonusGenerated then blocks a second bonus in
    /// the same section.
    /// </summary>
    private bool generateBonusesForCurrentSection = false;
    private bool uniqueBonusGenerated = false;
    public int nbBonusesMax = 3;
    private int currentIndex = 0;
    /// <summary>
    /// Grows by 1/nbBonusesMax on each call within a successful section and is compared with
    /// randomValue to pick which call gets the bonus.
    /// </summary>
    private float currentWeight = 0;
    private float randomValue;
    private AvatarController avatarController;
    private Transform rootSection_ForGoldBalls;
    private Vector3 rootSectionPosition_ForGoldBalls;
    private Vector3 rootSectionPosition;
    /// <summary>
    /// Extra percentage points added after failed gold rolls; currentAdditionStep does the same for
    /// bonuses.
    /// </summary>
    private float currentAdditionStep_GoldBalls = 0.0f;
    private float currentAdditionStep = 0.0f;

    public static AvatarBonusManager GetInstance()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
        dataManager = DataManager.GetInstance();
        avatarPowerUpManager = AvatarPowerUpManager.GetInstance();
        avatarRunBonusManager = GetComponent<AvatarRunBonusManager>();
        powerUps = dataManager.powerUps;
        currentLevelData = dataManager.GetCurrentLevelData();
    }

    void Start () {
        if (avatarPowerUpManager == null)
        {
            avatarPowerUpManager = AvatarPowerUpManager.GetInstance();
        }
        avatarController = GetComponent<AvatarController>();
    }

    public bool IsNextGoldenBallActive(Transform _rootSection)
    {
        bool isGolden = false;
        // Returns before the section check, so sections met while the ladder is off are not
        // recorded and do not raise the gold chance.
        if(!avatarController.IsLadderOn)
        {
            return false;
        }
        // Rolls once per section: either the transform differs, or the same transform has moved
        // since the last roll.
        if(!_rootSection.Equals(rootSection_ForGoldBalls) || (rootSection_ForGoldBalls != null && _rootSection.Equals(rootSection_ForGoldBalls) && _rootSection.position != rootSectionPosition_ForGoldBalls))
        {
            rootSection_ForGoldBalls = _rootSection;
            rootSectionPosition_ForGoldBalls = rootSection_ForGoldBalls.position;
            // Chances are percentages; with Initial_Gold_Chance 10 and 5 accumulated points,
            // Random.value must fall below 0.15.
            if (dataManager.GetCurrentLevelData() != null && Random.value < ((dataManager.GetCurrentLevelData().Initial_Gold_Chance + currentAdditionStep_GoldBalls) / 100))
            {
                isGolden = true;
                currentAdditionStep_GoldBalls = 0.0f;
            }
            else if (dataManager.GetCurrentLevelData() != null)
            {
                currentAdditionStep_GoldBalls += dataManager.GetCurrentLevelData().Incremental_Gold_Chance;
            }
        }

        return isGolden;
    }

    public BonusData GetNextBonusData(Transform _rootSection)
    {
        if(!_rootSection.Equals(rootSection) || (rootSection != null && _rootSection.Equals(rootSection) && _rootSection.position != rootSectionPosition))
        {
            rootSection = _rootSection;
            rootSectionPosition = rootSection.position;
            generateBonusesForCurrentSection = false;
            uniqueBonusGenerated = false;
            // With nbBonusesMax 3 and randomValue 0.5, the first call has weight 0.33 and returns
            // null, then the second call at 0.67 returns the bonus.
            currentWeight = 1.0f / nbBonusesMax;
            if (dataManager.GetCurrentLevelData() != null && Random.value < ((dataManager.GetCurrentLevelData().Initial_Bonus_Chance + currentAdditionStep) / 100))
            {
                generateBonusesForCurrentSection = true;
                randomValue = Random.value;
            }
            else if (dataManager.GetCurrentLevelData() != null)
            {
                // Bonus chance wasn't successful so we add incremental bonus chance for the next section
                generateBonusesForCurrentSection = false;
                currentAdditionStep += dataManager.GetCurrentLevelData().Incremental_Bonus_Chance;
            }
        }
        // Once a section has handed out its bonus, or failed its roll, every later call for it
        // returns null.
        if(!generateBonusesForCurrentSection || uniqueBonusGenerated)
        {
            return null;
        }
        // uniqueBonusGenerated is used to have only one bonus per section
        if (generateBonusesForCurrentSection)
        {
            if (currentWeight >= randomValue)
            {
                uniqueBonusGenerated = true;
            }
            else
            {
                currentWeight += 1.0f / nbBonusesMax;
                return null;
            }
        }

        // The bonus chance increment resets only when a bonus is actually returned.
        currentAdditionStep = 0.0f;

        return dataManager.genericBonusData;
    }

    /// <summary>
    /// Stops the running power-up unless a fast-forward or super start is active, reports the new
    /// pickup count, then dispatches on the bonus type.
    /// </summary>
    public void PicksUpBonus(BonusData bonus)
    {
        if(!avatarRunBonusManager.IsFastForwardOrSuperStart)
        {
            avatarPowerUpManager.StopPowerUp();
        }

        if (OnBonusUpdate != null)
        {
            // Pre-increment makes the first pickup report 1; the count only advances when a
            // subscriber exists.
            OnBonusUpdate(++nbOfPickedBonus);
        }

        if (isPowerUp(bonus))
        {
            avatarPowerUpManager.PicksUp(bonus);
        }
        else if (isGoldBall(bonus))
        {
            // picked up a Gold ball
            avatarPowerUpManager.AddGoldBall(this.transform.position);
        }
        else
        {
            // Special game
            if(OnSpecialGamePlaysUpdate != null)
            {
                // Any type that is neither a power-up nor a gold ball counts as a special game.
                OnSpecialGamePlaysUpdate(++nbOfPickedSG);
            }
        }
    }

    /// <summary>
    /// Four bonus types are treated as timed power-ups.
    /// </summary>
    private bool isPowerUp(BonusData bonus)
    {
        return (bonus.type == BonusType.INVULNERABILITY || bonus.type == BonusType.MAGNET || bonus.type == BonusType.SHIELD || bonus.type == BonusType.TIME_SLOW);
    }
    
    private bool isGoldBall(BonusData bonus)
    {
        return (bonus.type == BonusType.GOLD_BALL);
    }
}
