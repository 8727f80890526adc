/*
 * Builds the running track endlessly from pooled section prefabs. Awake reads the level and zone,
 * and a coroutine then loads each section prefab into mPoolLD before LoadGame spawns the first
 * lane and four more sections. Each new section is placed at the previous section's end transform
 * and turned by the accumulated curve rotation. Its centre control points are then appended to
 * Spline_Center. RemoveOldSplineParts adds the next section and trims the oldest control points,
 * moving the runner's AbsolutePosition back so it keeps its place. Setting ReachedEndOfLevel stops
 * any further sections.
 */
using System.Collections;
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using UnityEngine;
using PathologicalGames;

public class LDChecker : MonoBehaviour {

	public SpawnPool mPoolLD;
	/// <summary>
	/// True when a SplineLDData already exists in the scene at Awake, or when DataManager reports
	/// PreviousScene as -1.
	/// </summary>
	private bool currentRun_ForTestOnly = false;

	public bool AllowSamePatternTwice;

	public bool DebugLD;
	public SplineLDData[] lanesTestPattern;
	public Transform avatar;
	public RunnerController runnerController;
	public AvatarController avatarController;

	private static LDChecker instance;

	private SplineLDData currentSplineLDData;

	/// <summary>
	/// currentGlobalLaneRotation is the summed yaw of the curves passed so far, in steps of 90
	/// degrees.
	/// </summary>
	private int currentIndex = 0, currentGlobalLaneRotation = 0;
	private int nbSectionsInstantiated = 0;

	private bool IsLadderOn = false;
	private ZoneData currentZone = null;
	private LevelData currentLevelData = null;

	private Transform endOfLDPart, currentLDPart, currentChecker;

	private SplineLDData oldSplineLDData;
	[HideInInspector]
	public bool IsLoadingResources = false;
	/// <summary>
	/// Indexed by lane type: 0 is straight, 1 is left curves and 2 is right curves, in the order
	/// LoadGame adds them.
	/// </summary>
	private List<ZoneLaneData[]> zoneLanesData = new List<ZoneLaneData[]>();

	private ZoneLaneData[] straightLanes = null, leftLanes = null, rightLanes = null;
	private SplineLDData firstLane = null, lastLane = null;

	private DataManager dataManager = null;
	private LevelLoader levelLoader = null;
	private SocialManager socialManager = null;
	private MusicController ambianceController = null;
	private MusicController tracksController = null;
	private LadderModeData ladderData = null;
	private ObstaclePatternDifficultyType currentDifficulty;

	private string lastSectionName;
	private bool cancelRemovingAtFirst = true;

	public bool ReachedEndOfLevel{ get; set; }

	/// <summary>
	/// For each special section, the extra percent chance that builds up each time that section is
	/// not chosen.
	/// </summary>
	private float[] currentSpecialSectionAdditionStep;
	private bool lastLaneInstantiated = false;

	private bool waitFor_dynamicLoading = true;
	public CurvySpline Spline_Center;
	/// <summary>
	/// Lets only the first spline copy add the begin-offset control point.
	/// </summary>
	private bool firstCPInitialized = false;
	public Vector3 SplineCenter_Begin_Offset;

	private string beforePlayer, afterPlayer;

	public static LDChecker GetInstance()
	{
		return instance;
	}

    public bool IsCurrentRun_ForTestOnly()
    {
        return currentRun_ForTestOnly;
    }


