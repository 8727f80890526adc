// Stand-in for the runner's assets of the Unity project (RunnerData, zones and ambiances, lane data, gabarits, the track
// section prefabs under Resources/Patterns/Sections and the character prefabs under Resources/DynamicData/Players),
// built from what the runner code loads and reads.
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using UnityEngine;

public static class RunnerContent
{
	// lateral distance between two lanes (the runner's lane targets and the sections' content use it)
	public const float LaneWidth = 2f;

	public const string GabaritsPath = "DynamicData/Players/Gabarits/";
	public const string HeadsPath = "DynamicData/Players/Players/Characters/Meshes/";
	public const string SectionsPath = "Patterns/Sections/";

	// the lane names of LDChecker (prefab name = lane name)
	public const string StraightBalls = "Straight_Balls";
	public const string StraightObstacles = "Straight_Obstacles";
	public const string StraightHerse = "Straight_Herse";
	public const string StraightMoving = "Straight_Moving";
	public const string LeftCurve = "LeftCurve_Balls";
	public const string RightCurve = "RightCurve_Balls";
	public const string SpecialLadder = "[SPE]Ladder";
	public const string SpecialPillars = "[SPE]Pillars";
	public const string SpecialEnd = "[SPE]End";
	public const string SpecialZipline = "[SPE]Zipline";
	public const string FirstLane = "Start";
	public const string FirstLaneTuto = "Start_Tuto";
	public const string LastLane = "End";

	public static RunnerData Runner;
	public static ZoneData[] Zones;
	public static ZoneData[] EndlessZones;
	// the first level's zone: district 1's, starting with the tutorial
	public static ZoneData TutoZone;
	public static AvatarGabarit[] Gabarits;

	// the special sections a level may spawn (LevelData.SpecialSection)
	public static SpecialSectionData[] SpecialSections;

	// prefabs the runner scene holds in its inspector fields
	public static GameObject CoinFx, GoldCoinFx, MonkeyBarFx, TyrolienneFx;

	// the layers of the track's colliders (AvatarController.obstacleLayer, obstacleFaultLayer, photographLayer)
	public static int ObstacleLayer, FaultLayer, PhotographLayer;

	static LaneData straightLane, leftLane, rightLane;
	static HashSet<string> heads;

