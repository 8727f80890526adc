using UnityEngine;

public class RunnerSmoothFollow : MonoBehaviour
{
	public FakeRunnerController fakeRunnerController;

	public CameraShake cameraShake;

	public Transform target;

	public Transform targetOnDead;

	public Transform targetOnCarton;

	public Transform targetOnEndOfLevel;

	public Transform targetOnSpecialSection_CordsLadder;

	public Transform targetOnSpecialSection_Tyrolienne;

	public Transform targetOnSpecialSection_Rouleau;

	public Transform targetOnSpecialSection_Balancoire;

	public Transform targetOnSpecialSection_Pillars;

	public Transform targetOnSpecialSection_Pillars_OnLeft;

	public Transform targetOnSpecialSection_Pipes;

	public Transform targetOnSpecialSection_Halloween;

	public CameraEndingView endingView;

	public Transform targetOnRun;

	public float lookAtHeight;

	[Space(20f)]
	public float distance = 20f;

	public float height = 5f;

	public float heightDamping = 2f;

	public float rotationSnapTime = 0.3f;

	public float distanceSnapTime;

	public float distanceMultiplier;

	[Space(20f)]
	public float distanceOnDeath = 2.75f;

	public float heightOnDeath = 2f;

	public float heightDampingOnDeath = 1f;

	public float rotationSnapTimeOnDeath = 1f;

	public float distanceSnapTimeOnDeath = 5f;

	public float distanceMultiplierOnDeath = 2f;

	[Space(20f)]
	public float distanceOnEndOfLevel = 3.5f;

	public float heightOnEndOfLevel = 1.2f;

	public float heightDampingOnEndOfLevel = 1f;

	public float rotationSnapTimeOnEndOfLevel = 1f;

	public float distanceSnapTimeOnEndOfLevel;

	public float distanceMultiplierEndOfLevel = 0.1f;

	[Space(20f)]
	public float distanceOnEnterSpecialSection_CordsLadder = 3.5f;

	public float heightOnEnterSpecialSection_CordsLadder = 1.2f;

	public float heightDampingOnEnterSpecialSection_CordsLadder = 1f;

	public float rotationSnapTimeOnEnterSpecialSection_CordsLadder = 1f;

	public float distanceSnapTimeOnEnterSpecialSection_CordsLadder;

	public float distanceMultiplierOnEnterSpecialSection_CordsLadder = 0.1f;

	[Space(20f)]
	public float distanceOnEnterSpecialSection_Rouleau = 3.5f;

	public float heightOnEnterSpecialSection_Rouleau = 1.2f;

	public float heightDampingOnEnterSpecialSection_Rouleau = 1f;

	public float rotationSnapTimeOnEnterSpecialSection_Rouleau = 1f;

	public float distanceSnapTimeOnEnterSpecialSection_Rouleau;

	public float distanceMultiplierOnEnterSpecialSection_Rouleau = 0.1f;

	[Space(20f)]
	public float distanceOnEnterSpecialSection_Balancoire = 3.5f;

	public float heightOnEnterSpecialSection_Balancoire = 1.2f;

	public float heightDampingOnEnterSpecialSection_Balancoire = 1f;

	public float rotationSnapTimeOnEnterSpecialSection_Balancoire = 1f;

	public float distanceSnapTimeOnEnterSpecialSection_Balancoire;

	public float distanceMultiplierOnEnterSpecialSection_Balancoire = 0.1f;

	[Space(20f)]
	public float distanceOnEnterSpecialSection_Pillars = 3.5f;

	public float heightOnEnterSpecialSection_Pillars = 1.2f;

	public float heightDampingOnEnterSpecialSection_Pillars = 1f;

	public float rotationSnapTimeOnEnterSpecialSection_Pillars = 1f;

	public float distanceSnapTimeOnEnterSpecialSection_Pillars;

	public float distanceMultiplierOnEnterSpecialSection_Pillars = 0.1f;

	[Space(20f)]
	public float distanceOnEnterSpecialSection_Pipes = 3.5f;

	public float heightOnEnterSpecialSection_Pipes = 1.2f;

	public float heightDampingOnEnterSpecialSection_Pipes = 1f;

	public float rotationSnapTimeOnEnterSpecialSection_Pipes = 1f;

