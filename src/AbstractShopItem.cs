using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

//Base script for populate and purchase items from shop
public abstract class AbstractShopItem : AbstractScrollableContent {

    //drag the platform panel in Unity Editor
    public ResourceDisplayPanelScript resourcesPanel;

    //content to be populated
    protected System.Collections.Generic.List<CatalogItem> catalogItems;

    private static string itemsHierarchyPath = "/Canvas/Frame/VisibleRect/Scrollable/";
    private static string mainImagePath = "/Image";
    private static string itemNameTextPath = "/ItemNameText";
    private static string purchaseButtonPath = "/PurchaseButton";
    private static string priceTextPath = purchaseButtonPath + "/CurrencyCostText";

    // returns the number of items that the list with the shop items will have
    protected override int initAndGetNumberOfScrollableItems() {
        catalogItems = getCatalogItems();
        if (catalogItems != null) {
            return catalogItems.Count;
        }
        return 0;
    }

    //dependent on the specific implementation, just sets the catalog items list (from the configuration)
    protected abstract System.Collections.Generic.List<CatalogItem> getCatalogItems();

    //the name of the item with 1/2/3..., just used so the list can be populated using unity's UI API design
    protected override string getScrollableItemName(int itemIndex) {
        if (catalogItems != null && catalogItems.Count > itemIndex) {
            return catalogItems[itemIndex].ItemId;
        }
        return string.Empty;
    }

    //this is called in a loop (with itemIndex values: 1, 2, 3, ...) in the Start() and is used for actually populating data
    protected override void populateScrollableItemData(int itemIndex) {
        if (catalogItems != null && catalogItems.Count > itemIndex) {
            CatalogItem item = catalogItems[itemIndex];

            populatePriceText(item);
            populateItemNameText(item);
            populateItemMainImage(item);
            addShopButtonAction(item);
        }
    }

    //find the needed text component in the hierarchy that will be populated with price
    protected void populatePriceText(CatalogItem catalogItem) {
        GameObject priceTextObject = GameObject.Find(itemsHierarchyPath + catalogItem.ItemId + priceTextPath);
        if (priceTextObject != null) {
            Text priceTextComponent = priceTextObject.GetComponent<Text>();
            if (priceTextComponent != null) {
                setSpecificButtonText(catalogItem, priceTextComponent);
            }
        }
    }

    //dependent on the currency (real, ingame...), just sets the text which we show
    protected abstract void setSpecificButtonText(CatalogItem catalogItem, Text text);

    //find the needed text component in the hierarchy that will be populated with the item name
    protected void populateItemNameText(CatalogItem catalogItem) {
        string itemId = catalogItem.ItemId;
        GameObject itemNameTextObject = GameObject.Find(itemsHierarchyPath + itemId + itemNameTextPath);
        if (itemNameTextObject != null) {
            Text itemNameTextComponent = itemNameTextObject.GetComponent<Text>();
            if (itemNameTextComponent != null) {
                itemNameTextComponent.text = catalogItem.DisplayName;
            }
        }
    }
    
    //find the needed image component in the hierarchy that will show the item image
    protected void populateItemMainImage(CatalogItem catalogItem) {
        string itemId = catalogItem.ItemId;
        GameObject imageObject = GameObject.Find(itemsHierarchyPath + itemId + mainImagePath);
        if (imageObject != null) {
            Image imageComponent = imageObject.GetComponent<Image>();
            if (imageComponent != null) {
                imageComponent.sprite = Utils.loadImage(CoreConstants.GAME_CONFIG_IMAGES_PATH + itemId, CoreConstants.GAME_CONFIG_IMAGES_PATH + itemId);
            }
        }
    }
    
    //set the appropriate action on the button which will initiate the purchase process
    protected void addShopButtonAction(CatalogItem catalogItem) {
        GameObject buttonObject = GameObject.Find(itemsHierarchyPath + catalogItem.ItemId + purchaseButtonPath);
        if (buttonObject != null) {
            Button button = buttonObject.GetComponent<Button>();
            if (button != null) {
                addSpecificButtonListener(catalogItem, button);
            }
        }
    }

    //the specific implementation, depending on item type, enables button interactions with button prefab later (most require at least yna item purchase callback)
    protected virtual void addSpecificButtonListener(CatalogItem catalogItem, Button button) {
        button.onClick.RemoveAllListeners();
        
        ModuleItemsCatalog.ItemPurchasedCallback itemPurchasedCallback = (itemID) => {
            //get the catalog item (present in abstract script already
            CatalogItem item = ModuleItemsCatalog.getCatalogItem(itemID);
            if (item == null) {
                Utils.debugLog("ABSTARCT SHOP ITEM: item not found: " + itemID);
            } else {
                bool success = purchasePerformedOnInit(itemID);
                if (success) {
                    if (resourcesPanel != null) {
                        resourcesPanel.populateAmounts();
                    }
                    callSpecificItemPurchasedCallback(item, button);
                    ModuleGameDataManager.saveGameData();
                }
            }
        };
      
        button.onClick.AddListener(() => {
            AudioManagerSingleton.Instance.playSoundButtonClick();
        });

        //purchase item
        button.onClick.AddListener(() => {
            initiatePurchase(catalogItem, itemPurchasedCallback);
        });
    }

    public static bool purchasePerformedOnInit(string itemID) {
        //get the catalog item
        CatalogItem item = ModuleItemsCatalog.getCatalogItem(itemID);
        if (item == null) {
            Utils.debugLog("ABSTARCT SHOP ITEM: item purchased called, but item not found in catalog: " + itemID);
            return false;
        }

        //add item in user's game data
        ModuleGameDataManager.addItemInInventory(item);

        //show wow popup
        Utils.showWowPopup(item.DisplayName);

        return true;
    }
    
    //when user confirms the purchase
    protected abstract void callSpecificItemPurchasedCallback(CatalogItem catalogItem, Button button);

    //separate check for internet, as purchase would fail it the device is not online (on android at least)
    protected void initiatePurchase(CatalogItem catalogItem, ModuleItemsCatalog.ItemPurchasedCallback itemPurchasedCallback) {
        if (Utils.isDeviceOffline()) {
            Utils.showConfirmationDialogWithText(CoreConstants.ConfirmationDialogNotOnlineText);
        } else {
            ModuleItemsCatalog.purchaseRealMoneyItem(catalogItem.ItemId, itemPurchasedCallback);
        }
    }

    //checks if the item is already unlocked
    protected bool isShopItemUnlocked(CatalogItem item) {
        if (item == null) {
            return false;
        }
        if (item.IsConsumable) {
            return false;
        }
        return ModuleGameDataManager.isItemUnlocked(item.ItemId);
    }
}
