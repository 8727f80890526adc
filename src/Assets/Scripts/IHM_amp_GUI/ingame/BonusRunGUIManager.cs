/*
 * Plays a roulette before revealing a run bonus. Awake fills randomList with three copies of the
 * data manager's run bonuses. SetNewRunBonus first stops any current bonus, then LaunchRoulette
 * cycles shuffled icons every 0.1 s and shows the given bonus with its localized name. It notifies
 * the score GUI and runs PopGUI to slide in the floating background and icon. Both coroutines are
 * started by name so StopCurrentRunBonus can stop them by name.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BonusRunGUIManager : MonoBehaviour {
	
	DataManager dataManager;
	
	public Text resultBonus;
	public GameObject finalPos;
	Vector3 intialPos;
	RunBonusData currentRunBonusData;
	float currentDuration;
	public Image bonusBg;
	public Image bonusIcon;	
	public Image bonusRunGlow;
	public Image bonusRunRing;
	public List<RunBonusData> randomList;
	RunBonusData[] staticRunBonusData;
	public Color whiteTransparent;
	public Color whiteOpaque;
	int currentIndex=0;	
	float timer=-1;
	LocalizationManager localizationManager;
	public ScoreGUIManager scoreGUIManager;
	Vector3 bonus_floatingBG_destPos;
	public Image initalTransformPos_BG_Floating;
	public Image bonusIcon_floating;
	public Image bonusBg_floating;
	public float rouletteTotalDuration=1.5f;
	
	void Awake() {
		// Scene start positions are captured once, so each reveal starts from the same place.
		intialPos=this.resultBonus.transform.position;
		dataManager=DataManager.GetInstance();
		staticRunBonusData=dataManager.runBonuses;
		randomList=new List<RunBonusData>();
		randomList.AddRange(staticRunBonusData);
		randomList.AddRange(staticRunBonusData);
		bonus_floatingBG_destPos=bonusBg_floating.transform.position;
		randomList.AddRange(staticRunBonusData);		
	}
	
	void Start() {
		this.localizationManager=this.dataManager.getLocalizationManager();
	}
	
	public IEnumerator SetNewRunBonus(RunBonusStruct runBonusStruct){
		if(currentRunBonusData!=null){
			// Yielding the enumerator runs the full stop animation before the roulette begins.
			yield return StopCurrentRunBonus();
		}
		yield return StartCoroutine("LaunchRoulette", runBonusStruct);
	}
	
	private System.Collections.IEnumerator LaunchRoulette(RunBonusStruct runBonusStruct){
		currentRunBonusData=runBonusStruct.runBonusData;
		Shuffle(randomList);
		// Roughly rouletteTotalDuration/0.1 steps; about 15 at the default 1.5 s, though float
		// accumulation can add one.
		for(timer=0;timer<rouletteTotalDuration;timer+=0.1f){
			// Wraps around the list, continuing from where the last roulette stopped.
			currentIndex=(currentIndex+1)%randomList.Count;
			bonusIcon.sprite=randomList[currentIndex].icon;
			yield return new WaitForSeconds(0.1f);
		}
		// The roulette is only visual; the shown result is always the bonus passed in.
		bonusIcon.sprite=currentRunBonusData.icon;
		resultBonus.text=localizationManager.GetText(currentRunBonusData.localeIdentifier);
		resultBonus.transform.position=intialPos;
		resultBonus.gameObject.SetActive(true);
		LeanTween.move(resultBonus.gameObject, finalPos.transform.position, 0.5f);
		scoreGUIManager.OnResultRoulette(currentRunBonusData);
		yield return StartCoroutine("PopGUI", runBonusStruct.isRandom);
	}
	
	private IEnumerator StopCurrentRunBonus(){
		
		resultBonus.gameObject.SetActive(false);
		
		// The field is cleared before the named coroutines are stopped, then the floating icon and
		// background animate out over 0.6 s.
		if(currentRunBonusData!=null){
			currentRunBonusData=null;
			
			StopCoroutine("LaunchRoulette");			
			StopCoroutine("PopGUI");	
			
			bonusIcon_floating.enabled=false;
			LeanTween.scale(bonusIcon_floating.GetComponent<RectTransform>(), new Vector3(0, 0, 0), 0.2f).setFrom(new Vector3(1f, 1f, 1f));
			
			yield return new WaitForSeconds(0.2f);
			LeanTween.alpha(bonusBg_floating.GetComponent<RectTransform>(), 0, 0.4f).setFromColor(whiteOpaque);
			
			yield return new WaitForSeconds(0.4f);
			bonusBg_floating.gameObject.SetActive(false);
		}
	}
	
	private IEnumerator PopGUI(bool isRandom){		
		bonusBg_floating.transform.position=initalTransformPos_BG_Floating.transform.position;
		bonusBg_floating.color=whiteOpaque;
		bonusBg_floating.gameObject.SetActive(true);
		LeanTween.move(bonusBg_floating.gameObject, bonus_floatingBG_destPos, 0.5f);
		yield return new WaitForSeconds(0.5f);
		bonusIcon_floating.sprite=currentRunBonusData.icon;
		bonusIcon_floating.enabled=true;
		LeanTween.scale(bonusIcon_floating.GetComponent<RectTransform>(), new Vector3(1f, 1f, 1f), 0.2f).setFrom(new Vector3(0, 0, 0));
		yield return new WaitForSeconds(0.2f);
	}
	
	/// <summary>
	/// Fisher–Yates shuffle in place; Random.Range with int bounds excludes the maximum, so i + 1
	/// lets an element stay where it is.
	/// </summary>
	private void Shuffle(List<RunBonusData> list){
		for( int i = list.Count - 1; i > 0; i-- ){
			int r = UnityEngine.Random.Range(0, i + 1);
			RunBonusData tmp = list[i];
			list[i]=list[r];
			list[r]=tmp;
		}
	} 
}
