/*
 * Manages one district's riddle board on the map. Init counts the district's three-star levels as
 * keys. With at least nine keys, it checks a 24-hour cooldown since the last try and shows either
 * the answer panel or the cooldown panel; with fewer, it shows how many keys are missing. While
 * the cooldown runs, CheckIsWaitingForNextTry is polled every 10 seconds to update the remaining
 * time and the price of retrying now, and it calls Init again once the wait is over. The event
 * handlers report answers and skips to MapManager and charge the player through PlayerDataManager.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class RiddleWorldGUIManager : MonoBehaviour {

	private DataManager dataManager;
	private TimeManager timeManager;
	private PlayerDataManager playerDataManager;
	private LocalizationManager localizationManager;
	private SocialManager socialManager;

	private DateTime currentTime;

	private DistrictData currentDistrict;
	private bool IsWaitingForAnswerCooldown;
	private int currentDistrictNbkeys;
	private int currentComputedPrice;


	public MapManager MapManager;
	public MapGUIManager mapGUI;

	public DistrictData DistrictForTest;

	#region Outlets

	public Button Current_SkipButton;

	public Button Cooldown_SkipButton;
	public Button Cooldown_VideoButton;
	public Button Cooldown_NewChanceButton;

	public Text NotEnoughKeys_TextQty;
	
	public Text Instructions_Text;
	public Text RemainingTime_Text;
	public Text Input_Riddle_Text;

	public Text Cooldown_SkipText_Price;
	public Text Cooldown_NewChanceText_Price;

	public Text Current_SkipText_Price;

	public GameObject Panel_Answer;
	public GameObject Panel_NotEnoughKeys;
	public GameObject Panel_NewChance;

	#endregion


    #region Awake

    void Awake () {
		dataManager = DataManager.GetInstance ();
		timeManager = TimeManager.GetInstance ();
		socialManager = dataManager.GetSocialManager ();
		localizationManager = dataManager.getLocalizationManager ();

		// A district assigned in the inspector is initialised at once; Init fetches
		// playerDataManager itself because Start has not run yet.
		if(DistrictForTest != null) Init (DistrictForTest);
	}
	#endregion

	#region Start

	// Use this for initialization
	void Start () 
	{
		playerDataManager = dataManager.getPlayerDataManager ();
	}
	#endregion

	#region Init

	/// <summary>
	/// Minutes of cooldown below which the paid retry is always offered instead of a video.
	/// </summary>
	private float TIME_BEFORE_VIDEO = 60f;
	public void Init(DistrictData _district)
	{
		// Stops any polling left from a previous district before the state is rebuilt.
		CancelInvoke ("CheckIsWaitingForNextTry");	
			
		currentDistrict = _district;
		bool hasEnoughKeys = false;

		if (playerDataManager == null) {
			playerDataManager = dataManager.getPlayerDataManager();
		}

		int playerCurrentMoney = playerDataManager.playerData.currentMoney;

		PlayerDistrictData _playerDistrictData = playerDataManager.GetPlayerDistrictData (_district.id);

		currentDistrictNbkeys = 0;
		for (int i = 0; i < _playerDistrictData.levels.Length; i++) {
			// Each level with three stars counts as one key; for example, 7 such levels give 7
			// keys and leave the board in the not-enough-keys state.
			currentDistrictNbkeys += (_playerDistrictData.levels [i].nbStars == 3) ? 1 : 0;
		}

		hasEnoughKeys = currentDistrictNbkeys >= 9;

		// Called directly before the branches so that IsWaitingForAnswerCooldown is current;
		// because polling was cancelled above, IsInvoking is false here and this call cannot
		// re-enter Init.
		CheckIsWaitingForNextTry ();
		if (hasEnoughKeys && !IsWaitingForAnswerCooldown) 
		{
			//Refresh Controls to Current Try
			RefrehsControls (WorldRiddle_Status.CURRENT_TRY);
			CancelInvoke ("CheckIsWaitingForNextTry");
            Current_SkipButton.interactable = currentDistrict.skipRiddlelValue <= playerCurrentMoney;
		}
		else if (hasEnoughKeys && IsWaitingForAnswerCooldown) {
			//Refresh Controls to CoolDown
			RefrehsControls (WorldRiddle_Status.COOLDOWN_IN_PROGRESS);
			// Runs immediately and then every 10 s, until the cooldown ends or Init is called
			// again.
			InvokeRepeating ("CheckIsWaitingForNextTry", 0, 10f);
		}
		else if (!hasEnoughKeys) {
			RefrehsControls (WorldRiddle_Status.NOT_ENOUGH_KEYS);
			CancelInvoke ("CheckIsWaitingForNextTry");
		}
		
	}

	private void CheckIsWaitingForNextTry()
	{
		int playerCurrentMoney = playerDataManager.playerData.currentMoney;
		currentTime = timeManager.GetUnbiasedTime ();
		PlayerDistrictData _playerDistrictData = playerDataManager.GetPlayerDistrictData (currentDistrict.id);
		DateTime triedAt = _playerDistrictData.lastRiddleTry_DateTime;

		TimeSpan sinceLastTry = currentTime.Subtract(triedAt);
		// 24 hours minus the time elapsed since the last try; zero or a negative value means the
		// cooldown is over.
		TimeSpan timeRemaining = new TimeSpan(24, 0, 0).Subtract (sinceLastTry);

		IsWaitingForAnswerCooldown = timeRemaining.CompareTo (new TimeSpan (0, 0, 0)) > 0;
		if (IsWaitingForAnswerCooldown) 
		{
			RemainingTime_Text.text = StaticMath.FormatTimeLeftInHoursAndMinutes (timeRemaining);
		} 
		else 
		{
			RemainingTime_Text.text = string.Empty;
			if (IsInvoking ("CheckIsWaitingForNextTry"))
				Init (currentDistrict);
		}

		// One price unit per started 10 minutes left: 50 minutes gives 5 units, and 3 hours gives
		// 18.
		int nbPriceUnits = (int) Math.Ceiling ((timeRemaining.TotalMinutes/10f));

		currentComputedPrice = nbPriceUnits;

		// The skip button is checked against the district's fixed skip value, not the computed
		// price.
		Cooldown_SkipButton.interactable = currentDistrict.skipRiddlelValue <= playerCurrentMoney;

		// Example: 50 minutes left is under 60, so the paid retry at 5 units is shown. With 3
		// hours left and a video available, the video button is shown instead.
		if(timeRemaining.TotalMinutes < TIME_BEFORE_VIDEO || !socialManager.IsVideoAvailable()) 
		{
			Cooldown_NewChanceButton.gameObject.SetActive(true);
			Cooldown_VideoButton.gameObject.SetActive(false);

			Cooldown_NewChanceButton.interactable = nbPriceUnits <= playerCurrentMoney;
			Cooldown_NewChanceText_Price.text = "" + nbPriceUnits;

		}
		else 
		{
			Cooldown_NewChanceButton.gameObject.SetActive(false);
			Cooldown_VideoButton.gameObject.SetActive(true);
		}


	}

	private void RefrehsControls(WorldRiddle_Status _status)
	{
		switch (_status) 
		{
			// NONE uses the same layout as the current-try state.
			case WorldRiddle_Status.NONE:
			case WorldRiddle_Status.CURRENT_TRY:
			Instructions_Text.text = localizationManager.GetText("[MAP-RIDDLE-INST-1]");
			Current_SkipText_Price.text = string.Empty + currentDistrict.skipRiddlelValue;
			Panel_Answer.SetActive (true);
			Panel_NewChance.SetActive (false);
			Panel_NotEnoughKeys.SetActive (false);
			break;

			case WorldRiddle_Status.COOLDOWN_IN_PROGRESS:
			Instructions_Text.text = localizationManager.GetText("[MAP-RIDDLE-INST-3]");
			Panel_NewChance.SetActive(true);
			Cooldown_SkipText_Price.text = string.Empty + currentDistrict.skipRiddlelValue;
			Panel_Answer.SetActive (false);
			Panel_NotEnoughKeys.SetActive (false);
			break;

			case WorldRiddle_Status.NOT_ENOUGH_KEYS:
			Panel_NotEnoughKeys.SetActive (true);
			// With 6 keys, the missing count substituted for %X% is 3, and the quantity label
			// reads 6 / 9.
			Instructions_Text.text = localizationManager.GetText("[MAP-RIDDLE-INST-2]").Replace("%X%", string.Empty + (9-currentDistrictNbkeys));
			NotEnoughKeys_TextQty.text = currentDistrictNbkeys + " / 9";
			Panel_Answer.SetActive (false);
			Panel_NewChance.SetActive (false);
			break;
		}
	}

	#endregion

	#region Events

	public void OnRiddleSkipped()
	{
		MapManager.OnCloseRiddleBoard ();
		// Reports a success with false as the last argument, where a typed answer passes true, and
		// then charges the skip value.
		MapManager.OnSetRiddleResults (true, currentDistrict, false);
		playerDataManager.PayForRiddles (currentDistrict.skipRiddlelValue);

		mapGUI.Refresh ();

	}

	public void OnRiddle_AnswerValidated()
	{
		// The comparison ignores surrounding whitespace and letter case, so an answer typed with
		// extra spaces or capitals still matches.
		bool isAnswerValid = Input_Riddle_Text.text.Trim().ToLower().Equals(currentDistrict.RiddleAnswer.Trim().ToLower());

		MapManager.OnCloseRiddleBoard ();

		MapManager.OnSetRiddleResults (isAnswerValid, currentDistrict, true);
	}

	public void OnRiddle_NewChance()
	{
		// Charges the price computed at the last cooldown check, so it reflects the remaining time
		// at that moment rather than now.
		playerDataManager.PayForRiddles (currentComputedPrice);
		mapGUI.Refresh ();
		playerDataManager.ResetLastRiddleTry (currentDistrict.id);
		RefrehsControls (WorldRiddle_Status.CURRENT_TRY);
	}

	public void OnRiddleWatchVideo() 
	{
		socialManager.LoadVideoForFreeRiddleTry(this);
	}

	public void ConfirmRetryFromVideo() 
	{
		// Performs the same reset as OnRiddle_NewChance, but without payment.
		playerDataManager.ResetLastRiddleTry (currentDistrict.id);
		RefrehsControls (WorldRiddle_Status.CURRENT_TRY);
	}
	#endregion
}
