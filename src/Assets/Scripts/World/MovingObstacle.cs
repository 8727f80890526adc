/*
 * An obstacle that slides along its local forward axis once the run has started. It moves right
 * away, or, when isTriggered is set, only after the TriggerObstacle message arrives; triggering
 * also starts its animation, particles, sound and a briefly enabled collider. Entering a
 * DeactivateTrigger-tagged trigger clears the triggered state. A pool respawn puts it back at its
 * starting local position in the Wait animation.
 */
using UnityEngine;
using System.Collections;

public class MovingObstacle : MonoBehaviour {

    const string DEACTIVATE_TAG = "DeactivateTrigger";

	public bool isTriggered;
	bool hasBeenTriggered;
    public bool carCanBrake;
	public float speed = 5f;
	public float colliderEnabledDuration = 1.5f;

	public Animator animPool;
	Transform mTransform;
	Vector3 localPositionOnStart;

    RunnerController runnerController;
	GlobalAnimSound globalSoundSystem;

	public ParticleSystem Particles;
	public Collider colliderToEnable;

	public AudioSource mAudio;

    private bool IsActive = true;
	
	void Awake () {
		mTransform = this.transform;
		localPositionOnStart = mTransform.localPosition;
        if (animPool == null) {
			animPool = this.GetComponentInChildren<Animator>();
		}

		globalSoundSystem = GlobalAnimSound.GetInstance ();

		if (animPool != null) {
			animPool.applyRootMotion = false;
		}

		if (colliderToEnable != null) {
			colliderToEnable.enabled = false;
		}
	}

    void OnSpawned() {
		if (animPool == null) {
			animPool = this.GetComponentInChildren<Animator>();
		}
		if (Particles != null) {
			Particles.Stop ();
		}
		if (colliderToEnable != null) {
			colliderToEnable.enabled = false;
		}

        // The runner controller is only fetched here, so an instance never spawned through the
        // pool does not move.
        runnerController = RunnerController.Instance;
        hasBeenTriggered = false;
		if (animPool != null) {
            animPool.Play("Wait");
        }
        mTransform.localPosition = localPositionOnStart;
    }

    void OnTriggerEnter(Collider coll) {
        if (coll.gameObject.tag.Equals(DEACTIVATE_TAG)) {
            DeactivateObstacle(coll);
        }
    }

	void TriggerObstacle() {
		hasBeenTriggered = true;
		if (animPool != null) {
			animPool.SetTrigger("Idle_Loop");
		}

		if (Particles != null) {
			Particles.Play ();
		}

		if (mAudio != null) {
			mAudio.Play ();
		}

		if (colliderToEnable != null) {
			colliderToEnable.enabled = true;
			StartCoroutine (WaitAndDisableCollider ());
		}
	}

	IEnumerator WaitAndDisableCollider() {
		yield return new WaitForSeconds (colliderEnabledDuration);
		colliderToEnable.enabled = false;
	}

    void DeactivateObstacle(Collider coll) {
        hasBeenTriggered = false;
    }
	
	void Update ()
	{
		if (speed == 0f)
		{
			return;
		}

		if (IsActive 
			&& runnerController != null
			&& runnerController.startRun 
			&& (hasBeenTriggered || !isTriggered)) {
			// Translate works in local space by default; e.g. speed 5 at 60 frames per second
			// moves about 0.083 units per frame.
			mTransform.Translate (Vector3.forward * speed * Time.deltaTime);
		}
	}

    void DeactivateMovingObjects(bool disable)
    {
        // Only a currently movable obstacle records the pause flag; an isTriggered obstacle that
        // has not been triggered keeps IsActive unchanged.
        if (hasBeenTriggered || !isTriggered)
        {
            IsActive = !disable;
        }
    }
}