	public float distanceSnapTimeOnEnterSpecialSection_Pipes;

	public float distanceMultiplierOnEnterSpecialSection_Pipes = 0.1f;

	[Space(20f)]
	public float distanceOnEnterSpecialSection_Halloween = 3.5f;

	public float heightOnEnterSpecialSection_Halloween = 1.2f;

	public float heightDampingOnEnterSpecialSection_Halloween = 1f;

	public float rotationSnapTimeOnEnterSpecialSection_Halloween = 1f;

	public float distanceSnapTimeOnEnterSpecialSection_Halloween;

	public float distanceMultiplierOnEnterSpecialSection_Halloween = 0.1f;

	[Space(20f)]
	public float distanceOnRun = 4f;

	public float heightOnRun = 2f;

	public float heightDampingOnRun = 1f;

	public float rotationSnapTimeOnRun = 0.2f;

	public float lookAtHeightOnRun;

	public float distanceSnapTimeOnRun;

	public float distanceMultiplierOnRun = 0.1f;

	[Space(20f)]
	public float defaultHeightDamping = 20f;

	private Vector3 lookAtVector;

	private float usedDistance;

	private float wantedRotationAngle;

	private float wantedHeight;

	private float currentRotationAngle;

	private float currentHeight;

	private Quaternion currentRotation;

	private Vector3 wantedPosition;

	private float yVelocity;

	private float zVelocity;

	private float currentSpeed;

	private float refRotationXAngle;

	private float usedXDistance;

	private float xVelocity;

	private Transform mTransform;

	private bool isDead;

	private bool stopFollowingPlayerSpeed;

	public Camera MCamera;

	public Transform CamBooBeginning;
	
	public Transform CamBooBeginning_World4;

	private bool levelEnded;

	private bool _runnerIsInPause;

	private void Awake()
	{
		DataManager dataManager = DataManager.GetInstance();
		if (dataManager.LadderMode && dataManager.CurrentDistrictIndex_ForLadder == 3)
		{
			CamBooBeginning.position = CamBooBeginning_World4.position;
			CamBooBeginning.rotation = CamBooBeginning_World4.rotation;
		}
	}

	private void Start()
	{
		mTransform = base.transform;
		lookAtVector = new Vector3(0f, lookAtHeight, 0f);
		refRotationXAngle = mTransform.eulerAngles.x;
	}

	private void LateUpdate()
	{
		if (_runnerIsInPause)
		{
			return;
		}
		if (!stopFollowingPlayerSpeed)
		{

			currentSpeed = AvatarController.GetInstance().GetCurrentSpeed();
		}
		else
		{
			currentSpeed = 0f;
		}
		wantedHeight = target.position.y + height;
		currentHeight = mTransform.position.y;
		wantedRotationAngle = target.eulerAngles.y;
		currentRotationAngle = mTransform.eulerAngles.y;
		currentRotationAngle = Mathf.SmoothDampAngle(currentRotationAngle, wantedRotationAngle, ref yVelocity, rotationSnapTime);
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		wantedPosition = target.position;
		wantedPosition.y = currentHeight;
		usedDistance = Mathf.SmoothDampAngle(usedDistance, distance + currentSpeed * distanceMultiplier, ref zVelocity, distanceSnapTime);
		wantedPosition += Quaternion.Euler(0f, currentRotationAngle, 0f) * new Vector3(usedXDistance, 0f, 0f - usedDistance);
		mTransform.position = wantedPosition;
		mTransform.LookAt(target.position + lookAtVector);
		mTransform.eulerAngles = new Vector3(refRotationXAngle, mTransform.eulerAngles.y, mTransform.eulerAngles.z);
	}

	public void OnPlayerDies(bool _stopFollowingPlayerSpeed)
	{
		if (!levelEnded)
		{
			stopFollowingPlayerSpeed = _stopFollowingPlayerSpeed;
			isDead = true;
			target = targetOnDead;
			distance = distanceOnDeath;
			height = heightOnDeath;
			heightDamping = heightDampingOnDeath;
			rotationSnapTime = rotationSnapTimeOnDeath;
			distanceSnapTime = distanceSnapTimeOnDeath;
			distanceMultiplier = distanceMultiplierOnDeath;
		}
	}

