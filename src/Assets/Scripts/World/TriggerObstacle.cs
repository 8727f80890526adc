using UnityEngine;

/// <summary>
/// Handles triggering of TriggerObstacle if specified. Note that this by default will activate
/// the trigger if player enter.
/// </summary>
public class TriggerObstacle : MonoBehaviour
{
    const string PLAYER_TAG = "Player";

    // Does this trigger Obstacle only serves to deactivate?
	public bool onlyForDeactivate;
    // Optional Obstacle target.
	public GameObject target;

    /// <summary>
    /// onlyForDeactivate makes this do nothing here. The target needs a TriggerObstacle receiver
    /// for SendMessage.
    /// </summary>
    private void OnTriggerEnter(Collider coll)
    {

        if (!onlyForDeactivate && target != null &&
            coll.gameObject.tag.Equals(PLAYER_TAG))
        {
            this.target.SendMessage("TriggerObstacle");
        }
    }
}
