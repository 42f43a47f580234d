/*
 * On start, compares Navigation.LOADED_SCENE_DATA with the online-upgrades and upgrades tab
 * constants and calls populateScrollItems on the matching populator component of this same
 * GameObject; any other value falls through to the achievements list.
 */
using UnityEngine;

public class AutoPopulateOnOpenUpgrades : MonoBehaviour
{
	/**
	 * Unity lifecycle method
	 */
	void Start ()
	{
		if (CoreConstants.SCENE_UPGRADES_UPGRADES_ONLINE_TAB.Equals (Navigation.LOADED_SCENE_DATA)) {
			PopulateUpgradesOnline populateUpgradesOnline = this.gameObject.GetComponent<PopulateUpgradesOnline> ();
			populateUpgradesOnline.populateScrollItems(this.gameObject);
		} else if (CoreConstants.SCENE_UPGRADES_UPGRADES_TAB.Equals (Navigation.LOADED_SCENE_DATA)) {
			PopulateUpgrades populateUpgrades = this.gameObject.GetComponent<PopulateUpgrades> ();
			populateUpgrades.populateScrollItems(this.gameObject);
		} else {
			PopulateAchievements populateAchievements = this.gameObject.GetComponent<PopulateAchievements> ();
			populateAchievements.populateScrollItems(this.gameObject);
		}
	}

}
