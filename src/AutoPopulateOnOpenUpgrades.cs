using UnityEngine;

public class AutoPopulateOnOpenUpgrades : MonoBehaviour
{
	/**
	 * Unity lifecycle method
	 */
	void Start ()
	{
		if (CoreConstants.SCENE_UPGRADES_UPGRADES_ONLINE_TAB.Equals (Navigation.LOADED_SCENE_DATA)) {
			PopulateUpgradesOnline Populate = this.gameObject.GetComponent<PopulateUpgradesOnline> ();
			Populate.populateScrollItems(this.gameObject);
		} else if (CoreConstants.SCENE_UPGRADES_UPGRADES_TAB.Equals (Navigation.LOADED_SCENE_DATA)) {
			PopulateUpgrades Populate = this.gameObject.GetComponent<PopulateUpgrades> ();
			Populate.populateScrollItems(this.gameObject);
		} else {
			PopulateAchievements Populate = this.gameObject.GetComponent<PopulateAchievements> ();
			Populate.populateScrollItems(this.gameObject);
		}
	}

}
