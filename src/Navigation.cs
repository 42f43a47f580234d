/*
 * Static scene routing: most routes store a tab identifier in LOADED_SCENE_DATA, which as a static
 * field survives the scene load, then call navigateToScene, which saves game data, logs a "Scene
 * Loaded" analytics event and loads the scene by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/*
 * This class contains all the functions used for scene navigation.
 * */
public class Navigation
{

	/* UI variables.*/
	public static string LOADED_SCENE_DATA = null;

	/* Navigation functions.*/
	public static void navigateToMain()
	{
		// Leaves LOADED_SCENE_DATA as the last route set it.
		navigateToScene (CoreConstants.SCENE_MAIN_MENU);
	}

	public static void navigateToUpgrades()
	{
		LOADED_SCENE_DATA = CoreConstants.SCENE_UPGRADES_UPGRADES_TAB;
		navigateToScene(CoreConstants.SCENE_UPGRADES);
	}

	public static void navigateToUpgradesOnline()
	{
		LOADED_SCENE_DATA = CoreConstants.SCENE_UPGRADES_UPGRADES_ONLINE_TAB;
		navigateToScene(CoreConstants.SCENE_UPGRADES);
	}

	public static void navigateToAchievements()
	{
		LOADED_SCENE_DATA = CoreConstants.SCENE_UPGRADES_ACHIEVEMENTS_TAB;
		navigateToScene(CoreConstants.SCENE_UPGRADES);
	}

	public static void navigateToShopSkins()
	{
		LOADED_SCENE_DATA = CoreConstants.SCENE_SHOP_SKINS_TAB;
		navigateToScene(CoreConstants.SCENE_SHOP);
	}

	public static void navigateToShopCoins()
	{
		LOADED_SCENE_DATA = CoreConstants.SCENE_SHOP_COINS_TAB;
		navigateToScene(CoreConstants.SCENE_SHOP);
	}

	public static void navigateToShopEnergy()
	{
		LOADED_SCENE_DATA = CoreConstants.SCENE_SHOP_ENERGY_TAB;
		navigateToScene(CoreConstants.SCENE_SHOP);
	}

	public static void navigateToGame()
	{
		// Cleared so a tab identifier from an earlier route does not carry over into this scene.
		LOADED_SCENE_DATA = string.Empty;
		navigateToScene(CoreConstants.SCENE_GAME);
	}

	public static void navigateToSplashScreen()
	{
		LOADED_SCENE_DATA = string.Empty;
		navigateToScene(CoreConstants.SCENE_SPLASH_SCREEN);
	}

	public static void navigateToMoreGames()
	{
		LOADED_SCENE_DATA = string.Empty;
		navigateToScene(CoreConstants.SCENE_MORE_GAMES);
	}

	public static void navigateToScene(string sceneId)
	{
		// Every route through here saves first, so each scene switch also persists progress.
		ModuleGameDataManager.saveGameData();

		ModuleGameDataManager.sendAnalyticsEvent ("Scene Loaded", 
			sceneId,
			1);

		SceneManager.LoadScene(sceneId);
	}

	public static void exitGame()
	{
		// Bypasses navigateToScene, so no save or analytics event happens here.
		Application.Quit ();
	}
}
