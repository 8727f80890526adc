using UnityEngine;

public class SpecialGamePlayData : BonusData
{
	public AmbianceIdentityData ambiance;

	public RuntimeAnimatorController animController;

	public RuntimeAnimatorController ballAnimController;

	public string triggerAnimName;

	public bool hasBall;

	public bool hasTarget;

	public bool ballInsidePlayer = true;

	public bool hasDummies = true;

	public bool canChangeLane = true;

	public int basisDummiesNb = 25;

	public float dummiesAngleOffsetMin = 4f;

	public float dummiesAngleOffsetMax = 4f;

	public int basisTargetsNb = 25;

	public float targetsAngleOffsetMin = 4f;

	public float targetsAngleOffsetMax = 4f;

	public float cameraFollowDistance = 6f;

	public float cameraFollowHeight = 1.5f;

	public int objectiveToReach = 10;
}
