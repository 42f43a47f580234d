/*
 * Feeds the gems catalog to the shared shop base, first dropping the everything-discounted bundle
 * unless the player has the item that enables it. Buttons follow the same rule as the coins shop:
 * unlocked items get the unlocked label and a disabled button, others get a price or fallback
 * label and the base listener.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopulateEnergyShop : AbstractShopItem
{
	protected override List<CatalogItem> getCatalogItems(){
		List<CatalogItem> catalog = ModuleItemsCatalog.getCatalog(ModuleItemsCatalog.CATALOG_GEMS);
		// Works on a copy so that removing the bundle below leaves the list returned by getCatalog
		// untouched.
		List<CatalogItem> catalogCopy = new List<CatalogItem>(catalog);
		return filterCatalogAccordingToAchievements(catalogCopy);
	}

	protected override void setSpecificButtonText(CatalogItem catalogItem, Text text){
		if(isShopItemUnlocked(catalogItem)){
			text.text = CoreConstants.StoreBuyButtonItemunlockedString;
		}
		else{
			string priceText = ModuleItemsCatalog.getRealMoneyPrice(catalogItem); 
			// A null or empty price string is replaced by the store fallback label.
			if(priceText == null || priceText.Equals(string.Empty)){
				priceText = CoreConstants.StoreBuyButtonFallbackString;
			}
			text.text = priceText;
		}
	}

	protected override void callSpecificItemPurchasedCallback(CatalogItem catalogItem, Button button){
		populatePriceText(catalogItem); 
		addSpecificButtonListener(catalogItem, button);
	}

	protected override void addSpecificButtonListener(CatalogItem catalogItem, Button button){
		if(isShopItemUnlocked(catalogItem)){
			button.onClick.RemoveAllListeners();
			button.interactable = false;
		}else{
			base.addSpecificButtonListener(catalogItem, button);
		}
	}

	private List<CatalogItem> filterCatalogAccordingToAchievements(List<CatalogItem> catalogCopy){
		// Find returns the first entry with the bundle id, or null when the catalog has none, in
		// which case the list comes back unchanged.
		CatalogItem gemShopBundle = catalogCopy.Find(x => x.ItemId.Equals(GameConfigConstants.SHOP_ITEM_EVERYTHING_DISCOUNTED));
		if(gemShopBundle != null && !ModuleGameDataManager.isItemAvailableInInventory(GameConfigConstants.ITEM_EVERYTHING_DISCOUNTED_ENABLED)){
			catalogCopy.Remove(gemShopBundle);
		}
		return catalogCopy;
	}

}
