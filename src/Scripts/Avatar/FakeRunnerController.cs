/*
 * Turns the runner's input into avatar actions on every frame: jump, lane switch, slide, fall and
 * landing. Lanes are Target_RunnerMetaData nodes that link to their left and right neighbours. A
 * switch tweens DummyTarget to the neighbour's local position, and UpdatePosition copies
 * DummyTarget into the avatar. mSwitchingDirection stays nonzero until the tween finishes, which
 * blocks further switches. SetNewSpecialSection changes which inputs work and sets up the camera,
 * pickup colliders and speed. The class raises events when obstacles are dodged and when special
 * sections end.
 */
using UnityEngine;
using System.Collections;

using FluffyUnderware.Curvy.Controllers;
using HUD;

public class FakeRunnerController : MonoBehaviour
{
    [HideInInspector]
    public FakeRunnerLaneStatus CurrentRunLaneStatus;

    public AvatarObstacleDetector ObstacleDetector;

    public AudioSource actionAudioSource;
    public AudioClip[] switchLaneSounds;
    public AudioClip switchImpossible;

    public AvatarController AvatarController;
    public SplineController SplineController;

    InputManager inputManager;
    bool canSwitchDirAtStart;
    bool init_complete;

    public bool tutoSwitchLane;
    public float tutoSwitchLaneValue;
    public bool tutoJump;

    [HideInInspector]
    public SpecialSectionType currentSpecialSectionType;

    //SETUP LANE VAR
    public float SwitchLaneSpeed = 2f;
    public float SwitchLaneSpeedInAir = 2f;
    public float SwitchTime = 0.25f;

    /// <summary>
    /// Raised 1.5 s after a special section is left, with the running count of sections left.
    /// </summary>
    public delegate void SpecialSectionUpdate(float value);
    public event SpecialSectionUpdate OnNewSpecialSection;

    /// <summary>
    /// Raised once for each counted close dodge, with the running total of dodges.
    /// </summary>
    public delegate void ObstacleDodgingUpdate(float value);
    public event ObstacleDodgingUpdate OnDodgeNewObstacle;

    int nbDodgedObstacles;

    public ParticleSystem DodgeParticles;

    /// <summary>
    /// The avatar starts on InitialTarget's lane, with DummyTarget placed on it.
    /// </summary>
    void Awake()
    {
        currentTarget = InitialTarget;
        DummyTarget.localPosition = InitialTarget.mTransform.localPosition;

        inputManager = InputManager.GetInstance();
    }

    /// <summary>
    /// Update does nothing until this has been called.
    /// </summary>
    public void Init_NewRun()
    {
        StartCoroutine(WaitForStartSwitch());
        init_complete = true;
    }

    bool canAutoChange = true;
    /// <summary>
    /// After a forced lane change, further forced changes are ignored for 1 s.
    /// </summary>
    IEnumerator AutoChangeLane_Cooldown()
    {
        canAutoChange = false;
        yield return new WaitForSeconds(1f);
        canAutoChange = true;
    }

    void Update()
    {
        if (!init_complete)
            return;

        if(AvatarController.scoreGUIManager.IsOnPause)
        {
            return;
        }

        // Jump is checked before lane switching, and both come before slide, fall and landing.
        Try_Jump();
        Try_SwitchLane();
        
        // A tutorial switch goes in the sign of tutoSwitchLaneValue. SwitchTo clears
        // tutoSwitchLane, so each request switches once. If there is no neighbour on that side,
        // the request stays set and is tried again every frame.
        if(tutoSwitchLane)
        {
            if(tutoSwitchLaneValue > 0 && currentTarget.RightDirection != null)
            {
                mSwitchingDirection = 1;
                SwitchTo(currentTarget.RightDirection);
            }
            else if(tutoSwitchLaneValue < 0 && currentTarget.LeftDirection != null)
            {
                mSwitchingDirection = -1;
                SwitchTo(currentTarget.LeftDirection);
            }
        }

        Try_Slide();
        Try_Fall();

        // Landing happens once the jump phase is over and AvatarController allows it.
        if (!AvatarController.IsJumping() && AvatarController.CanLand())
        {
            AvatarController.Land();
        }
    }