	public void OnPlayerTakesCarton(bool _stopFollowingPlayerSpeed)
	{
		if (!levelEnded)
		{
			stopFollowingPlayerSpeed = _stopFollowingPlayerSpeed;
			target = targetOnCarton;
			distance = distanceOnEnterSpecialSection_CordsLadder;
			height = heightOnEnterSpecialSection_CordsLadder;
			heightDamping = heightDampingOnEnterSpecialSection_CordsLadder;
			rotationSnapTime = rotationSnapTimeOnEnterSpecialSection_CordsLadder;
			distanceSnapTime = distanceSnapTimeOnEnterSpecialSection_CordsLadder;
			distanceMultiplier = distanceMultiplierOnEnterSpecialSection_CordsLadder;
		}
	}

	public void OnPlayerEndLevel(bool _stopFollowingPlayerSpeed)
	{
		if (!isDead)
		{
			levelEnded = true;
			stopFollowingPlayerSpeed = _stopFollowingPlayerSpeed;
			target = targetOnEndOfLevel;
			distance = distanceOnEndOfLevel;
			height = heightOnEndOfLevel;
			heightDamping = heightDampingOnEndOfLevel;
			rotationSnapTime = rotationSnapTimeOnEndOfLevel;
			distanceSnapTime = distanceSnapTimeOnEndOfLevel;
			distanceMultiplier = distanceMultiplierEndOfLevel;
			endingView.RunEndingSceneView();
		}
	}

	public void OnPlayerEnterSpecialSection_CordsLadder()
	{
		target = targetOnSpecialSection_CordsLadder;
		distance = distanceOnEnterSpecialSection_CordsLadder;
		height = heightOnEnterSpecialSection_CordsLadder;
		heightDamping = heightDampingOnEnterSpecialSection_CordsLadder;
		rotationSnapTime = rotationSnapTimeOnEnterSpecialSection_CordsLadder;
		distanceSnapTime = distanceSnapTimeOnEnterSpecialSection_CordsLadder;
		distanceMultiplier = distanceMultiplierOnEnterSpecialSection_CordsLadder;
		endingView.RunEndingSceneView();
	}

	public void OnPlayerEnterSpecialSection_Tyrolienne()
	{
		target = targetOnSpecialSection_Tyrolienne;
		distance = distanceOnEnterSpecialSection_CordsLadder;
		height = heightOnEnterSpecialSection_CordsLadder;
		heightDamping = heightDampingOnEnterSpecialSection_CordsLadder;
		rotationSnapTime = rotationSnapTimeOnEnterSpecialSection_CordsLadder;
		distanceSnapTime = distanceSnapTimeOnEnterSpecialSection_CordsLadder;
		distanceMultiplier = distanceMultiplierOnEnterSpecialSection_CordsLadder;
		endingView.RunEndingSceneView();
	}

	public void OnPlayerEnterSpecialSection_Rouleau()
	{
		target = targetOnSpecialSection_Rouleau;
		distance = distanceOnEnterSpecialSection_Rouleau;
		height = heightOnEnterSpecialSection_Rouleau;
		heightDamping = heightDampingOnEnterSpecialSection_Rouleau;
		rotationSnapTime = rotationSnapTimeOnEnterSpecialSection_Rouleau;
		distanceSnapTime = distanceSnapTimeOnEnterSpecialSection_Rouleau;
		distanceMultiplier = distanceMultiplierOnEnterSpecialSection_Rouleau;
		endingView.RunEndingSceneView();
	}

	public void OnPlayerEnterSpecialSection_Balancoire()
	{
		target = targetOnSpecialSection_Balancoire;
		distance = distanceOnEnterSpecialSection_Balancoire;
		height = heightOnEnterSpecialSection_Balancoire;
		heightDamping = heightDampingOnEnterSpecialSection_Balancoire;
		rotationSnapTime = rotationSnapTimeOnEnterSpecialSection_Balancoire;
		distanceSnapTime = distanceSnapTimeOnEnterSpecialSection_Balancoire;
		distanceMultiplier = distanceMultiplierOnEnterSpecialSection_Balancoire;
		endingView.RunEndingSceneView();
	}