	public void DeactivateMovingObjects(bool deactivate)
	{
		if (oldSplineLDData != null)
		{
			oldSplineLDData.BroadcastMessage("DeactivateMovingObjects", deactivate, SendMessageOptions.DontRequireReceiver);
		}
		if (currentSplineLDData != null)
		{
			currentSplineLDData.BroadcastMessage("DeactivateMovingObjects", deactivate, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Awake(){
		dataManager = DataManager.GetInstance();
		levelLoader = dataManager.GetLevelLoader();

		IsLadderOn = dataManager.LadderMode;
		ladderData = dataManager.LadderModeData;

		if(IsLadderOn)
		{
			currentLevelData = ladderData.ladderLevels_Data[dataManager.GetCurrentLadderZone().ladderWorldId];
		} else
		{
			currentLevelData = dataManager.GetCurrentLevelData();
		}

		// Each special section starts with its incremental chance already added once.
		if (currentLevelData != null && currentLevelData.SpecialSection != null && currentLevelData.SpecialSection.Count > 0)
		{
			currentSpecialSectionAdditionStep = new float[currentLevelData.SpecialSection.Count];

			for (int i = 0; i < currentLevelData.SpecialSection.Count; i++)
			{
				currentSpecialSectionAdditionStep[i] = currentLevelData.SpecialSection[i].Incremental_Section_Chance;
			}
		}

		mPoolLD.dontReparent = true;
		instance = this;
		// A section placed in the scene by hand turns off dynamic prefab loading.
		currentRun_ForTestOnly = (FindObjectOfType<SplineLDData>() != null);

		if (currentRun_ForTestOnly)
		{
			waitFor_dynamicLoading = false;
		} else {
			// Without hand-placed sections the track still loads dynamically; here the flag only
			// records PreviousScene being -1.
			currentRun_ForTestOnly = (dataManager.PreviousScene == -1);
		}

		if (dataManager.GetCurrentLevelData() != null)
			currentZone = dataManager.GetCurrentLevelData().zoneData;
		// In ladder mode the ladder zone replaces the level's zone.
		if(IsLadderOn)
		{
			currentZone = dataManager.GetCurrentLadderZone();
		}

		if(waitFor_dynamicLoading)
		{
			if(levelLoader.IsLoading())
				levelLoader.AddLoadingLdListener(this);
		
			if (!dataManager.LadderMode)
			{
				StartCoroutine(LoadResources());
			} else
			{
				StartCoroutine(LoadResourcesLadder());
			}
        } 
	}

	/// <summary>
	/// Loads the straight, left and right section prefabs one set after another from folders named
	/// after the parent zone. It then clears IsLoadingResources, which RunnerController waits for,
	/// and builds the track.
	/// </summary>
	IEnumerator LoadResources()
	{
		IsLoadingResources = true;

		yield return StartCoroutine(LoadLdPoolInstances(currentZone.straightLanes, "Patterns/Sections/" + currentZone.parentZone.Name + "/Straight/"));
		yield return StartCoroutine(LoadLdPoolInstances(currentZone.leftCurveLanes, "Patterns/Sections/" + currentZone.parentZone.Name + "/LeftCurves/"));
		yield return StartCoroutine(LoadLdPoolInstances(currentZone.rightCurveLanes, "Patterns/Sections/" + currentZone.parentZone.Name + "/RightCurves/"));

		IsLoadingResources = false;
		LoadGame ();

		socialManager = dataManager.GetSocialManager();
		socialManager.NewRun();
	}

	IEnumerator LoadResourcesLadder()
	{
		IsLoadingResources = true;
		
		// Same as LoadResources, except that the folders are named after the ladder zone itself.
		yield return StartCoroutine(LoadLdPoolInstances(currentZone.straightLanes, "Patterns/Sections/" + currentZone.Name + "/Straight/"));
		yield return StartCoroutine(LoadLdPoolInstances(currentZone.leftCurveLanes, "Patterns/Sections/" + currentZone.Name + "/LeftCurves/"));
		yield return StartCoroutine(LoadLdPoolInstances(currentZone.rightCurveLanes, "Patterns/Sections/" + currentZone.Name + "/RightCurves/"));
		
		IsLoadingResources = false;
		LoadGame ();

		socialManager = dataManager.GetSocialManager();
		socialManager.NewRun();
	}



	/// <summary>
	/// Spreads loading over frames, one prefab per frame. Each prefab is pooled with one preloaded
	/// instance and limited instances, and names with no matching resource are skipped.
	/// </summary>
	IEnumerator LoadLdPoolInstances(ZoneLaneData[] data, string sectionsPath)
	{
		yield return new WaitForEndOfFrame();
		for (int i = 0; i < data.Length; ++i)
		{
			Transform prefab = Resources.Load<Transform>(sectionsPath + data[i].laneName);
			if(prefab != null)
			{
				PrefabPool prefabPool = new PrefabPool(prefab);
				prefabPool.preloadAmount = 1;
				prefabPool.limitInstances = true;
				mPoolLD.CreatePrefabPool(prefabPool);
			}
			yield return new WaitForEndOfFrame();
		}
	}

	void Start(){
		ambianceController = dataManager.ambianceController;
		// Outside ladder mode the ambiance comes from the level's zone; otherwise it comes from
		// currentZone.
		if (!IsLadderOn && ambianceController != null && dataManager.GetCurrentLevelData() != null)
		{
			ambianceController.PlayStageMusic(dataManager.GetCurrentLevelData().zoneData.ambiance.ambianceName);
		} else
		{
			if(ambianceController != null)
				ambianceController.PlayStageMusic(currentZone.ambiance.ambianceName);
		}

		tracksController = dataManager.musicController;
		tracksController.playSound(currentZone.ambiance.trackName, true);

		nbSectionsInstantiated = 0;
	}

	private void LoadGame(){
		if (currentZone != null && currentZone.firstLane != null)
		{
			GameObject firstLaneobj = currentZone.firstLane;
			if(firstLaneobj != null)
			{
				firstLane = firstLaneobj.GetComponent<SplineLDData>();
			}

			GameObject lastLaneobj = currentZone.lastLane;
			if(lastLaneobj != null)
			{
				lastLane = lastLaneobj.GetComponent<SplineLDData>();
			}

			straightLanes = currentZone.straightLanes;
			leftLanes = currentZone.leftCurveLanes;
			rightLanes = currentZone.rightCurveLanes;

		
			// The add order fixes the lane-type indices that GetRandomLDPart and
			// GetRandomSectionPos use.
			zoneLanesData.Add(straightLanes);
			zoneLanesData.Add(leftLanes);
			zoneLanesData.Add(rightLanes);
		}

		GetFirstLDParts();

		if (currentSplineLDData != null)
		{
			// A first lane is followed by a curve section, which OnStartWithCurve places.
			OnStartWithCurve();
		}

		// Four more sections are built ahead so the runner starts with track in front of it.
		InstantiateStartPart();
		InstantiateStartPart();
		InstantiateStartPart();
		InstantiateStartPart();
	}

	void InstantiateStartPart()
	{
		// The runner's position is saved before Refresh and restored after it, so rebuilding the
		// spline does not move the runner along the track.
		float oldPosition = runnerController.AbsolutePosition;
		endOfLDPart = GetEndOfLDPart(currentSplineLDData);
		
		SplineLDData part = GetNextLDPart();
		CopySplineSegmentsAtSpawn(part);
		
		Spline_Center.Refresh();
		runnerController.AbsolutePosition = oldPosition;
	}

	int GetRandomSectionPos(int laneType)
	{
		int pos = Random.Range(0, zoneLanesData[laneType].Length);
		// Rerolls until the pick is not a [SPE] section. When repeats are not allowed and more
		// than one usable section exists, the pick must also differ from the last one.
		if ((!AllowSamePatternTwice && NbUsableSections(laneType) > 1 && zoneLanesData[laneType][pos].laneName.Equals(lastSectionName)) || zoneLanesData[laneType][pos].laneName.StartsWith("[SPE]"))
		{
			return GetRandomSectionPos(laneType);
		}

		lastSectionName = zoneLanesData[laneType][pos].laneName;
		return pos;
	}

	int NbUsableSections(int laneType)
	{
		// Counts the sections whose names lack the [SPE] prefix.
		return System.Array.FindAll(zoneLanesData[laneType], lane => !lane.laneName.StartsWith("[SPE]")).Length;
	}


	/// <summary>
	/// Shows the section names on either side of the player when DebugLD is on and loading is
	/// finished.
	/// </summary>
	void OnGUI()
	{
		// indicators for debug !
		if (DebugLD && !IsLoadingResources)
		{


			
			GUI.Label(new Rect(20, Screen.height - 20, 800, 20), "Between : <color=#D64E34>" + beforePlayer + "</color> and <color=#D64E34>" + afterPlayer + " </color>");
		}
	}

	/// <summary>
	/// Chooses and spawns the next section, and a special section can take the place of the random
	/// pick. Example: with Initial_Section_Chance 5 and an accumulated 10, a random value below
	/// 0.15 picks the special section and resets its addition to 0. Otherwise the addition grows by
	/// Incremental_Section_Chance, giving 25 next time with an increment of 10.
	/// </summary>
	SplineLDData InstantiateCurrentPatterns(bool startWithCurve)
	{
		int lanetype = GetRandomLDPart(startWithCurve);

		int index = 0;

		string randomPattern = string.Empty;
		if (!ReachedEndOfLevel)
		{ 
			bool chooseSpecialSection = false;
			if (currentLevelData.SpecialSection != null && currentLevelData.SpecialSection.Count > 0)
			{
				float pourcentage = Random.value;
				// One random value is tested against each special section in turn, and the first
				// hit ends the loop, so later sections are not incremented on that call.
				for (int i = 0; i < currentLevelData.SpecialSection.Count; i++)
				{
					if (pourcentage < (currentLevelData.SpecialSection[i].Initial_Section_Chance + currentSpecialSectionAdditionStep[i]) / 100f)
					{
						chooseSpecialSection = true;
						lastSectionName = currentLevelData.SpecialSection[i].LaneName;
						currentSpecialSectionAdditionStep[i] = 0;
						break;
					}
					else {
						currentSpecialSectionAdditionStep[i] += currentLevelData.SpecialSection[i].Incremental_Section_Chance;
					}
                 
				}
			}


			if (chooseSpecialSection)
			{
				randomPattern = lastSectionName;
			} else {
				index = GetRandomSectionPos(lanetype);
				randomPattern = zoneLanesData[lanetype][index].laneName;
			}  
		}

		nbSectionsInstantiated++;
		SplineLDData currentSplineLDData = null;


		if (!ReachedEndOfLevel)
		{
			// Spawned by pattern name and turned 180 degrees before GetNextLDPart adds the lane
			// rotation.
			currentSplineLDData = mPoolLD.Spawn(randomPattern).GetComponent<SplineLDData>();
			currentSplineLDData.OnSetBakedLighting(DebugLD);

			currentSplineLDData.transform.Rotate(0.0f, 180.00f, 0.0f);

		} else {
			// Once the level end is reached, no section is spawned and null is returned.
			lastLaneInstantiated = true;
		}

		return currentSplineLDData;
	}

	/// <summary>
	/// Spawns the zone's first lane at the origin, sets its z to 0, copies its control points and
	/// makes it the current section.
	/// </summary>
	void GetFirstLDParts()
	{
		SplineLDData currentSplineLDData = null;
		if(firstLane)
		{
			currentSplineLDData = mPoolLD.Spawn(firstLane.transform, Vector3.zero, firstLane.transform.rotation).GetComponent<SplineLDData>();
			currentSplineLDData.OnSetBakedLighting(DebugLD);
		}

		if (currentSplineLDData != null)
		{
			currentLDPart = currentSplineLDData.transform;
			currentSplineLDData.checker.ld = this;
			currentChecker = currentSplineLDData.checker.transform;

			endOfLDPart = GetEndOfLDPart(currentSplineLDData);

			currentLDPart.transform.position = new Vector3(currentLDPart.transform.position.x, currentLDPart.transform.position.y, 0.0f);
			currentSplineLDData.gameObject.GetComponentInChildren<DespawnSection>().LdChecker = this;

			CopySplineSegmentsAtSpawn(currentSplineLDData);

			this.currentSplineLDData = currentSplineLDData;
		}
	}

	CurvySplineSegment AddNewCP(CurvySpline _spline, Vector3 _offset)
	{
		CurvySplineSegment newSegment = _spline.InsertAfter(null);
		newSegment.position = _offset;


		return newSegment;
	}

	/// <summary>
	/// Appends every centre control point of a section except index 0 to Spline_Center. Only the
	/// very first call adds the begin-offset point and refreshes here, restoring the runner's
	/// position; other callers refresh the spline themselves.
	/// </summary>
	void CopySplineSegmentsAtSpawn(SplineLDData _ldData)
	{
		if (ReachedEndOfLevel)
		{
			return;
		}

		bool hasOffest = false;

		if (!firstCPInitialized)
		{
			firstCPInitialized = true;
			AddNewCP(Spline_Center, SplineCenter_Begin_Offset);
			hasOffest = true;
		}

		// Ignore the first segment 
		for (int i = 1; i < _ldData.centerSegments.Length; i++)
		{
			AddNewCP(Spline_Center, _ldData.centerSegments[i].transform.position);

		}
		float AbsolutePositionSpline = runnerController.AbsolutePosition;
		if (hasOffest)
		{
			
			Spline_Center.Refresh();	
			runnerController.AbsolutePosition = AbsolutePositionSpline;
		}
	}
	
	/// <summary>
	/// Adds the next section, then deletes the oldest NBCP control points, subtracting each one's
	/// length from the runner's saved position. Example: at 120, with two removed points of lengths
	/// 30 and 25, the runner is put back at 65 after Refresh.
	/// </summary>
	public void RemoveOldSplineParts(SplineLDData _ldData)
	{
		if(DebugLD)
			beforePlayer = _ldData.transform.name;


		endOfLDPart = GetEndOfLDPart(currentSplineLDData);
		
		SplineLDData part = GetNextLDPart();
		
		float oldPosition = runnerController.AbsolutePosition;

		for (int i = 0; i < _ldData.NBCP; i++)
		{
			oldPosition -= Spline_Center.ControlPoints[0].Length;
			Spline_Center.ControlPoints[0].Delete();
		}

		CopySplineSegmentsAtSpawn(part);
		
		Spline_Center.Refresh();
		runnerController.AbsolutePosition = oldPosition;
	}

	public Transform GetEndOfLDPart(SplineLDData data)
	{
		return data.end;
	}

	/// <summary>
	/// Picks a lane-type index. With startWithCurve and curve sections available, it picks a type
	/// from 1 upward; otherwise there is a 40 percent chance of any type, else straight. It picks
	/// again when the type has no usable sections, so a curve is never picked right after a curve.
	/// </summary>
	int GetRandomLDPart(bool startWithCurve){
		int laneType = 0;

		bool currentSectionIsCurve = currentSplineLDData.laneData.laneType == LaneType.RIGHT_CURVE ||
		                             currentSplineLDData.laneData.laneType == LaneType.LEFT_CURVE;

		if (startWithCurve && NbUsableSections(1) + NbUsableSections(2) > 0)
		{
			laneType = Random.Range(1, System.Enum.GetValues(typeof(LaneType)).Length);
		} else
		{
			if (Random.value > 0.6f)
			{
				laneType = Random.Range(0, System.Enum.GetValues(typeof(LaneType)).Length);	
			} else
			{
				laneType = 0;
			}
		}

		if (NbUsableSections(laneType) == 0)
		{
			return GetRandomLDPart(startWithCurve);
		}

		if (currentSectionIsCurve)
		{
			if (laneType == 2 || laneType == 1)
			{
				return GetRandomLDPart(startWithCurve);	
			}
		}
		
		return laneType;
	}
	
	/// <summary>
	/// Places the new section at the previous section's end and turns it by the running rotation.
	/// That rotation is first updated from the previous section's type: down 90 after a left curve,
	/// up 90 after a right curve, unchanged after a straight. Example: left, straight, left gives
	/// -180 for the section after the second left.
	/// </summary>
	SplineLDData GetNextLDPart()
	{
		if (ReachedEndOfLevel)
		{
			return null;
		}
		
		currentIndex ++;

		// Kept so DeactivateMovingObjects also reaches the section just left behind.
		oldSplineLDData = this.currentSplineLDData;

		SplineLDData currentSplineLDData = null;

		currentSplineLDData = InstantiateCurrentPatterns(false);
		

		currentLDPart = currentSplineLDData.transform;
		currentLDPart.transform.position = endOfLDPart.position;
		currentSplineLDData.checker.ld = this;
		currentChecker = currentSplineLDData.checker.transform;

		endOfLDPart = GetEndOfLDPart (currentSplineLDData);
		currentSplineLDData.gameObject.GetComponentInChildren<DespawnSection>().LdChecker = this;

		
		if (this.currentSplineLDData.laneData.laneType == LaneType.STRAIGHT)
		{
			currentSplineLDData.transform.Rotate(new Vector3(0.0f, currentGlobalLaneRotation, 0.0f));
		} else {
			if (this.currentSplineLDData.laneData.laneType == LaneType.LEFT_CURVE)
			{
				currentGlobalLaneRotation += -90;
				currentSplineLDData.transform.Rotate(new Vector3(0.0f, currentGlobalLaneRotation, 0.0f));
			} else if (this.currentSplineLDData.laneData.laneType == LaneType.RIGHT_CURVE)
			{
				currentGlobalLaneRotation += 90;
				currentSplineLDData.transform.Rotate(new Vector3(0.0f, currentGlobalLaneRotation, 0.0f));
			}
		}

		this.currentSplineLDData = currentSplineLDData;

		return currentSplineLDData;
	}

	/// <summary>
	/// Only records the checkpoint name for the debug label, and stops doing so once the last lane
	/// exists.
	/// </summary>
	public void OnPlayerReachNextLDCheckpoint(string _lastNextCheckpoint){

		// special end of level case !
		if (lastLaneInstantiated)
		{
			return;
		}

		if(DebugLD)
			afterPlayer = _lastNextCheckpoint;
	}

	/// <summary>
	/// Adds a curve section after the first lane, turned by the current rotation without updating
	/// it, and copies its control points itself.
	/// </summary>
	public void OnStartWithCurve()
    {
		// special end of level case !
		if (lastLaneInstantiated)
		{
			return;
		}
		
		currentIndex++;
		endOfLDPart = GetEndOfLDPart(this.currentSplineLDData);

		oldSplineLDData = this.currentSplineLDData;

		SplineLDData currentSplineLDData = null;

		currentSplineLDData = InstantiateCurrentPatterns(true);
       
		currentLDPart = currentSplineLDData.transform;
		currentLDPart.transform.position = endOfLDPart.position;
		currentSplineLDData.checker.ld = this;
		currentChecker = currentSplineLDData.checker.transform;

		endOfLDPart = GetEndOfLDPart(currentSplineLDData);
		currentSplineLDData.gameObject.GetComponentInChildren<DespawnSection>().LdChecker = this;

		currentLDPart.transform.Rotate(new Vector3(0.0f, currentGlobalLaneRotation, 0.0f));


        this.currentSplineLDData = currentSplineLDData;

		CopySplineSegmentsAtSpawn(currentSplineLDData);
    }
  
	/// <summary>
	/// Blocks any further sections before telling the runner that the level is complete.
	/// </summary>
	public void OnPlayerAchievedAllObjectives()
	{
		ReachedEndOfLevel = true;
		runnerController.OnLevelCompleted();
	}

	public void OnPlayerReachedEndOfLevel()
	{
		// Only a living avatar that is still moving is stopped.
		if(!avatarController.IsDead && !avatarController.MoveStop)
		{
			avatarController.StopsRunningAndEndOfLevel();
		}
	}
}
