using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Sets up Unity IAP for three non-consumable unlocks and stores each purchase as PlayerPrefs
/// flags.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static so the connection survives the scene reload that follows every purchase. Later Awakes
    /// then skip re-initialising.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public static string kUnlockCars   = "com.talritix.hellokittyracingadventure.unlockcars";
    public static string kUnlockThemes = "com.talritix.hellokittyracingadventure.unlockthemes";
    public static string kUnlockAll = "com.talritix.hellokittyracingadventure.unlockcarsandthemes";

    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription =   "com.unity3d.subscription.new";

    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription =  "com.unity3d.subscription.original"; 

	/// <summary>
	/// Filled by index: 0 is all, 1 is themes, 2 is cars.
	/// </summary>
	public Text[] prices;

    void Awake()
    {
		AMenu.CreateInstance ();

        print("INIT PURCHASING");

        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }

        // On a reloaded scene the store is already connected, so prices are filled here. Otherwise
        // OnInitialized fills them.
        if (IsInitialized())
        {
            ChangePricesDynamic();
        }
    }

    /// <summary>
    /// Needs m_StoreController to be set and prices to hold at least three entries.
    /// </summary>
    void ChangePricesDynamic()
    {
        prices[0].text = m_StoreController.products.WithID(kUnlockAll).metadata.localizedPriceString;
        prices[1].text = m_StoreController.products.WithID(kUnlockThemes).metadata.localizedPriceString;
        prices[2].text = m_StoreController.products.WithID(kUnlockCars).metadata.localizedPriceString;
    }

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


        // NonConsumable lets the store return these purchases on restore.
        builder.AddProduct(kUnlockCars, ProductType.NonConsumable);
        builder.AddProduct(kUnlockThemes, ProductType.NonConsumable);
        builder.AddProduct(kUnlockAll, ProductType.NonConsumable);

        // Asynchronous: completion arrives in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void UnlockCars()
    {
        BuyProductID(kUnlockCars);
    }

    public void UnlockThemes()
    {
        BuyProductID(kUnlockThemes);
    }

    public void UnlockAll()
    {
        print ("UnlockAll");
        BuyProductID(kUnlockAll);
    }

    /// <summary>
    /// Does nothing but log when the store isn't ready or the product can't be bought on this
    /// device.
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
            // Restored Apple transactions arrive through ProcessPurchase, which sets the same
            // flags as a fresh purchase.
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
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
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
        // Runs whenever initialisation completes, including when it completes after this object's
        // Awake.
        ChangePricesDynamic();
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// The buy flow and Apple restores both reach this method. The flags written here are what the
    /// lock managers and PurchaserManager read after the reload.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {      
        
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        // kUnlockAll sets both flags, so it unlocks everything the two single products do.
        if (kUnlockCars == args.purchasedProduct.definition.id){
            PlayerPrefs.SetInt("CarsPurchased", 1);
            PlayerPrefs.SetInt("PurchaseMade", 1);
            // Reloading re-runs every Awake, so the new flags show at once.
            CloseDialog();
        }
        else if (kUnlockThemes == args.purchasedProduct.definition.id){
            PlayerPrefs.SetInt("ThemesPurchased", 1);
            PlayerPrefs.SetInt("PurchaseMade", 1);
            CloseDialog();
        }
        else if (kUnlockAll == args.purchasedProduct.definition.id){
            PlayerPrefs.SetInt("CarsPurchased", 1);
            PlayerPrefs.SetInt("ThemesPurchased", 1);
            PlayerPrefs.SetInt("PurchaseMade", 1);
            CloseDialog();
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Only logs. No flag is written, so nothing unlocks.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Reloads the active scene by build index. The static store references stay set.
    /// </summary>
    public void CloseDialog(){
        SoundManager.instance.PlayButtonSound();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

}
