/*
 * Schedules run bonuses, granted at random on each new kilometer or requested by type.
 * ActivateCurrentBonus ends any timed bonus in progress and starts ProcessCurrentBonus. That
 * coroutine may close the old GUI, then waits the delay and runs the GUI's SetNewRunBonus. It
 * applies the bonus, waits its duration, removes it and closes the GUI. IsHavingBonus is the
 * shared flag that lets cancellation, death or a new request cut the coroutine short after each
 * wait. Fast-forward bonuses are passed to AvatarPowerUpManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarRunBonusManager : MonoBehaviour {

	DataManager dataManager;
	bool IsLadderOn ;
	ScoreManager scoreManager;
	public ScoreGUIManager scoreGUIManager;
	public BonusRunGUIManager runBonusGUIManager;
	RunBonusData currentRunBonus;
	RunBonusData[] runBonuses;
	public bool IsHavingBonus {get; set;}
	/// <summary>
	/// Set by the ARBITRE and CONTINUE bonuses.
	/// </summary>
	public bool IsImmuneToJudge {get; set;}
	public bool HasContinue {get; set;}
	/// <summary>
	/// Set by AvatarPowerUpManager; while true, it blocks power-up pickups.
	/// </summary>
	public bool IsFastForwardOrSuperStart {get; set;}
	
	AvatarPowerUpManager powerUpManager;
	
	static AvatarRunBonusManager instance;
	
	void Awake () {
		dataManager 	= DataManager.GetInstance();
		runnerController = RunnerController.Instance;
		powerUpManager 	= AvatarPowerUpManager.GetInstance();
		runBonuses  	= dataManager.runBonuses;
		instance 		= this;
		IsLadderOn 		= dataManager.LadderMode;
		runBonusStruct 	= new RunBonusStruct ();
		runCurrentBonusDataStruct = new RunCurrentBonusData ();
	}

	RunBonusStruct runBonusStruct;
	RunCurrentBonusData runCurrentBonusDataStruct;

	// Use this for initialization
	void Start () {
		scoreManager 	= ScoreManager.GetInstance ();
		playerDataManager = dataManager.getPlayerDataManager ();
	}
	
	public static AvatarRunBonusManager GetInstance (){
		return instance;
	}

	RunnerController runnerController;
	PlayerDataManager playerDataManager;

	/// <summary>
	/// Set by CancelBonus. Update then tears down a running bonus, and ActivateNewRunBonus clears
	/// the flag.
	/// </summary>
	bool bonusToComeCanceled;
	public void CancelBonus(bool canceled){
		bonusToComeCanceled = canceled;
	}

	public void OnNewKilometerReached()  {
		// Weighted pick: random falls in 0 to 99 and drop chances add up in array order. For
		// example, chances 30, 50 and 20 with a roll of 60 select the second entry.
		int random = (int)(Random.value * 100);
		
		RunBonusData selectedRunBonus = null;
		
		float currentDrop = 0;
		for (int i = 0; i < runBonuses.Length; i++){
			currentDrop += runBonuses[i].dropChance;
			if (currentDrop >= random){
				selectedRunBonus = runBonuses[i];
				break;
			}
		}	

		ActivateCurrentBonus (selectedRunBonus, 0, true);
	}

	void Update(){
		// Debug key X forces a kilometer bonus.
		if (Input.GetKeyUp(KeyCode.X)){
			OnNewKilometerReached();
		}

		if (bonusToComeCanceled && IsHavingBonus ) {
			IsHavingBonus = false;
			StopCoroutine ("ProcessCurrentBonus");
			//StopCoroutine ("SetNewRunBonus") will not work through the RunBonusGUIManager
			runBonusGUIManager.StopCoroutine ("SetNewRunBonus");
			EnableBonus (false);
			StartCoroutine (StopGUI ());
		}
	}

	public void ActivateNewRunBonus(float delay, RunBonusType type, bool isRandom){
		RunBonusData newBonus = dataManager.GetRunBonusData (type); 
		bonusToComeCanceled = false;
		if (newBonus != null) {
			ActivateCurrentBonus (newBonus, delay, isRandom);
		}
	}

	void ActivateCurrentBonus (RunBonusData newBonusToActivate, float delay, bool isRandom){
		bool stopBeforeLaunchingNew = false;
		// Only a running bonus with a positive duration is interrupted before the new one starts.
		if (IsHavingBonus && currentRunBonus != null && currentRunBonus.duration > 0) {
			StopCoroutine ("ProcessCurrentBonus");
			//StopCoroutine ("SetNewRunBonus") will not work through the RunBonusGUIManager
			runBonusGUIManager.StopCoroutine ("SetNewRunBonus");
			EnableBonus (false);
			stopBeforeLaunchingNew = true;
		}
		
		runCurrentBonusDataStruct.delay = delay;
		runCurrentBonusDataStruct.newBonus = newBonusToActivate;
		runCurrentBonusDataStruct.isRandom = isRandom;
		runCurrentBonusDataStruct.stopBeforeLaunchingNew = stopBeforeLaunchingNew;
		
		// Started by name so StopCoroutine("ProcessCurrentBonus") can stop it.
		StartCoroutine ("ProcessCurrentBonus", runCurrentBonusDataStruct );
	}
	
	IEnumerator StopGUI(){
		// Clearing the flag first makes a waiting ProcessCurrentBonus exit at its next check.
		IsHavingBonus = false;

		// With the GUI inactive, currentRunBonus is left set.
		if (!runBonusGUIManager.gameObject.activeInHierarchy) {
			yield break;
		}

		yield return runBonusGUIManager.StartCoroutine("StopCurrentRunBonus");

		currentRunBonus = null;
	}
	
	IEnumerator ProcessCurrentBonus (RunCurrentBonusData runStruct){			
		if (runStruct.stopBeforeLaunchingNew) {
			// The old GUI closes fully before the new bonus becomes current.
			yield return StartCoroutine(StopGUI());
		}
		
		currentRunBonus = runStruct.newBonus;
		IsHavingBonus = true;
		
		yield return new WaitForSeconds(runStruct.delay);
		
		//Cancel if call disable bonus in the delay
		if (!IsHavingBonus){
			yield break;
		}

		runBonusStruct.isRandom = runStruct.isRandom;
		runBonusStruct.runBonusData = currentRunBonus;
		//StopCoroutine  ("SetNewRunBonus") will not work through the RunBonusGUIManager
		yield return runBonusGUIManager.StartCoroutine("SetNewRunBonus", runBonusStruct);

							//Cancel if call disable bonus in the delay
		if (!IsHavingBonus){
			yield break;
		}
		
		EnableBonus (true);
		
		yield return new WaitForSeconds(currentRunBonus.duration);
		//Cancel if call disable bonus in the delay
		if (!IsHavingBonus){
			yield break;
		}
		
		EnableBonus (false);
		
		IsHavingBonus = false;
		
		yield return StartCoroutine(StopGUI());
	}
	
	public void OnPlayerDies() {
		// While a continue is held, the running bonus is left alone; otherwise every coroutine
		// stops and the bonus is removed.
		if (HasContinue) {
		}
		else {
			StopAllCoroutines ();
			EnableBonus (false);
			StartCoroutine (StopGUI ());
		}
	}

	/// <summary>
	/// Packs and golden balls act only on enable. The multiplier, judge immunity, continue and fast
	/// forward are undone on disable.
	/// </summary>
	private void EnableBonus(bool enable){
		if (currentRunBonus == null) {
			return;
		}

		switch (currentRunBonus.bonusType) {
		case RunBonusType.BALL_MULTIPLY :
			if (enable) {
				scoreManager.SetBallMultiplyBonusFactor (2);
			} else {
				scoreManager.SetBallMultiplyBonusFactor (1);
			}

			break;
		case RunBonusType.BALLS_PACK :
			if (enable) {
				scoreManager.AddScore (currentRunBonus.qty);
				scoreGUIManager.AddScore (currentRunBonus.qty, transform);
			}

			break;
		case RunBonusType.GOLDEN_BALL :
			if (enable) {
				scoreManager.AddGoldBall (transform.position);
			}

			break;
		case RunBonusType.ARBITRE :
			IsImmuneToJudge = enable;
			break;
		case RunBonusType.CONTINUE :
			HasContinue = enable;
			break;
		case RunBonusType.FAST_FORWARD :
			if (enable) {
				powerUpManager.OnGetFastForward ();
			}
			else {
				powerUpManager.StopFF();
			}
			break;
		}
	}

	//FOR FF DISPLAY
	public void StopFastForward(){

		// Closes the GUI only when the running bonus is a fast forward.
		if (IsHavingBonus && currentRunBonus != null && currentRunBonus.bonusType == RunBonusType.FAST_FORWARD) {
			StartCoroutine (StopGUI());
		}
	}

	//FOR continue DISPLAY
	public void StopContinue(){
		if (HasContinue){
			HasContinue = false;
			StartCoroutine (StopGUI());
		}
	}

	public ObjectivesHud objectivesHud;
	bool superStartActivated;

	public GameObject superStartButton;
	public ShopItemData shopItem_superStart;
	public void OnActivate_SuperStart() {
		// Runs once per manager. It hides the button, flags the runner, shows the half effect and
		// consumes one stored super start.
		if (superStartActivated)
			return;
	
		superStartActivated = true;
		objectivesHud.HideSuperStartButton ();
		runnerController.IsOnSuperStart = true;
		powerUpManager.EnableHalfSuperStartEffect (true);
		playerDataManager.ConsumeSuperStart ();
		objectivesHud.RefreshNbSuperStarts ();
	}
}
