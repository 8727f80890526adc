/*
 * Marks a lane target that links to its left and right neighbour targets and exposes its
 * transform's world position for reading and moving.
 */
using UnityEngine;

public class Target_RunnerMetaData : MonoBehaviour
{
    public Transform mTransform;

    public Target_RunnerMetaData LeftDirection;  //LaneLeft
    public Target_RunnerMetaData RightDirection; //LaneRight

	void Awake () 
    {
        mTransform = transform;
	}

    public Vector3 Position
    {
        get { return mTransform.position; }
        set { mTransform.position = value; }
    }
}