	public static void Build()
	{
		ObstacleLayer = LayerMask.NameToLayer("Obstacle");
		FaultLayer = LayerMask.NameToLayer("ObstacleFault");
		PhotographLayer = LayerMask.NameToLayer("Photograph");
		heads = new HashSet<string>();

		Runner = ScriptableObject.CreateInstance<RunnerData>();
		Runner.name = "RunnerData";
		// fast-forward and super start run faster than the normal speed
		Runner.FastForwardSpeed = 30f;

		straightLane = Lane(0, "Straight", LaneType.STRAIGHT);
		leftLane = Lane(1, "LeftCurve", LaneType.LEFT_CURVE);
		rightLane = Lane(2, "RightCurve", LaneType.RIGHT_CURVE);

		BuildFx();
		BuildCharacters();

		SpecialSections = new SpecialSectionData[] {
			new SpecialSectionData { LaneName = SpecialLadder, Initial_Section_Chance = 5f, Incremental_Section_Chance = 3f },
			new SpecialSectionData { LaneName = SpecialZipline, Initial_Section_Chance = 5f, Incremental_Section_Chance = 3f },
			new SpecialSectionData { LaneName = SpecialPillars, Initial_Section_Chance = 5f, Incremental_Section_Chance = 3f }
		};

		// the track sections, one set shared by every zone (a zone's folder is its parent zone's Name)
		List<GameObject> straights = new List<GameObject>();
		straights.Add(BuildStraightBalls());
		straights.Add(BuildStraightObstacles());
		straights.Add(BuildStraightHerse());
		straights.Add(BuildStraightMoving());
		straights.Add(BuildSpecial(SpecialLadder, SpecialSectionType.CORDS_LADDER));
		straights.Add(BuildSpecial(SpecialZipline, SpecialSectionType.TYROLIENNE));
		straights.Add(BuildSpecial(SpecialPillars, SpecialSectionType.SMASHING_PILLARS));
		GameObject specialEnd = BuildSpecialEnd();	// only the armoury's zones hold it (its second level ends there)
		GameObject left = BuildCurve(LeftCurve, true);
		GameObject right = BuildCurve(RightCurve, false);
		GameObject start = BuildStart();
		GameObject startTuto = BuildStartTuto();
		GameObject end = BuildEnd();

		string[] folders = { "Fort", "Armurerie" };
		Zones = new ZoneData[folders.Length];
		EndlessZones = new ZoneData[folders.Length];
		for (int d = 0; d < folders.Length; d++)
		{
			string folder = SectionsPath + folders[d] + "/";
			if (d == 1)
				straights.Add(specialEnd);
			foreach (GameObject s in straights)
				Engine.RegisterPrefab(folder + "Straight/" + s.name, s);
			Engine.RegisterPrefab(folder + "LeftCurves/" + left.name, left);
			Engine.RegisterPrefab(folder + "RightCurves/" + right.name, right);
			Engine.RegisterPrefab(folder + start.name, start);
			Engine.RegisterPrefab(folder + startTuto.name, startTuto);
			Engine.RegisterPrefab(folder + end.name, end);

			AmbianceIdentityData ambiance = Ambiance(d, folders[d]);

			// endless zone: the district's world, whose Name is the sections' folder
			ZoneData endless = Zone("Zone_" + folders[d], folders[d], d, start, end, straights, left, right, ambiance);
			EndlessZones[d] = endless;

			// story zone: its parent zone gives the folder (LDChecker.LoadResources) and the world id (riddle GameManager)
			ZoneData story = Zone("Zone_" + folders[d] + "_Aventure", folders[d] + "-Aventure", d, start, end, straights, left, right, ambiance);
			story.parentZone = endless;
			Zones[d] = story;
			if (d == 0)
			{
				TutoZone = Zone("Zone_" + folders[d] + "_Tuto", folders[d] + "-Tuto", d, startTuto, end, straights, left, right, ambiance);
				TutoZone.parentZone = endless;
			}
		}
	}

	// Registers the head mesh prefab a CharacterData names (CharacterData.headObjectName), once, before anything loads it.
	public static void RegisterHead(string headObjectName)
	{
		if (string.IsNullOrEmpty(headObjectName) || heads == null || heads.Contains(headObjectName))
			return;
		heads.Add(headObjectName);

		GameObject head = Engine.NewPrefab(headObjectName);
		GameObject bone = Widgets.Child("Player_bn_head002", head.transform, new Vector3(0f, 1.9f, 0f));
		GameObject mesh = Widgets.Child("HeadMesh", head.transform);
		SkinnedMeshRenderer renderer = mesh.AddComponent<SkinnedMeshRenderer>();
		renderer.bones = new Transform[] { bone.transform };
		renderer.material = Resources.Load<Material>("DynamicData/Players/Players/Shared/Head");
		Engine.RegisterPrefab(HeadsPath + headObjectName, head);
	}

	// ---------------------------------------------------------------------------------------------------- data

	static LaneData Lane(int id, string name, LaneType type)
	{
		LaneData lane = ScriptableObject.CreateInstance<LaneData>();
		lane.name = "Lane_" + name;
		lane.id = id;
		lane.laneName = name;
		lane.laneType = type;
		return lane;
	}

	static AmbianceIdentityData Ambiance(int id, string folder)
	{
		AmbianceIdentityData ambiance = ScriptableObject.CreateInstance<AmbianceIdentityData>();
		((Object)ambiance).name = "Ambiance_" + folder;
		ambiance.id = id;
		ambiance.name = "Ambiance_" + folder;
		ambiance.fogActivated = true;
		ambiance.fogMode = FogMode.Linear;
		ambiance.fogColor = id == 0 ? new Color(0.75f, 0.8f, 0.9f, 1f) : new Color(0.45f, 0.4f, 0.35f, 1f);
		ambiance.ambientLight = new Color(0.6f, 0.6f, 0.6f, 1f);
		ambiance.camSkyboxColor = ambiance.fogColor;
		ambiance.hasSkydome = true;
		ambiance.skyboxMaterialName = "Sky_" + folder;
		ambiance.ambianceName = "Ambiance_" + folder;
		ambiance.trackName = "Music_" + folder;
		return ambiance;
	}

