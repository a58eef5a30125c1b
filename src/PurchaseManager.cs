/*
 * Wraps Unity IAP for four non-consumable products: it builds the catalogue, starts
 * initialization, buys by product ID, restores purchases on Apple platforms and reports outcomes.
 * Buying before the store is ready stores the requested ID and starts initialization, and
 * OnInitialized then replays that purchase. A completed purchase sets a PlayerPrefs flag keyed by
 * product ID, triggers ad removal for the ads product and raises OnSuccess; a failure raises
 * OnFailed. The store controller and extensions are static, so one successful initialization
 * serves every instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour, IStoreListener
{
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public static string kProductIDRemoveAds = "com.brasaria.ArcadeBrickBreaker.inapp.removeAds";
    public static string kProductIDWorld01 = "com.brasaria.ArcadeBrickBreaker.inapp.world_01";
    public static string kProductIDWorld02 = "com.brasaria.ArcadeBrickBreaker.inapp.world_02";
    public static string kProductIDWorld03 = "com.brasaria.ArcadeBrickBreaker.inapp.world_03";

    /// <summary>
    /// Product waiting for initialization to finish; it is null when nothing is pending.
    /// </summary>
    private string CurrentProductID;

    public delegate void OnPurchaseFailedAction(Product i, PurchaseFailureReason p);
    public delegate void OnPurchaseSuccessAction(PurchaseEventArgs e);

    public event OnPurchaseFailedAction OnFailed;
    public event OnPurchaseSuccessAction OnSuccess;

    /// <summary>
    /// Returns the first active PurchaseManager in the loaded scenes, or null if there is none.
    /// </summary>
    public static PurchaseManager PurchaseManagerFind()
    {
        return FindObjectOfType<PurchaseManager>();
    }

    // Start is called before the first frame update
    void Start()
    {
        CurrentProductID = null;
    }

    // Update is called once per frame
    void Update()
    {
    }

    private bool IsInitialized()
    {
        // OnInitialized sets both references together, so either one being null means
        // initialization has not yet succeeded.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void InitializePurchasing()
    {
        // Once the store is initialized, later calls return here without doing anything.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Non-consumable products are bought once and can be restored later.
        builder.AddProduct(kProductIDRemoveAds, ProductType.NonConsumable);
        builder.AddProduct(kProductIDWorld01, ProductType.NonConsumable);
        builder.AddProduct(kProductIDWorld02, ProductType.NonConsumable);
        builder.AddProduct(kProductIDWorld03, ProductType.NonConsumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyRemoveAds()
    {
        BuyProductID(kProductIDRemoveAds);
    }

    public void BuyWorld01()
    {
        BuyProductID(kProductIDWorld01);
    }

    public void BuyWorld02()
    {
        BuyProductID(kProductIDWorld02);
    }

    public void BuyWorld03()
    {
        BuyProductID(kProductIDWorld03);
    }

    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // Clears any pending ID, because the purchase is now being attempted directly.
            CurrentProductID = null;

            // Try to buy product
            Product product = m_StoreController.products.WithID(productId);

            // WithID gives null for an unknown ID. That case and an unavailable product both only
            // log, and neither raises an event.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            // The purchase is deferred: OnInitialized calls back into this method once the store
            // is ready.
            CurrentProductID = productId;
            InitializePurchasing();
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {

            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is only offered on iOS and macOS players, through the Apple extension.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // The callback only logs the result; restored products are delivered through
            // ProcessPurchase.
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // -----------------------------
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: SUCCESS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        if (CurrentProductID != null)
        {
            BuyProductID(CurrentProductID);
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // OnFailed is raised only when it has subscribers, and the failure is then logged with the
        // store-specific ID.
        if (OnFailed != null)
            OnFailed(i, p);

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", i.definition.storeSpecificId, p));
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log(string.Format("ProcessPurchase: SUCCESS. Product: '{0}'", e.purchasedProduct.definition.id));

        // Ordinal comparison requires an exact, character-by-character match of the ID.
        if (String.Equals(e.purchasedProduct.definition.id, kProductIDRemoveAds, StringComparison.Ordinal))
        {
            AdsManager.ADS_RemoveAds();
        }

        // Every product, including the ads product, is flagged in PlayerPrefs under its own ID.
        PlayerPrefs.SetString(e.purchasedProduct.definition.id, "purchased");

        if (OnSuccess != null)
            OnSuccess(e);
            

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
        // and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }
}
