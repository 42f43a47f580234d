using UnityEngine;

public class AutoPopulateOnOpenShop : MonoBehaviour
{
	/**
	 * Unity lifecycle method
	 */
	void Start ()
	{
		if (CoreConstants.SCENE_SHOP_ENERGY_TAB.Equals (Navigation.LOADED_SCENE_DATA)) {
			PopulateEnergyShop Populate = this.gameObject.GetComponent<PopulateEnergyShop> ();
			Populate.populateScrollItems(this.gameObject);
		} else if (CoreConstants.SCENE_SHOP_SKINS_TAB.Equals (Navigation.LOADED_SCENE_DATA)) {
			PopulateSkinsShop Populate = this.gameObject.GetComponent<PopulateSkinsShop> ();
			Populate.populateScrollItems(this.gameObject);
		} else {
			PopulateCoinsShop Populate = this.gameObject.GetComponent<PopulateCoinsShop> ();
			Populate.populateScrollItems(this.gameObject);
		}
	}

}