    public void UpdatePosition()
    {
        Avatar.position = DummyTarget.position;
        // Position follows the tweened dummy, while rotation follows the spline controller.
        Avatar.eulerAngles = SplineController.transform.eulerAngles;
    }

    /// <summary>
    /// The request is ignored while a switch is running or during the 1 s cooldown. LEFT switches
    /// left, and any other value switches right.
    /// </summary>
    public void ForceSwitchLane_OnAutoChangeLane(LaneChangeDirection direction)
    {
        if (mSwitchingDirection != 0 || !canAutoChange)
            return;
        StartCoroutine(AutoChangeLane_Cooldown());

        if (direction == LaneChangeDirection.LEFT)
        {
            mSwitchingDirection = -1;
            SwitchTo(currentTarget.LeftDirection);
        }
        else
        {
            mSwitchingDirection = 1;
            SwitchTo(currentTarget.RightDirection);
        }
    }

    /// <summary>
    /// A single coroutine works through the pending close dodges, counting one every 0.5 s. Three
    /// quick close dodges set the counter to 3 and produce events with totals n+1, n+2 and n+3 over
    /// about 1.5 s. A dodge is counted and reported only if the avatar is alive and moving and the
    /// event has subscribers, but it is removed from the queue in every case.
    /// </summary>
    IEnumerator CheckDodgedObstacles()
    {
        while(currentDodgedObstacles > 0)
        {
            yield return new WaitForSeconds(0.5f);
            if(!AvatarController.IsDead && !AvatarController.MoveStop)
            {
                if (OnDodgeNewObstacle != null)
                {
                    nbDodgedObstacles++;
                    OnDodgeNewObstacle(nbDodgedObstacles);
                }
            }
            currentDodgedObstacles--;
        }
    }

    /// <summary>
    /// Callers set mSwitchingDirection before calling, because it chooses the animation, particle
    /// and MrBoo direction here.
    /// </summary>
    void SwitchTo(Target_RunnerMetaData _metaData)
    {
        tutoSwitchLane = false;

        // The lane status comes from the target's neighbours. No left neighbour means LEFT, no
        // right neighbour means RIGHT, and having both or neither means CENTER.
        if (_metaData.LeftDirection == null && _metaData.RightDirection != null)
        {
            CurrentRunLaneStatus = FakeRunnerLaneStatus.LEFT;
        }
        else if (_metaData.LeftDirection != null && _metaData.RightDirection == null)
        {
            CurrentRunLaneStatus = FakeRunnerLaneStatus.RIGHT;
        }
        else
        {
            CurrentRunLaneStatus = FakeRunnerLaneStatus.CENTER;
        }
        // The target is only stored here. It becomes current in OnSwitchingComplete when the tween
        // ends.
        newTarget = _metaData;

        LeanTween.moveLocal(DummyTarget.gameObject, _metaData.mTransform.localPosition, SwitchTime).setOnComplete(OnSwitchingComplete).setUseEstimatedTime(true).setEase(LeanTweenType.easeInOutQuad);

        // Switch animations play only on the ground, outside a slide and when the avatar is not
        // afraid. The sound below plays for every switch.
        if (!AvatarController.IsSliding() && !AvatarController.IsInTheAir() && !AvatarController.IsAfraid)
        {
            // A switch made very close to an obstacle counts as a dodge. Only the first pending
            // dodge starts the counting coroutine, and the others just add to its counter.
            if(ObstacleDetector.IsVeryCloseToObstacle)
            {
                if(currentDodgedObstacles == 0)
                {
                    currentDodgedObstacles++;
                    StartCoroutine(CheckDodgedObstacles());
                }
                else
                {
                    currentDodgedObstacles++;
                }

                if(DodgeParticles != null)
                {
                    // The particles turn to face the side of the switch.
                    if (mSwitchingDirection > 0)
                    {
                        DodgeParticles.transform.localEulerAngles = new Vector3(0, 90, 90);
                    }
                    else
                    {
                        DodgeParticles.transform.localEulerAngles = new Vector3(0, 270, 90);
                    }

                    DodgeParticles.Play();
                }

                AvatarController.ChangeAnimStateTrigger(mSwitchingDirection > 0 ? "R-switch-just" : "L-switch-just");
            }
            else
            {
                AvatarController.ChangeAnimStateTrigger(mSwitchingDirection > 0 ? "R-switch" : "L-switch");
            }

            if (AvatarController.mrBoo != null)
            {
                AvatarController.mrBoo.SwitchLane(mSwitchingDirection);
            }
        }

        actionAudioSource.PlayOneShot(switchLaneSounds[Random.Range(0, switchLaneSounds.Length)]);
    }

