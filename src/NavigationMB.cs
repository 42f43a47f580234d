/*
 * Instance wrappers around the static Navigation routes that inspector-wired UI events can target,
 * plus online actions. When the device is online they open the Facebook page or the rating page
 * and set the matching player statistic one second later through a coroutine; when it is offline
 * they show a not-online dialog instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/*
 * This class contains all the functions used for scene navigation.
 * */
public class NavigationMB : MonoBehaviour
{
	/* Navigation functions.*/
	public void navigateToMain()
	{
		Navigation.navigateToMain ();
	}

	public void navigateToUpgrades()
	{
		Navigation.navigateToUpgrades ();
	}

	public void navigateToUpgradesOnline()
	{
		Navigation.navigateToUpgradesOnline ();
	}

	public void navigateToAchievements()
	{
		Navigation.navigateToAchievements ();
	}

	public void navigateToShop()
	{
		// The generic shop entry opens on the coins tab.
		navigateToShopCoins ();
	}

	public void navigateToSkins()
	{
		navigateToShopSkins ();
	}

	public void navigateToShopCoins()
	{
		Navigation.navigateToShopCoins ();
	}

	public void navigateToShopEnergy()
	{
		Navigation.navigateToShopEnergy ();
	}

	public void navigateToShopSkins()
	{
		Navigation.navigateToShopSkins ();
	}

	public void navigateToSplashScreen()
	{
		Navigation.navigateToSplashScreen ();
	}

	public void navigateToMoreGames()
	{
		Navigation.navigateToMoreGames ();
	}

	public void exitGame()
	{
		Navigation.exitGame ();
	}

	public void destroyObject(GameObject gameObject)
	{
		// The parameter hides the component's own gameObject property, so the object passed in is
		// destroyed and null is ignored.
		if (gameObject != null)
		{
			GameObject.Destroy(gameObject);
		}
	}

	public void navigateToDranevexFacebookPage()
	{
		if (!Utils.isDeviceOffline ()) {
			Application.OpenURL (CoreConstants.DRANEVEX_FACEBOOK_PAGE);
			StartCoroutine(
				executeDelayedStatSet(1f, ModuleGameDataManager.PLAYER_STAT_FACEBOOK_PAGE_LIKED, 1));
		} else {
			Utils.showConfirmationDialogWithText (CoreConstants.ConfirmationDialogNotOnlineText);
		}
	}

	public void navigateToRatingPage()
	{
		if (!Utils.isDeviceOffline ()) {
			string url = Utils.getGameUrl ();
			// A null URL opens nothing, sets no statistic and shows no dialog.
			if (url != null) {
				Application.OpenURL (url);
				StartCoroutine (
					executeDelayedStatSet (1f, ModuleGameDataManager.PLAYER_STAT_GAME_RATED, 1));
			}
		} else {
			Utils.showConfirmationDialogWithText (CoreConstants.ConfirmationDialogNotOnlineText);
		}
	}

	public void rateNever()
	{
		// Stores -1, apart from the 1 set after opening the rating page, and saves at once rather
		// than on the next scene switch.
		ModuleGameDataManager.setPlayerStatistics (ModuleGameDataManager.PLAYER_STAT_GAME_RATED, -1);
		ModuleGameDataManager.saveGameData ();
	}

	/// <summary>
	/// Runs on this component, so if it is destroyed before the delay ends the statistic is never
	/// set; afterwards the resources panel is refreshed.
	/// </summary>
	IEnumerator executeDelayedStatSet(float delayTime, string playerStatId, int newValue)
	{
		yield return new WaitForSeconds (delayTime);
		ModuleGameDataManager.setPlayerStatistics (playerStatId, newValue);
		Utils.updateResourcesPanel ();
	}
		
	public void navigateToSendAppInvite()
	{
		Utils.shareContent(
			GameConfigConstants.ShareMessageText + "\n" + GameConfigConstants.ShareDeepLinkUrl, 
			null,
			this,
			ModuleGameDataManager.PLAYER_STAT_FRIENDS_INVITED);
	}
}
