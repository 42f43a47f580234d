/*
 * Keeps a static in-memory item catalog and connects its real-money items to Unity IAP. init
 * clears both lists, refills them through GameConfigConstants.fillCatalogItems (addCatalogItem
 * checks each entry), then starts store initialization. Success is reported before Unity IAP
 * answers, because that answer arrives later through the listener. The lookup helpers filter
 * allItems by catalog, class or id. A purchase asked for before a store controller exists is
 * remembered and started from OnInitialized. Completed purchases go to the last registered
 * callback or, if none was ever set, to AbstractShopItem.purchasePerformedOnInit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class ModuleItemsCatalog : ModuleInterface
{

    public static string CATALOG_COINS = "catalog_coins";
    public static string CATALOG_GEMS = "catalog_gems";
    public static string CATALOG_SKINS = "catalog_skins";
    public static string CATALOG_UPGRADES = "catalog_upgrades";

    /// <summary>
    /// Set to false when an initialization attempt starts and to true when it ends, on failure as
    /// well as success. It tells whether the attempt is over; only a non-null storeController means
    /// the store can be used.
    /// </summary>
    public static bool isIapStoreInitialized = false;

    private static List<CatalogItem> allItems = new List<CatalogItem>();
    private static List<CatalogItem> realMoneyItems = new List<CatalogItem>();

    /// <summary>
    /// Assigned only in OnInitialized. It stays null while offline or after a failed
    /// initialization, and the purchase and price methods check it before use.
    /// </summary>
    public static IStoreController storeController = null;
    public static IExtensionProvider storeExtensions = null;

    private static bool successful = false;
    private static bool inError = false;

    public delegate void ItemPurchasedCallback(string itemID);
    /// <summary>
    /// Replaced by each purchaseRealMoneyItem call and never reset here, so every later purchase
    /// result goes to the most recent caller.
    /// </summary>
    private static ItemPurchasedCallback itemPurchasedCallback;
    /// <summary>
    /// The item to buy once initialization finishes. Initialization failure, a processed purchase
    /// and a failed purchase all set it back to null.
    /// </summary>
    private static string itemIdToPurchaseAfterInit;

    /// <summary>
    /// One shared listener is passed to every UnityPurchasing.Initialize call. Its callbacks write
    /// the outer class's static state directly.
    /// </summary>
    private class SingletonStoreListener : IStoreListener
    {
        private static SingletonStoreListener instance;

        private SingletonStoreListener() { }

        public static SingletonStoreListener Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new SingletonStoreListener();
                }
                return instance;
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Utils.debugLog("MODULE ITEMS CATALOG: IAP initialized");
            storeController = controller;
            storeExtensions = extensions;
            isIapStoreInitialized = true;

            // A purchase requested while storeController was null is started here, once the
            // controller is available.
            if(itemIdToPurchaseAfterInit != null)
            {
                performPurchase(itemIdToPurchaseAfterInit);
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Utils.debugLog("MODULE ITEMS CATALOG: IAP initialization failed, error: " + error.ToString());
            // The attempt is marked finished even though it failed, and the deferred purchase is
            // dropped so that a later initialization does not replay it.
            isIapStoreInitialized = true;
            itemIdToPurchaseAfterInit = null;
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // Products are registered with only the catalog ItemId, so their store-specific id
            // equals that ItemId.
            string usedItemId = args.purchasedProduct.definition.storeSpecificId;
            Utils.debugLog("MODULE ITEMS CATALOG: purchase successful: " + usedItemId);

            itemIdToPurchaseAfterInit = null;
            if (itemPurchasedCallback != null)
            {
                itemPurchasedCallback.Invoke(usedItemId);
            } else
            {
                // Used when no purchase was requested through purchaseRealMoneyItem, for example a
                // purchase the store delivers while it initializes.
                AbstractShopItem.purchasePerformedOnInit(usedItemId);
            }

            // Complete tells Unity IAP the purchase has been handled, so the store will not
            // deliver it again.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            itemIdToPurchaseAfterInit = null;
            Utils.debugLog("MODULE ITEMS CATALOG: purchase failed, reason: " + failureReason.ToString());
        }
    }

    public void init(Loader loader)
    {
        successful = false;
        inError = false;

        initCatalog();
    }

    public bool isSuccessful()
    {
        return successful;
    }

    public bool isInError()
    {
        return inError;
    }

    public string getNextSceneWhenInError()
    {
        return null;
    }

    private void initCatalog()
    {
        Utils.debugLog("MODULE ITEMS CATALOG: init");

        try
        {
            // Clearing first means that running init again replaces the catalog instead of adding
            // duplicate entries.
            allItems.Clear();
            realMoneyItems.Clear();

            GameConfigConstants.fillCatalogItems();
            Utils.debugLog("MODULE ITEMS CATALOG: all added items: " + allItems.Count + ", real money items: " + realMoneyItems.Count);

            // Must run after the catalog is filled, because it registers products from
            // realMoneyItems; run earlier, it would register none.
            initIapStore();

            Utils.debugLog("MODULE ITEMS CATALOG: success");
            successful = true;
        }
        catch(Exception e)
        {
            if (e != null)
            {
                Utils.debugLog("MODULE ITEMS CATALOG: error occured: " + e.ToString());
            } else
            {
                Utils.debugLog("MODULE ITEMS CATALOG: error occured, no additional info");
            }
            inError = true;
        }
    }

    /// <summary>
    /// The checks run in order, and the first missing field logs a message and skips the item. A
    /// null item throws, and this throw is caught in initCatalog. Duplicate ids are not detected,
    /// so getCatalogItem returns the first one added.
    /// </summary>
    public static void addCatalogItem(CatalogItem item)
    {
        if(string.IsNullOrEmpty(item.ItemId))
        {
            Utils.debugLog("MODULE ITEMS CATALOG: attempt to add item without id, skipping item");
            return;
        }

        if(string.IsNullOrEmpty(item.ItemClass))
        {
            Utils.debugLog("MODULE ITEMS CATALOG: attempt to add item without item class, skipping item: " + item.ItemId);
            return;
        }

        if(string.IsNullOrEmpty(item.DisplayName))
        {
            Utils.debugLog("MODULE ITEMS CATALOG: attempt to add item without display name, skipping item: " + item.ItemId);
            return;
        }

        if(string.IsNullOrEmpty(item.CatalogId))
        {
            Utils.debugLog("MODULE ITEMS CATALOG: attempt to add item without catalog id, skipping item: " + item.ItemId);
            return;
        }

        if(item.Price == null || item.Price.Count ==0)
        {
            Utils.debugLog("MODULE ITEMS CATALOG: attempt to add item without price, skipping item: " + item.ItemId);
            return;
        }

        // Only consumables need rewards; non-consumables pass with an empty or null Rewards.
        if(item.IsConsumable == true)
        {
            if(item.Rewards == null || item.Rewards.Count == 0)
            {
                Utils.debugLog("MODULE ITEMS CATALOG: attempt to add consumable item without reward, skipping item: " + item.ItemId);
                return;
            }
        }

        allItems.Add(item);

        // An item counts as real money when its price has a REAL_MONEY_CURRENCY_ID key. It may
        // also carry virtual prices, and it stays in allItems either way.
        if(item.Price != null && item.Price.ContainsKey(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID) == true)
        {
            realMoneyItems.Add(item);
        }
    }

    public static List<CatalogItem> getCatalog(string catalogId)
    {
        // Returns a new list, which is empty when nothing matches. A null catalogId throws because
        // Equals is called on it.
        return allItems.FindAll((CatalogItem item) => { return catalogId.Equals(item.CatalogId); });
    }

    public static List<CatalogItem> getAllItemsOfClass(string itemClassId)
    {
        List<CatalogItem> allClassItems = allItems.FindAll((CatalogItem item) => { return itemClassId.Equals(item.ItemClass); });
        if (allClassItems != null)
        {
            // Orders items by ItemId with string.CompareTo, so the order is culture-sensitive
            // rather than ordinal.
            allClassItems.Sort((x, y) => x.ItemId.CompareTo(y.ItemId));
        }

        return allClassItems;
    }

    /// <summary>
    /// Returns the distinct item classes in a catalog, sorted. For example, classes "b", "a", "b"
    /// give ["a", "b"]. An unknown catalog gives an empty list.
    /// </summary>
    public static List<string> getItemsCategories(string catalogId)
    {
        List<string> categoriesList = new List<string>();

        List<CatalogItem> catalog = getCatalog(catalogId);
        if (catalog != null && catalog.Count > 0)
        {
            foreach (CatalogItem catalogItem in catalog)
            {
                string itemClass = catalogItem.ItemClass;
                if (categoriesList.Contains(itemClass) == false)
                {
                    categoriesList.Add(itemClass);
                }
            }

            categoriesList.Sort();
        }

        return categoriesList;
    }

    public static CatalogItem getCatalogItem(string itemId)
    {
        CatalogItem catalogItem = null;
        // Returns the first item with a matching id, or null when there is none.
        catalogItem = allItems.Find((CatalogItem obj) => { return itemId.Equals(obj.ItemId); });

        return catalogItem;
    }

    public static Dictionary<string, string> getItemCustomAttributes(string itemId)
    {
        CatalogItem catalogItem = getCatalogItem(itemId);
        if(catalogItem != null)
        {
            return catalogItem.ItemProperties;
        }
        return null;
    }

    public static string getItemCustomAttribute(string itemId, string attributeId)
    {
        Dictionary<string, string> itemCustomAttributes = getItemCustomAttributes(itemId);
        if(itemCustomAttributes!=null && itemCustomAttributes.ContainsKey(attributeId))
        {
            return itemCustomAttributes[attributeId];
        }
        return null;
    }
      
    /// <summary>
    /// Returns the localized price string from the store. It returns an empty string when the store
    /// is not initialized, the product is unknown, or the metadata has no price.
    /// </summary>
    public static string getRealMoneyPrice(CatalogItem catalogItem)
    {
        if (storeController != null)
        {
            Product product = storeController.products.WithID(catalogItem.ItemId);
            if (product!=null && product.metadata!=null && product.metadata.localizedPriceString!=null)
            {
                return product.metadata.localizedPriceString;
            }
        }
        
        return string.Empty;
    }       

    public static string getItemPrice(CatalogItem catalogItem, string virtualCurrencyId)
    {
        // Catalog items always have a non-empty Price, because addCatalogItem rejects the others.
        // With Price {"coins": 150}, asking for "coins" returns "150" and any other currency
        // returns an empty string.
        Dictionary<string,int> price = catalogItem.Price;
        if (price.ContainsKey(virtualCurrencyId))
        {
            return price[virtualCurrencyId].ToString();
        }
        return string.Empty;
    }

    public static void initIapStore()
    {
        isIapStoreInitialized = false;

        // When offline, no listener callback will ever run, so isIapStoreInitialized stays false
        // and storeController stays as it was.
        if (Utils.isDeviceOffline())
        {
            Utils.debugLog("MODULE ITEMS CATALOG: device offline, skip IAP initialization");
        }
        else
        {
            Utils.debugLog("MODULE ITEMS CATALOG: device online, perform IAP initialization");

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            if (realMoneyItems != null)
            {
                foreach (CatalogItem catalogItem in realMoneyItems)
                {
                    if (catalogItem.IsConsumable)
                    {
                        builder.AddProduct(catalogItem.ItemId, ProductType.Consumable);
                    }
                    else
                    {
                        builder.AddProduct(catalogItem.ItemId, ProductType.NonConsumable);
                    }
                }
            }

            // Returns at once; the result arrives later in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(SingletonStoreListener.Instance, builder);
        }
    }

    public static void purchaseRealMoneyItem(string itemId, ItemPurchasedCallback callback)
    {
        // The callback is stored before either path runs, so it is in place whether the purchase
        // starts now or after initialization.
        itemPurchasedCallback = callback;
        try
        {
            if (storeController == null)
            {
                itemIdToPurchaseAfterInit = itemId;
                // If the device is offline, this does nothing and the item id stays pending.
                initIapStore();
            } else
            {
                performPurchase(itemId);
            }
        }
        catch (Exception e)
        {
            // Errors are logged and not rethrown, so the caller gets no failure signal and the
            // callback is not invoked.
            Utils.logError(e);
        }
    }

    private static void performPurchase(string itemId)
    {
        if(storeController != null)
        {
            Product product = storeController.products.WithID(itemId);
            // An unknown or unavailable product is only logged, and no callback is invoked for it.
            if (product != null && product.availableToPurchase)
            {
                Utils.debugLog("MODULE ITEMS CATALOG: initiating purchase for: " + itemId);
                storeController.InitiatePurchase(product);
            }
            else
            {
                Utils.debugLog("MODULE ITEMS CATALOG: item not available to purchase: " + itemId);
            }
        }
    }

    public static void restoreTransactions()
    {
    }
}