    int mSwitchingDirection;

    Target_RunnerMetaData newTarget;

    /// <summary>
    /// Resets the direction to 0, which lets the next switch start, and snaps the dummy exactly
    /// onto the new lane.
    /// </summary>
    void OnSwitchingComplete()
    {
        mSwitchingDirection = 0;
        currentTarget = newTarget;

        DummyTarget.localPosition = currentTarget.mTransform.localPosition;
    }

    void Try_Fall()
    {
        // A fall starts when the avatar is airborne without being in a jump phase.
        if (AvatarController.IsInTheAir() && !AvatarController.IsJumping() && AvatarController.CanFall())
        {
            AvatarController.Fall();
        }
    }

    public Transform DummyTarget;

    int currentDodgedObstacles = 0;

    public Target_RunnerMetaData InitialTarget;
    public Transform Avatar;
    Target_RunnerMetaData currentTarget;

    bool IsNavForbidden = false;
    /// <summary>
    /// While this is set, jump and slide are blocked, and so are normal lane switches outside the
    /// ladder-style sections.
    /// </summary>
    public void SetNavForbidden(bool forbidden)
    {
        IsNavForbidden = forbidden;
    }

    void Try_SwitchLane()
    {
        // Lane switching is disabled in these two sections.
        if(currentSpecialSectionType == SpecialSectionType.ROULEAU || currentSpecialSectionType == SpecialSectionType.SMASHING_PILLARS)
        {
            return;
        }
        else if(currentSpecialSectionType == SpecialSectionType.CORDS_LADDER || 
			currentSpecialSectionType == SpecialSectionType.TYROLIENNE || 
			currentSpecialSectionType == SpecialSectionType.TYROLIENNE_TERRASSE ||
			currentSpecialSectionType == SpecialSectionType.PIPES)
        {
            // In ladder-style sections, input only plays a sideways animation. Both triggers are
            // reset first, so only the most recent direction is still pending.
            if (inputManager.HorizontalInputs && inputManager.HorizontalRawDir > 0)
            {
                AvatarController.animPool.ResetTrigger("R-switch-ladder");
                AvatarController.animPool.ResetTrigger("L-switch-ladder");
                AvatarController.ChangeAnimStateTrigger("R-switch-ladder");
            }
            else if (inputManager.HorizontalInputs && inputManager.HorizontalRawDir < 0)
            {
                AvatarController.animPool.ResetTrigger("R-switch-ladder");
                AvatarController.animPool.ResetTrigger("L-switch-ladder");
                AvatarController.ChangeAnimStateTrigger("L-switch-ladder");
            }
            return;
        }


        if (!AvatarController.CanSwitchLane() || IsNavForbidden)
            return;
        
        // Each new switch waits until the current one has finished.
        if(mSwitchingDirection == 0)
        {
            if(inputManager.HorizontalRawDir > 0 && currentTarget.RightDirection != null)
            {
                mSwitchingDirection = 1;
                SwitchTo(currentTarget.RightDirection);
            }

            else if(inputManager.HorizontalRawDir < 0 && currentTarget.LeftDirection != null)
            {
                mSwitchingDirection = -1;
                SwitchTo(currentTarget.LeftDirection);
            }
        }
    }

    void Try_Slide()
    {
        if (IsNavForbidden)
            return;

        if(currentSpecialSectionType != SpecialSectionType.NONE)
        {
            return;
        }

        // A slide is not started while CanLandFaster holds.
        if (AvatarController.CanSlide() && !AvatarController.CanLandFaster())
        {
            AvatarController.Slides();
        }
    }