	static ZoneData Zone(string assetName, string name, int worldId, GameObject first, GameObject last,
		List<GameObject> straights, GameObject left, GameObject right, AmbianceIdentityData ambiance)
	{
		ZoneData zone = ScriptableObject.CreateInstance<ZoneData>();
		zone.name = assetName;
		zone.Name = name;
		zone.ladderWorldId = worldId;
		zone.firstLane = first;
		zone.lastLane = last;
		zone.straightLanes = new ZoneLaneData[straights.Count];
		for (int i = 0; i < straights.Count; i++)
			zone.straightLanes[i] = new ZoneLaneData { laneName = straights[i].name };
		zone.leftCurveLanes = new ZoneLaneData[] { new ZoneLaneData { laneName = left.name } };
		zone.rightCurveLanes = new ZoneLaneData[] { new ZoneLaneData { laneName = right.name } };
		zone.ambiance = ambiance;
		return zone;
	}

	// ---------------------------------------------------------------------------------------------------- characters

	static void BuildFx()
	{
		CoinFx = FxPrefab("[FX]-Ingame-Pick-Coin");
		GoldCoinFx = FxPrefab("[FX]-Ingame-Pick-Coin-Gold");
		MonkeyBarFx = FxPrefab("[FX]-MonkeyBar-Hand");
		TyrolienneFx = FxPrefab("[FX]-Tyrolienne-Spark");
	}

	static GameObject FxPrefab(string name)
	{
		GameObject fx = Engine.NewPrefab(name);
		fx.AddComponent<ParticleSystem>();
		return fx;
	}

	static void BuildCharacters()
	{
		Gabarits = new AvatarGabarit[] {
			Gabarit(0, "Gabarit_Homme", AvatarGabaritType.HOMME, "Body_Homme"),
			Gabarit(1, "Gabarit_Femme", AvatarGabaritType.FEMME, "Body_Femme")
		};
		foreach (AvatarGabarit g in Gabarits)
			Engine.RegisterPrefab(GabaritsPath + g.prefabName, GabaritPrefab(g));

		// the ball the avatar juggles in story mode
		GameObject ball = Engine.NewPrefab("Ball");
		ball.AddComponent<Animator>();
		GameObject ballMesh = Widgets.Child("BallMesh", ball.transform, new Vector3(0f, 0.3f, 0.4f));
		ballMesh.AddComponent<SkinnedMeshRenderer>().material = Resources.Load<Material>("DynamicData/Players/Players/Shared/Ball");
		Engine.RegisterPrefab(GabaritsPath + "Ball", ball);
	}

	static AvatarGabarit Gabarit(int id, string prefabName, AvatarGabaritType type, string bodyMaterial)
	{
		AvatarGabarit g = ScriptableObject.CreateInstance<AvatarGabarit>();
		g.name = prefabName;
		g.id = id;
		g.type = type;
		g.prefabName = prefabName;
		g.bodyMeshName = "Body";
		g.bodyMaterialName = bodyMaterial;
		// standing: 0.1 to 1.7 above the ground; sliding: 0.1 to 0.7; jumping: 0.75 to 1.75 above the lifted avatar
		g.runColliderYCenter = 0.9f;
		g.runColliderHeight = 1.6f;
		g.slideYCenter = 0.4f;
		g.slideColliderHeight = 0.6f;
		g.jumpColliderHeight = 1f;
		g.jumpColliderYCenter = 1.25f;
		return g;
	}

