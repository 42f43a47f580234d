/*
 * On start, compares Navigation.LOADED_SCENE_DATA with the energy and skins tab constants and
 * calls populateScrollItems on the matching populator component of this same GameObject; any other
 * value falls through to the coins shop.
 */
using UnityEngine;

public class AutoPopulateOnOpenShop : MonoBehaviour
{
	/**
	 * Unity lifecycle method
	 */
	void Start ()
	{
		if (CoreConstants.SCENE_SHOP_ENERGY_TAB.Equals (Navigation.LOADED_SCENE_DATA)) {
			PopulateEnergyShop populateEnergyShop = this.gameObject.GetComponent<PopulateEnergyShop> ();
			populateEnergyShop.populateScrollItems(this.gameObject);
		} else if (CoreConstants.SCENE_SHOP_SKINS_TAB.Equals (Navigation.LOADED_SCENE_DATA)) {
			PopulateSkinsShop populateSkinsShop = this.gameObject.GetComponent<PopulateSkinsShop> ();
			populateSkinsShop.populateScrollItems(this.gameObject);
		} else {
			PopulateCoinsShop populateCoinsShop = this.gameObject.GetComponent<PopulateCoinsShop> ();
			populateCoinsShop.populateScrollItems(this.gameObject);
		}
	}

}
