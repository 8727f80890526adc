/*
 * Drives the player avatar in a lane-based runner. Awake starts a coroutine that waits for the
 * shared data manager to finish loading. It then applies the zone's fog and sky and builds the
 * chosen character from a prefab: animator, audio, trigger collider, kinematic rigidbody,
 * collision and pick-up components, a swapped head mesh, zipline and hand effects, and a ball
 * outside ladder mode. Finally it pushes the configured speeds into the runner controllers. After
 * that, other components call in for animation triggers, jumps and slides, speed tweens and
 * special-section slowdowns. Light hits go through SetRunningFault and fatal hits through
 * StopsRunningAndMeetObstacle, which ends in a continue or a game-over screen. The mDead and
 * mStopMove flags gate the Can* queries and most of these transitions.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using Prime31.TransitionKit;
using UnityEngine.UI;
using LostPolygon.SwiftShadows;

public class AvatarController : MonoBehaviour
{
	/// <summary>
	/// Obstacle tag names matched in StopsRunningAndMeetObstacle to pick the hurt animation; any
	/// tag not listed in that switch falls through to the NORMAL animation.
	/// </summary>
	private const string TAG_FORWARD_ANIM = "ObstacleFallForward";
	private const string TAG_BACKWARD_ANIM = "ObstacleFallBackward";
	private const string TAG_NORMAL_ANIM = "ObstacleFallNormal";
    private const string TAG_BURN = "Burn";
    private const string TAG_RED_CARD = "RedCard";

	/// <summary>
	/// Assigned in Awake and returned by GetInstance, so if several controllers awake, the last one
	/// wins.
	/// </summary>
	static AvatarController instance = null;

    /// <summary>
    /// Reparented under the avatar's pelvis bone once the character is built, so the shadow follows
    /// the body instead of the root.
    /// </summary>
    public SwiftShadow FakeProjector;

	InputManager inputManager;
	DataManager dataManager;
    PlayerDataManager playerDataManager;
	/// <summary>
	/// Overwritten in Start with the power-up manager singleton, replacing any inspector value.
	/// </summary>
	public AvatarPowerUpManager avatarPowerUpManager;

	/// <summary>
	/// Used for any gabarit whose type is not FEMME; animatorController_woman is used for FEMME.
	/// </summary>
	public RuntimeAnimatorController animatorController;
    public RuntimeAnimatorController animatorController_woman;
	public Avatar avatarRef;
	/// <summary>
	/// Replaced by the built avatar's Animator in WaitForDataLoading; every animation wrapper below
	/// goes through it, so calls made before that use the inspector-assigned Animator.
	/// </summary>
	public Animator animPool;
	public RunnerController runnerController;
	public FakeRunnerController fakeRunnerController;
	public AvatarJumps avatarJumps;
	public AvatarSlides avatarSlides;

	public ParticleSystem particles;

	/// <summary>
	/// Backing fields for IsDead, MoveStop and IsSwitchingLane.
	/// </summary>
	bool mDead = false;
	bool mStopMove = false;
	bool mSwitchingLane = false;

	public delegate void FearUpdate (float value);
  	public delegate void ObstacleUpdate(float value);
	/// <summary>
	/// Cached speeds that SetNewParams pushes out: Speed goes to runnerController, both lane speeds
	/// go to fakeRunnerController.
	/// </summary>
	float Speed;
	float SwitchLaneSpeed;
	float SwitchLaneSpeedInAir;

	float timeToWaitBeforeNextFault = 1f;
	/// <summary>
	/// Cleared when a fault is counted and set back by WaitTillEndOfAfraid one second later, so
	/// SetRunningFault counts at most one fault per afraid window.
	/// </summary>
	bool canHaveFault = true;
	/// <summary>
	/// Running count of counted faults, passed (as a float) to OnFearObstacle subscribers.
	/// </summary>
	int nbFault = 0;

	/// <summary>
	/// Raised from SetRunningFault with the fault count after it has been incremented.
	/// </summary>
	public event FearUpdate OnFearObstacle;
	public event ObstacleUpdate OnFaultObstacleUpdate;

    /// <summary>
    /// Only clears this local count; the fault count kept by mrBoo is untouched.
    /// </summary>
    public void ResetNbFault()
    {
	   nbFault = 0;
    }

    [HideInInspector]
    public BodyPartCollides footPicksUpSystem;

    [HideInInspector]
    public AvatarPicksUp AvatarPickUpComponent;

    public AvatarRunBonusManager runBonusManager;

	public CameraShake cameraShake;
	public RunnerSmoothFollow cameraRun;

	public GameOverGUIManager gameOverManager;

	private CharacterData currentCharacter;

	public LayerMask obstacleLayer;
	public LayerMask obstacleFaultLayer;
	public LayerMask photographLayer;

	public ScoreGUIManager scoreGUIManager;

	ScoreManager scoreManager;
	public AvatarObjectivesManager objectivesManager;

	public CharacterData GetCharacter()
	{
		return currentCharacter;
	}
	public GameObject GetCurrentAvatarObject()
	{
		return currentAvatarObject;
	}

    /// <summary>
    /// When true and the active power-up is SUPER_START or FAST_FORWARD, SetRunningFault ignores
    /// the fault; retry logic raises it and SetInvincibleAfterRetry may clear it.
    /// </summary>
    public bool isShielded = false;

    private int nbDestroyedObstacles = 0;

    /// <summary>
    /// Head renderer comes from the copied head mesh, body renderer from the gabarit's body mesh;
    /// ChangeAvatarAppearance skips whichever is null.
    /// </summary>
    Renderer headMeshRenderer;
    Renderer bodyMeshRenderer;
    Renderer ballMeshRenderer;

    public Material ballMaterial;

    public GameObject MonkeyBar_FX_Prefab;

    public GameObject Tyrolienne_FX_Prefab;

	public static AvatarController GetInstance()
	{
		return instance;
	}

	TimeManager timeManager;

	/// <summary>
	/// Character materials loaded from Resources; ResetAvatarAppearance reapplies them after a
	/// temporary look such as the invincible material.
	/// </summary>
	Material currentPlayerMaterial;
	Material currentPlayerbodyMat;
	GameObject currentAvatarObject;

    public AudioClip footsStepLeft_audioClip;

    public AudioClip footsStepRight_audioClip;
    
	public AudioClip jump_audioClip;

    public AudioClip land_audioClip;

    public AudioClip jumpForward_clip;

    public AudioClip juggle_audioClip;

    public AudioClip fearMan_Clip;

    public AudioClip fearWoman_Clip;

    public AudioClip[] genericHurAudioClips;

    public AudioClip[] ladderHands_AudioClips;

    public AudioClip[] dodge_AudioClips_Man;

    public AudioClip[] dodge_AudioClips_Woman;

    public TutoGUIManager tutoGuiManager;

    /// <summary>
    /// Created only when not in ladder mode and the ball prefab loads; the ball animation wrappers
    /// call animPoolBall directly.
    /// </summary>
    GameObject currentBall;
    Animator animPoolBall;

    public RuntimeAnimatorController ballAnimController;

    public AudioSource actionAudioSource;

    public AwaitingTouchGUI awaitingTouchGUI;

    /// <summary>
    /// Copied from dataManager.LadderMode in Awake; later code checks either this field or
    /// dataManager.LadderMode.
    /// </summary>
    [HideInInspector]
    public bool IsLadderOn;

    /// <summary>
    /// Set to true on retry and on resume, together with awaitingTouchGUI.StartEffect.
    /// </summary>
    bool awaitingEffectNeeded = false;

    /// <summary>
    /// The instance is assigned before anything else so other scripts can reach it. The transform
    /// is cached and time is reset before Reload starts the loading coroutine.
    /// </summary>
    void Awake()
    {
		instance = this;
        mTransform = transform;
        // The coroutine started by Reload runs synchronously up to its first yield; if data is
        // already loaded, the whole character build happens inside Awake, before Start.
        inputManager = InputManager.GetInstance();
		dataManager = DataManager.GetInstance();
		timeManager = TimeManager.GetInstance();

        IsLadderOn = dataManager.LadderMode;

        timeManager.ResetTime();
        Reload();
    }

    public bool AwaitingEffectNeeded
    {
        get { return awaitingEffectNeeded; }
        set { awaitingEffectNeeded = value; }
    }

    /// <summary>
    /// Fetches singletons that are not needed during the character build.
    /// </summary>
    void Start()
	{
		avatarPowerUpManager = AvatarPowerUpManager.GetInstance();

		scoreManager = ScoreManager.GetInstance();
		playerDataManager = dataManager.getPlayerDataManager();

        // Sets the exposed mixer parameter to 0 dB when sound effects are on; OnLevelCompleted
        // later drops the same parameter to -80 dB to silence that group.
        if(AnnoyingSounds != null)
            if (playerDataManager.IsSoundFX_On())
			    AnnoyingSounds.audioMixer.SetFloat("Volume_AnnoyingSounds", 0.0f);
	}

	/// <summary>
	/// Resets the objectives timer when this controller is destroyed, such as on scene change.
	/// </summary>
	void OnDestroy()
	{
		objectivesManager.ResetTime();
	}

    [HideInInspector]
    public Transform Tyrolienne;
    [HideInInspector]
    public Renderer TyrolienneRenderer;

    [HideInInspector]
    public Transform Tyrolienne_Terrasse;
    [HideInInspector]
    public Renderer TyrolienneRenderer_Terrasse;

    public Material TyrolienneMaterial;
    public Material TyrolienneMaterial_Terrasse;

    /// <summary>
    /// Remembers which zipline renderer EnableTyrolienne showed, so the disable path knows what to
    /// hide and which sparks to stop.
    /// </summary>
    Renderer currentTyroRenderer;

    ParticleSystem fx_left_MonkeyBar;
    ParticleSystem fx_right_MonkeyBar;

    ParticleSystem spark_FX;
    ParticleSystem spark_FX_Terrasse;

    GameObject newHeadMesh;

    Transform mTransform;

    /// <summary>
    /// Started by name, so the coroutine can also be stopped by name.
    /// </summary>
    public void Reload()
    {
        StartCoroutine("WaitForDataLoading");
    }

    public MrBoo mrBoo;

    public PassePartout passPartout;

    public ParticleSystem AnimalsLooseMoneyParticleSystem;

    [HideInInspector]
    public bool IsAfraid = false;

    public AudioSource mAudioSource;

    public bool WaitForRetry = false;

    public float RetryOldSpeed = 0;

    public AudioClip winner_clip;

    public AudioMixerGroup AnnoyingSounds;

    public AudioMixerGroup Master;

    /// <summary>
    /// On enable, shows the zipline renderer whose section type matches the current special section
    /// and starts its sparks. It then hides the section's own objects. On disable, hides the last
    /// shown renderer.
    /// </summary>
    public void EnableTyrolienne(bool enable)
    {
        if (enable)
        {
            if (TyrolienneRenderer != null)
            {
                // currentSpecialSectionType holds one value, so at most one of the two renderers
                // is picked per call.
                if (fakeRunnerController.currentSpecialSectionType == SpecialSectionType.TYROLIENNE)
                {
                    TyrolienneRenderer.enabled = true;
                    currentTyroRenderer = TyrolienneRenderer;
					spark_FX.Play();
                }
                    
            }

            if (TyrolienneRenderer_Terrasse != null)
            {
                if (fakeRunnerController.currentSpecialSectionType == SpecialSectionType.TYROLIENNE_TERRASSE)
                {
                    TyrolienneRenderer_Terrasse.enabled = true;
                    currentTyroRenderer = TyrolienneRenderer_Terrasse;
                    spark_FX_Terrasse.Play();
                }
                    
            }
           

            if (fakeRunnerController.currentSpecialSection != null)
            {
                fakeRunnerController.currentSpecialSection.EnableObjects(false);
            }
        }
        else
        {
            // Chooses the sparks by renderer identity: anything other than TyrolienneRenderer is
            // treated as the terrace variant.
            if (currentTyroRenderer != null)
            {
                currentTyroRenderer.enabled = false;
				(currentTyroRenderer == TyrolienneRenderer ? spark_FX : spark_FX_Terrasse).Stop();
            }
        }
    }

    /// <summary>
    /// Tutorials for special sections are suppressed in ladder mode.
    /// </summary>
    public void DisplayTuto(SpecialSectionType _type)
    {
        if (!IsLadderOn)
        {
            tutoGuiManager.DisplayTuto_SpecialSection(_type);
        }
    }

    public AudioClip Victory_Riddle;

    public AudioClip Defeat_Riddle;

    /// <summary>
    /// Polls once per frame until the data manager finishes initialising, then builds the scene
    /// ambiance and the avatar.
    /// </summary>
    IEnumerator WaitForDataLoading()
	{
        while (!dataManager.initDataDone)
        {
            yield return 0;
        }

        // Outside ladder mode the zone comes from the current level data; in ladder mode it comes
        // from the current ladder zone. If neither yields a zone, the ambiance step is skipped.
        ZoneData currentZone = null;

        if (!IsLadderOn)
        {
            if (dataManager.GetCurrentLevelData() != null)
            {
                currentZone = dataManager.GetCurrentLevelData().zoneData;
            }
        }
        else if(IsLadderOn)
        {
            currentZone = dataManager.GetCurrentLadderZone();
        }

        if (currentZone != null)
        {
            if (currentZone.ambiance != null)
            {
                RenderSettings.fog = currentZone.ambiance.fogActivated;
                RenderSettings.fogColor = currentZone.ambiance.fogColor;
                RenderSettings.fogDensity = currentZone.ambiance.fogDensity;
                RenderSettings.fogEndDistance = currentZone.ambiance.fogEnd;
                RenderSettings.fogStartDistance = currentZone.ambiance.fogStart;
				
				
				// The skybox material is loaded by name from Resources. With a skydome, the sky
				// object's material is swapped only if the load succeeded. Without one, the sky
				// object is hidden and the camera background colour shows instead. If no object
				// named "sky" exists, neither branch runs.
				Material 	skyAmbianceMaterial	= Resources.Load<Material>("DynamicData/Skyboxes/" + currentZone.ambiance.skyboxMaterialName);
				GameObject  sky 				= GameObject.Find("sky");
				
				if(sky != null && currentZone.ambiance.hasSkydome)
				{
					if ( skyAmbianceMaterial != null )
						sky.GetComponent<Renderer>().material = skyAmbianceMaterial;
				}
				else if(sky != null && !currentZone.ambiance.hasSkydome)
				{
						sky.SetActive(false);
						cameraRun.MCamera.backgroundColor = currentZone.ambiance.camSkyboxColor;
				}

                if (currentZone.ambiance.globalFXType != GlobalParticulesFXType.NONE)
                {
                    // DontRequireReceiver lets the message pass silently if nothing on the camera
                    // handles it.
                    cameraRun.SendMessage("ActivateGlobalFX", currentZone.ambiance.globalFXType, SendMessageOptions.DontRequireReceiver);
                }
            }

        }


        // The character is built only when a character is chosen, it has a gabarit, and
        // instantiateCharacterForTest is set; otherwise only the materials and jump/slide data are
        // assigned, while the speed setup at the end still runs.
        if (dataManager.chosen_CharacterData != null)
        {
            currentCharacter = dataManager.chosen_CharacterData;

            currentPlayerMaterial = Resources.Load("DynamicData/Players/Players/Characters/Materials/" + currentCharacter.playerMaterialName) as Material;
            if (currentCharacter.gabarit != null)
                currentPlayerbodyMat = Resources.Load("DynamicData/Players/Players/Shared/" + currentCharacter.gabarit.bodyMaterialName) as Material;

            avatarJumps.CurrentCharacter = currentCharacter;
            avatarSlides.CurrentCharacter = currentCharacter;

            if (currentCharacter.gabarit != null && dataManager.instantiateCharacterForTest)
            {

                GameObject prefab = Resources.Load<GameObject>("DynamicData/Players/Gabarits/" + currentCharacter.gabarit.prefabName);

                if (prefab != null)
                {
                    GameObject avatar = Instantiate(prefab);

                    if (avatar != null)
                    {
                        avatar.name = currentCharacter.editorName;
                        avatar.transform.parent = transform;
                        avatar.transform.localPosition = Vector3.zero;

                        animPool = avatar.GetComponent<Animator>();

                        // Root motion is off so animation clips do not move the avatar; its
                        // position stays under script control.
                        animPool.applyRootMotion = false;

                        if (currentCharacter.gabarit.type == AvatarGabaritType.FEMME)
                        {
                            animPool.runtimeAnimatorController = animatorController_woman;
                        }
                        else
                        {
                            animPool.runtimeAnimatorController = animatorController;
                        }


                        AnimSync animSync = avatar.AddComponent<AnimSync>();
                        animSync.Init(this);

                        AnimEventSoundSync syncMachine = avatar.AddComponent<AnimEventSoundSync>();
                        // The animation sound player gets its own 2D (spatialBlend 0) source
                        // routed to the Master group, with no automatic or looping playback.
                        syncMachine.mAudioSource = syncMachine.gameObject.AddComponent<AudioSource>();
                        syncMachine.mAudioSource.outputAudioMixerGroup = Master;

                        syncMachine.mAudioSource.spatialBlend = 0.0f;
                        syncMachine.mAudioSource.playOnAwake = false;
                        syncMachine.mAudioSource.loop = false;

                        syncMachine.footStepLeft_clip = footsStepLeft_audioClip;
                        syncMachine.footStepRight_clip = footsStepRight_audioClip;
                        syncMachine.jump_clip = jump_audioClip;
                        syncMachine.land_clip = land_audioClip;
                        syncMachine.jumpForward_clip = jumpForward_clip;
                        syncMachine.fearMan_Clip = fearMan_Clip;
                        syncMachine.fearWoman_Clip = fearWoman_Clip;
                        syncMachine.ladderHands_AudioClips = ladderHands_AudioClips;
                        syncMachine.dodge_AudioClips_Man = dodge_AudioClips_Man;
                        syncMachine.dodge_AudioClips_Woman = dodge_AudioClips_Woman;

                        avatar.tag = "Player";
                        avatar.layer = LayerMask.NameToLayer("Player");

						// A trigger capsule along the Y axis (direction 1), pushed 0.5 forward,
						// whose vertical centre and height come from the gabarit; the same
						// collider is handed to avatarJumps and avatarSlides below.
						CapsuleCollider collider = avatar.AddComponent<CapsuleCollider>();
						collider.center = new Vector3(0,currentCharacter.gabarit.runColliderYCenter,0.5f);
						collider.radius = 0.2f;
						collider.height = currentCharacter.gabarit.runColliderHeight;
						collider.direction = 1;
						collider.isTrigger = true;

						// Unity needs a rigidbody on one side of a collision for trigger events to
						// fire; kinematic with no gravity keeps physics from moving the avatar.
						Rigidbody rigidbody = avatar.AddComponent<Rigidbody>();
						rigidbody.isKinematic = true;
						rigidbody.useGravity = false;

						AvatarCollides avatarCollides = avatar.AddComponent<AvatarCollides>();
						avatarCollides.avatarController = this;
						avatarCollides.obstacleLayerMask = obstacleLayer;
						avatarCollides.faultObstacleLayerMask = obstacleFaultLayer;
						avatarCollides.photographLayerMask = photographLayer;

                        avatarCollides.mAudioSource = avatarCollides.gameObject.AddComponent<AudioSource>();
                        avatarCollides.mAudioSource.outputAudioMixerGroup = Master;

                        avatarCollides.mAudioSource.spatialBlend = 0.0f;

                        avatarCollides.genericHurAudioClips = genericHurAudioClips;

                        AvatarPicksUp avatarPicksUp = avatar.AddComponent<AvatarPicksUp>();
						avatarPicksUp.particles = particles;
						avatarPicksUp.scoreGUIManger = scoreGUIManager;

                        AvatarPickUpComponent = avatarPicksUp;

                        // Transform.Find with a plain name only searches direct children, so the
                        // pelvis bone must sit directly under the avatar root.
                        Transform pelvis = avatar.transform.Find("Player_bn_pelvis002");

                        FakeProjector.transform.SetParent(pelvis, false);

                        footPicksUpSystem = pelvis.gameObject.AddComponent<BodyPartCollides>();

                        avatarJumps.capsuleCollider = collider;
						avatarSlides.capsuleCollider = collider;

                        // Zipline handle meshes are searched depth-first. Each found one is hidden
                        // until EnableTyrolienne shows it and nudged slightly back on its local Z.
                        // It also gets its own instance of the spark effect as a child.
                        Tyrolienne = FindChildByName("Tyrolienne",avatar.transform);
                        if (Tyrolienne != null)
                        {
                            TyrolienneRenderer = Tyrolienne.gameObject.GetComponent<Renderer>();
                            TyrolienneRenderer.material = TyrolienneMaterial;
                            TyrolienneRenderer.enabled = false;

                            Tyrolienne.localPosition += new Vector3(0, 0, -0.01f);
							
							GameObject spark = Instantiate(Tyrolienne_FX_Prefab);
							spark_FX = spark.GetComponent<ParticleSystem>();
							spark_FX.transform.SetParent(Tyrolienne,false);
							spark_FX.transform.localPosition = new Vector3(0,0.314f,0);
                        }


                        Tyrolienne_Terrasse = FindChildByName("Tyrolienne002", avatar.transform);
                        if (Tyrolienne_Terrasse != null)
                        {
                            TyrolienneRenderer_Terrasse = Tyrolienne_Terrasse.gameObject.GetComponent<Renderer>();
                            TyrolienneRenderer_Terrasse.material = TyrolienneMaterial_Terrasse;
                            TyrolienneRenderer_Terrasse.enabled = false;

                            Tyrolienne_Terrasse.localPosition += new Vector3(0, 0, -0.01f);
						
							GameObject spark = Instantiate(Tyrolienne_FX_Prefab);
							spark_FX_Terrasse = spark.GetComponent<ParticleSystem>();
							spark_FX_Terrasse.transform.SetParent(Tyrolienne_Terrasse,false);
							spark_FX_Terrasse.transform.localPosition = new Vector3(0,0.314f,0);
                        }

                        // One monkey-bar effect instance is attached to each hand bone;
                        // PlayFx_Avatar plays them from animation events.
                        Transform leftHand = avatar.transform.FindDeepChild("Player_bn_L_hand002");

                        GameObject left = Instantiate(MonkeyBar_FX_Prefab);
                        fx_left_MonkeyBar = left.GetComponent<ParticleSystem>();


                        fx_left_MonkeyBar.transform.SetParent(leftHand, false);
                        
                        

                        Transform rightHand = avatar.transform.FindDeepChild("Player_bn_R_hand002");

                        GameObject right = Instantiate(MonkeyBar_FX_Prefab);
                        fx_right_MonkeyBar = right.GetComponent<ParticleSystem>();

                        fx_right_MonkeyBar.transform.SetParent(rightHand, false);




                        if (!dataManager.LadderMode)
                        {
                            GameObject prefabBall = Resources.Load<GameObject>("DynamicData/Players/Gabarits/Ball");
                            if (prefabBall != null)
                            {
                                currentBall = Instantiate(prefabBall);
                                currentBall.transform.parent = transform;
                                currentBall.transform.localPosition = Vector3.zero;

                                 ballMeshRenderer = currentBall.GetComponentInChildren<SkinnedMeshRenderer>();
                                 ballMeshRenderer.material = ballMaterial;

                                animPoolBall = currentBall.GetComponent<Animator>();
                                // AlwaysAnimate keeps the ball animating even when its renderer is
                                // off-screen.
                                animPoolBall.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                                animPoolBall.runtimeAnimatorController = ballAnimController;
                            }
                        }

                        // The head prefab is instantiated only as a source: ProcessBonedObject
                        // copies its skinned mesh onto the avatar's skeleton, then the instance is
                        // destroyed.
                        GameObject playerHead = (GameObject)Instantiate(Resources.Load("DynamicData/Players/Players/Characters/Meshes/" + currentCharacter.headObjectName));


                        if (playerHead != null)
						{
							SkinnedMeshRenderer smr = playerHead.GetComponentInChildren<SkinnedMeshRenderer>();
                            if (smr != null)
							{
								ProcessBonedObject(smr);

                                if (newHeadMesh != null)
                                {
                                    newHeadMesh.layer = LayerMask.NameToLayer("Player");
                                    headMeshRenderer = newHeadMesh.GetComponent<Renderer>();
                                    headMeshRenderer.material = currentPlayerMaterial;
                                }
							}
                            Destroy(playerHead);
                        }


                        // The avatar's second child is removed as the old head. DestroyImmediate
                        // removes it now rather than at the end of the frame, so the body lookup
                        // and layer pass below no longer see it.
                        Transform oldHead = avatar.transform.GetChild(1);
                        if (oldHead != null)
                        {
                            DestroyImmediate(oldHead.gameObject);
                        }

                        Transform bodyMesh = avatar.transform.FindChild(currentCharacter.gabarit.bodyMeshName);
                        if (bodyMesh != null)
                        {
                            bodyMeshRenderer = bodyMesh.GetComponent<Renderer>();
                        }
                        ChangeAvatarAppearance(currentPlayerMaterial,currentPlayerbodyMat);

						// Moves every object of the avatar that is still on Default onto the
						// Player layer, leaving objects on other layers as they are.
						SetLayerRecursive(avatar.transform, LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Default"));

                        currentAvatarObject = avatar;

                    }
                }
            }

        }

        // Fetched again here because this coroutine can finish inside Awake, before Start has
        // assigned it.
        playerDataManager = dataManager.getPlayerDataManager();

        ChangeAnimStateTrigger("RunStart");

        // Starts the run at the configured speeds; this also runs when no avatar was built.
        Speed = dataManager.runnerData.Speed;
        SwitchLaneSpeed = dataManager.runnerData.SwitchLaneSpeed;
        SwitchLaneSpeedInAir = dataManager.runnerData.SwitchLaneSpeedInAir;
        SetNewParams();

    }

    /// <summary>
    /// Only the two monkey-bar types play an effect; any other type is ignored.
    /// </summary>
    public void PlayFx_Avatar(SyncAnimation_Fx_Type _type)
    {
        switch (_type)
        {
            case SyncAnimation_Fx_Type.MONKEY_BAR_LEFT:
                fx_left_MonkeyBar.Play();
                break;

            case SyncAnimation_Fx_Type.MONKEY_BAR_RIGHT:
                fx_right_MonkeyBar.Play();
                break;
        }
    }


	/// <summary>
	/// Stops forward movement while restoring both lane-switch speeds to their configured values.
	/// </summary>
	public void ResetSpeed()
	{
		Speed = 0f;
		SwitchLaneSpeed = dataManager.runnerData.SwitchLaneSpeed;
		SwitchLaneSpeedInAir = dataManager.runnerData.SwitchLaneSpeedInAir;

		SetNewParams();
	}

    /// <summary>
    /// Jumps straight to the configured speeds with no tween, unlike SetFastForwardSpeed.
    /// </summary>
    public void RestoreSpeed_Immediately()
    {
        Speed = dataManager.runnerData.Speed;
        SwitchLaneSpeed = dataManager.runnerData.SwitchLaneSpeed;
        SwitchLaneSpeedInAir = dataManager.runnerData.SwitchLaneSpeedInAir;

        SetNewParams();
    }

    /// <summary>
    /// Starts three 2-second LeanTween value tweens from the current cached speeds to the normal or
    /// fast-forward targets. Each update writes through only while no special section is active. A
    /// tween still runs during a section, and once the section ends its later updates jump to the
    /// tween's current value.
    /// </summary>
    public void SetFastForwardSpeed(bool fastForward)
	{
		if (!fastForward)
		{
			LeanTween.value(gameObject, Speed, dataManager.runnerData.Speed, 2f).setOnUpdate( (float val) =>
			{
                if (fakeRunnerController.currentSpecialSectionType == SpecialSectionType.NONE)
                {
                    Speed = val;
                    runnerController.Speed = Speed;
                }
                
			});

			LeanTween.value(gameObject, SwitchLaneSpeed, dataManager.runnerData.SwitchLaneSpeed, 2f).setOnUpdate( (float val) =>
			{
                if (fakeRunnerController.currentSpecialSectionType == SpecialSectionType.NONE)
                {
                    SwitchLaneSpeed = val;
                    fakeRunnerController.SwitchLaneSpeed = SwitchLaneSpeed;
                }

			});

			LeanTween.value(gameObject, SwitchLaneSpeedInAir, dataManager.runnerData.SwitchLaneSpeedInAir, 2f).setOnUpdate( (float val) =>
			{
                if (fakeRunnerController.currentSpecialSectionType == SpecialSectionType.NONE)
                {
                    SwitchLaneSpeedInAir = val;
                    fakeRunnerController.SwitchLaneSpeedInAir = SwitchLaneSpeedInAir;
                }

			});
		}
		else
		{
			LeanTween.value(gameObject, Speed, dataManager.runnerData.FastForwardSpeed, 2f).setOnUpdate( (float val) =>
			{
                if (fakeRunnerController.currentSpecialSectionType == SpecialSectionType.NONE)
                {
                    Speed = val;
                    runnerController.Speed = Speed;
                }

			});

			LeanTween.value(gameObject, SwitchLaneSpeed, dataManager.runnerData.FastForwardSwitchLaneSpeed, 2f).setOnUpdate( (float val) =>
			{
                if (fakeRunnerController.currentSpecialSectionType == SpecialSectionType.NONE)
                {
                    SwitchLaneSpeed = val;

                    fakeRunnerController.SwitchLaneSpeed = SwitchLaneSpeed;
                }

			});

			LeanTween.value(gameObject, SwitchLaneSpeedInAir, dataManager.runnerData.FastForwardSwitchLaneSpeed, 2f).setOnUpdate( (float val) =>
			{
                if (fakeRunnerController.currentSpecialSectionType == SpecialSectionType.NONE)
                {
                    SwitchLaneSpeedInAir = val;
                    fakeRunnerController.SwitchLaneSpeedInAir = SwitchLaneSpeedInAir; ;
                }

			});
		}
	}

    /// <summary>
    /// Returns the copied head object built by ProcessBonedObject, or null if no head was built.
    /// </summary>
    public GameObject GetCurrentHead()
    {
        return newHeadMesh;
    }

    // https://forum.unity3d.com/threads/transferring-a-skinned-mesh.238946/#post-1542410
    void ProcessBonedObject(SkinnedMeshRenderer ThisRenderer)
	{
		newHeadMesh = new GameObject(ThisRenderer.gameObject.name);
		newHeadMesh.transform.parent = transform;
		SkinnedMeshRenderer NewRenderer = newHeadMesh.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		NewRenderer.quality = SkinQuality.Bone4;
		Transform[] MyBones = new Transform[ThisRenderer.bones.Length];
		for ( var i = 0; i < ThisRenderer.bones.Length; i++)
		{
			MyBones[i] = FindChildByName(ThisRenderer.bones[i].name, transform);
		}
		NewRenderer.bones = MyBones;
		NewRenderer.sharedMesh = ThisRenderer.sharedMesh;
		NewRenderer.materials = ThisRenderer.materials;
	}

	// https://forum.unity.com/threads/transferring-a-skinned-mesh.238946/#post-1542410
	Transform FindChildByName(string ThisName, Transform ThisGObj)
	{
		if (ThisGObj.name == ThisName)
		{
			return ThisGObj.transform;
		}
		foreach (Transform child in ThisGObj)
		{
			Transform FoundChild = FindChildByName(ThisName, child);
			if (FoundChild != null)
				return FoundChild;
		}
		return null;
	}

	/// <summary>
	/// Restores the character's own head and body materials.
	/// </summary>
	public void ResetAvatarAppearance()
	{
		ChangeAvatarAppearance(currentPlayerMaterial,currentPlayerbodyMat);
	}

	/// <summary>
	/// Each renderer is optional; a null head or body renderer is simply skipped.
	/// </summary>
	public void ChangeAvatarAppearance(Material headMaterial,Material bodyMaterial)
	{
		if(headMeshRenderer != null)
		{
			headMeshRenderer.material = headMaterial;
		}
		if(bodyMeshRenderer != null)
		{
			bodyMeshRenderer.material = bodyMaterial;
		}
	}

	public void EnableBallMesh(bool enable)
	{
		ballMeshRenderer.enabled = enable;
	}

	/// <summary>
	/// Only objects whose layer equals whereLayer are changed, but recursion continues through
	/// every child. For example, with whereLayer Default, a child on a UI layer keeps its layer
	/// while its Default children still switch.
	/// </summary>
	public static void SetLayerRecursive(Transform tr, int layer,int whereLayer)
	{
		GameObject go = tr.gameObject;
		if(go.layer == whereLayer)
		{
			go.layer = layer;
		}

		foreach(Transform child in tr)
		{
			SetLayerRecursive(child,layer,whereLayer);
		}
	}

	/// <summary>
	/// Pushes the three cached speeds to the runner controllers; call it after changing them so the
	/// change takes effect.
	/// </summary>
	public void SetNewParams()
	{
		runnerController.Speed = Speed;
		fakeRunnerController.SwitchLaneSpeed = SwitchLaneSpeed;
		fakeRunnerController.SwitchLaneSpeedInAir = SwitchLaneSpeedInAir;
	}

	/// <summary>
	/// Reads runnerController directly, because coroutines such as DecreasePlayerSpeed change its
	/// speed without touching the cached Speed field.
	/// </summary>
	public float GetCurrentSpeed() {
		return runnerController.Speed;
	}

	/// <summary>
	/// These wrappers forward to the avatar Animator (animPool) or the ball Animator
	/// (animPoolBall), using the given parameter name as is.
	/// </summary>
	public void ChangeAnimStateTrigger(string state)
	{
		animPool.SetTrigger(state);
	}

     public void ChangeAnimBallStateTrigger(string state)
    {
        animPoolBall.SetTrigger(state);
    }

	public void ResetAnimStateTrigger(string trigger)
	{
		animPool.ResetTrigger(trigger);
	}

     public void ResetAnimBallStateTrigger(string trigger)
    {
        animPoolBall.ResetTrigger(trigger);
    }

	public void ChangeAnimStateInt(string state, int value)
	{
		animPool.SetInteger(state,value);
	}

    public void ChangeBallAnimStateInt(string state, int value)
    {
        animPoolBall.SetInteger(state, value);
    }

    public void ChangeAnimStateBool(string state, bool value)
    {
        animPool.SetBool(state, value);
    }

    public void PlayAnimOverride( string state)
    {
        animPool.Play(state);
    }

    /// <summary>
    /// Keeps the avatar afraid for one second, then re-enables fault counting and clears the
    /// animator flag. Overlapping runs each clear these at their own end.
    /// </summary>
    private IEnumerator WaitTillEndOfAfraid()
    {
        IsAfraid = true;

        yield return new WaitForSeconds(1);

        IsAfraid = false;
        canHaveFault = true;

        animPool.SetBool("IsAfraid", false);
    }

    /// <summary>
    /// Shows mrBoo for 15 seconds; if the player is dead by then, it stays shown.
    /// </summary>
    private IEnumerator EndlessBoo_Appears()
    {
        mrBoo.OnEnable_MrBoo(true);

        yield return new WaitForSeconds(15);

        if (!IsDead)
        {
            mrBoo.ResetMrBoo();
            mrBoo.OnEnable_MrBoo(false);
        }
    }


    /// <summary>
    /// Sets MoveStop first, which blocks every Can* query, while IsDead is only set after the
    /// slowdown. The slowdown lasts decreaseSpeedDuration_MrBoo to reach speed 0, followed by a
    /// wait of decreaseSpeedDuration × 0.25 (0.25 s with the default 1). RetryOldSpeed takes the
    /// configured speed, not the current one.
    /// </summary>
    IEnumerator StopRunningAndMeetsMrBoo()
    {
        MoveStop = true;
        timeManager.PauseRun();
        animPool.SetBool("Run-Fault-Stop", true);
        RetryOldSpeed = dataManager.runnerData.Speed;
        runnerController.ldChecker.DeactivateMovingObjects(true);

        LandAndWait(false);

        if (IsLadderOn)
        {
            mrBoo.OnPlayerMeetsMrBoo(true);
        }

        scoreGUIManager.OnPlayerDies();
        runBonusManager.OnPlayerDies();

        avatarSlides.StopAllCoroutines();
        avatarJumps.Dies();


        yield return StartCoroutine(DecreasePlayerSpeed(decreaseSpeedDuration_MrBoo, 0));

        cameraRun.OnPlayerTakesCarton(false);

        yield return new WaitForSeconds(decreaseSpeedDuration * 0.25f);

        // With a continue available, the run resumes from this position after UseContinue's delay;
        // otherwise the player is marked dead and the game-over screen follows.
        if (runBonusManager.HasContinue)
            StartCoroutine("UseContinue");
        else
        {
            IsDead = true;

            if (!dataManager.LadderMode)
            {
                HurtPlayer();
            }

            StartCoroutine("TestRelaunchGameOnDead");
        }
    }

    /// <summary>
    /// The "Tuto" tag plays the fault reaction but skips counting, score and mrBoo. Faults are also
    /// ignored while shielded under a SUPER_START or FAST_FORWARD power-up.
    /// </summary>
    public void SetRunningFault(string tagName)
	{
        if(tagName == "Tuto")
        {
            StartCoroutine(WaitTillEndOfAfraid());
			animPool.SetTrigger("Run-Fault");
			cameraShake.OnSmallShake();

            return;
        }

        if (isShielded && avatarPowerUpManager.CurrentPowerUp != null)
            if (avatarPowerUpManager.CurrentPowerUp.type == BonusType.SUPER_START || avatarPowerUpManager.CurrentPowerUp.type == BonusType.FAST_FORWARD)
            {
                return;
            }
			
        // A fault counts only if the player is alive, the previous afraid window has ended, and
        // the player is not mid-jump.
        if (!IsDead && canHaveFault && !IsJumping())
        { 
			nbFault += 1; 
			canHaveFault = false;

			if (OnFearObstacle != null) {
				OnFearObstacle(nbFault);
			}

            // In ladder mode each counted fault restarts mrBoo's 15-second appearance and adds to
            // its count. Once that count reaches 2, the run stops.
            if (!IsDead && IsLadderOn && mrBoo != null)
            {
                StartCoroutine(EndlessBoo_Appears());
                mrBoo.AddFault();
                if (mrBoo.NbFault >= 2)
                {
                    StartCoroutine(StopRunningAndMeetsMrBoo());
                }
            }

            StartCoroutine(WaitTillEndOfAfraid());
			animPool.SetBool("IsAfraid", true);
			animPool.SetTrigger("Run-Fault");
			cameraShake.OnSmallShake();
			AnimalsLooseMoneyParticleSystem.Play();
			// Applies runnerData.RemoveMoney_WhenAnimal_Qty through AddScore, then refreshes the
			// score display at the avatar's position.
			scoreManager.AddScore(dataManager.runnerData.RemoveMoney_WhenAnimal_Qty);
			scoreGUIManager.UpdateScore(mTransform.position);
		}
	}
		
	/// <summary>
	/// Clears the dead and stopped flags right away and starts the touch-to-start effect, while
	/// WaitABitForRestart resets the animator and restarts the run.
	/// </summary>
	public void RetryFromPosition()
	{
		IsDead = false;
		MoveStop = false;
        AwaitingEffectNeeded = true;
        awaitingTouchGUI.StartEffect();
		StartCoroutine(WaitABitForRestart());

        if (mrBoo != null && IsLadderOn)
        {
            mrBoo.OnPlayerMeetsMrBoo(false);
        }
	}

    /// <summary>
    /// Raises isShielded, which this coroutine does not clear. It resets the death animator state
    /// and the camera, then waits 0.5 s before restarting jumps and the runner's starter.
    /// </summary>
    private IEnumerator WaitABitForRestart()
    {
        isShielded = true;

        animPool.SetInteger("HurtAnimType", 0);
        animPool.SetBool("IsDead", false);
        animPool.SetBool("Run-Fault-Stop", false);

        cameraRun.OnPlayerRunAgain(false, 1.0f);
        cameraRun.ResetHeightDamping();
        ChangeAnimStateTrigger("RunStart");

        WaitForRetry = true;

        yield return new WaitForSeconds(0.5f);

        avatarJumps.Retries();

        runnerController.startRun = false;
        runnerController.ReactivateStarter();
		
    }

	/// <summary>
	/// Shows the invincible material for 3 seconds. The shield is then dropped unless
	/// INVULNERABILITY, SHIELD or FAST_FORWARD is active at that moment. The normal look returns
	/// unless INVULNERABILITY is active.
	/// </summary>
	private IEnumerator SetInvincibleAfterRetry()
    {
        WaitForRetry = false;
        // Indicates whatever the player is, we want him/her to
        // be invincible for a few seconds.
        isShielded = true;

		ChangeAvatarAppearance(avatarPowerUpManager.invincibleMaterial,avatarPowerUpManager.invincibleMaterial);
		yield return new WaitForSeconds(3);

		if (avatarPowerUpManager.CurrentPowerUp == null || (avatarPowerUpManager.CurrentPowerUp.type != BonusType.INVULNERABILITY && avatarPowerUpManager.CurrentPowerUp.type != BonusType.SHIELD && avatarPowerUpManager.CurrentPowerUp.type != BonusType.FAST_FORWARD))
        {
            isShielded = false;
        }

		if (avatarPowerUpManager.CurrentPowerUp == null || avatarPowerUpManager.CurrentPowerUp.type != BonusType.INVULNERABILITY)
			ResetAvatarAppearance();
    }

    /// <summary>
    /// Linearly interpolates runnerController.Speed from its value at the start to `to`, once per
    /// frame using Time.time. For example, 12 to 0 over 1 s gives 9 at 0.25 s. A zero duration
    /// skips the loop, and the final assignment lands exactly on `to`.
    /// </summary>
    private IEnumerator DecreasePlayerSpeed(float duration, float to)
    {
        float timer = Time.time;
        float speed = runnerController.Speed;

        while (Time.time - timer < duration)
        {
            runnerController.Speed = Mathf.Lerp(speed, to, (Time.time - timer) / duration);
            yield return 0;
        }

        runnerController.Speed = to;
    }

    /// <summary>
    /// Same linear ramp but upward from `from` (default 0) to `to`; clearing MoveStop at the end is
    /// what lets the Can* queries pass again.
    /// </summary>
    IEnumerator IncreasePlayerSpeed(float duration, float to, float from = 0)
    {
        float timer = Time.time;
        float speed = to;

        while (Time.time - timer < duration)
        {
            runnerController.Speed = Mathf.Lerp(from, speed, (Time.time - timer) / duration);
            yield return 0;
        }

        runnerController.Speed = to;
        MoveStop = false;
    }

    /// <summary>
    /// Looks up the target speed and ramp duration for the section type; any type not listed ramps
    /// to 0 over 1 second.
    /// </summary>
    public IEnumerator DecreasePlayerSpeed_SpecialSection(SpecialSectionType _type)
    {
        float speedToReach = 0;
        float duration = 1f;

        switch (_type)
        {
            case SpecialSectionType.CORDS_LADDER:
                speedToReach = dataManager.runnerData.SectionSpecialSpeed_CordsLadder;
                duration = dataManager.runnerData.SectionSpecialDuration_CordsLadder;
                break;

            case SpecialSectionType.TYROLIENNE:
            case SpecialSectionType.TYROLIENNE_TERRASSE:
                speedToReach = dataManager.runnerData.SectionSpecialSpeed_Tyrolienne;
                duration = dataManager.runnerData.SectionSpecialDuration_Tyrolienne;
                break;

            case SpecialSectionType.SMASHING_PILLARS:
                speedToReach = dataManager.runnerData.SectionSpecialSpeed_SmashingPillars;
                duration = dataManager.runnerData.SectionSpecialDuration_SmashingPillars;
                break;

            case SpecialSectionType.CORRIDOR_SEWERS:
                speedToReach = dataManager.runnerData.SectionSpecialSpeed_Halloween;
                duration = dataManager.runnerData.SectionSpecialDuration_Halloween;
                break;

            case SpecialSectionType.ROULEAU:
                speedToReach = dataManager.runnerData.SectionSpecialSpeed_Rouleau;
                duration = dataManager.runnerData.SectionSpecialDuration_Rouleau;
                break;

            case SpecialSectionType.BALANCOIRE:
                speedToReach = dataManager.runnerData.SectionSpecialSpeed_Balancoire;
                duration = dataManager.runnerData.SectionSpecialDuration_Balancoire;
                break;
        }

        yield return StartCoroutine(DecreasePlayerSpeed(duration, speedToReach));
    }


    /// <summary>
    /// Does nothing once the level is completed, so the end-of-level slowdown is not undone.
    /// Otherwise it ramps back to the configured speed from 0, or from 11 on a BALANCOIRE section,
    /// and clears MoveStop.
    /// </summary>
    public IEnumerator RestorePlayerSpeed_SpecialSection(SpecialSectionType _type, float _duration = 1)
    {
        if (LevelIsCompleted)
        {
            yield break;
        }

        float speedToReach = dataManager.runnerData.Speed;
        float from = 0;

        if (_type == SpecialSectionType.BALANCOIRE)
        {
            from = 11;
        }

        yield return StartCoroutine(IncreasePlayerSpeed(_duration, speedToReach, from));
    }

    /// <summary>
    /// Ramp durations in seconds; decreaseSpeedDuration is used here only as a quarter-length pause
    /// before death and end-of-level handling.
    /// </summary>
    public float decreaseSpeedDuration = 1f;
    public float decreaseSpeedDuration_MrBoo = 0.5f;
    public float decreaseSpeedDurationForEndOfLevel = 1f;
    public float increaseSpeedDurationForTricksZone = 1f;

    /// <summary>
    /// A fatal hit. GodModeOn ignores it entirely. If MoveStop is already set, the player is just
    /// marked dead at the configured speed. Otherwise, if the player is alive, it runs the full
    /// death: power-up stopped, speed saved, shake, hurt animation, then a continue or game over.
    /// If already dead and not stopped, only the shared steps run.
    /// </summary>
    public void StopsRunningAndMeetObstacle(string tagName)
	{
		if(dataManager.GodModeOn)
		{
			return;
		}

		scoreGUIManager.OnPlayerDies();
		animPool.SetBool("IsSliding", avatarSlides.IsSliding());       
		runBonusManager.OnPlayerDies();

		timeManager.PauseRun();

		runnerController.ldChecker.DeactivateMovingObjects(true);

		LandAndWait(false);

        // mrBoo hears about the obstacle only in ladder mode and only on the first fatal hit.
        if (mrBoo != null && IsLadderOn && !IsDead)
        {
            mrBoo.OnPlayerMeetsAnObstacle(tagName);
        }
		

		if(MoveStop)
		{
			IsDead = true;
			RetryOldSpeed = dataManager.runnerData.Speed;
			runnerController.Speed = 0;
			cameraRun.OnPlayerDies(false);
            avatarSlides.StopAllCoroutines();
            avatarJumps.Dies();
		}
		else if(!IsDead)
		{
			IsDead = true;

			if(avatarPowerUpManager != null)
			{
				avatarPowerUpManager.StopPowerUp();
			}

			RetryOldSpeed = runnerController.Speed;
			runnerController.Speed = 0;
			cameraShake.OnShake();
			cameraRun.OnPlayerDies(false);
            avatarSlides.StopAllCoroutines();
            avatarJumps.Dies();
			
			CollisionAnimationType collisionAnimType;
			
			// For example, "ObstacleFallBackward" selects BACKWARD, and "RedCard" or
			// "ObstacleFallNormal" falls to NORMAL.
			switch(tagName)
			{
				case TAG_FORWARD_ANIM:
					collisionAnimType = CollisionAnimationType.FORWARD;
					break;
				case TAG_BACKWARD_ANIM:
					collisionAnimType = CollisionAnimationType.BACKWARD;
					break;
				case TAG_BURN:
					collisionAnimType = CollisionAnimationType.BURN;
					break;
				default:
					collisionAnimType = CollisionAnimationType.NORMAL;
					break;
			}
            // Notifies the camera of the death a second time after 0.5 s.
            StartCoroutine("WaitForEndOfShake");
			animPool.SetInteger("HurtAnimType", (int)collisionAnimType);
			animPool.SetBool("IsDead", true);

            if (runBonusManager.HasContinue)
                StartCoroutine("UseContinue");
            else
            {
                if (!dataManager.LadderMode)
                {
                    // Outside ladder mode the character is marked hurt only when the objectives
                    // result is below 1.
                    if (objectivesManager.SendObjectivesResult() < 1)
                    {
                        HurtPlayer();
                    }
                }

                StartCoroutine("TestRelaunchGameOnDead");
            }
		}

		
	}

    [HideInInspector]
    public bool LevelIsCompleted = false;

    /// <summary>
    /// Sets LevelIsCompleted first so section speed restores are skipped, then polls once a second
    /// until no special section is active. It stops the run, plays the win sound and slows to 0.
    /// Outside ladder mode it shows passPartout for 3 seconds, then saves the result and starts the
    /// wind transition. That transition's onScreenObscured lands in TransitionKit_onScreenObscured.
    /// </summary>
    public IEnumerator OnLevelCompleted()
    {
        LevelIsCompleted = true;

        while (fakeRunnerController.IsOnSpecialSection())
        {
            yield return new WaitForSeconds(1f);
        }

        avatarPowerUpManager.StopPowerUp();

        MoveStop = true;
        animPool.SetBool("ReachedEndOfLevel", true);
        avatarSlides.StopAllCoroutines();
        avatarJumps.Dies();
        LandAndWait(false);
        runBonusManager.OnPlayerDies();

        dataManager.musicController.stopSound();

        yield return new WaitForSeconds(0.6f);

        if (playerDataManager.IsSoundOn())
        {
            actionAudioSource.PlayOneShot(winner_clip);
        }


        cameraRun.OnPlayerEndLevel(true);

        yield return StartCoroutine(DecreasePlayerSpeed(decreaseSpeedDurationForEndOfLevel, 0));

		runnerController.Speed = 0;

        if (!dataManager.LadderMode && passPartout != null)
        {
            passPartout.OnEnable_PassePartout();
            yield return new WaitForSeconds(3);
        }

        yield return new WaitForSeconds(decreaseSpeedDuration * 0.25f);

		runnerController.StopUpdate = true;
        IsDead = true;
        scoreGUIManager.OnPlayerDies();
        runBonusManager.OnPlayerDies();

        // -80 dB is the mixer's floor, which silences that group.
        AnnoyingSounds.audioMixer.SetFloat("Volume_AnnoyingSounds", -80);

        if (!dataManager.LadderMode)
        {
            playerDataManager.SaveLevelCleared(objectivesManager.SendObjectivesResult(), false);

            yield return new WaitForSeconds(1);

            WindTransition wind = new WindTransition()
            {
                duration = 1,
                size = 0.3f,
                windVerticalSegments = 150
            };

            TransitionKit.instance.transitionWithDelegate(wind);
        }
    }

    /// <summary>
    /// Stores the mini-game result for BackToGame and hides the mini-game before the result
    /// animation plays.
    /// </summary>
    public void OnMiniGameCompleted(bool _success)
    {
        miniGameIsSuccessful = _success;
        MiniGame_EndOfLevel.SetActive(false);

        StartCoroutine(BackToGame());
    }

    bool miniGameIsSuccessful;

    public GameObject MiniGame_EndOfLevel;
    public GameManager MiniGame_EndOfLevel_GameManager;

    public GameObject HudCanvas;

    /// <summary>
    /// These handlers stay subscribed while this component is enabled, so any TransitionKit
    /// transition that obscures the screen in that time switches to the mini-game.
    /// </summary>
    void OnEnable()
    {
        TransitionKit.onScreenObscured += TransitionKit_onScreenObscured;
        TransitionKit.onTransitionComplete += TransitionKit_onTransitionComplete;
    }

    void OnDisable()
    {
        TransitionKit.onScreenObscured -= TransitionKit_onScreenObscured;
        TransitionKit.onTransitionComplete -= TransitionKit_onTransitionComplete;

        // Removing a delegate that is not subscribed has no effect, so these lines are harmless if
        // the comeBackToGame handlers were never added.
        TransitionKit.onScreenObscured -= TransitionKit_onScreenObscured_comeBackToGame;
        TransitionKit.onTransitionComplete -= TransitionKit_onTransitionComplete_comeBackToGame;
    }

    /// <summary>
    /// Plays the victory or defeat animation and clip, waits 3 or 3.5 seconds, then restores the
    /// HUD and shows the game-over screen with the mini-game result.
    /// </summary>
    IEnumerator BackToGame()
    {
        passPartout.OnPlayerResults(miniGameIsSuccessful);

        if (miniGameIsSuccessful)
        {
            animPool.SetBool("Victory", true);
            if(playerDataManager.IsSoundOn())
                AudioSource.PlayClipAtPoint(Victory_Riddle,mTransform.position);

            yield return new WaitForSeconds(3);

        }
        else
        {
            animPool.SetBool("Defeat", true);
            if (playerDataManager.IsSoundOn())
                AudioSource.PlayClipAtPoint(Defeat_Riddle, mTransform.position);

            yield return new WaitForSeconds(3.5f);
        }


        HudCanvas.SetActive(true);

        gameOverManager.DisplayGameOver(miniGameIsSuccessful, false);
    }

    void TransitionKit_onTransitionComplete_comeBackToGame()
    {
        StartCoroutine(BackToGame());
    }

    void TransitionKit_onScreenObscured_comeBackToGame()
    {
        MiniGame_EndOfLevel.SetActive(false);
    }

    void TransitionKit_onTransitionComplete()
    {

    }

    /// <summary>
    /// Runs while the transition covers the screen: hides the HUD, shows the end-of-level mini-game
    /// and loads it with the current level data.
    /// </summary>
    void TransitionKit_onScreenObscured()
    {
        HudCanvas.SetActive(false);
        MiniGame_EndOfLevel.SetActive(true);

        MiniGame_EndOfLevel_GameManager.LoadLevelData( dataManager.GetCurrentLevelData() );
    }

    /// <summary>
    /// Gives the continue UI 4 seconds, then consumes the continue and restarts from the current
    /// position.
    /// </summary>
    IEnumerator UseContinue()
    {
        yield return new WaitForSeconds(4);

        runBonusManager.StopContinue();

        RetryFromPosition();
    }

    /// <summary>
    /// Stamps the character as hurt using the time manager's unbiased time and saves it;
    /// UnHurtPlayer reverses both steps.
    /// </summary>
    public void HurtPlayer()
    {
        currentCharacter.Hurt(timeManager.GetUnbiasedTime());
        playerDataManager.SavePlayerHurt(currentCharacter);
    }

    public void UnHurtPlayer()
    {
        currentCharacter.StopHurt();
        playerDataManager.SavePlayerPlayable(currentCharacter);
    }

	/// <summary>
	/// Each passed obstacle lets the power-up manager advance its current power-up.
	/// </summary>
	public void PassObstacle(GameObject obstacle)
	{
		avatarPowerUpManager.ProcessPowerUp();
	}

	IEnumerator WaitForEndOfShake() {
		yield return new WaitForSeconds(0.5f);
		cameraRun.OnPlayerDies(false);
	}

	/// <summary>
	/// MoveStop is set before the coroutine so the Can* queries fail at once; the call does nothing
	/// if the player is already dead.
	/// </summary>
	public void StopsRunningAndEndOfLevel()
	{
		if (!IsDead)
		{		
			MoveStop = true;

			StartCoroutine (PlayEndOfLevel(true));
		}
	}

    /// <summary>
    /// The same shutdown as OnLevelCompleted without the section wait, music stop, win sound,
    /// passPartout or scene transition; passing false skips the slowdown.
    /// </summary>
    IEnumerator PlayEndOfLevel(bool decreasePlayerSpeed)
    {
        avatarPowerUpManager.StopPowerUp();

        MoveStop = true;
        animPool.SetBool("ReachedEndOfLevel", true);
        avatarSlides.StopAllCoroutines();
        avatarJumps.Dies();
        LandAndWait(false);
        runBonusManager.OnPlayerDies();

        yield return new WaitForSeconds(0.6f);

        cameraRun.OnPlayerEndLevel(true);

        if (decreasePlayerSpeed)
        {
            yield return StartCoroutine(DecreasePlayerSpeed(decreaseSpeedDurationForEndOfLevel, 0));
        }

        yield return new WaitForSeconds(decreaseSpeedDuration * 0.25f);

        runnerController.StopUpdate = true;
        IsDead = true;
        scoreGUIManager.OnPlayerDies();
        runBonusManager.OnPlayerDies();

        if (!dataManager.LadderMode)
        {
    
            playerDataManager.SaveLevelCleared(objectivesManager.SendObjectivesResult(), false);
           
        }
    }

	/// <summary>
	/// Waits 3 seconds in ladder mode or 1 second otherwise, clears the slide flag, then shows the
	/// game-over screen as a loss.
	/// </summary>
	private IEnumerator TestRelaunchGameOnDead()
    {
		if(IsLadderOn)
		{
			yield return new WaitForSeconds(3);
		}
		else
		{
			yield return new WaitForSeconds(1);
		}
        animPool.SetBool("IsSliding", false);
        gameOverManager.DisplayGameOver(false, true);
	}

	/// <summary>
	/// Reloads the scene at build index 0.
	/// </summary>
	public void Restart() {
		Application.LoadLevel(0);
	}
	

	public bool CanSwitchLane()
	{	
		return !IsDead && !MoveStop ;
	}

	public bool CanJump()
	{
		return !IsDead && !MoveStop && avatarJumps.CanJump() ;
    }

    public bool CanJumpRightAfter()
    {
        return !IsDead && !MoveStop && avatarJumps.CanJumpRightAfter();
    }

    public bool IsJumping()
	{
		return avatarJumps.IsJumping() ;
	}

	public bool IsInTheAir()
	{
		return avatarJumps.IsInTheAir() ;
	}

	/// <summary>
	/// Falling is still allowed while stopped if the fake runner is in its tutorial jump.
	/// </summary>
	public bool CanFall()
	{
		return !IsDead && (!MoveStop || fakeRunnerController.tutoJump) && avatarJumps.CanFall() ;
	}

	/// <summary>
	/// Landing is refused when a slide is currently possible.
	/// </summary>
	public bool CanLand()
	{
		return !IsDead && !MoveStop && avatarJumps.CanLand() && !avatarSlides.CanSlide();;
	}

	public Vector3 GetFallOffset()
	{
		return avatarJumps.FallOffset ;
	}

	public Vector3 GetDeathOffset()
	{
		return avatarJumps.DeathOffset;
	}

	public Vector3 GetJumpOffset()
	{
		return avatarJumps.JumpOffset;
	}

    bool _runnerInPause = false;


    public bool IsRunnerInPause
    {
        get { return _runnerInPause; }
        set { _runnerInPause = value; }
    }

	/// <summary>
	/// Lands the avatar, marks the pause, stops slides and forwards the pause to the camera;
	/// SendMessage without options expects a receiver there.
	/// </summary>
	private void OnRunnerPause()
    {
        LandAndWait(true);
        IsRunnerInPause = true;
        avatarSlides.StopAllCoroutines();
        cameraRun.SendMessage("OnRunnerPause");

        ChangeAnimStateTrigger("RunStart");
    }

    /// <summary>
    /// Does not resume movement itself: it re-arms the runner's starter and shows the
    /// touch-to-start effect.
    /// </summary>
    private void OnRunnerResume()
    {

        AwaitingEffectNeeded = true;
        runnerController.ReactivateStarter();
        awaitingTouchGUI.StartEffect();

        IsRunnerInPause = false;
    }

    public void SetInAir(bool isInAir)
    {
        avatarJumps.SetInAir(isInAir);
    }

    public bool IsFalling()
    {
        return avatarJumps.IsFalling();
    }


    public void Land()
    {
        avatarJumps.Land();
    }

	/// <summary>
	/// StopCoroutine with a name only stops coroutines started by that name, which is how Jump and
	/// Fall start "DoJump" and "Fall". Resetting Slide-Start keeps a queued slide from firing after
	/// landing.
	/// </summary>
	public void LandAndWait(bool playRunStart)
	{
		avatarJumps.StopCoroutine("DoJump");
		avatarJumps.StopCoroutine("Fall");
		avatarSlides.StopSlides();
		avatarJumps.CancelJump(false);
		animPool.ResetTrigger("Slide-Start");

		if(playRunStart)
		{
			ChangeAnimStateTrigger("RunStart");
		}
	}

	/// <summary>
	/// Cancels the jump in its faster mode and goes straight into a slide.
	/// </summary>
	public void LandFaster()
	{
		avatarJumps.StopCoroutine("DoJump");
		avatarJumps.StopCoroutine("Fall");
		avatarJumps.CancelJump(true);
		avatarSlides.StartCoroutine("DoSlide");
	}

	/// <summary>
	/// Stops any slide and the rising jump before starting the fall, so the two jump coroutines do
	/// not run together.
	/// </summary>
	public void Fall()
	{
		avatarSlides.StopSlides();
		avatarJumps.StopCoroutine("DoJump");
		avatarJumps.StartCoroutine("Fall");
	}

	public void Jump()
	{
		avatarSlides.StopSlides();
		avatarJumps.StartCoroutine("DoJump");
	}

	public bool IsSliding()
	{
		return avatarSlides.IsSliding( );
	}

	/// <summary>
	/// Sliding requires being grounded; CanLandFaster is the in-air counterpart, which cancels the
	/// jump and slides.
	/// </summary>
	public bool CanSlide()
	{
		return !IsDead && !MoveStop && avatarSlides.CanSlide() && !IsJumping() && !IsInTheAir();
	}

	public bool CanLandFaster(){
		return !IsDead && !MoveStop && avatarSlides.CanSlide() && IsInTheAir();
	}

	public void Slides()
	{
		avatarSlides.StartCoroutine("DoSlide");
	}

	public bool IsDead
	{
		get { return mDead; }
		set { mDead = value; }
	}

	public bool MoveStop
	{
		get { return mStopMove; }
		set { mStopMove = value; }
	}

	public bool IsSwitchingLane
	{
		get { return mSwitchingLane; }
		set { mSwitchingLane = value; }
	}
}