	public void OnPlayerEnterSpecialSection_Pillars()
	{
		if (fakeRunnerController.CurrentRunLaneStatus == FakeRunnerLaneStatus.LEFT)
		{
			target = targetOnSpecialSection_Pillars_OnLeft;
		}
		else
		{
			target = targetOnSpecialSection_Pillars;
		}
		distance = distanceOnEnterSpecialSection_Pillars;
		height = heightOnEnterSpecialSection_Pillars;
		heightDamping = heightDampingOnEnterSpecialSection_Pillars;
		rotationSnapTime = rotationSnapTimeOnEnterSpecialSection_Pillars;
		distanceSnapTime = distanceSnapTimeOnEnterSpecialSection_Pillars;
		distanceMultiplier = distanceMultiplierOnEnterSpecialSection_Pillars;
	}

	public void OnPlayerEnterSpecialSection_Pipes()
	{
		target = targetOnSpecialSection_Pipes;
		distance = distanceOnEnterSpecialSection_Pipes;
		height = heightOnEnterSpecialSection_Pipes;
		heightDamping = heightDampingOnEnterSpecialSection_Pipes;
		rotationSnapTime = rotationSnapTimeOnEnterSpecialSection_Pipes;
		distanceSnapTime = distanceSnapTimeOnEnterSpecialSection_Pipes;
		distanceMultiplier = distanceMultiplierOnEnterSpecialSection_Pipes;
		endingView.RunEndingSceneView();
	}

	public void OnPlayerEnterSpecialSection_HalloweenSection()
	{
		target = targetOnSpecialSection_Halloween;
		distance = distanceOnEnterSpecialSection_Halloween;
		height = heightOnEnterSpecialSection_Halloween;
		heightDamping = heightDampingOnEnterSpecialSection_Halloween;
		rotationSnapTime = rotationSnapTimeOnEnterSpecialSection_Halloween;
		distanceSnapTime = distanceSnapTimeOnEnterSpecialSection_Halloween;
		distanceMultiplier = distanceMultiplierOnEnterSpecialSection_Halloween;
	}

	private void OnUpdateDistanceRun(float newDistance)
	{
		distance = newDistance;
	}

	private void OnUpdateRotationSnap(float newRotationSnapTime)
	{
		rotationSnapTime = newRotationSnapTime;
	}

	private void OnUpdateHeightOnRun(float newHeight)
	{
		height = newHeight;
	}

	public void OnPlayerRunAgain(bool overTime, float overTimeDuration = 1f)
	{
		stopFollowingPlayerSpeed = false;
		isDead = false;
		Vector3 localPosition = targetOnRun.localPosition;
		targetOnRun.localPosition = target.localPosition;
		target = targetOnRun;
		LeanTween.value(base.gameObject, target.localPosition, localPosition, overTimeDuration).setOnUpdateVector3(OnUpdateTargetPosition);
		if (!overTime)
		{
			distance = distanceOnRun;
			height = heightOnRun;
			heightDamping = heightDampingOnRun;
			rotationSnapTime = rotationSnapTimeOnRun;
			distanceSnapTime = distanceSnapTimeOnRun;
			distanceMultiplier = distanceMultiplierOnRun;
		}
		else
		{
			LeanTween.value(base.gameObject, distance, distanceOnRun, overTimeDuration).setOnUpdate(OnUpdateDistanceRun);
			LeanTween.value(base.gameObject, rotationSnapTime, rotationSnapTimeOnRun, overTimeDuration).setOnUpdate(OnUpdateRotationSnap);
			LeanTween.value(base.gameObject, height, heightOnRun, overTimeDuration).setOnUpdate(OnUpdateHeightOnRun);
			heightDamping = heightDampingOnRun;
			distanceSnapTime = distanceSnapTimeOnRun;
			distanceMultiplier = distanceMultiplierOnRun;
		}
	}

	private void OnUpdateTargetPosition(Vector3 pos)
	{
		targetOnRun.localPosition = pos;
	}

	public void ResetHeightDamping()
	{
		heightDamping = defaultHeightDamping;
	}

	private void OnRunnerPause()
	{
		_runnerIsInPause = true;
	}

	public void OnRunnerResume()
	{
		_runnerIsInPause = false;
	}
}
