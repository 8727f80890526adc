using UnityEngine;

/// <summary>
/// Base component for an obstacle. Currently hold two simple property fields
/// telling whether the obstacle can be destroyed by a shot or by a dash.
/// </summary>
public class Obstacle : MonoBehaviour
{
	/// <summary>
	/// Plain flags with no behaviour on this component.
	/// </summary>
	public bool destroyByShoot;
    public bool destroyByDash;
}
