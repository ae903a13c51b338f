/*
 * Runs Unity IAP purchasing for one non-consumable remove-ads product and three consumable coin
 * packs. Start begins asynchronous initialization, and OnInitialized stores the controller and
 * extensions in static fields that every buy or restore call first checks. A buy shows a loading
 * overlay, hides a background canvas and starts the purchase. The store then reports back through
 * ProcessPurchase, which grants ads removal or coins, or through OnPurchaseFailed. Each outcome,
 * good or bad, is shown by spawning a feedback prefab whose flags tell it which message to
 * display.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// The coin grant is done through the UIStore on this object in ProcessPurchase.
    /// </summary>
    public GameObject uiStoreInstance;
    /// <summary>
    /// When set, PurchasesBgCanvasStates toggles the store canvas; when null, it toggles the level
    /// selection canvas instead.
    /// </summary>
    public UIStore uiStoreScript;
    public GameObject feedbackPrefab;
    public GameObject loadingPrefab;
    /// <summary>
    /// Overlay for the purchase in progress. It is kept on `instance` so that the later store
    /// callbacks can destroy it.
    /// </summary>
    public GameObject loadingInstance;

    /// <summary>
    /// Set in Awake, so the last IAPManager to wake becomes the one the callbacks use.
    /// </summary>
    public static IAPManager instance { get; set; }

    /// <summary>
    /// Static fields outlive this component, so a later IAPManager in another scene skips
    /// initialization when they are already filled.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider; 

    /// <summary>
    /// These ids must match the store's product ids exactly, because ProcessPurchase compares them
    /// ordinally.
    /// </summary>
    public static string PRODUCT_REMOVEADS = "com.draberel.oilyman.removeads";
    public static string PRODUCT_COINSPURCHASE1 = "com.draberel.oilyman.coinspurchase1";
    public static string PRODUCT_COINSPURCHASE2 = "com.draberel.oilyman.coinspurchase2";
    public static string PRODUCT_COINSPURCHASE3 = "com.draberel.oilyman.coinspurchase3";

    void Awake ()
    {
        instance = this;
    }

    void Start ()
    {
        if (m_StoreController == null) {
            InitializePurchasing ();
        }
    } 
        
    public void InitializePurchasing ()
    {
        if (IsInitialized ()) {
            return;
        } 

        var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());

        // Non-consumable means it is bought once and can be restored; the consumable coin packs
        // can be bought again and again.
        builder.AddProduct (PRODUCT_REMOVEADS, ProductType.NonConsumable);  
        builder.AddProduct (PRODUCT_COINSPURCHASE1, ProductType.Consumable);
        builder.AddProduct (PRODUCT_COINSPURCHASE2, ProductType.Consumable);
        builder.AddProduct (PRODUCT_COINSPURCHASE3, ProductType.Consumable);

        // Returns immediately; the result arrives later in OnInitialized or OnInitializeFailed,
        // and until then buys report "not initialised".
        UnityPurchasing.Initialize (this, builder); 
    } 


    private bool IsInitialized ()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
         

    public void BuyRemoveBannerAds ()
    {
        BuyProductID (PRODUCT_REMOVEADS);
    }

    public void BuyCoinsPurchase1 ()
    {
        BuyProductID (PRODUCT_COINSPURCHASE1);
    }

    public void BuyCoinsPurchase2 ()
    {
        BuyProductID (PRODUCT_COINSPURCHASE2);
    }

    public void BuyCoinsPurchase3 ()
    {
        BuyProductID (PRODUCT_COINSPURCHASE3);
    }

    void BuyProductID (string productId)
    {   

        if (IsInitialized ()) {

            Product product = m_StoreController.products.WithID (productId);

            // `WithID` can return null for an id the controller does not know, so that case is
            // checked before use.
            if (product != null && product.availableToPurchase) {
                Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id)); 


                instance.loadingInstance = Instantiate (loadingPrefab); 
                // Hides the background canvas while the store's dialog is open; a successful
                // ProcessPurchase shows it again with `true`.
                PurchasesBgCanvasStates (false);

                // The outcome comes later through ProcessPurchase or OnPurchaseFailed, and both
                // destroy the overlay created above.
                m_StoreController.InitiatePurchase (product);

            } else {

                if (instance.loadingInstance != null) {
                    Destroy (instance.loadingInstance.gameObject);
                }

                Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");

                // The first flag selects the "product not available" message.
                InstantiateCoinPurchaseFeedback (true, false, false, null);

                /** Show error message that NOT possible to purchase. */


            }

        } else {
            
            Debug.Log ("BuyProductID FAIL. Not initialized.");

            // The second flag selects the "store not initialised" message.
            InstantiateCoinPurchaseFeedback (false, true, false, null);

            /** Show error message that NOT possible to initialized, i.e. not connected to the Apple ST i.e. no Internet. */


        }
    } 
      

    public void RestorePurchases ()
    {
        if (!IsInitialized ()) {
            Debug.Log ("RestorePurchases FAIL. Not initialized.");
            // The first flag selects the restore-failed message.
            InstantiateRestorePurchaseFeedback (true, false, false, false);
            return;
        }

        // Restoring goes through the Apple extension, so only the iOS and macOS players attempt
        // it; every other platform gets the wrong-platform message.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer) {
            
            Debug.Log ("RestorePurchases started ...");

            GameObject loadingObj = Instantiate (loadingPrefab);
            GameManager.instance.uiMainMenu.OptionsCanvasState (false, 1);

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
            // The callback only reports whether restoring finished; any restored product is
            // delivered separately through ProcessPurchase. The log notes this, and `true` shows
            // success while `false` shows the no-restore message.
            apple.RestoreTransactions ((result) => {

                Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

                Destroy (loadingObj);

                if (result == true) {
                    InstantiateRestorePurchaseFeedback (false, true, false, false);
                } else {
                    InstantiateRestorePurchaseFeedback (false, false, true, false);
                }

            });

        } else {
            Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            InstantiateRestorePurchaseFeedback (false, false, false, true);
        }
    }
      

    public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
    {   
        Debug.Log ("OnInitialized: PASS");
           
        // Once both fields are set, IsInitialized returns true and purchases can proceed.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }
      

    public void OnInitializeFailed (InitializationFailureReason error)
    {
        // Only logs; the static fields stay null, so later buys and restores show the
        // not-initialised feedback.
        Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
    }
      

    public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
    {

        // Removed before branching so that the overlay goes away whichever product arrived.
        if (instance.loadingInstance != null) {
            Destroy (instance.loadingInstance.gameObject);
        }


        if (String.Equals (args.purchasedProduct.definition.id, PRODUCT_REMOVEADS, StringComparison.Ordinal)) {

            Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            /** Remove Ads / Remove Ads Button */

            AdsManager.instance.RemoveAdsPurchased ();
            // Both buttons are hidden because the product is non-consumable and cannot be bought
            // again.
            GameManager.instance.uiMainMenu.removeAdsButton.SetActive (false);
            GameManager.instance.uiMainMenu.restorePurchaseButton.SetActive (false);

            PurchasesBgCanvasStates (true);


        } else if (String.Equals (args.purchasedProduct.definition.id, PRODUCT_COINSPURCHASE1, StringComparison.Ordinal)) {

            Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            /** Add coins */
            instance.uiStoreInstance.GetComponent<UIStore>().BuyCoins (100);
            PurchasesBgCanvasStates (true);

        } else if (String.Equals (args.purchasedProduct.definition.id, PRODUCT_COINSPURCHASE2, StringComparison.Ordinal)) {

            Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            /** Add coins */

            instance.uiStoreInstance.GetComponent<UIStore>().BuyCoins (250);
            PurchasesBgCanvasStates (true);

        } else if (String.Equals (args.purchasedProduct.definition.id, PRODUCT_COINSPURCHASE3, StringComparison.Ordinal)) {
            Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            /** Add coins */

            instance.uiStoreInstance.GetComponent<UIStore>().BuyCoins (500);
            PurchasesBgCanvasStates (true);


        } else {

            Debug.Log (string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));

            // An unknown product id is shown with the same message as an unavailable product.
            InstantiateCoinPurchaseFeedback (true, false, false, null);


        }

        // Complete tells Unity IAP the purchase is finished and is not to be delivered again, so
        // the coin grant above must already have happened.
        return PurchaseProcessingResult.Complete;
    } 


    public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
    {
        
        if (instance.loadingInstance != null) {
            Destroy (instance.loadingInstance.gameObject);
        }

        /** Show error message that it failed. */
        Debug.Log (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        // Only this call sets `purchaseFail`, so only here is the reason text copied into the
        // feedback.
        InstantiateCoinPurchaseFeedback (false, false, true, failureReason.ToString ());

    }

    /// <summary>
    /// Every call spawns a new feedback object; at each call site exactly one of the four flags is
    /// true.
    /// </summary>
    void InstantiateRestorePurchaseFeedback (bool restorePurchaseFail, bool restorePurchaseSuccess, bool restorePurchaseNoRestore, bool restorePurchaseWrongPlatform)
    {
        UIFeedback uiFeedback = Instantiate (feedbackPrefab).GetComponent<UIFeedback> ();

        uiFeedback.restorePurchaseFail = restorePurchaseFail;
        uiFeedback.restorePurchaseSuccess = restorePurchaseSuccess;
        uiFeedback.restorePurchaseNoRestore = restorePurchaseNoRestore;
        uiFeedback.restorePurchaseWrongPlatform = restorePurchaseWrongPlatform;
    }

    void InstantiateCoinPurchaseFeedback (bool purchaseNotAvailable, bool purchaseNotInitialised, bool purchaseFail, string failureReason)
    {
        UIFeedback uiFeedback = Instantiate (feedbackPrefab).GetComponent<UIFeedback> ();

        uiFeedback.purchaseNotAvailable = purchaseNotAvailable;
        uiFeedback.purchaseNotInitialised = purchaseNotInitialised;
        uiFeedback.purchaseFail = purchaseFail;

        // The other call sites pass null as the reason, so the reason is copied only on a failed
        // purchase.
        if (purchaseFail) {
            uiFeedback.failureReason = failureReason;
        }
    }

    /// <summary>
    /// `bgActive` false hides the background canvas during a purchase, and true shows it again; the
    /// second argument is passed through unchanged as 1.
    /// </summary>
    public void PurchasesBgCanvasStates (bool bgActive)
    {
        if (instance.uiStoreScript != null) { 
            instance.uiStoreScript.StoreCanvasState (bgActive, 1);
        } else {
            GameManager.instance.uiMainMenu.LevelSelectionCanvasState (bgActive, 1);
        }
    }
}
