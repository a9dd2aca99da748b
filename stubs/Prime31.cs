// Billing stand-in for Prime31 StoreKit: there is no store here, so nothing is ever paid for,
// the product list fails and a restore restores nothing.
using System;
using UnityEngine;

namespace Prime31
{
	public static class StoreKitManager
	{
		public static event Action<string> OnPurchaseSuccess;
		public static event Action OnProductListReady;
		public static event Action OnProductListFailed;

		public static void productsLoadedSuccessEvent()
		{
			if (OnProductListReady != null) OnProductListReady();
		}

		public static void productsLoadingFailureEvent(string error)
		{
			Debug.Log("StoreKitManager > product list failed: " + error);
			if (OnProductListFailed != null) OnProductListFailed();
		}
	}

	public static class StoreKitBinding
	{
		public static void requestProductData(string[] productIdentifiers)
		{
			Debug.Log("StoreKitBinding > request product data: " + string.Join(", ", productIdentifiers));
		}

		public static void requestProductsList()
		{
			StoreKitManager.productsLoadingFailureEvent("store not available");
		}

		public static void purchaseProduct(string productIdentifier)
		{
			Debug.Log("StoreKitBinding > purchase " + productIdentifier + ": not paid");
		}

		public static void restoreCompletedTransactions()
		{
			Debug.Log("StoreKitBinding > restore: nothing to restore");
		}
	}
}
