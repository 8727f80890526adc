/*
 * A bonus pickup that asks AvatarBonusManager for its content on each pool respawn. DataManager
 * then replaces a generic power-up with the current player's power-up data and a gold ball with
 * the golden-ball data, and the matching FX objects are switched on. Picking it up disables the
 * collider and hands the data to the manager. With Bonus_AlwaysActive, the fixed BonusData is set
 * up once in Start and later respawns keep it.
 */
using UnityEngine;

public class PickUpBonus : MonoBehaviour {

	AvatarBonusManager avatarBonusManager;
	BonusData currentBonusData;
	DataManager dataManager;

	public Collider mCollider;

	public GameObject powerUpFx;
	public GameObject GoldenBall;
	public GameObject GoldenBallFX;

	[Space(12)]
	public GameObject shieldFx;
	public GameObject timeFx;
	public GameObject invincibleFx;
	public GameObject magnetFx;

	Transform mTransform;

	public bool Bonus_AlwaysActive;
	public BonusData BonusData_AlwaysActive;


	void Awake () {
		mTransform = this.transform;
	}

	void Start () {
		avatarBonusManager = AvatarBonusManager.GetInstance ();
		dataManager = DataManager.GetInstance ();

		if (Bonus_AlwaysActive && BonusData_AlwaysActive != null) {
			mCollider.enabled = true;
			currentBonusData = BonusData_AlwaysActive;
			SetPowerUpFx ();
			mCollider.enabled = true;
		}
	}

	void ResetEverything() {
		powerUpFx.SetActive (false);
		shieldFx.SetActive (false);
		invincibleFx.SetActive (false);
		magnetFx.SetActive (false);
		timeFx.SetActive (false);
	}

	void SetBonus() {
		if(Bonus_AlwaysActive) {
			return;
		}
		ResetEverything ();
		if (avatarBonusManager != null && mTransform != null) {
			currentBonusData = avatarBonusManager.GetNextBonusData (this.transform.root);
			if(currentBonusData != null) {
				if (currentBonusData.type == BonusType.POWER_UP_GENERIC) {
					currentBonusData = dataManager.GetPowerUpDataForCurrentPlayer ();
					SetPowerUpFx ();
					mCollider.enabled = true;
				} else if (currentBonusData.type == BonusType.GOLD_BALL) {
					currentBonusData = dataManager.GetGoldenBallPowerUpData ();
					SetPowerUpFx ();
					mCollider.enabled = true;
				}
			} else {
				// When there is no bonus for this spot, the pickup cannot be collected; other
				// bonus types leave the collider enabled from OnSpawned, without FX.
				mCollider.enabled = false;
			}
		}
	}

	void SetPowerUpFx() {
		// Reads currentBonusData's type after any substitution; every type except GOLD_BALL shows
		// the generic powerUpFx.
		if (currentBonusData.type != BonusType.GOLD_BALL) {
			powerUpFx.SetActive (true);
		}
		switch(currentBonusData.type) {
		case BonusType.SHIELD:
			shieldFx.SetActive(true);
			break;
		case BonusType.INVULNERABILITY:
			invincibleFx.SetActive(true);
			break;
		case BonusType.MAGNET:
			magnetFx.SetActive(true);
			break;
		case BonusType.TIME_SLOW :
			timeFx.SetActive(true);
			break;
		default:
			break;
		}
	}

	void PicksUp() {
		if (avatarBonusManager != null) {
			mCollider.enabled = false;
			avatarBonusManager.PicksUpBonus (currentBonusData);
			// Type-specific FX stay on until the next SetBonus call resets them.
			powerUpFx.SetActive (false);
		}
	}

	void OnSpawned() {
		if (avatarBonusManager == null) {
			avatarBonusManager = AvatarBonusManager.GetInstance ();
		}
		if (dataManager == null) {
			dataManager = DataManager.GetInstance ();
		}
		mCollider.enabled = true;
		SetBonus ();
	}
}
