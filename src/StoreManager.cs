/*
 * Sets up in-app purchases with Unity IAP and routes completed purchases to events set in the
 * inspector. Awake registers each Product with its store IDs and starts asynchronous
 * initialization. OnInitialized then stores the controller and extensions and sets IsInitialized,
 * which buying and restoring check first. ProcessPurchase matches the bought product by its
 * friendly ID and invokes that product's onPurchaseSuccessful.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class StoreManager : MonoBehaviour, IStoreListener
{
    #region Variables and Properties
    /// <summary>
    /// Static, like StoreController, so it survives while this object is replaced.
    /// </summary>
    private static IExtensionProvider StoreExtensionProvider;
    private static StoreManager instance = null;

    [SerializeField]
    private Product[] products = new Product[0];

    public static StoreManager Instance
    {
        get
        {
            if (instance == null) { instance = FindObjectOfType<StoreManager>(); }
            return instance;
        }
    }

    public static IStoreController StoreController { get; private set; }

    public bool IsInitialized { get; set; }

    #endregion Variables and Properties

    [Serializable]
    public class Product
    {
        /// <summary>
        /// Used as the product ID passed to Unity IAP, and the ID BuyProductWithFriendlyID and
        /// ProcessPurchase look up.
        /// </summary>
        public string friendlyID = string.Empty;
        public string appleID = string.Empty;
        public string googleID = string.Empty;
        public ProductType type = ProductType.Consumable;

        [Space]
        public UnityEvent onPurchaseSuccessful;
    }

    #region BaseFunctions

    private void Awake()
    {
        instance = this;
        IsInitialized = false;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (Product item in products)
        {
            IDs ids = new IDs();
            // Different IDs are each registered under their own store. Equal IDs are registered
            // once for both stores.
            if (item.googleID != item.appleID)
            {
                ids.Add(item.googleID, GooglePlay.Name);
                ids.Add(item.appleID, AppleAppStore.Name);
            }
            else
            {
                ids.Add(item.googleID, GooglePlay.Name, AppleAppStore.Name);
            }

            builder.AddProduct(item.friendlyID, item.type, ids);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        IsInitialized = true;
        StoreController = controller;
        StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        ModalUI.Instance.Show("StoreManager Failed", string.Format("Error Type: {0}", error.ToString()), true);
    }

    /// <summary>
    /// Every product whose friendly ID matches, compared ordinally, fires its event, so duplicates
    /// all fire. Complete is returned even when nothing matched, so the purchase is never left
    /// pending.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        foreach (Product i in products)
        {
            if (string.Equals(e.purchasedProduct.definition.id, i.friendlyID, StringComparison.Ordinal))
            {
                i.onPurchaseSuccessful.Invoke();
            }
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product item, PurchaseFailureReason r)
    {
        switch (r)
        {
            // A cancelled purchase and a duplicate transaction close quietly, with no modal.
            case PurchaseFailureReason.UserCancelled:
            case PurchaseFailureReason.DuplicateTransaction:
                break;

            case PurchaseFailureReason.SignatureInvalid:
                ModalUI.Instance.Show("Purchase Failed", "Signature validation of the purchase's receipt failed.", true);
                break;

            case PurchaseFailureReason.PaymentDeclined:
                ModalUI.Instance.Show("Payment Declined", "There was a problem with the payment. Please ensure your payment menthods are correct and are up to date.", true);
                break;

            default:
                // The code shown is the product's store-specific ID.
                ModalUI.Instance.Show("Purchase Failed", string.Format("If you are seeing this then an uncommon error has occured. Please email 'info@studio.example' with details on this error including the code. CODE: {0}", item.definition.storeSpecificId, r), true);
                break;
        }
    }

    #endregion BaseFunctions

    #region PurchaseFunctions

    /// <summary>
    /// Does nothing before initialization. It uses the Apple extension, and the restore callback
    /// ignores its result.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized)
        {
            return;
        }

        IAppleExtensions apple = StoreExtensionProvider.GetExtension<IAppleExtensions>();
        apple.RestoreTransactions((bool result) =>
        {
        });
    }

    /// <summary>
    /// An empty ID shows a modal. A missing or unavailable product, or a store that is not yet
    /// initialized, is only logged.
    /// </summary>
    public void BuyProductWithFriendlyID(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            ModalUI.Instance.Show("BuyProductID: FAIL", "Product id was null or empty. Please make sure you're using the correct id.", true);
            return;
        }

        if (IsInitialized)
        {
            UnityEngine.Purchasing.Product product = StoreController.products.WithID(id);
            if (product != null && product.availableToPurchase)
            {
                StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL: Product ID not found or not available");
            }
        }
        else
        {
            Debug.Log("BuyProductID: FAIL: Not Initialized");
        }
    }

    #endregion PurchaseFunctions
}