	// The body template: bones named as AvatarController / PlayerSelectionManager look them up; child 1 is the worn head
	// (replaced by the character's head), the body mesh is a direct child named bodyMeshName.
	static GameObject GabaritPrefab(AvatarGabarit g)
	{
		GameObject root = Engine.NewPrefab(g.prefabName);
		root.AddComponent<Animator>();

		// the pelvis bone's -X points forward (BodyPartCollides puts its pickup box there)
		GameObject pelvis = Widgets.Child("Player_bn_pelvis002", root.transform, new Vector3(0f, 1f, 0f));
		pelvis.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
		GameObject spine = Widgets.Child("Player_bn_spine002", pelvis.transform, new Vector3(0f, 0.4f, 0f));
		GameObject head = Widgets.Child("Player_bn_head002", spine.transform, new Vector3(0f, 0.5f, 0f));
		GameObject leftHand = Widgets.Child("Player_bn_L_hand002", spine.transform, new Vector3(0f, 0.3f, -0.4f));
		GameObject rightHand = Widgets.Child("Player_bn_R_hand002", spine.transform, new Vector3(0f, 0.3f, 0.4f));

		Material shared = Resources.Load<Material>("DynamicData/Players/Players/Shared/" + g.bodyMaterialName);

		GameObject wornHead = Widgets.Child("Head", root.transform);
		SkinnedMeshRenderer headRenderer = wornHead.AddComponent<SkinnedMeshRenderer>();
		headRenderer.bones = new Transform[] { head.transform };
		headRenderer.material = shared;

		GameObject body = Widgets.Child(g.bodyMeshName, root.transform);
		SkinnedMeshRenderer bodyRenderer = body.AddComponent<SkinnedMeshRenderer>();
		bodyRenderer.bones = new Transform[] { pelvis.transform, spine.transform, head.transform, leftHand.transform, rightHand.transform };
		bodyRenderer.material = shared;

		// zip line handles (hidden until the zip line)
		Widgets.Child("Tyrolienne", rightHand.transform, new Vector3(0f, 0.2f, 0f)).AddComponent<MeshRenderer>().material = shared;
		Widgets.Child("Tyrolienne002", rightHand.transform, new Vector3(0f, 0.2f, 0f)).AddComponent<MeshRenderer>().material = shared;
		return root;
	}

	// ---------------------------------------------------------------------------------------------------- sections
	// A section runs along its local -Z (LDChecker turns every spawned section by 180 degrees), from its origin to `end`.
	// Lane -1 is the left lane (local +X), 1 the right lane (local -X).

	static float X(int lane)
	{
		return -lane * LaneWidth;
	}

	static Vector3 P(int lane, float z, float y)
	{
		return new Vector3(X(lane), y, z);
	}

	static Vector3[] StraightPoints(float length)
	{
		return new Vector3[] { Vector3.zero, new Vector3(0f, 0f, -length * 0.5f), new Vector3(0f, 0f, -length) };
	}

	// Section root: SplineLDData with its lane data, its own spline whose control points are the centerSegments,
	// its end, the checkpoint trigger and the despawn trigger just past the end.
	static GameObject NewSection(string name, LaneData laneData, Vector3[] points, Vector3 exitDirection)
	{
		GameObject root = Engine.NewPrefab(name);
		SplineLDData data = root.AddComponent<SplineLDData>();
		data.laneData = laneData;
		data.Lightmapping_Renderers = new LightmapDataSettings[0];

		GameObject splineObject = Widgets.Child("Spline_Center", root.transform);
		splineObject.AddComponent<CurvySpline>();
		data.centerSegments = new Transform[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			GameObject cp = Widgets.Child("CP" + i.ToString("00"), splineObject.transform, points[i]);
			cp.AddComponent<CurvySplineSegment>();
			data.centerSegments[i] = cp.transform;
		}
		data.NBCP = points.Length - 1;

		Vector3 last = points[points.Length - 1];
		data.end = Widgets.Child("End", root.transform, last).transform;

		bool alongZ = Mathf.Abs(exitDirection.z) > 0.5f;
		Vector3 across = alongZ ? new Vector3(3f * LaneWidth + 4f, 4f, 1f) : new Vector3(1f, 4f, 3f * LaneWidth + 4f);

		GameObject checker = Widgets.Child("Checker", root.transform, points[points.Length / 2]);
		Box(checker, new Vector3(0f, 1f, 0f), across, true);
		data.checker = checker.AddComponent<CheckNextLDPartTrigger>();

		GameObject despawnObject = Widgets.Child("Despawn", root.transform, last + exitDirection * 1.5f);
		Box(despawnObject, new Vector3(0f, 1f, 0f), across, true);
		DespawnSection despawn = despawnObject.AddComponent<DespawnSection>();
		despawn.ponton = root;
		despawn.Data = data;
		return root;
	}

	static GameObject NewStraight(string name, float length)
	{
		return NewSection(name, straightLane, StraightPoints(length), new Vector3(0f, 0f, -1f));
	}

