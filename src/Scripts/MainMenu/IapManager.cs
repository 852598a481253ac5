/*
 * Wraps Unity IAP: Start registers the product IDs as consumables and initializes the store,
 * retrying on failure, and the controller lives in static fields shared by all instances.
 * BuyProductByID shows a waiting popup and starts a purchase; ProcessPurchase forwards the receipt
 * to GsController per platform, and its callback or OnPurchaseFailed closes the popup and shows a
 * tooltip.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IapManager : MSingleton<IapManager>, IStoreListener
{
    /// <summary>
    /// Closer returned by PopupManager.CreateWaitingPopup for the purchase in progress; null when
    /// no waiting popup is tracked.
    /// </summary>
    private System.Action _destroyLoadingPopup;
    static IStoreController m_StoreController;
    static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Each ID is added as a consumable product; CanBePurchased limits the double coins and starter
    /// pack items to one copy.
    /// </summary>
    static readonly string[] consumableIDS = new[] {
        "buddyrun_item_coin_s",
        "buddyrun_item_coin_m",
        "buddyrun_item_coin_l",
        "buddyrun_item_coin_xl",
        "buddyrun_item_diamond_s",
        "buddyrun_item_diamond_m",
        "buddyrun_item_diamond_l",
        "buddyrun_item_diamond_xl",
        "buddyrun_item_double_coins",
        "buddyrun_item_starter_pack"
    };

    /// <summary>
    /// A product is buyable only if the store knows it and offers it, the shop inventory lists it,
    /// and, for the two one-time items, the player owns none yet.
    /// </summary>
    public bool CanBePurchased(string itemID)
    {
        var data = GameData.Instance;
        var product = GetProduct(itemID);

        if(product == null || !product.availableToPurchase)
            return false;

        if(!data.shopInventoy.IsInShopInventory(itemID))
            return false; 
        
        if(itemID == "buddyrun_item_double_coins" && data.playerInventory.GetItemAmount("buddyrun_item_double_coins") > 0)
            return false;
        
        if(itemID == "buddyrun_item_starter_pack" && data.playerInventory.GetItemAmount("buddyrun_item_starter_pack") > 0)
            return false;

        return true;
    }

    void Start()
    {
        // The store is static, so an instance started after a successful init skips
        // re-initialization.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var item in consumableIDS)
        {
            builder.AddProduct(item, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// Failures allowed before giving up: starting at 10, the first nine failures each schedule a
    /// retry one second later, and the tenth shows an error tooltip instead.
    /// </summary>
    int initializeIapRetryCounter = 10;

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        --initializeIapRetryCounter;
        if(initializeIapRetryCounter == 0)
        {
            if(PopupManager.Instance != null)
            {
                Debug.LogError("OnInitializeFailed 1");
                PopupManager.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
            }
        }
        else
        {
            // Invoke by name needs InitializePurchasing to keep that exact method name.
            Invoke("InitializePurchasing", 1);
        }
    }

    public void BuyProductByID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                // Any earlier waiting popup is closed first so only one closer is tracked.
                DestroyCurrentWaitingPopup(); 
                _destroyLoadingPopup = PopupManager.Instance.CreateWaitingPopup("Loading...", false);
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                PopupManager.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
                Debug.Log("BuyProductByID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            PopupManager.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
            Debug.Log("BuyProductByID FAIL. Not initialized.");
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // In the editor the waiting popup is closed right away, since the platform switch below
        // has no case for it and no callback follows.
        if(Application.isEditor){
            Debug.LogError("IAPs doesn't work in editor!");
            DestroyCurrentWaitingPopup();
        }

        ShopInventoryItem item = GameData.Instance.shopInventoy.GetItemDetails(args.purchasedProduct.definition.id);
        PurchaseData purchaseData = new PurchaseData(args.purchasedProduct.receipt);

        // An unknown product ID is logged and completed without any server call.
        if(item == null)
        {
            Debug.LogError("CANT FIND ITEM IN INVENTORY: " + args.purchasedProduct.definition.id);
            return PurchaseProcessingResult.Complete;
        }
            
        // Only Android and iPhone have a case; on other platforms nothing is sent and no callback
        // arrives.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                GsController.PurchaseIapGoodsAndroid(
                    item.shortCode, 
                    purchaseData.inAppDataAndroidSignature, 
                    purchaseData.inAppPurchaseAndroidData,
                    OnPurchaseCallback
                );
            break;
            case RuntimePlatform.IPhonePlayer:
                GsController.PurchaseIapGoodsIos(
                    item.shortCode, 
                    purchaseData.receiptIos,
                    OnPurchaseCallback
                );
            break;
        }

        // Complete tells Unity IAP the transaction is finished, so it is not delivered again even
        // though the server result comes later through OnPurchaseCallback.
        return PurchaseProcessingResult.Complete;
    }

    void OnPurchaseCallback(bool sucess, string errorLog)
    {
        DestroyCurrentWaitingPopup();
        if(!sucess)
        {
            PopupManager.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
            PopupManager.Instance.CreatePopup(PopupType.Error, new ErrorPopupData(ErrorCode.E15));
        }
        else
        {
            PopupManager.Instance.CreateTooltip(Language.Get("__ITEM_PURCHASED"));
        }
    }

    void DestroyCurrentWaitingPopup()
    {
        if(_destroyLoadingPopup == null)
            return;

        // Cleared after use so a second call, for example from OnPurchaseFailed after the
        // callback, does not run the closer again.
        _destroyLoadingPopup();
        _destroyLoadingPopup = null;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        DestroyCurrentWaitingPopup();
        PopupManager.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
    }

    public Product GetProduct(string id)
    {
        if (m_StoreController == null)
            return null;

        // Returns null before the store is initialized, which CanBePurchased treats as not
        // purchasable.
        return m_StoreController.products.WithID(id);
    }
}
