using UnityEngine;
using VoxelBusters.NativePlugins; 
using VoxelBusters.DebugPRO;

public class InAppManager : MonoBehaviour {

	// to catch Market objects
	DataManager dataManager;
	PlayerDataManager playerDataManager;
	
	SocialManager socialManager;
	public GameObject waitingForBuyingToBeComplete;

	// data on item
	public ShopItemData[] productsItemData;

	public MainMenuManager shopMenu;
	public MapGUIManager guiManager;
	
	bool BillingSupported;
	bool CanMakePayments;
	bool productsReceived;
	BillingProduct[] received_Billingproducts;

	/*******************************************************************
	 * 
	 * INIT
	 * 
	********************************************************************/
	void Awake(){
		
		// The waiting indicator is shown by Buy and hidden after every purchase result, successful
		// or not.
		waitingForBuyingToBeComplete.SetActive(false);
		
		dataManager = DataManager.GetInstance();
		socialManager = dataManager.GetSocialManager();
	}

	// Use this for initialization
	void Start () {
		// Retrieve access to Player data
		playerDataManager = dataManager.getPlayerDataManager();
		InitProducts();
	}

	void OnEnable()
	{
		//register for events
		Billing.DidFinishRequestForBillingProductsEvent			+= OnDidFinishProductsRequest;		 // Called if the billing products were fetched successfully.
		// The events are static. Pairing += here with -= in OnDisable stops callbacks reaching a
		// disabled object.
		Billing.DidFinishProductPurchaseEvent					+= OnDidFinishProductPurchase;		 // Called if the purchasing process was completed.
		Billing.DidFinishRestoringPurchasesEvent				+= OnDidFinishRestoringPurchases;	 // Called if the restore purchases process was completed.
		
	}
	
	void OnDisable()
	{
		//un-register for events
		Billing.DidFinishRequestForBillingProductsEvent			-= OnDidFinishProductsRequest;		
		Billing.DidFinishProductPurchaseEvent					-= OnDidFinishProductPurchase;		
		Billing.DidFinishRestoringPurchasesEvent				-= OnDidFinishRestoringPurchases;	
	}


	/*******************************************************************
	 * 
	 * BUYING PROCESS
	 * 
	********************************************************************/
	public void InitProducts(){
		// Once any products response has arrived, later calls never request again.
		if(productsReceived){
			return;
		}
		// Check whether billing is supported or not
		if( !NPBinding.Billing.IsAvailable() ){
			Debug.Log("[ERR] Billing Not Available");
			return;
		}
		
		// This flag is set only here, so unavailable billing keeps Buy blocked.
		BillingSupported = true;
		
		// Check whether billing payments can be made or not (like turning on restrictions)
		CanMakePayments		 = NPBinding.Billing.CanMakePayments();
		
		// Request for billing products from native-end
		NPBinding.Billing.RequestForBillingProducts(NPSettings.Billing.Products);
	}

	void OnDidFinishProductsRequest (BillingProduct[] _regProductsList, string _error){
		//finish
		Debug.Log("Billing init ended");
		// Set before the error check, so a failed or empty response still counts as received.
		productsReceived	= true;
		
		if(_error != null){
			Debug.Log("[ERR] "+_error.ToString());
		}
		
		if(_regProductsList == null)
			return;
		
		//succeeded
		received_Billingproducts = _regProductsList;
		
		Debug.Log("Billing supported, trying to query products");

		// update real prices : each product has its Android SKU string to check
		for(int j=0; j<productsItemData.Length; j++){
			for(int i=0; i<_regProductsList.Length; i++){

				string sku = string.Empty;

				// Prices are matched by androidSKU. Items without a match keep their current
				// realPrice.
				sku = productsItemData[j].androidSKU;
				if(_regProductsList[i].ProductIdentifier == sku){
					productsItemData[j].realPrice = _regProductsList[i].LocalizedPrice;
					break;
				}
			}
		}
		// Restore runs after every products response that has a list.
		OnRestoreInApps();
	}

