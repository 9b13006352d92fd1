using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The market window of the Menu scene: packs of coins and cash, and removing the ads, sold for
/// real money through Unity IAP. The store is started once for the whole run, by the first market.
/// </summary>
public class UI_MARKET : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// One product of the store, and the item of the list that sells it.
    /// </summary>
    [Serializable]
    public class Good
    {
        public string productID;
        public ProductType type = ProductType.Consumable;
        public string name;
        public Points points;                   //Credited when bought
        public GoodsInfo item;

        /// <summary>
        /// The store's price in the player's money, e.g. "$0.99"; empty until the store is ready.
        /// </summary>
        public string Price
        {
            get
            {
                return storeController == null ? string.Empty : storeController.products.WithID(productID).metadata.localizedPriceString;
            }
        }
    }

    public const string RemoveAdsKey = "remove_ads";

    [SerializeField]
    private UIWindow pnlMarket;
    [SerializeField]
    private Button btnClose;
    [SerializeField]
    private List<Good> goods = new List<Good>();
    [SerializeField]
    private Good removeAdsGood;                 //productID RemoveAdsKey, NonConsumable

    private static IStoreController storeController;

    public static Good RemoveAdsGood
    {
        get
        {
            return main.removeAdsGood;
        }
    }

    #region Singleton
    private static UI_MARKET _main = null;
    public static UI_MARKET main => _main;

    void Awake()
    {
        if (!_main)
        {
            _main = this;
        }
        else Destroy(this);
    }
    #endregion

    /// <summary>
    /// Runs on every menu load: fills the list and starts the store if it has not started yet.
    /// </summary>
    public void Init()
    {
        btnClose.onClick.AddListener(() => pnlMarket.Hide());

        foreach (Good good in goods)
        {
            good.item.SetName(good.name);
            good.item.SetValue(good.points.value);
            good.item.SetPrice(good.Price);
            good.item.AddSingleListener(() => BuyProductID(good.productID));
        }

        if (storeController == null)
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            goods.ForEach(x => builder.AddProduct(x.productID, x.type));
            builder.AddProduct(removeAdsGood.productID, removeAdsGood.type);
            UnityPurchasing.Initialize(this, builder);
        }
    }

    public void Open()
    {
        pnlMarket.Show();
    }

    /// <summary>
    /// The store answers through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void BuyProductID(string productID)
    {
        if (storeController == null)
        {
            MESSAGE.Show(new MESSAGE.MessageContainer { textHeader = "STORE UNAVAILABLE", textMessage = "The store could not be reached.\nCheck your internet connection." });
            return;
        }

        storeController.InitiatePurchase(productID);
    }

    #region IStoreListener
    // The listener is the market that started the store, maybe of an earlier menu load, so these
    // work through main.

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;

        main.goods.ForEach(x => x.item.SetPrice(x.Price));
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("IAP initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string productID = e.purchasedProduct.definition.id;

        if (productID == RemoveAdsKey)
        {
            CORE.main.RemoveAds();
        }
        else
        {
            Currency.Add(main.goods.Find(x => x.productID == productID).points);
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        MESSAGE.Show(new MESSAGE.MessageContainer { textHeader = "PURCHASE FAILED", textMessage = "The purchase was not completed (" + reason + ")." });
    }
    #endregion
}