	static GameObject BuildStart()
	{
		GameObject s = NewStraight(FirstLane, 40f);
		// the first lane is spawned with its own rotation: the same half turn as the other sections
		s.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		BallRow(s, 0, -16f, 6, 3f);
		return s;
	}

	// The first level's start: a tutorial zone (START, a swipe asked for each move, STOP).
	static GameObject BuildStartTuto()
	{
		GameObject s = NewStraight(FirstLaneTuto, 100f);
		s.transform.rotation = Quaternion.Euler(0f, 180f, 0f);

		StartStop(s, "TutoStart", -10f, StartStopTutoTriggerType.START);
		Tuto(s, "TutoLeft", -16f, SwipeDirection.LEFT);
		Tuto(s, "TutoRight", -30f, SwipeDirection.RIGHT);
		Tuto(s, "TutoJump", -44f, SwipeDirection.UP);
		for (int lane = -1; lane <= 1; lane++)
			Obstacle(s, "TutoBarrier" + (lane + 1), P(lane, -50f, 0f), new Vector3(0f, 0.3f, 0f), new Vector3(LaneWidth * 0.9f, 0.6f, 0.5f), "ObstacleFallForward");
		Tuto(s, "TutoSlide", -60f, SwipeDirection.DOWN);
		for (int lane = -1; lane <= 1; lane++)
			SlideBeam(s, "TutoBeam" + (lane + 1), lane, -66f);
		StartStop(s, "TutoStop", -80f, StartStopTutoTriggerType.STOP);

		BallRow(s, 0, -86f, 4, 3f);
		return s;
	}

	static GameObject BuildEnd()
	{
		GameObject s = NewStraight(LastLane, 30f);
		GameObject endOfLevel = Widgets.Child("EndOfLevel", s.transform, new Vector3(0f, 0f, -10f));
		Box(endOfLevel, new Vector3(0f, 1f, 0f), new Vector3(3f * LaneWidth + 2f, 3f, 1f), true);
		EndOfLevel e = endOfLevel.AddComponent<EndOfLevel>();
		e.fxs = new GameObject[0];
		e.delay = 0.5f;
		return s;
	}

	// The end of a level's track, as a special section (a level that names it in LevelData.SpecialSection ends there).
	static GameObject BuildSpecialEnd()
	{
		GameObject s = BuildEnd();
		s.name = SpecialEnd;
		return s;
	}

	static GameObject BuildStraightBalls()
	{
		GameObject s = NewStraight(StraightBalls, 40f);
		BallRow(s, 0, -4f, 5, 2.5f);
		// no lane change (nor jump, nor slide) along the center row
		GameObject noSwitch = Widgets.Child("NavForbidden", s.transform, new Vector3(0f, 0f, -9f));
		Box(noSwitch, new Vector3(0f, 1f, 0f), new Vector3(3f * LaneWidth + 2f, 2f, 12f), true);
		noSwitch.AddComponent<NavForbidden>();
		BallRow(s, -1, -18f, 4, 2.5f);
		BallRow(s, 1, -18f, 4, 2.5f);
		// AvatarBonusManager shows at most one of a section's three slots
		Bonus(s, P(0, -20f, 1f));
		Bonus(s, P(-1, -29f, 1f));
		Bonus(s, P(1, -29f, 1f));
		Ball(s, "GoldBall", P(0, -34f, 0.8f), true);
		return s;
	}

	// center: a low barrier to jump over; left: a beam to slide under; right: a wall to avoid
	static GameObject BuildStraightObstacles()
	{
		GameObject s = NewStraight(StraightObstacles, 40f);
		BallRow(s, 0, -4f, 3, 2.5f);
		Obstacle(s, "Barrier", P(0, -14f, 0f), new Vector3(0f, 0.3f, 0f), new Vector3(LaneWidth * 0.9f, 0.6f, 0.5f), "ObstacleFallForward");
		for (int i = 0; i < 3; i++)
			Ball(s, "JumpBall" + i, P(0, -12f - 2f * i, 2f), false);
		SlideBeam(s, "Beam", -1, -14f);
		Obstacle(s, "Wall", P(1, -14f, 0f), new Vector3(0f, 1.25f, 0f), new Vector3(LaneWidth * 0.9f, 2.5f, 0.5f), "ObstacleFallNormal");
		for (int lane = -1; lane <= 1; lane++)
			BallRow(s, lane, -22f, 4, 3f);
		Ball(s, "GoldBall", P(1, -36f, 0.8f), true);
		return s;
	}