	BillingProduct GetBillingProduct(ShopItemData itemData){
		
		// Needs a received, non-empty product list; otherwise returns null.
		if(productsReceived && received_Billingproducts!=null && received_Billingproducts.Length > 0)
		{
			string sku= string.Empty;
			
			sku = itemData.androidSKU;
			
			//loop into BillingProduts to find the one that has the right sku
			for(int i=0; i<received_Billingproducts.Length; i++){
				if(received_Billingproducts[i].ProductIdentifier == sku){
					return received_Billingproducts[i];
				}
			}
			Debug.Log("[ERR] Can't find sku "+sku);
			//no matching sku = can't buy this product
		}
		Debug.Log("[ERR] Can't find received_Billingproducts ");
		return null;
	}

	ShopItemData GetShopItemData(string _product){ // product = identifier of the billing product received from the bought transaction
		for(int i=0; i<productsItemData.Length; i++){
			// Matches the transaction identifier against androidSKU and returns null when none
			// matches.
			if(productsItemData[i].androidSKU == _product){
				return productsItemData[i];
			}
		}
		return null;
	}
	
	public void Buy(ShopItemData data){
		// Without products, the first call only starts the request. Buy must be called again after
		// the response.
		if(!productsReceived){ // Else we don't have the BillingProduct which correspond to the item's sku
			InitProducts(); 
			return;
		}
		
		if( !BillingSupported || !CanMakePayments){
			Debug.Log("Can't buy... "+BillingSupported+ " / "+CanMakePayments);
			return;
		}
		
		// Request product
		BillingProduct productToBuy = GetBillingProduct(data);
		
		if(productToBuy!=null){
			// Check whether the current product has been purchased or not
			if(NPBinding.Billing.IsProductPurchased (productToBuy))
			{
				Debug.Log("[ERR] Product "+productToBuy.ProductIdentifier+" has already been bought");
				return;
			}
			
			// Request payment for the product
			NPBinding.Billing.BuyProduct(productToBuy);
			// Show  "waiting 4 payment" icon
			waitingForBuyingToBeComplete.SetActive(true);
		}
	}

	void OnDidFinishProductPurchase (BillingTransaction _transaction){
		
		 // Only a verified, purchased transaction grants the item; any other state just hides the
		 // indicator.
		 if(_transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS && _transaction.TransactionState == eBillingTransactionState.PURCHASED)
		 {
			ShopItemData boughtItem = GetShopItemData (_transaction.ProductIdentifier);
			
			if(boughtItem == null){
				Debug.Log("[ERR] Can't find ShopItemData with productIdentifier "+_transaction.ProductIdentifier);
				return;
			}

			// The shop menu handles granting when present. Otherwise the item is granted here and
			// the map GUI is refreshed.
			if(shopMenu!=null){
				shopMenu.OnProductBought (boughtItem, false);
			}else{
				playerDataManager.BuyLocalProduct(boughtItem);

				if(guiManager!=null){
					guiManager.StartCoroutine(guiManager.EmitBoyardAfterwards());
					guiManager.Refresh();
				}
			}
			
		}
		waitingForBuyingToBeComplete.SetActive(false);
	}

	/*******************************************************************
	 * 
	 * RESTORE INAPPS
	 * 
	********************************************************************/
	
	public void OnRestoreInApps(){
		NPBinding.Billing.RestorePurchases ();
	}
	
	void OnDidFinishRestoringPurchases (BillingTransaction[] _transactions, string _error)
	{
		//finish
		Debug.Log(string.Format("Received restore purchases response. Error = {0}.", _error));
		
		//succeeded
		MainMenuManager mainMenu;
		if(_transactions != null){
			Debug.Log(string.Format("Count of transaction information received = {0}.", _transactions.Length));
			
			mainMenu = Object.FindObjectOfType<MainMenuManager>() as MainMenuManager;
			
			// disable buy button for item corresponding to SKU
			foreach(BillingTransaction transaction in _transactions){
				// Restore matches on iosSKU, while purchases match on androidSKU. Only the premium
				// and all-stars packs are restored.
				if(transaction.ProductIdentifier == playerDataManager.premiumPackData.iosSKU){
					playerDataManager.BuyLocalProduct(playerDataManager.premiumPackData, false, true);
					if(mainMenu!=null){
						mainMenu.OnRestoreTransaction_premiumPack_completed();
					}
				}
				if(transaction.ProductIdentifier == playerDataManager.allStarsPackData.iosSKU){
					playerDataManager.BuyLocalProduct(playerDataManager.allStarsPackData, false, true);
					if(mainMenu!=null){
						mainMenu.OnRestoreTransaction_allStars_completed();
					}
				}
			}
		}
	}
}
