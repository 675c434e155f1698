/*
 * Sets up Unity IAP with three consumables and one non-consumable taken from IAPModel, plus one
 * subscription. It starts purchases by product id, and on success it broadcasts the bought id
 * through CEventDispatcher. The store controller and extension provider are static, so
 * OnInitialized sets them once and every instance shares them. Init must come first, because every
 * product id except the subscription is read from data. Purchases are asynchronous: BuyProductID
 * only starts one, and the outcome arrives later in ProcessPurchase or OnPurchaseFailed.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;
using AssemblyCSharp;
using DG.Tweening;

namespace SDK
{
	public class IAPurchaser : MonoBehaviour, IStoreListener
	{
		private IAPModel data;
	
		public void Init (IAPModel value)
		{
			if (value == null)
				return;
			data = value;
			// Because the controller is static, a later Init on any instance replaces data but
			// does not rebuild the store once it is ready.
			if (m_StoreController == null) {
				InitializePurchasing ();
			}
		}

		///Dau tien la ID cua san pham tren GS đây là key để thao tác và lêt der itunesconect

		public string kProductIDSubscription = "subscription";
		// General product identifier for subscription. 

		// Apple App Store-specific product identifier for subscription product.
		private static string kProductNameAppleSubscription = "com.melnotia.matchstick";
		
		// Google Play Store-specific product identifier subscription product.
		private static string kProductNameGooglePlaySubscription = "com.melnotia.matchstick";
		
		// The Unity Purchasing system.
		private static IStoreController m_StoreController;
		// The store-specific Purchasing subsystems.
		private static IExtensionProvider m_StoreExtensionProvider;

		public void InitializePurchasing ()
		{
			// Both static references are already set after a successful start, so building the
			// catalogue again is skipped.
			if (IsInitialized ()) {
				return;
			}

			var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		    builder.AddProduct(data.ConsumableID1, ProductType.Consumable);
			builder.AddProduct (data.ConsumableID2, ProductType.Consumable);
			builder.AddProduct (data.ConsumableID3, ProductType.Consumable);
			builder.AddProduct (data.NonConsumableID, ProductType.NonConsumable);
			// The subscription is registered under one general id that maps to a separate id for
			// each store, and the running store uses its own.
			builder.AddProduct (kProductIDSubscription, ProductType.Subscription, new IDs () {	
				{ kProductNameAppleSubscription, "AppleAppStore"},
				{ kProductNameGooglePlaySubscription, "GooglePlay"}
			});
			// This call returns at once, and the result comes back in OnInitialized or
			// OnInitializeFailed. Until then IsInitialized is false, so every buy or restore call
			// only logs and returns.
			UnityPurchasing.Initialize (this, builder);
		}

		private  bool IsInitialized ()
		{
			// Only say we are initialized if both the Purchasing references are set.
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

		public void BuyConsumable ()
		{
			BuyProductID (data.ConsumableID1);
		}


		public void BuyNonConsumable ()
		{
			BuyProductID (data.NonConsumableID);
		}

		public void BuySubscription ()
		{
			// Buy the subscription product using its the general identifier. Expect a response either 
			// through ProcessPurchase or OnPurchaseFailed asynchronously.
			// Notice how we use the general product identifier in spite of this ID being mapped to
			// custom store-specific identifiers above.
			BuyProductID (kProductIDSubscription);
		}

		//		 Hàm này để mua
		void BuyProductID (string productId)
		{
			if (IsInitialized ()) {			
				// WithID gives null for an id that was not registered in the builder, and the
				// check below covers that case.
				Product product = m_StoreController.products.WithID (productId);				
				// availableToPurchase is false when the store did not confirm the product, so
				// nothing is started for it.
				if (product != null && product.availableToPurchase) {
					Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
					m_StoreController.InitiatePurchase (product);//Thực hiện giao dịch ko đồng bộ
				} else {
					Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			} else {
				Debug.Log ("BuyProductID FAIL. Not initialized.");
			}
		}

		public void RestorePurchases ()
		{
			// If Purchasing has not yet been set up ...
			if (!IsInitialized ()) {
				// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
				Debug.Log ("RestorePurchases FAIL. Not initialized.");
				// Restoring needs the extension provider, which exists only after OnInitialized.
				return;
			}
			
			// If we are running on an Apple device ... 
			if (Application.platform == RuntimePlatform.IPhonePlayer || 
				Application.platform == RuntimePlatform.OSXPlayer) {
				// ... begin restoring purchases
				Debug.Log ("RestorePurchases started ...");
				
				// Fetch the Apple store-specific subsystem.
				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
				// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
				// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
				apple.RestoreTransactions ((result) => {
					// The first phase of restoration. If no more responses are received on ProcessPurchase then 
					// no purchases are available to be restored.
					Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
			}
			// Otherwise ...
			else {
				// ... we are not running on an Apple device. No work is necessary to restore purchases.
				Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}

		//
		//  --- IStoreListener
		//
		
		public  void OnInitialized (IStoreController controller, IExtensionProvider extensions)
		{
			// Purchasing has succeeded initializing. Collect our Purchasing references.
			Debug.Log ("OnInitialized: PASS");
			
			// Overall Purchasing system, configured with products for this application.
			m_StoreController = controller;
			// Store specific subsystem, for accessing device-specific store features.
			m_StoreExtensionProvider = extensions;
		}
		
		
		/// <summary>
		/// After a failure the static references stay null, so purchases keep failing until
		/// InitializePurchasing succeeds on a later call.
		/// </summary>
		public  void OnInitializeFailed (InitializationFailureReason error)
		{
			// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
			Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
		}
		
		
		/// <summary>
		/// Ids are compared ordinally in a fixed order, and the first match wins. For example, if
		/// ConsumableID1 and ConsumableID3 were configured to the same string, only ConsumableID1
		/// would be broadcast. Only ConsumableID2 also shows a thank-you toast, and a subscription
		/// purchase is logged without any broadcast. Every branch, including an unrecognised
		/// product, returns Complete, so the store treats the transaction as finished and will not
		/// deliver it again.
		/// </summary>
		public  PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
		{
			// A consumable product has been purchased by this user.
			if (String.Equals (args.purchasedProduct.definition.id, data.ConsumableID1, StringComparison.Ordinal)) {
				Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				CEventDispatcher.Instance.BroadcastSuccessDone(data.ConsumableID1);
			} 
			// Or ... another consumable product has been purchased by this user.
			else if (String.Equals (args.purchasedProduct.definition.id, data.ConsumableID2, StringComparison.Ordinal)) {
				Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				CEventDispatcher.Instance.BroadcastSuccessDone(data.ConsumableID2);
				SDKManager.Instance.ShowMessage("Thank your support ^^");
			}
			else if (String.Equals (args.purchasedProduct.definition.id, data.ConsumableID3, StringComparison.Ordinal)) {
				Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				CEventDispatcher.Instance.BroadcastSuccessDone(data.ConsumableID3);
			}
			else if (String.Equals (args.purchasedProduct.definition.id, data.NonConsumableID, StringComparison.Ordinal)) {
				Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				CEventDispatcher.Instance.BroadcastSuccessDone(data.NonConsumableID);
			}
			// Or ... a subscription product has been purchased by this user.
			else if (String.Equals (args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal)) {
				Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			}
				// Or ... an unknown product has been purchased by this user.
			else {
				Debug.Log (string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			}
			
			// Return a flag indicating whether this product has completely been received, or if the application needs 
			// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
			// saving purchased products to the cloud, and when that save is delayed. 
			return PurchaseProcessingResult.Complete;
		}
		
		/// <summary>
		/// The log shows the store-specific id, not the general id used in ProcessPurchase.
		/// </summary>
		public  void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
		{
			// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
			// this reason with the user to guide their troubleshooting actions.
			Debug.Log (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}

		/// <summary>
		/// Maps each game action to one configured id: donate to ConsumableID2, remove ads to
		/// NonConsumableID, small hint to ConsumableID1 (the same product as BuyConsumable), and
		/// big hint to ConsumableID3.
		/// </summary>
		public void BuyDonateApp(){
			BuyProductID (data.ConsumableID2);
		}
		public void BuyRemoveAds(){
			BuyProductID (data.NonConsumableID);
		}
		public void BuyPackageSmallHint(){
			BuyProductID (data.ConsumableID1);
		}
		public void BuyPackageBigHint(){
			BuyProductID (data.ConsumableID3);
		}
	}
}
