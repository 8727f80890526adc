// Stand-in for VoxelBusters Cross Platform Native Plugins 1.x billing (Billing, BillingProduct, BillingTransaction), written from the game's calls.
// Billing answers unpaid: the products are listed with their prices, a purchase fails, restore finds nothing.
// Only a test may make it sell, by setting Billing.SellForTest.
using System.Collections.Generic;
using System.Globalization;

namespace VoxelBusters.NativePlugins
{
	public enum eBillingTransactionState { PURCHASED, FAILED, RESTORED }

	public enum eBillingTransactionVerificationState { SUCCESS, FAILED }

	public class BillingProduct
	{
		public string ProductIdentifier { get; private set; }
		public bool IsConsumable { get; private set; }
		public string LocalizedPrice { get; private set; }

		public BillingProduct(string _name, string _productIdentifier, float _price, bool _isConsumable = true)
		{
			ProductIdentifier = _productIdentifier;
			IsConsumable = _isConsumable;
			LocalizedPrice = _price.ToString("0.00", CultureInfo.InvariantCulture) + " €";
		}
	}

	public class BillingTransaction
	{
		public string ProductIdentifier { get; private set; }
		public eBillingTransactionState TransactionState { get; private set; }
		public eBillingTransactionVerificationState VerificationState { get; private set; }

		internal BillingTransaction(string _productIdentifier, eBillingTransactionState _state,
			eBillingTransactionVerificationState _verification)
		{
			ProductIdentifier = _productIdentifier;
			TransactionState = _state;
			VerificationState = _verification;
		}
	}

	public class Billing
	{
		public delegate void RequestForBillingProductsCompletion(BillingProduct[] _regProductsList, string _error);
		public delegate void BuyProductCompletion(BillingTransaction _transaction);
		public delegate void RestorePurchasesCompletion(BillingTransaction[] _transactions, string _error);

		public static event RequestForBillingProductsCompletion DidFinishRequestForBillingProductsEvent;
		public static event BuyProductCompletion DidFinishProductPurchaseEvent;
		public static event RestorePurchasesCompletion DidFinishRestoringPurchasesEvent;

		// Off: every purchase fails. A test's own call may set it to make purchases succeed.
		public static bool SellForTest = false;

		private static List<string> purchasedNonConsumables = new List<string>();

		public bool IsAvailable()
		{
			return true;
		}

		public bool CanMakePayments()
		{
			return true;
		}

		public void RequestForBillingProducts(BillingProduct[] _productsList)
		{
			BillingProduct[] products = _productsList != null ? _productsList : new BillingProduct[0];
			NPBinding.Later(() => {
				if (DidFinishRequestForBillingProductsEvent != null)
					foreach (RequestForBillingProductsCompletion h in DidFinishRequestForBillingProductsEvent.GetInvocationList())
						if (alive(h)) h(products, null);
			});
		}

		public bool IsProductPurchased(BillingProduct _product)
		{
			return SellForTest && _product != null && purchasedNonConsumables.Contains(_product.ProductIdentifier);
		}

		public void BuyProduct(BillingProduct _product)
		{
			BillingTransaction transaction;
			if (SellForTest)
			{
				if (!_product.IsConsumable && !purchasedNonConsumables.Contains(_product.ProductIdentifier))
					purchasedNonConsumables.Add(_product.ProductIdentifier);
				transaction = new BillingTransaction(_product.ProductIdentifier, eBillingTransactionState.PURCHASED,
					eBillingTransactionVerificationState.SUCCESS);
			}
			else
			{
				transaction = new BillingTransaction(_product.ProductIdentifier, eBillingTransactionState.FAILED,
					eBillingTransactionVerificationState.FAILED);
			}
			NPBinding.Later(() => {
				if (DidFinishProductPurchaseEvent != null)
					foreach (BuyProductCompletion h in DidFinishProductPurchaseEvent.GetInvocationList())
						if (alive(h)) h(transaction);
			});
		}

		public void RestorePurchases()
		{
			List<BillingTransaction> restored = new List<BillingTransaction>();
			if (SellForTest)
			{
				foreach (string id in purchasedNonConsumables)
					restored.Add(new BillingTransaction(id, eBillingTransactionState.RESTORED,
						eBillingTransactionVerificationState.SUCCESS));
			}
			BillingTransaction[] transactions = restored.ToArray();
			NPBinding.Later(() => {
				if (DidFinishRestoringPurchasesEvent != null)
					foreach (RestorePurchasesCompletion h in DidFinishRestoringPurchasesEvent.GetInvocationList())
						if (alive(h)) h(transactions, null);
			});
		}

		// handlers of objects destroyed without unsubscribing (a world reset by the host) are skipped
		static bool alive(System.Delegate d)
		{
			UnityEngine.Object target = d.Target as UnityEngine.Object;
			return ReferenceEquals(target, null) || target != null;
		}
	}
}
