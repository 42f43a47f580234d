/*
 * Builds the skins shop list and lets skins the player owns be equipped from it. getCatalogItems
 * clears the lookup maps, puts a locally built default skin first and then moves the featured skin
 * in front of it. setSpecificButtonText and addSpecificButtonListener register the text and button
 * of each equippable skin by id. updateEquipedSkinId then uses those maps to flip the labels and
 * interactability of the old and new skin. Locked skins show a price and use the base purchase
 * listener, while unlocked premium textures are shown as unlocked and disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopulateSkinsShop : AbstractShopItem
{

	/* MEMBERS */
	//these members are necessary for match skin buttons with UI texts on open
	private Dictionary<string, Button> skinIdToButton = new Dictionary<string, Button>();
	/// <summary>
	/// Only the default skin and unlocked non-premium skins are added here; updateSkinUiControls
	/// skips any id missing from these maps.
	/// </summary>
	private Dictionary<string, Text> skinIdToText = new Dictionary<string, Text>();

	protected override List<CatalogItem> getCatalogItems(){
		// Cleared on each load so that texts and buttons from an earlier population are not
		// updated by later equips.
		skinIdToButton.Clear();
		skinIdToText.Clear();
		//get catalog
		List<CatalogItem> catalogWithDefaultSkin = new List<CatalogItem>();
		catalogWithDefaultSkin.AddRange(ModuleItemsCatalog.getCatalog(ModuleItemsCatalog.CATALOG_SKINS));
		//add default skin at the first position
		CatalogItem defaultSkin = new CatalogItem().setItemId(GameConfigConstants.SkinsDefaultSkinId).setItemClass("-").setDisplayName(GameConfigConstants.SkinsDefaultSkinText);
		catalogWithDefaultSkin.Insert(0, defaultSkin);
		//add featured skin at the first position
		string featuredSkinId = ModuleGameDataManager.getTitleDataValue(ModuleGameDataManager.TITLE_DATA_FEATURED_SKIN_ID);
		// Example: catalog [A, B, F] becomes [Default, A, B, F], and with F featured it becomes
		// [F, Default, A, B]. If the featured id matches nothing, Default stays first.
		CatalogItem catalogFeaturedSkin = (CatalogItem) catalogWithDefaultSkin.Find(x => x.ItemId.Equals(featuredSkinId));
		if(catalogFeaturedSkin != null){
			catalogWithDefaultSkin.Remove(catalogFeaturedSkin);
			catalogWithDefaultSkin.Insert(0, catalogFeaturedSkin);
		}
		//return final catalog
		return catalogWithDefaultSkin;
	}

	protected override void setSpecificButtonText(CatalogItem catalogItem, Text text){
		string buttonText = string.Empty;
		// The default skin is always treated as owned, so its text is registered and shows Equip
		// or Equipped.
		if(catalogItem.ItemId == GameConfigConstants.SkinsDefaultSkinId){
			skinIdToText[catalogItem.ItemId] = text;
			buttonText = getSkinButtonText(isSkinEquipped(catalogItem));
		}
		else if(isSkinUnlocked(catalogItem)){
			// Unlocked premium textures cannot be equipped. They get the unlocked label and are
			// not registered in the maps.
			if(catalogItem.ItemId.StartsWith("texture_premium_")){
				buttonText = CoreConstants.StoreBuyButtonItemunlockedString;
			}
			else{
				skinIdToText[catalogItem.ItemId] = text;
				buttonText = getSkinButtonText(isSkinEquipped(catalogItem));
			}
		}
		else{
			string priceText = ModuleItemsCatalog.getRealMoneyPrice(catalogItem); 
			// A null or empty price string is replaced by the store fallback label.
			if(priceText == null || priceText.Equals(string.Empty)){
				priceText = CoreConstants.StoreBuyButtonFallbackString;
			}
			buttonText = priceText;
		}
		text.text = buttonText;
	}

	protected override void callSpecificItemPurchasedCallback(CatalogItem catalogItem, Button button){
		populatePriceText(catalogItem); 
		addSpecificButtonListener(catalogItem, button);
		// Buying a non-premium skin equips it at once.
		if(!catalogItem.ItemId.StartsWith("texture_premium_")){
			updateEquipedSkinId(catalogItem.ItemId);
		}
	}

	protected override void addSpecificButtonListener(CatalogItem catalogItem, Button button){
		// Old listeners are cleared first so that repeated setup after a purchase does not stack
		// click handlers.
		button.onClick.RemoveAllListeners();
		if(catalogItem.ItemId == GameConfigConstants.SkinsDefaultSkinId){
			skinIdToButton[catalogItem.ItemId] = button;
			button.onClick.AddListener(delegate{
				updateEquipedSkinIdAndPlaySound(catalogItem);
			});
			// The skin that is currently equipped starts with a disabled button and the Equipped
			// label.
			updateSkinUiControls(catalogItem.ItemId, isSkinEquipped(catalogItem));
		}
		else if(isSkinUnlocked(catalogItem)){
			if(catalogItem.ItemId.StartsWith("texture_premium_")){
				button.onClick.RemoveAllListeners();
				button.interactable = false;
			}
			else{
				skinIdToButton[catalogItem.ItemId] = button;
				button.onClick.AddListener(delegate{
					updateEquipedSkinIdAndPlaySound(catalogItem);
				});
				updateSkinUiControls(catalogItem.ItemId, isSkinEquipped(catalogItem));
			}
		}
		else{
			base.addSpecificButtonListener(catalogItem, button);
		}

	}

	/**
	 * Method to update UI controls (skin button text AND button enabled/disabled 
	 * on previously equipped skin and the new equipped skin.
	 */  
	private void updateEquipedSkinId(string newSkinId){
		//update UI on previously equipped skin
		string oldSkinId = ModuleGameDataManager.getUserDataValue(ModuleGameDataManager.USER_DATA_PLAYER_SKIN_ID);
		// The old id is read before the new one is stored. This re-enables the previous skin's
		// button before the new one is disabled. If both ids are the same, the button ends up
		// disabled.
		updateSkinUiControls(oldSkinId, false);
		//update UI on newly equipped skin (should disable button)
		ModuleGameDataManager.setUserDataValue(ModuleGameDataManager.USER_DATA_PLAYER_SKIN_ID, newSkinId);
		updateSkinUiControls(newSkinId, true);
		ModuleGameDataManager.updateSkinId(newSkinId);

	}

	/**
	 * Method to update UI controls (skin button text and button enabled/disabled).
	 */  
	private void updateSkinUiControls(string skinId, bool equipped){
		//update text
		if(skinIdToText.ContainsKey(skinId)){ //this info is available only for items that player has unlocked before, so ignore filling other info
			Text text = skinIdToText[skinId];
			// Unity's == override also treats destroyed UI objects as null, so they are skipped.
			if(text != null){
				text.text = getSkinButtonText(equipped);
			}
		}
		//update button
		if(skinIdToButton.ContainsKey(skinId)){
			Button button = skinIdToButton[skinId];
			if(button != null){
				button.interactable = !equipped;
			}
		}
	}

	private void updateEquipedSkinIdAndPlaySound(CatalogItem catalogItem){
		AudioManagerSingleton.Instance.playSoundUpgradeUnlock();
		updateEquipedSkinId(catalogItem.ItemId);
	}

	private bool isSkinEquipped(CatalogItem catalogItem){
		string equippedSkinId = ModuleGameDataManager.getUserDataValue(ModuleGameDataManager.USER_DATA_PLAYER_SKIN_ID);
		return catalogItem.ItemId.Equals(equippedSkinId);
	}

	private bool isSkinUnlocked(CatalogItem catalogItem){
		string featuredSkinId = ModuleGameDataManager.getTitleDataValue(ModuleGameDataManager.TITLE_DATA_FEATURED_SKIN_ID);
		// The featured skin counts as unlocked even when isItemUnlocked would report it locked.
		if(featuredSkinId != null && catalogItem.ItemId.Equals(featuredSkinId)){
			return true;
		}
		return ModuleGameDataManager.isItemUnlocked(catalogItem.ItemId);
	}

	private string getSkinButtonText(bool skinEquipped){
		if(skinEquipped){
			return CoreConstants.SkinsEquippedButtonText;
		}else{
			return CoreConstants.SkinsEquipButtonText;
		}
	}

}
