/*
 * Holds the run's score and gold-ball count as a singleton and raises OnScoreUpdate and
 * OnGoldUpdate with each new value.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public delegate void ScoreUpdate(float value);
    public event ScoreUpdate OnScoreUpdate;

    public delegate void GoldUpdate(float value);
    public event GoldUpdate OnGoldUpdate;

    public ScoreGUIManager scoreGUIManager;

    private static ScoreManager instance;
    private int currentScore;
    private int currentGoldScore;

    /// <summary>
    /// Set by SetBallMultiplyBonusFactor and applied to every amount passed to AddScore.
    /// </summary>
    private int multiplyFactor = 1;

    public static ScoreManager GetInstance()
    {
        return instance;
    }

    public int GetCurrentScore()
    {
        return currentScore;
    }
    
	public int GetCurrentGoldenBallsScore()
    {
        return currentGoldScore;
    }

    public void UpdateScore(int newScore)
    {
        currentScore = newScore;

        if (OnScoreUpdate != null)
        {
            OnScoreUpdate(currentScore);
        }
    }

    void Update()
    {
        // The T key adds 100 points through AddScore, so the multiplier applies.
        if (Input.GetKeyDown(KeyCode.T))
        {
            AddScore(100);
        }
    }

    public void AddScore(int scoreToAdd)
    {
        // The amount is scaled, then the result is clamped at zero. Example: with score 50, factor
        // 2 and -40 added, 50 - 80 gives 0.
        UpdateScore(Mathf.Max(0, currentScore + multiplyFactor * scoreToAdd));
    }

    public void AddGoldBall(Vector3 playerPosition)
    {
        currentGoldScore++;
        // Besides raising the event, gold goes straight to the GUI along with the player's
        // position.
        scoreGUIManager.UpdateGold(currentGoldScore, playerPosition);
        
        if (OnGoldUpdate != null)
        {
            OnGoldUpdate(currentGoldScore);
        }
    }

	void Awake()
    {
        instance = this;
        // Sets the score to 0 and fires OnScoreUpdate for any listener already attached.
        UpdateScore(0);
    }

    public void SetBallMultiplyBonusFactor(int factor)
    {
        multiplyFactor = factor;
    }
}
