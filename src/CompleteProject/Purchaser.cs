using System;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Static, so the store references outlive this component and any later Purchaser instance
        /// skips initialization once they are set.
        /// </summary>
        private static IStoreController m_StoreController;
        private static IExtensionProvider m_StoreExtensionProvider;

        // General product identifiers for the consumable and non-consumable products.
        // Use these handles in the code to reference which product to purchase. Also use these values 
        // when defining the Product Identifiers on the store.
        public static string kProductIDConsumable50k = "com.valnevio.car.50kmoney";
        public static string kProductIDConsumable200k = "com.valnevio.car.200kmoney";
        public static string kProductIDConsumable500k = "com.valnevio.car.500kmoney";
        public static string kProductIDConsumableNoAds = "com.valnevio.car.noads";

        public static string kProductIDNonConsumable = "nonconsumable";
        public static string kProductIDSubscription = "subscription";

        // Apple App Store-specific product identifier for the subscription product.
        private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

        // Google Play Store-specific product identifier subscription product.
        private static string kProductNameGooglePlaySubscription = "";

        void Start()
        {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Begin to configure our connection to Purchasing
                InitializePurchasing();
            }
        }

        /// <summary>
        /// Can be called more than once. It returns at once if both references are already set.
        /// Otherwise it starts one asynchronous initialization that reports back to this instance.
        /// </summary>
        public void InitializePurchasing()
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Add a product to sell / restore by way of its identifier.
            builder.AddProduct(kProductIDConsumable50k, ProductType.Consumable);
            builder.AddProduct(kProductIDConsumable200k, ProductType.Consumable);
            builder.AddProduct(kProductIDConsumable500k, ProductType.Consumable);
            // Registered as NonConsumable despite the field name. The store therefore records
            // ownership and can deliver it again through ProcessPurchase on restore.
            builder.AddProduct(kProductIDConsumableNoAds, ProductType.NonConsumable);

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }


        /// <summary>
        /// Both references are assigned together only in OnInitialized. Either one being null means
        /// initialization has not finished or has failed.
        /// </summary>
        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }


        public void BuyConsumable50k()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDConsumable50k);
           
           
        }
        public void BuyConsumable200k()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDConsumable200k);


        }
        public void BuyConsumable500k()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDConsumable500k);


        }
        public void BuyConsumableNoAds()
        {
            // Buy the no-ads product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDConsumableNoAds);


        }

        public void BuyNonConsumable()
        {
            // Buy the non-consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDNonConsumable);
        }


        public void BuySubscription()
        {
            // Buy the subscription product using its the general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDSubscription);
        }


        /// <summary>
        /// Does nothing but log unless initialization has completed. WithID finds only ids added to
        /// the builder. A product the store did not return is not available to purchase, so it is
        /// not bought either.
        /// </summary>
        void BuyProductID(string productId)
        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }


        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });

            }
            // Otherwise ...
            else
            {
                // ... report that restoring is not supported on this platform.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }


        //  
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
        }


        /// <summary>
        /// The references stay null after a failure, so the next Purchaser Start calls
        /// InitializePurchasing again.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        private static Action<bool> cu;
     

        /// <summary>
        /// Called for each new purchase and for each purchase replayed on restore or at launch. Ids
        /// are matched exactly by ordinal comparison against the registered identifiers. Every
        /// reward is granted before returning, because Complete tells the store not to deliver this
        /// purchase again.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable50k, StringComparison.Ordinal))
            {
                // Money credited for this product. Keep it in step with what the store listing
                // promises.
                Values.UpdateMoney(50000);
                ShowMessage("Thank you for purchase!");
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable500k, StringComparison.Ordinal))
            {
                Values.UpdateMoney(500000);
                ShowMessage("Thank you for purchase!");
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable200k, StringComparison.Ordinal))
            {
                Values.UpdateMoney(200000);
                ShowMessage("Thank you for purchase!");
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableNoAds, StringComparison.Ordinal))
            {
                // The no-ads effects are applied only when the current menu is not the tuning
                // menu. Complete is returned in either case.
                if(Values.menuIndex!=(int)Values.menuIndexEn.tuning){
                    ShowMessage("Thank you for purchase!\n No more ads!");
                    // Writes 0 under this PlayerPrefs key so the change outlives the session.
                    PlayerPrefs.SetInt("Aa23", 0);
                    // Needs an AdsControl component on this same GameObject. GetComponent returns
                    // null otherwise, and this line throws.
                    gameObject.GetComponent<AdsControl>().isShowAds = false;
                    Values.mainController.RemoveAdsButton.SetActive(false);
                    Values.mainController.adsControl.WathAndGetButton.SetActive(false);
                }
              
            }
            // Or ... an unknown product has been purchased by this user.
            else
            {
                // An unrecognized id still falls through to Complete, so the store will not
                // deliver it again.
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }

            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Opens the main menu first, then stores the text in Values.StringMessage before
        /// SetMessage is called.
        /// </summary>
        public void ShowMessage(string str)
        {
            
            Values.mainController.MainMenuOpen();
            Values.StringMessage = str;
            Values.mainController.SetMessage(4f, Color.green,40,true,30);
        }


        /// <summary>
        /// Logs the store-specific id, which can differ from the general identifier used to buy.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
}