	// a portcullis: passing the trigger drops its grid on one lane
	static GameObject BuildStraightHerse()
	{
		GameObject s = NewStraight(StraightHerse, 40f);
		BallRow(s, 0, -4f, 2, 2.5f);

		GameObject herseObject = Widgets.Child("Herse", s.transform, new Vector3(0f, 0f, -22f));
		Herse herse = herseObject.AddComponent<Herse>();
		herse.IsAnimated = true;
		herse.IsFishNet = false;
		herse.OpenHalfWay = false;
		herse.TranslationDuration = 0.3f;
		herse.fullConfTemplates = new string[] { "GXX", "XGX", "XXG" };
		herse.halfConfTemplates = new string[] { "GXX", "XGX", "XXG" };
		herse.grids = new GameObject[3];
		herse.walls = new GameObject[3];
		for (int lane = -1; lane <= 1; lane++)
		{
			GameObject grid = Obstacle(herseObject, "Grid" + (lane + 1), new Vector3(X(lane), 0f, 0f), new Vector3(0f, 1.25f, 0f), new Vector3(LaneWidth * 0.9f, 2.5f, 0.3f), "ObstacleFallBackward");
			GameObject wall = Obstacle(herseObject, "Wall" + (lane + 1), new Vector3(X(lane), 0f, 0f), new Vector3(0f, 1.25f, 0f), new Vector3(LaneWidth * 0.9f, 2.5f, 0.5f), "ObstacleFallNormal");
			wall.SetActive(false);
			herse.grids[lane + 1] = grid;
			herse.walls[lane + 1] = wall;
		}
		Trigger(s, "HerseTrigger", -6f, herseObject);

		for (int lane = -1; lane <= 1; lane++)
			BallRow(s, lane, -27f, 3, 3f);
		for (int lane = -1; lane <= 1; lane++)
			Bonus(s, P(lane, -37f, 1f));
		return s;
	}

	// left: a door that slams shut; center: a pen whose doors open and let the animals out (a fault: balls lost);
	// right: a cart rolling towards the runner
	static GameObject BuildStraightMoving()
	{
		GameObject s = NewStraight(StraightMoving, 40f);

		GameObject doorObject = Widgets.Child("Door", s.transform, new Vector3(X(-1) + LaneWidth * 0.5f, 0f, -16f));
		DoorObstacle door = doorObject.AddComponent<DoorObstacle>();
		// the panel goes from the hinge towards the center lane: closed across the left lane, open along it
		GameObject hinge = Widgets.Child("Hinge", doorObject.transform);
		hinge.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
		Box(hinge, new Vector3(-LaneWidth * 0.5f, 1.25f, 0f), new Vector3(LaneWidth, 2.5f, 0.5f), false);
		hinge.AddComponent<MeshRenderer>();
		hinge.AddComponent<Obstacle>();
		hinge.layer = ObstacleLayer;
		hinge.tag = "ObstacleFallNormal";
		door.doorToOpen = hinge;
		door.rotationToReach = Vector3.zero;
		door.TranslationDuration = 0.4f;
		Trigger(s, "DoorTrigger", -4f, doorObject);

		GameObject animals = Widgets.Child("Animals", s.transform, P(0, -24f, 0f));
		BoxCollider animalsCollider = Box(animals, new Vector3(0f, 0.5f, 0f), new Vector3(LaneWidth * 0.8f, 1f, 1f), false);
		animals.AddComponent<MeshRenderer>();
		animals.layer = FaultLayer;
		animals.tag = "Animal";
		GameObject pen = Widgets.Child("Pen", s.transform, P(0, -25.5f, 0f));
		DoorsObstacleAnimals penDoors = pen.AddComponent<DoorsObstacleAnimals>();
		penDoors.TranslationDuration = 0.4f;
		penDoors.AnimalCollider = animalsCollider;
		for (int i = 0; i < 2; i++)
		{
			// closed across the center lane, each opened a quarter turn towards its side
			GameObject leaf = Widgets.Child("PenDoor" + i, pen.transform, new Vector3((i * 2 - 1) * LaneWidth * 0.5f, 0f, 0f));
			leaf.AddComponent<MeshRenderer>();
			penDoors.doorsToOpen[i] = leaf;
			penDoors.rotationToReach[i] = new Vector3(0f, (1 - i * 2) * 90f, 0f);
		}
		Trigger(s, "PenTrigger", -6f, pen);

		GameObject cart = Obstacle(s, "Cart", P(1, -36f, 0f), new Vector3(0f, 0.75f, 0f), new Vector3(LaneWidth * 0.8f, 1.5f, 2f), "ObstacleFallBackward");
		GameObject dust = Widgets.Child("Dust", cart.transform, new Vector3(0f, 0.5f, 1.5f));
		BoxCollider dustCollider = Box(dust, Vector3.zero, new Vector3(LaneWidth * 0.8f, 1f, 1f), true);
		MovingObstacle moving = cart.AddComponent<MovingObstacle>();
		moving.isTriggered = true;
		moving.speed = 6f;
		moving.colliderToEnable = dustCollider;
		Trigger(s, "CartTrigger", -8f, cart);

		BallRow(s, 0, -28f, 4, 2.5f);
		return s;
	}

