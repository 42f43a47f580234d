/*
 * Supplies the coins catalog to the shared shop base and shapes each entry's button. Unlocked
 * items show the unlocked label and a disabled button with no listeners, while the rest show their
 * real-money price, or the fallback label, and get the base listener.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopulateCoinsShop : AbstractShopItem
{

	protected override List<CatalogItem> getCatalogItems(){
		return ModuleItemsCatalog.getCatalog(ModuleItemsCatalog.CATALOG_COINS);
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
		// Re-running the listener setup after a purchase disables the button once
		// isShopItemUnlocked reports the item as unlocked.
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

}
