/*
 * Runs the avatar's timed power-ups. PicksUp ends whatever power-up is running and stores the new
 * one. It applies the gameplay effect, records the start time, distance and score, works out a
 * duration and turns on the visuals. It then polls CheckPowerUp every 0.15 seconds until the
 * duration passes and StopPowerUp undoes the effect. Only one power-up is held at a time; gold
 * balls skip that slot and only reach the bonus GUI. Shield time, invulnerable and slowed
 * distance, and magnet score add up across activations and go to listeners through events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarPowerUpManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake and returned by GetInstance, so a script that reads it before this Awake
	/// runs may get null.
	/// </summary>
	public static AvatarPowerUpManager instance;
	public BonusGUIManager bonusGUIManager;

	public AvatarController avatarController;

	public GameObject slowTimeFx;
	public GameObject shieldFx;

	public GameObject magnetFx;
	public GameObject magnetFx_OnAvatar;
	public GameObject invisibilityFX;
	public GameObject fastForwardFX;
	public GameObject superStartFX;

	public GameObject superStartFX_Half;
	public Material magnetAvatarMaterial;
	public Material SSAvatarMaterial;
	/// <summary>
	/// The active timed power-up, or null when none runs. PicksUp replaces it, and StopPowerUp and
	/// ForceStopFF clear it.
	/// </summary>
	BonusData currentPowerUp = null;


	DataManager dataManager;
	PlayerDataManager playerDataManager;
	TimeManager timeManager;
	ScoreManager scoreManager;
	DistanceManager distanceManager;
	PowerUpData[] powerUps;
	Transform mTransform;

	/// <summary>
	/// Body meshes plus the head mesh, whose materials are swapped for the magnet and super start
	/// looks.
	/// </summary>
	private List<SkinnedMeshRenderer> currentMeshes = new List<SkinnedMeshRenderer>();

	public float speedFactor = 4f;
	public float magnetRadius = 5f;
	public float magnetSpeed = 2f;

	/// <summary>
	/// Each previous* total plus the progress since the matching start value gives the figure the
	/// events report. For example, previousShieldTime 3 and a shield started at time 10 report 5 at
	/// time 12.
	/// </summary>
	float startTime; float previousShieldTime;
	float previousInvulnerabilityDistance; float previousSlowdownDistance; 
	float previousMagnetScore;
	float startDistance; float startScore; 
	float switchLaneSpeed; float switchLaneSpeedInAir;
	/// <summary>
	/// Effective length of the current power-up in TimeManager time. At 0 or less, CheckPowerUp
	/// never ends it by time.
	/// </summary>
	float duration;

	public Material invincibleMaterial;
	public Material invincibleMaterial_FF ;
	public Material invincibleMaterial_SS ;

	public AudioSource mAudioSource;
	public AudioClip fxAudioClip;
	public AudioClip looseShieldFx;
	public AudioClip fastForwardClip;

	public AvatarRunBonusManager avatarBonusRunManager;

	MusicController musicController, ambianceController;
	Collider[] hitColliders;
	private GameObject  currentAvatarObject;
	private CapsuleCollider currentAvatarCollider;

	public AchievementManager achievementManager;

	public AvatarPowerUpManager (){
	}

	public event TimeUpdate OnShieldTimeUpdate;
	public delegate void TimeUpdate (float value);
	public event DistanceUpdate OnInvulnerabilityDistanceUpdate;
	public delegate void DistanceUpdate (float value);
	public event DistanceUpdate OnSlowDownDistanceUpdate;
	public event ScoreUpdate OnGloveBallsUpdate;
	public delegate void ScoreUpdate (float value);

	public BonusData CurrentPowerUp{
		get{
			return currentPowerUp;
		}
	}

	public Color MagnetVeilColor  = Color.white;
	public Color TimeVeilColor =  Color.white;
	public Color InvisibilityVeilColor  = Color.white;
	public Color ShieldVeilColor = Color.white;
	public Color SSVeilColor = Color.white;

	/// <summary>
	/// Copies of each mesh's starting material, indexed like currentMeshes. They restore the look
	/// and supply the main texture to the effect materials.
	/// </summary>
	Material[] basisMaterials;

	public static AvatarPowerUpManager GetInstance (){
		return instance;
	}

	void Awake (){
		instance = this;

		dataManager = DataManager.GetInstance ();

		musicController = dataManager.musicController;
		ambianceController = dataManager.ambianceController;

		powerUps = dataManager.powerUps;
		mTransform = transform;
	}

	void Start () {
		timeManager = TimeManager.GetInstance ();
		scoreManager = ScoreManager.GetInstance ();
		distanceManager = DistanceManager.GetInstance ();

		playerDataManager = PlayerDataManager.GetInstance ();

		//Add to the avatar model the powerup effects:
		currentAvatarObject = avatarController.GetCurrentAvatarObject();
		if (currentAvatarObject!= null) {
			currentAvatarCollider = currentAvatarObject.GetComponent<CapsuleCollider> ();
			currentMeshes = new List<SkinnedMeshRenderer> (currentAvatarObject.GetComponentsInChildren<SkinnedMeshRenderer> ());
			// The head renderer is appended after the body renderers, so it takes the last
			// basisMaterials slot.
			currentMeshes.Add(avatarController.GetCurrentHead().GetComponent<SkinnedMeshRenderer>());

			basisMaterials = new Material[currentMeshes.Count];
			for (int i = 0; i < currentMeshes.Count; i++) {
				// new Material makes a copy, so later swaps of the renderer's material leave the
				// saved original unchanged.
				basisMaterials[i] = new Material(currentMeshes[i].material);
			}
		}

		// Attraction characters carry the on-avatar magnet effect on the pelvis bone, and
		// resistance characters carry the shield effect there. SetParent with true keeps the
		// effect's world position.
		if (dataManager.chosen_CharacterData.playerType ==  PlayerType.ATTRACTION){
			currentAvatarCollider = currentAvatarObject.GetComponent<CapsuleCollider> ();
			Transform pelvis = currentAvatarObject.transform.Find ("Player_bn_pelvis002");
			
			if (pelvis != null){
				magnetFx_OnAvatar.transform.SetParent (pelvis, true) ;
			}
		}
		else if (dataManager.chosen_CharacterData.playerType ==  PlayerType.RESISTANCE){
			currentAvatarObject = avatarController.GetCurrentAvatarObject();
			currentAvatarCollider = currentAvatarObject.GetComponent<CapsuleCollider> ();
			Transform pelvis = currentAvatarObject.transform.Find ("Player_bn_pelvis002");
			if (pelvis != null){
				shieldFx.transform.SetParent (pelvis, true) ;
			}
		}
	}

	/// <summary>
	/// Toggles visuals and the colored screen veil for currentPowerUp, so it must run while
	/// currentPowerUp is still set. The fx sound plays on both enable and disable.
	/// </summary>
	void EnablePowerUpFx (bool enable){
		if (CurrentPowerUp == null) {
			return;
		}

		mAudioSource.PlayOneShot (fxAudioClip);

		switch (CurrentPowerUp.type){
		case BonusType.TIME_SLOW :
			slowTimeFx.SetActive(enable);
			bonusGUIManager.EnablesColoredVeil(TimeVeilColor, enable);
			break;
		case BonusType.INVULNERABILITY :
		case BonusType.FAST_FORWARD :
		case BonusType.SUPER_START :
			// Invulnerability, fast forward and super start share veil, trail and appearance
			// handling, and these flags pick the variant.
			bool isInvu = CurrentPowerUp.type == BonusType.INVULNERABILITY;
			bool isSS = CurrentPowerUp.type == BonusType.SUPER_START;

			if (isSS ){
				if (enable){	//ss
					for (int i = 0; i < currentMeshes.Count; i++) {
						currentMeshes [i].material = SSAvatarMaterial;
						// The effect material takes each mesh's original texture so the skin still
						// shows through.
						currentMeshes [i].material.SetTexture ("_MainTex", basisMaterials[i].mainTexture) ;

					}
				}
				else {//off
					for (int i = 0; i < currentMeshes.Count; i++) {
						currentMeshes [i].material = basisMaterials[i];
					}
				}
			}

			if (isInvu){
				invisibilityFX.SetActive (enable);
			}

			//veil
			if (isSS){
				bonusGUIManager.EnablesColoredVeil(SSVeilColor,  enable);
			}
			else{
				// Invulnerability and fast forward both use InvisibilityVeilColor.
				bonusGUIManager.EnablesColoredVeil(InvisibilityVeilColor,  enable);
			}

			if (enable && isInvu) {
				// Starting invulnerability asks the run-bonus manager to close the GUI of a
				// running fast-forward run bonus.
				avatarBonusRunManager.StopFastForward ();
			}

			//Ss, fastforward
			if (enable && !isInvu && !isSS){
				fastForwardFX.SetActive (true);
			}
			else if (enable && !isInvu && isSS){
				superStartFX.SetActive (true);
			}
			else if (!enable) {
				fastForwardFX.SetActive (false);
				superStartFX.SetActive (false);
			}
			//Strass
			if (enable){
				if (isInvu) {
					avatarController.ChangeAvatarAppearance(invincibleMaterial, invincibleMaterial);
				}
			}
			else{
				avatarController.ResetAvatarAppearance ();
			}
			break;
		case BonusType.SHIELD :
			shieldFx.SetActive(enable);
			bonusGUIManager.EnablesColoredVeil(ShieldVeilColor, enable);
			break;
		case BonusType.MAGNET :
			magnetFx.SetActive(enable);
			magnetFx_OnAvatar.SetActive (enable);
			bonusGUIManager.EnablesColoredVeil(MagnetVeilColor, enable);

			if (enable){
				for (int i = 0; i < currentMeshes.Count; i++) {
					currentMeshes [i].material = magnetAvatarMaterial;
					currentMeshes [i].material.SetTexture ("_MainTex", basisMaterials[i].mainTexture);
				}
			}
			else{
				for (int i = 0; i < currentMeshes.Count; i++) {
					currentMeshes [i].material = basisMaterials[i];
				}
			}
			break;
		}

	}

	/// <summary>
	/// Runs after every Update this frame. It reads the debug keys, then pulls balls each frame
	/// while the magnet is active.
	/// </summary>
	void LateUpdate (){
		TestPowerUps ();

		if (currentPowerUp != null){
			if (currentPowerUp.type == BonusType.MAGNET) {
				ProcessGoalKeeperPowerUp ();
			}
		}
	}
	 
	/// <summary>
	/// Reports the running total for the active type only: the earlier total plus the progress
	/// since this activation started.
	/// </summary>
	void UpdatePowerUpObjectives (){
		if (currentPowerUp != null) {
			if (currentPowerUp.type == BonusType.SHIELD) {
				if (OnShieldTimeUpdate != null) {
					OnShieldTimeUpdate (previousShieldTime + GetTime () - startTime);
				}
			}
			
			if (currentPowerUp.type == BonusType.INVULNERABILITY) {
				if (OnInvulnerabilityDistanceUpdate != null) {
					OnInvulnerabilityDistanceUpdate (previousInvulnerabilityDistance + GetDistance () - startDistance);
				}
			}
			
			if (currentPowerUp.type == BonusType.TIME_SLOW) {
				if (OnSlowDownDistanceUpdate != null) {
					OnSlowDownDistanceUpdate (previousSlowdownDistance + GetDistance () - startDistance);
				}
			}
			
			if (currentPowerUp.type == BonusType.MAGNET) {
				if (OnGloveBallsUpdate != null) {
					OnGloveBallsUpdate (previousMagnetScore + GetScore () - startScore);
				}
			}
		}
	}

	/// <summary>
	/// Fast-forward entry for run bonuses. The flag is set after PicksUp, so this pickup is not
	/// blocked by it but later ones are.
	/// </summary>
	public void OnGetFastForward() {
		PicksUp (powerUps[4]);
		avatarBonusRunManager.IsFastForwardOrSuperStart = true;
	}

	/// <summary>
	/// Debug keys M, Z, I, S and F pick up powerUps entries 0 to 4.
	/// </summary>
	void TestPowerUps (){		
		if (Input.GetKeyDown (KeyCode.M)){
			PicksUp (powerUps[0]);
		}
		
		if (Input.GetKeyDown (KeyCode.Z)){
			PicksUp (powerUps[1]);
		}
		
		if (Input.GetKeyDown (KeyCode.I)){
			PicksUp (powerUps[2]);
		}
		
		if (Input.GetKeyDown (KeyCode.S)){
			PicksUp (powerUps[3]);
		}
		
		if (Input.GetKeyDown (KeyCode.F)) {
			PicksUp (powerUps[4]);
		}
	}

	public void AddGoldBall (Vector3 playerPosition) {
		scoreManager.AddGoldBall(playerPosition);
	}

	bool canTakeAnotherPWU = true;

	public void PicksUp (BonusData powerUp){
		// Pickups are ignored while fast forward or super start runs.
		if (avatarBonusRunManager.IsFastForwardOrSuperStart)
			return;

		// Cleared during the 2-second fast-forward wind-down, which blocks every pickup.
		if (!canTakeAnotherPWU){
			return;
		}

		if (powerUp.type != BonusType.GOLD_BALL ) {
			// A non gold-ball pickup ends the running power-up first, so its effect and totals are
			// closed before the new one starts.
			StopPowerUp ();
		}

		if (achievementManager != null) {
			// Only these four types count toward the power-up achievement.
			switch (powerUp.type){
			case BonusType.MAGNET:
			case BonusType.TIME_SLOW:
			case BonusType.INVULNERABILITY:
			case BonusType.SHIELD:
				achievementManager.UpdateAchievement(AchievementType.ACH_POWER_UP, 1, false, true);
				break;
			}
		}

		if (powerUp.type != BonusType.GOLD_BALL ) {
			currentPowerUp = powerUp;
			// The effect starts and the start values are captured before GetDuration and
			// EnablePowerUpFx, which both read currentPowerUp.
			StartPowerUpByType ();
			StartTime ();
			startDistance = GetDistance ();
			startScore = GetScore ();
			duration = GetDuration ();
			EnablePowerUpFx (true);
			// Polling starts at once and repeats every 0.15 s until StopPowerUp or ForceStopFF
			// cancels it.
			InvokeRepeating ("CheckPowerUp", 0, 0.15f);
		}

		bonusGUIManager.SetNewBonus (powerUp, mTransform.position, duration);
	}

	/// <summary>
	/// Fast forward and super start use the base duration. Other types add a shop-level percentage
	/// and a character percentage of the base. For example, base 10, level value 50 and character
	/// bonus 20 give 10 + 5 + 2 = 17. A level of -1 skips the shop part.
	/// </summary>
	float GetDuration (){
		if (currentPowerUp.type == BonusType.FAST_FORWARD || currentPowerUp.type == BonusType.SUPER_START ) {
			return currentPowerUp.duration;
		}

		ShopSkillData skillData 	= (ShopSkillData)playerDataManager.GetShopItemData (currentPowerUp.id);
		int skillLevel 			= playerDataManager.GetPlayerShopItemLevel (currentPowerUp.id);
		float duration = 0f;

		if (skillLevel > -1) {
			duration 	= (currentPowerUp.duration * skillData.values [skillLevel]) / 100.0f;
		}

		CharacterData chosenCharacter = dataManager.chosen_CharacterData;
		if (chosenCharacter != null && chosenCharacter.timeBonusPowerUp > 0) {
			duration 	+= ((currentPowerUp.duration * chosenCharacter.timeBonusPowerUp) / 100.0f);
		}

		return currentPowerUp.duration + duration;
	}

	/// <summary>
	/// Each poll sends the progress event, then checks elapsed time only when a positive duration
	/// is set.
	/// </summary>
	void CheckPowerUp (){
		if (currentPowerUp != null) {
			UpdatePowerUpObjectives ();
			if (duration > 0) {
				CheckTime ();
			}
		}
	}

	void StartPowerUpByType (){
		switch (currentPowerUp.type){
		case BonusType.SHIELD :
			StartDefenderPowerUp ();
			break;
		case BonusType.INVULNERABILITY :
			StartStrikerPowerUp ();
			break;
		case BonusType.MAGNET :
			StartGoalKeeperPowerUp ();
			break;
		case BonusType.TIME_SLOW :
			StartMidFielderPowerUp ();
			break;
		case BonusType.FAST_FORWARD :
		case BonusType.SUPER_START :
			mAudioSource.PlayOneShot (fastForwardClip);
			StartFastForward ();
			break;
		default :
			Debug.Log ("The bonus" + currentPowerUp.type.ToString () + " is not a known PowerUp");
			break;
		}
	}

	/// <summary>
	/// Shield and invulnerability both just mark the avatar shielded; they differ in how they stop.
	/// </summary>
	void StartDefenderPowerUp (){
		avatarController.isShielded = true;
	}
	
	void StartStrikerPowerUp (){
		avatarController.isShielded = true;
	}

	void StartFastForward(){
		avatarController.animPool.SetFloat("BlendTree_Run", 1.0f);
		avatarController.isShielded = true;
		avatarController.SetFastForwardSpeed (true);
	}

	/// <summary>
	/// Magnet work happens every frame in ProcessGoalKeeperPowerUp, called from LateUpdate.
	/// </summary>
	void StartGoalKeeperPowerUp (){
	}
	
	/// <summary>
	/// Divides timeScale by speedFactor (4 gives 0.25) and sets the music and ambiance pitch to
	/// match. It multiplies lane-switch speeds by the same factor so steering keeps pace, and saves
	/// the old speeds for StopMidFielderPowerUp.
	/// </summary>
	void StartMidFielderPowerUp (){
		Time.timeScale = 1 / speedFactor;
		musicController.GetComponent<AudioSource> ().pitch = Time.timeScale;
		ambianceController.GetComponent<AudioSource> ().pitch = Time.timeScale;

		switchLaneSpeed = avatarController.fakeRunnerController.SwitchLaneSpeed;
		switchLaneSpeedInAir = avatarController.fakeRunnerController.SwitchLaneSpeedInAir;

		avatarController.fakeRunnerController.SwitchLaneSpeed = switchLaneSpeed * speedFactor;
		avatarController.fakeRunnerController.SwitchLaneSpeedInAir = switchLaneSpeedInAir * speedFactor;
	}

	/// <summary>
	/// Only a shield reacts: it plays the break sound and ends the power-up.
	/// </summary>
	public void ProcessPowerUp (){
		if(currentPowerUp != null){
			if(currentPowerUp.type == BonusType.SHIELD){
				mAudioSource.PlayOneShot (looseShieldFx);
				ProcessDefenderPowerUp();
			}
		}

	}
		
	void ProcessDefenderPowerUp(){
		StopPowerUp ();
	}
	
	/// <summary>
	/// Finds colliders within magnetRadius of a point a third of the jump collider height above the
	/// avatar collider's world center. It moves those tagged SoccerBall or GoldenBoyard toward that
	/// point by runner speed times magnetSpeed per second.
	/// </summary>
	void ProcessGoalKeeperPowerUp (){
		if (currentAvatarObject == null) {
			return;
		}

		Vector3 center = currentAvatarObject.transform.TransformPoint(currentAvatarCollider.center);
		Vector3 centerMagnet = center + new Vector3 (0, avatarController.avatarJumps.CurrentCharacter.gabarit.jumpColliderHeight / 3.0f, 0); 
		
		hitColliders = Physics.OverlapSphere(centerMagnet, magnetRadius);
		
		for (int i = 0; i < hitColliders.Length; i++) {
			if (hitColliders[i].tag.Equals("SoccerBall") || hitColliders[i].tag.Equals("GoldenBoyard")){
				Vector3 ballPosition = hitColliders[i].gameObject.transform.position;

				if (avatarController.IsJumping()) {
					// While jumping, the target height becomes the avatar position plus the full
					// jump collider height.
					centerMagnet.y = mTransform.position.y + avatarController.avatarJumps.CurrentCharacter.gabarit.jumpColliderHeight;
				}

				hitColliders[i].gameObject.transform.position = Vector3.MoveTowards(ballPosition, centerMagnet, avatarController.runnerController.Speed * Time.deltaTime * magnetSpeed);
			}
		}
	}

	/// <summary>
	/// Tears fast forward down at once, without the 2-second wind-down in WaitAndDisableFF. It
	/// restores speed, flags and visuals directly and clears currentPowerUp without calling
	/// StopPowerUp.
	/// </summary>
	public void ForceStopFF(){
		if (bonusGUIManager != null) {
			bonusGUIManager.StopCurrentBonus ();
		}
		
		avatarController.animPool.SetFloat("BlendTree_Run", 0.0f);
		avatarController.RestoreSpeed_Immediately ();
		avatarController.isShielded = false;
		
		canTakeAnotherPWU = true;
		fastForwardFX.SetActive(false);
		superStartFX.SetActive(false);
		avatarController.ResetAvatarAppearance ();

		bonusGUIManager.EnablesColoredVeil(InvisibilityVeilColor,  false);
		
		currentPowerUp = null;
		avatarBonusRunManager.IsFastForwardOrSuperStart = false;

		CancelInvoke ("CheckPowerUp");
	}

	/// <summary>
	/// StopPowerUp starts the wind-down, then the flag clears. canTakeAnotherPWU still blocks
	/// pickups until the wind-down ends.
	/// </summary>
	public void StopFF(){
		StopPowerUp();
		avatarController.animPool.SetFloat("BlendTree_Run", 0.0f);
		avatarBonusRunManager.IsFastForwardOrSuperStart = false;
	}
	
	/// <summary>
	/// Closes the GUI, undoes the active type's effect and visuals, clears currentPowerUp and stops
	/// polling. With nothing active, it only closes the GUI and stops polling.
	/// </summary>
	public void StopPowerUp (){
		if (bonusGUIManager != null) {
			bonusGUIManager.StopCurrentBonus ();
		}
		
		if (currentPowerUp != null) {
			switch (currentPowerUp.type){
			case BonusType.SHIELD :
				StopDefenderPowerUp ();
				EnablePowerUpFx (false);
				break;
			case BonusType.INVULNERABILITY :
				StopStrikerPowerUp ();
				EnablePowerUpFx (false);
				break;
			case BonusType.MAGNET :
				StopGoalKeeperPowerUp ();
				EnablePowerUpFx (false);
				break;
			case BonusType.TIME_SLOW :
				StopMidFielderPowerUp ();
				EnablePowerUpFx (false);
				break;
			case BonusType.FAST_FORWARD :
			case BonusType.SUPER_START :
				// Fast forward and super start skip EnablePowerUpFx; WaitAndDisableFF clears their
				// visuals after its delay.
				StopFastForwardPowerUp();
				break;
			default :
				Debug.Log ("The bonus is not a known PowerUp");
				break;
			}
			
			currentPowerUp = null;

		}

		CancelInvoke ("CheckPowerUp");
	}

	void StopDefenderPowerUp (){
		// Adds this activation's time to the total, then drops the shield after 0.1 s.
		previousShieldTime += GetTime () - startTime;
		StartCoroutine(StopShield());
	}

	IEnumerator StopShield(){
		yield return new WaitForSeconds(0.1f);
		// By then currentPowerUp is null unless a new pickup arrived. If that new one also shields
		// the avatar, the flag stays on.
		if (currentPowerUp == null || (currentPowerUp.type != BonusType.SHIELD && currentPowerUp.type != BonusType.INVULNERABILITY && currentPowerUp.type != BonusType.FAST_FORWARD && currentPowerUp.type != BonusType.SUPER_START)) {
			avatarController.isShielded = false;
		}
	}
	
	void StopStrikerPowerUp (){
		previousInvulnerabilityDistance += GetDistance () - startDistance;
		avatarController.isShielded = false;
	}

	void StopFastForwardPowerUp(){
		StartCoroutine ("WaitAndDisableFF");
	}
	
	/// <summary>
	/// Drops the fast-forward speed at once, but keeps the shield and blocks pickups for 2 seconds
	/// before removing the shield and visuals.
	/// </summary>
	IEnumerator WaitAndDisableFF(){
		canTakeAnotherPWU = false;
		avatarController.SetFastForwardSpeed (false);
		yield return new WaitForSeconds(2f);
		avatarController.isShielded = false;
		canTakeAnotherPWU = true;

		avatarController.animPool.SetFloat("BlendTree_Run", 0.0f);
		fastForwardFX.SetActive(false);
		superStartFX.SetActive(false);
		avatarController.ResetAvatarAppearance ();
		bonusGUIManager.EnablesColoredVeil (InvisibilityVeilColor,  false);
 	}

	/// <summary>
	/// Adds this activation's score to the magnet total. It then snaps every tagged ball within
	/// magnetRadius of the avatar onto the avatar position, raised by the jump height while
	/// jumping.
	/// </summary>
	void StopGoalKeeperPowerUp (){
		previousMagnetScore += GetScore () - startScore;

		Vector3 center = mTransform.position;

		hitColliders = Physics.OverlapSphere(center, magnetRadius);
		
		for (int i = 0; i < hitColliders.Length; i++) {
			if (hitColliders[i].tag.Equals("SoccerBall") || hitColliders[i].tag.Equals("GoldenBoyard")){
				if (avatarController.IsJumping()) {
					center.y = mTransform.position.y + avatarController.avatarJumps.CurrentCharacter.gabarit.jumpColliderHeight;
				}
				
				hitColliders[i].gameObject.transform.position = center;
			}
		}
	}
	
	void StopMidFielderPowerUp (){
		// Adds the slowed distance to the total, then restores time scale, pitch and the saved
		// lane speeds.
		previousSlowdownDistance += GetDistance () - startDistance;
		Time.timeScale = 1f;
		musicController.GetComponent<AudioSource> ().pitch = 1f;
		ambianceController.GetComponent<AudioSource> ().pitch = 1f;
		avatarController.fakeRunnerController.SwitchLaneSpeed = switchLaneSpeed;
		avatarController.fakeRunnerController.SwitchLaneSpeedInAir = switchLaneSpeedInAir;
	
		if (!avatarController.IsDead) {
			// Only a living avatar gets its SetInvincibleAfterRetry coroutine, started by name.
			avatarController.StartCoroutine ("SetInvincibleAfterRetry");
		}
	}
	
	void StartTime (){
		startTime = GetTime ();
	}
	
	/// <summary>
	/// For example, a start at 10 with duration 17 ends on the first poll where time is 27 or more.
	/// </summary>
	void CheckTime (){
		if (GetTime () - startTime >= duration){
			StopPowerUp ();
		}
	}

	/// <summary>
	/// Time, distance and score come from their managers, so elapsed values follow those managers.
	/// </summary>
	float GetTime (){
		return timeManager.GetCurrentTime ();
	}
	
	float GetDistance (){
		return distanceManager.GetCurrentDistance ();
	}
	
	float GetScore (){
		return scoreManager.GetCurrentScore ();
	}

	public void EnableHalfSuperStartEffect(bool enable){
		superStartFX_Half.SetActive (enable);
	}
}