	// A quarter circle turning left (towards local +X) or right, with balls along the center lane.
	static GameObject BuildCurve(string name, bool turnLeft)
	{
		const float radius = 12f;
		const int steps = 6;
		float side = turnLeft ? 1f : -1f;
		Vector3[] points = new Vector3[steps + 1];
		for (int i = 0; i <= steps; i++)
			points[i] = ArcPoint(radius, side, 90f * i / steps, 0f);

		GameObject s = NewSection(name, turnLeft ? leftLane : rightLane, points, new Vector3(side, 0f, 0f));
		for (int i = 0; i < 4; i++)
			Ball(s, "Ball" + i, ArcPoint(radius, side, 25f + 12f * i, 0.8f), false);
		return s;
	}

	static Vector3 ArcPoint(float radius, float side, float degrees, float y)
	{
		float radians = degrees * Mathf.Deg2Rad;
		return new Vector3(side * (radius - radius * Mathf.Cos(radians)), y, -radius * Mathf.Sin(radians));
	}

	// A special section: its start trigger and its exit trigger, balls at hip height in every lane.
	static GameObject BuildSpecial(string name, SpecialSectionType type)
	{
		GameObject s = NewStraight(name, 50f);
		SpecialTrigger(s, "SpecialStart", -4f, type, true);
		for (int lane = -1; lane <= 1; lane++)
			BallRow(s, lane, -12f, 7, 4f, 1f);
		SpecialTrigger(s, "SpecialEnd", -44f, type, false);
		return s;
	}

	// ---------------------------------------------------------------------------------------------------- section parts

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static void Ball(GameObject section, string name, Vector3 position, bool gold)
	{
		GameObject ball = Widgets.Child(name, section.transform, position);
		ball.tag = gold ? "GoldenBoyard" : "SoccerBall";
		ball.AddComponent<MeshRenderer>();
		SphereCollider sphere = ball.AddComponent<SphereCollider>();
		sphere.radius = 0.5f;
		sphere.isTrigger = true;
		PickUpBall pickUp = ball.AddComponent<PickUpBall>();
		pickUp.mObject = ball;
		pickUp.IsGoldBall = gold;
		pickUp.Particles = Widgets.Child("Particles", ball.transform).AddComponent<ParticleSystem>();
	}

	static void BallRow(GameObject section, int lane, float z, int count, float step, float y = 0.8f)
	{
		for (int i = 0; i < count; i++)
			Ball(section, "Ball_" + (lane + 1) + "_" + section.transform.childCount, P(lane, z - step * i, y), false);
	}

