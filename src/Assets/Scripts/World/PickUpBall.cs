/*
 * A collectible ball that hides its renderer, the collider on mObject and its particles when
 * picked up, and restores its start position and visibility on each pool respawn. Gold balls
 * appear only when AvatarBonusManager reports the next golden ball as active for this object's
 * root; otherwise they stay hidden and cannot be collected.
 */
using UnityEngine;

public class PickUpBall : MonoBehaviour {

	AvatarBonusManager avatarBonusManager;

	public GameObject mObject;
	public ParticleSystem Particles;


	Collider objectCollider;
	Renderer mRenderer;
	Vector3 initialLocalPos;
	Transform mTransform;
	public bool IsGoldBall;

	void Awake () {
		mTransform = this.transform;
		initialLocalPos = mTransform.localPosition;
		mRenderer = this.GetComponent<Renderer> ();
		objectCollider = mObject.GetComponent<Collider> ();
	}

	void Start () {
		if (IsGoldBall) {
			avatarBonusManager = AvatarBonusManager.GetInstance ();
		}
	}

	void PicksUp() {
		mRenderer.enabled = false;
		objectCollider.enabled = false;
		Particles.Stop ();
	}

	void OnSpawned() {
		// Fetches the manager here too, in case Start has not yet run.
		if (IsGoldBall && avatarBonusManager == null) {
			avatarBonusManager = AvatarBonusManager.GetInstance ();
		}

		mTransform.localPosition = initialLocalPos;
		mRenderer.enabled = true;
		objectCollider.enabled = true;
		if (!IsGoldBall) {
			Particles.Play ();
		}

		if (IsGoldBall) {
			if (SetBonus ()) {
				mRenderer.enabled = true;
				objectCollider.enabled = true;
				Particles.Play ();
			} else {
				mRenderer.enabled = false;
				objectCollider.enabled = false;
				Particles.Stop ();
			}
		}

	}

	bool SetBonus() {
		bool returnValue = false;
		if(avatarBonusManager != null && mTransform != null) {
			if (avatarBonusManager.IsNextGoldenBallActive (mTransform.root)) {
				returnValue = true;
			}
		}
		return returnValue;
	}
}
