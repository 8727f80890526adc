/*
 * Drives one shop entry's display. Awake caches the data, localization, time and menu managers.
 * RefreshTexts writes localized strings from their keys. RefreshInfo then branches on the exact
 * runtime type of itemData to fill prices, buttons, level pips, icon and durations. For a skill
 * whose upgrade is still running, it starts a coroutine that updates the countdown every second
 * and finalizes the upgrade when time runs out. Activate runs RefreshTexts before RefreshInfo;
 * that order matters because RefreshInfo overwrites a placeholder in a text that RefreshTexts
 * restores.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShopItemGUI : MonoBehaviour
{
	DataManager dataManager;
	PlayerDataManager playerDataManager;	
	LocalizationManager localizationManager;
	public Text priceText;
	public Text priceText_ToRemain;	
	public Text timeToUpgradeText;
	public Text timeLeft;
	public Text completeUpgradeText;
	public Text itemName;
	public Text itemDescription;
	public Text qty_text;
	public Button buyButton;
	public Button completeButton;
	public Button restoreButton;
	public Image icon;
	public bool hasLevels=true;
	public Color levelOffSPrite_Color;
	public Color levelOnSPrite_Color;
	public Image[] levels;
	public LocaleTextGUI[] localeTexts;
	public ShopItemData itemData;
	
	TimeManager timeManager;
	MainMenuManager mainMenuManager;
	
	void Awake()
	{
		dataManager=DataManager.GetInstance();
		playerDataManager=dataManager.getPlayerDataManager();
		localizationManager=dataManager.getLocalizationManager();
		timeManager=TimeManager.GetInstance();
		mainMenuManager=MainMenuManager.GetInstance();
	}
	
	void Start()
	{
		mainMenuManager=MainMenuManager.GetInstance();
	}
	
	private void RefreshTexts()
	{
		for(int i=0;i<localeTexts.Length;i++)
		{
			localeTexts[i].text.text=localizationManager.GetText(localeTexts[i].locale_key);
		}	
	}
	
	private IEnumerator DisplayRemainingTime(ShopSkillData skillItem){		
		float percentage=0;		
		// Level and completion are read once, so the loop stops only through the percentage.
		// Example: a 3600 s upgrade with 900 s left gives (3600-900)/3600 = 0.75; it reaches 1
		// once no time remains.
		int level=playerDataManager.GetPlayerShopItemLevel(skillItem.id);		
		bool hasCompleteLastLevel=playerDataManager.HasPlayerCompletedLevel(skillItem.id);		
		while(hasCompleteLastLevel == false && percentage<1f){			
			TimeSpan remainingTime=mainMenuManager.GetUpgradeRemainingTime(skillItem);			
			timeLeft.text=StaticMath.FormatTimeInHoursMinutesSecondsShort(remainingTime);			
			percentage=(skillItem.upgradeDurations[level]-(float)remainingTime.TotalSeconds)/skillItem.upgradeDurations[level];			
			yield return new WaitForSeconds(1);			
		}				
		// Reached as soon as the upgrade counts as done, then both refresh steps run so the
		// buttons and pips show the new level.
		playerDataManager.EndUpgradeTime(skillItem);		
		RefreshTexts();		
		RefreshInfo();		
	}

	public void OnRefreshSuperStartQty() {
		// Only the item with id 30 shows the super start count.
		if (itemData.id == 30) {
			qty_text.text = ""+playerDataManager.playerData.nbSuperStarts;
		}
	}
	
	private void RefreshInfo(){
		OnRefreshSuperStartQty();
		// GetType equality matches the exact class only, so a subclass of these data types would
		// skip every branch.
		if(itemData.GetType() == typeof(ShopInventoryItemData)){
			ShopInventoryItemData item=(ShopInventoryItemData)itemData;
			priceText.text=""+item.price;
			
			if (item.isSuperStart == false){
			}
			else{
				buyButton.interactable=true;
			}
		}
		
		if(itemData.GetType()==typeof(ShopSkillData)){
			ShopSkillData skillItem=(ShopSkillData)itemData;			
			int level=playerDataManager.GetPlayerShopItemLevel(skillItem.id);			
			bool hasCompleteLastLevel=playerDataManager.HasPlayerCompletedLevel(skillItem.id);
			
			// Level -1 means the skill is not owned. Buy is shown when nothing is pending;
			// otherwise the complete button and remaining-time price replace it.
			if(hasCompleteLastLevel || level==-1){
				
				buyButton.gameObject.SetActive(true);
				completeButton.gameObject.SetActive(false);
			}
			else{
				
				buyButton.gameObject.SetActive(false);
				completeButton.gameObject.SetActive(true);
				
				priceText_ToRemain.text=""+mainMenuManager.GetShopSkillDataPriceForRemainingTime(skillItem);
				
				// coroutine to display the remaining time and update
				StartCoroutine(DisplayRemainingTime(skillItem));
			}
			
			// A finished level lights pips 0..level, while an upgrade in progress lights one
			// fewer. Example: level 2 done lights 3 pips; level 2 pending lights 2.
			int currentIconLevel=hasCompleteLastLevel?level:level-1;
			for(int i=0;i<levels.Length;i++)
			{
				if(currentIconLevel<i)
					levels[i].color=levelOffSPrite_Color;
				else
					levels[i].color=levelOnSPrite_Color;
			}
			
			// Bounds guard: level -1 or a short sprite array leaves the icon unchanged.
			if(icon!=null && skillItem.upgradeSprites!=null && skillItem.upgradeSprites.Length>level && level>=0)
			{
				icon.sprite=skillItem.upgradeSprites[level];
			}
			
			// Shows how long the next level takes, using the pip count as the number of levels.
			if(level+1<levels.Length){
				timeToUpgradeText.text=StaticMath.formatTime(skillItem.upgradeDurations[level+1]);
			}
			else{
				
				timeToUpgradeText.text="--:--:--";
			}
			
			// Max level is when the next index would pass the price list. Example: with 5 prices,
			// level 4 is the max.
			bool maxLevelReached=level+1 == skillItem.prices.Length;				
			if(maxLevelReached){
				buyButton.interactable=false;
			}
			else{					
				priceText.text=""+skillItem.prices[level+1];
			}
			
			// Fills %X% with the current level's value, or 0 when unowned. The placeholder exists
			// only if RefreshTexts ran just before.
			if(level==-1)
				localeTexts[2].text.text=localeTexts[2].text.text.Replace("%X%",""+0);
			else
				localeTexts[2].text.text=localeTexts[2].text.text.Replace("%X%",""+skillItem.values[level]);
		}
		
		if(itemData.GetType()==typeof(ShopBallsPackData)){
			ShopBallsPackData item=(ShopBallsPackData)itemData;
			
			if(localeTexts!=null && localeTexts.Length>0){
				// The first locale text is reused as a free-pack label, blank for paid packs.
				localeTexts[0].text.text=item.moneyType == MoneyType.FREE ? localizationManager.GetText("[SHOP-PACK-FREE]") : "";
			}
			if(priceText != null){
				priceText.text=StaticMath.FormatPrice((int)item.value);
			}
			
			if(timeToUpgradeText != null){
				timeToUpgradeText.text = item.realPrice;
			}
		}
		

		if(itemData.GetType()==typeof(ShopPackData)){
			ShopPackData item=(ShopPackData)itemData;
			priceText.text=""+item.price;			
			int level=playerDataManager.GetPlayerShopItemLevel(item.id);
			
			// Any owned level means the pack was already bought.
			if(level>-1){
				buyButton.interactable = false;
			}
			
			// Premium and all-stars packs hide restore, show their real-money price, and disable
			// buy once the player holds them.
			if(item.packType == ShopPackType.PREMIUM || item.packType == ShopPackType.ALL_STARS) {
				restoreButton.gameObject.SetActive(false);
				if(timeToUpgradeText  != null){
					timeToUpgradeText.text = item.realPrice;
				}
				if (item.packType == ShopPackType.PREMIUM && playerDataManager.HasPremium()) {
					buyButton.interactable = false;
				}
				if (item.packType == ShopPackType.ALL_STARS && playerDataManager.HasAllStars()) {
					buyButton.interactable = false;
				}
			}
		}
	}
	
	void Activate(){
		RefreshTexts();
		RefreshInfo();
	}
}