    void Try_Jump()
    {
        if (IsNavForbidden)
            return;

        if (currentSpecialSectionType != SpecialSectionType.NONE)
        {
            return;
        }

        if (AvatarController.CanJump())
        {
            AvatarController.Jump();
        }
    }

    /// <summary>
    /// Sets canSwitchDirAtStart 0.15 s after a run starts.
    /// </summary>
    IEnumerator WaitForStartSwitch()
    {
        yield return new WaitForSeconds(0.15f);
        canSwitchDirAtStart = true;
    }

    public bool IsOnSpecialSection()
    {
        return(currentSpecialSectionType != SpecialSectionType.NONE);
    }

    float nbTimesSpecialSection;

    public ParticleSystem foamWaterPipes;
    public AudioSource waterPipesLoopSound;

    [HideInInspector]
    public SpecialSection currentSpecialSection;

    /// <summary>
    /// Entering any non-NONE section resets MrBoo if the ladder is on and stops fast-forward or
    /// super-start power-ups. NONE runs the exit steps for whichever section is stored in
    /// currentSpecialSectionType. That field is overwritten only at the end, so the exit steps
    /// always see the previous section. Each exit except PIPES restores player speed; PIPES never
    /// lowered it. Every exit shows the projector again, resets the camera and schedules
    /// WaitAndValidateNewSection. Calling NONE while already outside a section changes only the
    /// animator parameters.
    /// </summary>
    public void SetNewSpecialSection(SpecialSectionType _Type, SpecialSection _section = null)
    {
        Debug.Log("TRY To " + _Type + " / " + _section);
        // Section changes are ignored once the avatar is dead or stopped.
        if (AvatarController.IsDead || AvatarController.MoveStop)
        {
            return;
        }

        //If Not Terminee BUT Ladder is ON (Specific Case)
        if (_Type != SpecialSectionType.NONE && AvatarController.IsLadderOn && AvatarController.mrBoo != null)
        {
            AvatarController.mrBoo.ResetMrBoo();
        }

        if (_Type != SpecialSectionType.NONE && AvatarController.avatarPowerUpManager.CurrentPowerUp != null)
        {
            if (AvatarController.avatarPowerUpManager.CurrentPowerUp.type == BonusType.FAST_FORWARD || AvatarController.avatarPowerUpManager.CurrentPowerUp.type == BonusType.SUPER_START)
            {
                AvatarController.avatarPowerUpManager.ForceStopFF();
            }
        }
        switch (_Type)
        {
            case SpecialSectionType.NONE:
                AvatarController.ChangeAnimStateBool("SectionSpeciale", false);

                if (currentSpecialSectionType == SpecialSectionType.CORDS_LADDER)
                {
                    AvatarController.StartCoroutine(AvatarController.RestorePlayerSpeed_SpecialSection(SpecialSectionType.CORDS_LADDER));
                    AvatarController.FakeProjector.gameObject.SetActive(true);

                    AvatarController.footPicksUpSystem.SetEnabled(false);
                    AvatarController.AvatarPickUpComponent.SetEnabled(true);

                    AvatarController.cameraRun.OnPlayerRunAgain(false, 1.0f);
                    StartCoroutine(WaitAndValidateNewSection());
                }
                if (currentSpecialSectionType == SpecialSectionType.TYROLIENNE || currentSpecialSectionType == SpecialSectionType.TYROLIENNE_TERRASSE)
                {
                    AvatarController.StartCoroutine(AvatarController.RestorePlayerSpeed_SpecialSection(currentSpecialSectionType));
                    AvatarController.FakeProjector.gameObject.SetActive(true);

                    AvatarController.footPicksUpSystem.SetEnabled(false);
                    AvatarController.AvatarPickUpComponent.SetEnabled(true);

                    AvatarController.cameraRun.OnPlayerRunAgain(false, 1.0f);
                    StartCoroutine(WaitAndDisableTyrolienne());
                    StartCoroutine(WaitAndValidateNewSection());
                }
                if (currentSpecialSectionType == SpecialSectionType.SMASHING_PILLARS)
                {
                    AvatarController.StartCoroutine(AvatarController.RestorePlayerSpeed_SpecialSection(SpecialSectionType.SMASHING_PILLARS, 0.4f));
                    AvatarController.FakeProjector.gameObject.SetActive(true);

                    SetNavForbidden(false);

                    AvatarController.cameraRun.OnPlayerRunAgain(true, 2.0f);
                    StartCoroutine(WaitAndValidateNewSection());
                }
                if (currentSpecialSectionType == SpecialSectionType.CORRIDOR_SEWERS)
                {
                    AvatarController.StartCoroutine(AvatarController.RestorePlayerSpeed_SpecialSection(SpecialSectionType.CORRIDOR_SEWERS, 0.4f));
                    AvatarController.FakeProjector.gameObject.SetActive(true);

                    SetNavForbidden(false);

                    AvatarController.cameraRun.OnPlayerRunAgain(true, 2.0f);
                    StartCoroutine(WaitAndValidateNewSection());
                }
                if (currentSpecialSectionType == SpecialSectionType.ROULEAU)
                {
                    AvatarController.StartCoroutine(AvatarController.RestorePlayerSpeed_SpecialSection(SpecialSectionType.ROULEAU, 0.4f));
                    // ROULEAU and BALANCOIRE switch the FakeProjector component on and off instead
                    // of its GameObject.
                    AvatarController.FakeProjector.enabled = true;

                    SetNavForbidden(false);

                    AvatarController.cameraRun.OnPlayerRunAgain(true, 2.0f);
                    StartCoroutine(WaitAndValidateNewSection());
                }
                if (currentSpecialSectionType == SpecialSectionType.BALANCOIRE)
                {
                    AvatarController.StartCoroutine(AvatarController.RestorePlayerSpeed_SpecialSection(SpecialSectionType.BALANCOIRE));
                    AvatarController.FakeProjector.enabled = true;

                    SetNavForbidden(false);

                    AvatarController.cameraRun.OnPlayerRunAgain(true, 2.0f);
                    StartCoroutine(WaitAndValidateNewSection());
                }
				if (currentSpecialSectionType == SpecialSectionType.PIPES)
				{
					foamWaterPipes.Stop();
					waterPipesLoopSound.Stop();
					AvatarController.FakeProjector.gameObject.SetActive(true);
					
					SetNavForbidden(false);
					
					AvatarController.cameraRun.OnPlayerRunAgain(true, 2.0f);
					AvatarController.footPicksUpSystem.SetEnabled(false);
					AvatarController.AvatarPickUpComponent.SetEnabled(true);
					
					StartCoroutine(WaitAndValidateNewSection());
				}

				break;
            // Ladder-style sections switch pickups from the body collider to the foot system and
            // slow the player down.
            case SpecialSectionType.CORDS_LADDER:
                AvatarController.DisplayTuto(SpecialSectionType.CORDS_LADDER);

                AvatarController.ChangeAnimStateTrigger("TriggerSpecialSection");
                AvatarController.ChangeAnimStateBool("SectionSpeciale", true);
                AvatarController.cameraRun.OnPlayerEnterSpecialSection_CordsLadder();
                AvatarController.FakeProjector.gameObject.SetActive(false);

                AvatarController.footPicksUpSystem.SetEnabled(true);
                AvatarController.AvatarPickUpComponent.SetEnabled(false);

                AvatarController.StartCoroutine(AvatarController.DecreasePlayerSpeed_SpecialSection(SpecialSectionType.CORDS_LADDER));
                break;

			case SpecialSectionType.TYROLIENNE:
			case SpecialSectionType.TYROLIENNE_TERRASSE:
				if(_Type == SpecialSectionType.TYROLIENNE)
				{
	                // Only the plain tyrolienne shows the tutorial.
	                AvatarController.DisplayTuto(SpecialSectionType.TYROLIENNE);
				}
                AvatarController.ChangeAnimStateTrigger("TriggerSpecialSection");
                AvatarController.ChangeAnimStateBool("SectionSpeciale", true);
                AvatarController.cameraRun.OnPlayerEnterSpecialSection_Tyrolienne();
                AvatarController.FakeProjector.gameObject.SetActive(false);

                AvatarController.footPicksUpSystem.SetEnabled(true);
                AvatarController.AvatarPickUpComponent.SetEnabled(false);

                AvatarController.StartCoroutine(AvatarController.DecreasePlayerSpeed_SpecialSection(_Type));
                break;
            // The four sections from here to BALANCOIRE forbid navigation until they are exited.
            case SpecialSectionType.SMASHING_PILLARS:
                SetNavForbidden(true);
                AvatarController.ChangeAnimStateTrigger("TriggerSpecialSection");
                AvatarController.ChangeAnimStateBool("SectionSpeciale", true);
                AvatarController.cameraRun.OnPlayerEnterSpecialSection_Pillars();
                AvatarController.FakeProjector.gameObject.SetActive(false);

                AvatarController.StartCoroutine(AvatarController.DecreasePlayerSpeed_SpecialSection(SpecialSectionType.SMASHING_PILLARS));
                break;
            case SpecialSectionType.CORRIDOR_SEWERS:
                SetNavForbidden(true);
                AvatarController.ChangeAnimStateTrigger("TriggerSpecialSection");
                AvatarController.ChangeAnimStateBool("SectionSpeciale", true);
                AvatarController.cameraRun.OnPlayerEnterSpecialSection_HalloweenSection();
                AvatarController.FakeProjector.gameObject.SetActive(false);

                AvatarController.StartCoroutine(AvatarController.DecreasePlayerSpeed_SpecialSection(SpecialSectionType.CORRIDOR_SEWERS));
                break;
            case SpecialSectionType.ROULEAU:
                SetNavForbidden(true);
                AvatarController.ChangeAnimStateTrigger("TriggerSpecialSection");
                AvatarController.ChangeAnimStateBool("SectionSpeciale", true);

                AvatarController.cameraRun.OnPlayerEnterSpecialSection_Rouleau();
                AvatarController.FakeProjector.enabled = false;


                AvatarController.StartCoroutine(AvatarController.DecreasePlayerSpeed_SpecialSection(SpecialSectionType.ROULEAU));
                break;
            case SpecialSectionType.BALANCOIRE:
                SetNavForbidden(true);
                AvatarController.ChangeAnimStateTrigger("TriggerSpecialSection");
                AvatarController.ChangeAnimStateBool("SectionSpeciale", true);

                AvatarController.cameraRun.OnPlayerEnterSpecialSection_Balancoire();
                AvatarController.FakeProjector.enabled = false;

                AvatarController.StartCoroutine(AvatarController.DecreasePlayerSpeed_SpecialSection(SpecialSectionType.BALANCOIRE));
                break;

			case SpecialSectionType.PIPES:
				foamWaterPipes.Play();
				waterPipesLoopSound.Play();

                AvatarController.ChangeAnimStateTrigger("TriggerSpecialSection");
                AvatarController.ChangeAnimStateBool("SectionSpeciale", true);

                AvatarController.cameraRun.OnPlayerEnterSpecialSection_Pipes();
                AvatarController.FakeProjector.gameObject.SetActive(false);

                AvatarController.footPicksUpSystem.SetEnabled(true);
                AvatarController.AvatarPickUpComponent.SetEnabled(false);
				break;
       }
	
		 // TYROLIENNE_TERRASSE uses the TYROLIENNE animation branch.
		 if(_Type == SpecialSectionType.TYROLIENNE_TERRASSE)
		{
			AvatarController.ChangeAnimStateInt("SectionSpecialeType", (int) SpecialSectionType.TYROLIENNE);
		}
		else
		{
			AvatarController.ChangeAnimStateInt("SectionSpecialeType", (int) _Type);
		}

		currentSpecialSectionType = _Type;
        currentSpecialSection = _section;
    }

    /// <summary>
    /// Ends the tyrolienne 0.25 s after the section has been left.
    /// </summary>
    IEnumerator WaitAndDisableTyrolienne()
    {
        yield return new WaitForSeconds(0.25f);
        AvatarController.EnableTyrolienne(false);
    }

    IEnumerator WaitAndValidateNewSection()
    {
        // The count goes up only after the 1.5 s delay, whether or not the event has subscribers.
        yield return new WaitForSeconds(1.5f);
        nbTimesSpecialSection++;

        if (OnNewSpecialSection != null)
        {
            OnNewSpecialSection(nbTimesSpecialSection);
        }

    }
}