	// a power-up slot (AvatarBonusManager decides for each section whether it holds one)
	static void Bonus(GameObject section, Vector3 position)
	{
		GameObject slot = Widgets.Child("Bonus" + section.transform.childCount, section.transform, position);
		SphereCollider sphere = slot.AddComponent<SphereCollider>();
		sphere.radius = 0.6f;
		sphere.isTrigger = true;
		PickUpBonus bonus = slot.AddComponent<PickUpBonus>();
		bonus.mCollider = sphere;
		bonus.powerUpFx = Hidden(slot, "powerUpFx");
		bonus.GoldenBall = Hidden(slot, "GoldenBall");
		bonus.GoldenBallFX = Hidden(slot, "GoldenBallFX");
		bonus.shieldFx = Hidden(slot, "shieldFx");
		bonus.timeFx = Hidden(slot, "timeFx");
		bonus.invincibleFx = Hidden(slot, "invincibleFx");
		bonus.magnetFx = Hidden(slot, "magnetFx");
	}

	static GameObject Hidden(GameObject parent, string name)
	{
		GameObject go = Widgets.Child(name, parent.transform);
		go.SetActive(false);
		return go;
	}

	static GameObject Obstacle(GameObject parent, string name, Vector3 position, Vector3 center, Vector3 size, string tag)
	{
		GameObject obstacle = Widgets.Child(name, parent.transform, position);
		Box(obstacle, center, size, false);
		obstacle.AddComponent<MeshRenderer>();
		obstacle.AddComponent<Obstacle>();
		obstacle.layer = ObstacleLayer;
		obstacle.tag = tag;
		return obstacle;
	}

	// a beam at head height: passed sliding, with the trigger that keeps the slide going under it
	static void SlideBeam(GameObject section, string name, int lane, float z)
	{
		Obstacle(section, name, P(lane, z, 0f), new Vector3(0f, 1.8f, 0f), new Vector3(LaneWidth * 0.9f, 1.6f, 0.5f), "ObstacleFallBackward");
		GameObject under = Widgets.Child(name + "_Slide", section.transform, P(lane, z, 0f));
		Box(under, new Vector3(0f, 0.5f, 0f), new Vector3(LaneWidth * 0.9f, 1f, 3f), true);
		under.AddComponent<SliddingTrigger>();
	}

	// a trigger across the lanes that sets the target obstacle off
	static void Trigger(GameObject section, string name, float z, GameObject target)
	{
		GameObject trigger = Widgets.Child(name, section.transform, new Vector3(0f, 0f, z));
		Box(trigger, new Vector3(0f, 1f, 0f), new Vector3(3f * LaneWidth + 2f, 2f, 1f), true);
		TriggerObstacle t = trigger.AddComponent<TriggerObstacle>();
		t.target = target;
		t.onlyForDeactivate = false;
	}

	static void SpecialTrigger(GameObject section, string name, float z, SpecialSectionType type, bool start)
	{
		GameObject trigger = Widgets.Child(name, section.transform, new Vector3(0f, 0f, z));
		Box(trigger, new Vector3(0f, 1f, 0f), new Vector3(3f * LaneWidth + 2f, 3f, 1f), true);
		SpecialSection special = trigger.AddComponent<SpecialSection>();
		special.SpecialSectionType = type;
		special.StartTrigger = start;
		special.ObjectsToEnable = new GameObject[0];
	}

	static void StartStop(GameObject section, string name, float z, StartStopTutoTriggerType type)
	{
		GameObject trigger = Widgets.Child(name, section.transform, new Vector3(0f, 0f, z));
		Box(trigger, new Vector3(0f, 1f, 0f), new Vector3(3f * LaneWidth + 2f, 2f, 1f), true);
		StartStopTutoTrigger t = trigger.AddComponent<StartStopTutoTrigger>();
		t.type = type;
		t.ResetTutoFault = true;
	}

	// deep enough for the runner to stay in it while the game waits, slowed down, for the swipe
	static void Tuto(GameObject section, string name, float z, SwipeDirection direction)
	{
		GameObject trigger = Widgets.Child(name, section.transform, new Vector3(0f, 0f, z - 2f));
		Box(trigger, new Vector3(0f, 1f, 0f), new Vector3(3f * LaneWidth + 2f, 2f, 4f), true);
		TutoTrigger t = trigger.AddComponent<TutoTrigger>();
		t.type = TutoType.SWIPE;
		t.swipeDirection = direction;
		t.textToDisplay = "";
	}
}
