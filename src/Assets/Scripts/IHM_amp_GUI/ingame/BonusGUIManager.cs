/*
 * Shows the active timed bonus. SetNewBonus stops a different running bonus and then waits for
 * TimerGUIManager's stop effects to finish. After that it records start time, duration and icon,
 * starts the radial bar and plays the start effects. Update counts the text down each frame and
 * stops the bonus once its duration has elapsed. A startTime of -1 marks no running timer.
 * Separately, a colored veil fades in to 0.75 alpha or out to 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BonusGUIManager : MonoBehaviour {			
	
	void Awake(){
		dataManager=DataManager.GetInstance();
		localizationManager=dataManager.getLocalizationManager();
	}
	
	BonusData currentBonusData;	
	float currentDuration;
	public Camera mainCamera;
	public Transform poolFxTransform;	
	
	public Image floatingImage;	
	public Image fillBackground;	
	public Text bonusTimerText;
	public Image background;
	public RectTransform floatingImageSourcePos;	
	DataManager dataManager;
	LocalizationManager localizationManager;	
	public RadialPowerUpProgressBar PowerUpProgressBar;
	TimerGUIManager timerGUIManager;
	
	LTDescr quickScaleFloatingImage;
	LTDescr quickScaleBGImage;
	
	/// <summary>
	/// -1 is the sentinel for no timed bonus running.
	/// </summary>
	private float startTime=-1;
	
	void Start() {
		timerGUIManager=TimerGUIManager.GetInstance();
	}
	
	public void StopCurrentBonus()
	{
		// Coroutines cannot start on an inactive object, so stop effects are skipped then. The
		// state is still cleared.
		if(currentBonusData!=null && gameObject.activeInHierarchy){
			StartCoroutine(ProcessStopEffects());
		}
		currentBonusData=null;
		startTime=-1;
	}
	
	private IEnumerator WaitForStopEffectsEnd(BonusData newBonus, Vector3 playerPosition, float _currentDuration){
		
		// Polled once per frame so start effects never overlap a stop animation.
		while(timerGUIManager.IsStopping ){
			// wait for the stop process to end
			yield return 0;
		}
		
		bonusTimerText.enabled=true;			
		startTime=Time.time;
		currentDuration=_currentDuration;
		currentBonusData=newBonus;
		
		// happen progress bar
		PowerUpProgressBar.BeginRadialProgress(_currentDuration);
		
		floatingImage.enabled=true;
		floatingImage.sprite=currentBonusData.icon;
		floatingImage.rectTransform.localScale=new Vector3(1, 1, 1);
		RectTransform trans = floatingImage.rectTransform;
		trans.anchoredPosition = floatingImageSourcePos.anchoredPosition;
		
		StartCoroutine(ProcessStartEffects(trans));
	}
	
	public void SetNewBonus(BonusData newBonus, Vector3 playerPosition, float _currentDuration)
	{
		// Re-sending the same bonus skips the stop, so only the timer and effects restart.
		if(currentBonusData!=null && !currentBonusData.Equals(newBonus))
		{
			StopCurrentBonus();
		}
		StartCoroutine(WaitForStopEffectsEnd(newBonus, playerPosition, _currentDuration));
	}
	

	private IEnumerator ProcessStartEffects(RectTransform trans){						
		yield return StartCoroutine(timerGUIManager.ProcessStartEffects(trans, background, fillBackground, floatingImage, quickScaleFloatingImage, quickScaleBGImage));
	}
	
	private IEnumerator ProcessStopEffects(){				
		
		this.bonusTimerText.enabled=false;		
		
		// stop happen
		PowerUpProgressBar.StopRadialProgress();
		
		yield return StartCoroutine(timerGUIManager.ProcessStopEffects(background, fillBackground, floatingImage, quickScaleFloatingImage, quickScaleBGImage));
	}	
	
	void Update(){
		if(currentDuration>0){			
			if(startTime!=-1 && Time.time-startTime <= currentDuration){				
				float ratio=(Time.time-startTime)/currentDuration;
				// Formats remaining time plus one second. Example: a 10 s duration with 3.2 s
				// elapsed formats 7.8.
				bonusTimerText.text=StaticMath.formatTime(currentDuration-(Time.time-startTime)+1);
			}
			else if(startTime!=-1 && Time.time-startTime > currentDuration){				
				startTime=-1;
				StopCurrentBonus();					
				bonusTimerText.enabled=false;
			}
		}
	}


	/// <summary>
	/// Latest veil request; checked after a fade so an older fade-out does not hide a newer
	/// fade-in.
	/// </summary>
	bool lastVeilActivation;
	
	public Image[] VeilImage;
	
	public void EnablesColoredVeil(Color newColor, bool enable){
		lastVeilActivation=enable;
		if(enable){
			StartCoroutine(FadeColoredVeil(0, 0.75f, newColor));
		}
		else{
			StartCoroutine(FadeColoredVeil(0.75f, 0, newColor));
		}
	}
	
	private IEnumerator FadeColoredVeil(float from, float to, Color col){
		for (int i=0;i<VeilImage.Length;i++){
			VeilImage[i].color=new Color(col.r, col.g, col.b, from);	
			if(from==0){
				VeilImage[i].gameObject.SetActive(true);
			}
			LeanTween.alpha(VeilImage[i].rectTransform, to, 0.75f);
		}
// Waits longer than the 0.75 s tween, then snaps to the final alpha.
yield return new WaitForSeconds(1);
		
		for (int i=0;i<VeilImage.Length;i++){
			VeilImage[i].color=new Color(col.r, col.g, col.b, to);		
			// Images are deactivated only if still disabled after the wait.
			if(to==0 && !lastVeilActivation){
				VeilImage[i].gameObject.SetActive(false);
			}
		}
	}
	
}
