/*
 * Checks what the Loader does at startup in three cases. With the genuine check passed, the game
 * reaches the main scene: the player is signed in, the catalogs and store are loaded, game data is
 * initialised and one login is counted, the default save is written, and the scene load is
 * reported to analytics with no errors. Without the check, no scene loads. An online-only game
 * started offline stays behind the not-online dialog until it goes back online and the dialog is
 * closed.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class StartupTests : GameTest
{
    [Fact]
    public void BehindTheGenuineCheckTheLoaderRunsItsModulesAndLoadsMain()
    {
        StartGameToMain();

        Assert.True(Social.localUser.authenticated);
        Assert.NotNull(ModuleItemsCatalog.getCatalogItem(GameConfigConstants.SHOP_ITEM_PLANETS_5));
        Assert.NotEmpty(ModuleItemsCatalog.getCatalog(ModuleItemsCatalog.CATALOG_SKINS));
        Assert.True(ModuleItemsCatalog.isIapStoreInitialized);
        Assert.True(ModuleGameDataManager.isGameDataInitialized());
        // A first start counts exactly one login.
        Assert.Equal(1, ModuleGameDataManager.getPlayerStatisticIfAvailable(ModuleGameDataManager.PLAYER_STAT_PLAYER_LOGINS));
        Assert.True(File.Exists(Path.Combine(DataPath, "DefaultGame")));
        Assert.Contains(Analytics.Events, e => e.Item1 == "Scene Loaded" && e.Item2.ContainsKey("Main"));
        // Any error recorded during startup fails the test, even if the main scene still loaded.
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void WithoutPassingTheCheckTheLoaderStaysOnTheSplashScreen()
    {
        // The Loader is added without passing the genuine check, so it is expected to load no
        // scene and leave game data uninitialised.
        new GameObject("Loader").AddComponent<Loader>();

        StandIn.Run(10f);

        Assert.Null(Scene);
        Assert.False(ModuleGameDataManager.isGameDataInitialized());
    }

    [Fact]
    public void AnOnlineOnlyGameWaitsOfflineBehindTheNotOnlineDialog()
    {
        GameConfigConstants.OnlineOnlyGame = true;
        StandIn.Online = false;
        NewCanvas();

        StartBehindGenuineCheck();
        StandIn.Run(5f);

        // The dialog is found by its prefab clone path under the canvas made by NewCanvas.
        Text text = Utils.findText("/Canvas/ConfirmationDialogPrefab(Clone)/Frame/Text");
        Assert.Equal(CoreConstants.ConfirmationDialogNotOnlineText, text.text);
        Assert.Null(Scene);
        Assert.False(ModuleGameDataManager.isGameDataInitialized());

        // The connection comes back and the dialog is destroyed, and only then must the main menu
        // load within 5f of running.
        StandIn.Online = true;
        Object.Destroy(GameObject.Find("ConfirmationDialogPrefab(Clone)"));
        RunUntil(() => Scene == CoreConstants.SCENE_MAIN_MENU, 5f);
    }
}
