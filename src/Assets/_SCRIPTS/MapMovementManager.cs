/*
 * Holds the Transform the map focuses on. SetTarget moves it onto a district's position, and
 * Update returns early while the player panel or a level box is open.
 */
using UnityEngine;

public class MapMovementManager : MonoBehaviour
{
    public Transform target;
    Vector3 currentPosition;
    Vector3 startPosition;
    public MapManager mapManager;
    public PlayerSelectionManager playerSelectionBoard;
    public void SetTarget(Vector3 pos)
    {
        target.position = pos;
        currentPosition = target.position;
    }

    void Awake()
    {
    }

    void Start()
    {
        currentPosition = target.position;
    }

    void Update()
    {
        if (playerSelectionBoard.IsPLayerPanelEnabled() ||
            mapManager.IsSelectLevelDisplayed()) //If any box asking to load the level is displayed           
        {
            return;
        }
    }
}
