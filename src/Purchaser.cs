using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Unity IAP wrapper. It registers each pack plus its "sale" variant as non-consumable, restores
/// owned packs from the local cache and from receipts, and reports results to a single pending
/// callback.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    public static Purchaser Singleton;
    public delegate void PurchaseResult(bool success, string message);

    /// <summary>
    /// Static so the store connection survives scene reloads, and Start skips re-initialising it.
    /// </summary>
    private static IStoreController storeController;          // The Unity Purchasing system.
    private static IExtensionProvider storeExtensionProvider; // The store-specific Purchasing subsystems.

    private string[] packIDs;
    private List<string> initializedPackIDs;

    private PurchaseResult buyCallback;
    private PurchaseResult restoreCallback;

    private void Awake()
    {
        Singleton = this;
    }

    private void Start()
    {
        packIDs = GameManager.Singleton.PremiumPacks;
        // If we haven't set up the Unity Purchasing reference
        if (storeController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    private void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Update local purchase cache to prevent re-buying packs
        if (SaveData.Singleton.productCache != null)
        {
            Debug.Log("Load cached purchases");
            // Cached packs are granted before the store answers, so owned content works offline.
            for (var i = SaveData.Singleton.productCache.cachedProducts.Count - 1; i >= 0; i--)
            {
                var product = SaveData.Singleton.productCache.cachedProducts[i];
                Debug.Log("Cached purchase: " + product.ID);
                GameManager.Singleton.AddBoughtPack(product.ID);
            }
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var module = StandardPurchasingModule.Instance();

        // Create a ConfigurationBuilder instance with our store module (Standard, in our case, given we are connecting to the Google Play store and the Apple App Store)
        var builder = ConfigurationBuilder.Instance(module);
        foreach (var id in packIDs)
        {
            // Google Play product IDs are lower-cased, so for example "Pack01" is registered as
            // "pack01" there.
            builder.AddProduct(id, ProductType.NonConsumable, new IDs
            {
                {id, AppleAppStore.Name},
                {id.ToLower(), GooglePlay.Name}
            });
            var sale = id + "sale";
            builder.AddProduct(sale, ProductType.NonConsumable, new IDs
            {
                {sale, AppleAppStore.Name},
                {sale.ToLower(), GooglePlay.Name}
            });
        }

        // Created before Initialize so OnInitialized can add to it.
        initializedPackIDs = new List<string>();

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set
        return storeController != null && storeExtensionProvider != null;
    }

    public bool PackIsInitialized(string packID)
    {
        // False until OnInitialized has run.
        return initializedPackIDs != null && initializedPackIDs.Contains(packID);
    }

    public void BuyPack(int packIndex)
    {
        BuyPack(packIndex, (bool success, string message) => { });
    }

    public void BuyPack(int packIndex, PurchaseResult callback)
    {
        if (packIndex < 0 || packIndex >= packIDs.Length)
        {
            callback(false, Localizer.Singleton.GetString("InvalidPackID"));
            return;
        }
        BuyPack(packIDs[packIndex], callback);
    }

    public void BuyPack(string packID)
    {
        BuyPack(packID, (bool success, string message) => { });
    }

    public void BuyPack(string packID, PurchaseResult callback)
    {
        if (!IsInitialized())
        {
            callback(false, "Not initialized");
            return;
        }
        Product product = storeController.products.WithID(packID);
        if (product != null && product.availableToPurchase)
        {
            // Only one callback is kept. A second purchase started before the first finishes
            // replaces it.
            buyCallback = callback;
            Debug.LogFormat("Purchasing asynchronously: {0}", product.definition.id);
            storeController.InitiatePurchase(product);
        }
        else
        {
            callback(false, "No products");
        }
    }

    public void RestorePurchases(PurchaseResult callback)
    {
        if (!IsInitialized())
        {
            callback(false, "Not initialized");
            return;
        }
        // Uses buyCallback because any restored purchases arrive through ProcessPurchase, which
        // clears it on success.
        buyCallback = callback;
        IAppleExtensions apple = storeExtensionProvider.GetExtension<IAppleExtensions>();
        apple.RestoreTransactions((bool result) =>
        {
            // Still set only if ProcessPurchase delivered nothing, so the caller hears
            // "NothingRestored".
            if (buyCallback != null)
            {
                buyCallback(false, "NothingRestored");
                buyCallback = null;
            }
        });
    }

    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        storeController = controller;
        storeExtensionProvider = extensions;

        foreach (var product in storeController.products.all)
        {
            var productID = product.definition.id;
            if (product.availableToPurchase)
            {
                initializedPackIDs.Add(productID);
                Debug.Log("Pack initialized " + productID);
            }
            // Products that have a valid receipt are owned, so they are granted and added to the
            // cache.
            if (product.hasReceipt && ReceiptIsValid(product.receipt))
            {
                GameManager.Singleton.AddBoughtPack(productID);
                if (SaveData.Singleton.productCache != null)
                {
                    SaveData.Singleton.productCache.AddProduct(productID);
                }
            }
        }
        SaveData.Singleton.SaveProductCache();
    }

    private bool ReceiptIsValid(string receipt)
    {
        // Off device there is no receipt to validate, so every receipt is accepted, for example in
        // the editor.
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {
            return true;
        }
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            validator.Validate(receipt);
        }
        catch (IAPSecurityException)
        {
            return false;
        }
        return true;
    }

    public string GetProductPriceString(string packID)
    {
        if (!IsInitialized())
        {
            return string.Empty;
        }
        var product = storeController.products.WithID(packID);
        if (product != null)
        {
            return product.metadata.localizedPriceString;
        }
        return string.Empty;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("Initialize Failed " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (!ReceiptIsValid(args.purchasedProduct.receipt))
        {
            Debug.LogFormat("Receipt rejected for pack {0}", args.purchasedProduct.definition.id);
            if (buyCallback != null)
            {
                buyCallback(false, Localizer.Singleton.GetString("PurchaseTryAgain"));
                buyCallback = null;
            }
            // Complete is returned even for rejected receipts, so the store does not send the same
            // transaction again.
            return PurchaseProcessingResult.Complete;
        }
        Debug.LogFormat("Bought pack {0}", args.purchasedProduct.definition.id);
        if (buyCallback != null)
        {
            buyCallback(true, string.Empty);
            buyCallback = null;
        }
        GameManager.Singleton.AddBoughtPack(args.purchasedProduct.definition.id);
        if (SaveData.Singleton.productCache != null)
        {
            SaveData.Singleton.productCache.AddProduct(args.purchasedProduct.definition.id);
            SaveData.Singleton.SaveProductCache();
        }
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Localized messages only for duplicate and declined purchases. The other reasons produce a
    /// plain English message that includes the reason name.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        var message = string.Empty;
        switch (failureReason)
        {
            case PurchaseFailureReason.DuplicateTransaction:
                message = Localizer.Singleton.GetString("PurchaseDuplicate");
                break;
            case PurchaseFailureReason.PaymentDeclined:
                message = Localizer.Singleton.GetString("PurchaseDeclined");
                break;
            case PurchaseFailureReason.PurchasingUnavailable:
                // Purchasing was unavailable when the product was requested.
                // "Usually this is because the user's device was not signed in to its respective store." RECOVERABLE_VIA_USER
                message = "Purchasing Unavailable " + failureReason;
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
                // The product already has a pending purchase associated with it
                message = "Existing Purchasing Pending " + failureReason;
                break;
            case PurchaseFailureReason.ProductUnavailable:
                // The specified product is not available for purchase in the store.
                message = "Product Unavailable " + failureReason;
                break;
            case PurchaseFailureReason.SignatureInvalid:
                // The product receipt signature is invalid. If this is the result of using the CrossPlatformValidator class to check the receipt, this failure reason indicates that the receipt is invalid.
                message = "Signature Invalid " + failureReason;
                break;
            case PurchaseFailureReason.UserCancelled:
                message = "User Cancelled " + failureReason;
                break;
            case PurchaseFailureReason.Unknown:
                // Purchase failed for some reason with NO error being returned.
                message = "Unknown Reason " + failureReason;
                break;
            default:
                message = Localizer.Singleton.GetString("PurchaseTryAgain");
                break;
        }
        if (buyCallback != null)
        {
            buyCallback(false, message);
        }
        buyCallback = null;
    }
}
