/*
 * Keeps the run's total distance as an integer and raises OnDistanceUpdate with the new total
 * after each addition.
 */
using UnityEngine;

public class DistanceManager : MonoBehaviour
{
    public delegate void DistanceUpdate(float value);
    public event DistanceUpdate OnDistanceUpdate;
    
    private static DistanceManager instance;
    private int currentDistance;

    public static DistanceManager GetInstance()
    {
        return instance;
    }

    public float GetCurrentDistance()
    {
        return currentDistance;
    }

    public void UpdateDistance(int distanceToAdd)
    {
        currentDistance += distanceToAdd;

        if (OnDistanceUpdate != null)
        {
            OnDistanceUpdate(currentDistance);
        }
    }

    void Awake()
    {
        // GetInstance returns null until this Awake has run.
        instance = this;
    }
    
    void Start()
    {

    }

    void Update()
    {

    }
}
