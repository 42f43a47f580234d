// Issue 8: shop (energy, skins, coins), purchases, virtual purchases, more games and ads (J26 to J31).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// This is the path prefix of list items, with the trailing slash so item names can be
    /// appended.
    /// </summary>
    const string Items = "/Canvas/Frame/VisibleRect/Scrollable/";

    static GameObject Sized(GameObject go, float width, float height)
    {
        // The method returns the same object so sizing can be chained inside Ui calls.
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        return go;
    }

    // The shop and more-games scenes: a canvas with the resource panel and the scrollable list
    // whose item prefab has the children the scripts look up; the game scene: camera, planets.
    static void BuildScenes(string scene)
    {
        // The game scene is built separately; scenes other than shop and more games get nothing.
        if (scene == CoreConstants.SCENE_GAME) { BuildGameScene(); return; }
        if (scene != CoreConstants.SCENE_SHOP && scene != CoreConstants.SCENE_MORE_GAMES) return;
        Transform canvas = NewCanvas().transform;
        GameObject panel = Ui("ResourceDisplayPanel", canvas, typeof(ResourceDisplayPanelScript));
        Ui("CoinsAmountText", panel.transform, typeof(Text));
        Ui("EnergyAmountText", panel.transform, typeof(Text));
        Ui("RestorePurchasesButton", canvas, typeof(Button), typeof(RestorePurchasesButtonController));
        // The item prefab is created with no parent and is sized 200 by 240; the lists copy it per
        // entry.
        GameObject item = Sized(Ui("Item", null), 200, 240);
        Ui("Image", item.transform, typeof(Image));
        // Shop items carry a name and a purchase button with cost text. More-games items carry a
        // game name and a more-info button with button text, and the scripts look these children
        // up by name.
        bool shop = scene == CoreConstants.SCENE_SHOP;
        Ui(shop ? "ItemNameText" : "GameNameText", item.transform, typeof(Text));
        Ui(shop ? "CurrencyCostText" : "ButtonText", Ui(shop ? "PurchaseButton" : "MoreInfoButton", item.transform, typeof(Button)).transform, typeof(Text));
        // The 800 by 600 Scrollable sits under Frame/VisibleRect so that Items resolves to it.
        GameObject scrollable = Sized(Ui("Scrollable", Ui("VisibleRect", Ui("Frame", canvas).transform).transform), 800, 600);
        // All three shop lists share one Scrollable, yet each shop route lists only its own
        // catalog.
        var lists = shop ? new AbstractScrollableContent[] { scrollable.AddComponent<PopulateEnergyShop>(), scrollable.AddComponent<PopulateSkinsShop>(), scrollable.AddComponent<PopulateCoinsShop>() }
            : new AbstractScrollableContent[] { scrollable.AddComponent<PopulateMoreGames>() };
        foreach (var list in lists)
        {
            list.scrollableItemPrefab = item;
            // Only shop lists get the resource panel whose amount texts they refresh.
            if (list is AbstractShopItem shopItem) shopItem.resourcesPanel = panel.GetComponent<ResourceDisplayPanelScript>();
        }
        // The auto-populate component is added last, after every list has its prefab.
        if (shop) scrollable.AddComponent<AutoPopulateOnOpenShop>(); else scrollable.AddComponent<AutoPopulateOnOpenMoreGames>();
    }

    static void BuildGameScene()
    {
        PlanetsScene();
        NewCanvas();
        // The Menu's MenuFadeInOut is what the ad test uses to leave the game scene.
        new GameObject("Menu", typeof(CanvasGroup), typeof(MenuFadeInOut));
    }

    /// <summary>
    /// Each test calls this first. The hook has to be in place before StartGameToMain, or later
    /// scene loads stay empty.
    /// </summary>
    void Start()
    {
        StandIn.SceneLoading = BuildScenes;
        StartGameToMain();
    }

    static void Open(Action route, string scene)
    {
        route();
        // Two frames let the scene load and then populate, before the scene name is checked.
        StandIn.Step(Frame);
        StandIn.Step(Frame);
        Assert.Equal(scene, Scene);
    }

    /// <summary>
    /// This returns the names of the list's items in display order.
    /// </summary>
    static string[] Listed() { return GameObject.Find(Items).transform.Cast<Transform>().Select(t => t.name).ToArray(); }
    static Text TextAt(string path) { return Utils.findText(Items + path); }
    static Button ButtonAt(string path) { return Utils.findButton(Items + path); }
    static int Stat(string id) { return ModuleGameDataManager.getPlayerStatisticIfAvailable(id); }

    // A purchase the store paid for: only a test can make one, by calling the store's listener.
    static void StorePays(string itemId)
    {
        // The store's listener is a private nested singleton, reached by reflection.
        // ProcessPurchase is then called with the product from storeController, as a completed
        // payment would.
        object listener = typeof(ModuleItemsCatalog).GetNestedType("SingletonStoreListener", BindingFlags.NonPublic)
            .GetProperty("Instance").GetValue(null);
        ((IStoreListener)listener).ProcessPurchase(new PurchaseEventArgs(ModuleItemsCatalog.storeController.products.WithID(itemId)));
    }

    [Fact]
    public void EnergyShopListsTheGemsCatalogAndTheStoreAnswersUnpaid()
    {
        Start();
        Open(Navigation.navigateToShopEnergy, CoreConstants.SCENE_SHOP);

        var gems = ModuleItemsCatalog.getCatalog(ModuleItemsCatalog.CATALOG_GEMS).Select(i => i.ItemId).ToList();
        // The discounted bundle stays hidden until earned; everything else is listed in catalog
        // order.
        Assert.Equal(gems.Where(id => id != GameConfigConstants.SHOP_ITEM_EVERYTHING_DISCOUNTED), Listed());
        string five = GameConfigConstants.SHOP_ITEM_PLANETS_5;
        Assert.Equal("Add\n5 Planets", TextAt(five + "/ItemNameText").text);
        Assert.Equal("Buy", TextAt(five + "/PurchaseButton/CurrencyCostText").text);
        Assert.Equal(five, Utils.findImage(Items + five + "/Image").sprite.name);
        // A fresh player starts with 5 energy.
        Assert.Equal("5", Utils.findText("EnergyAmountText").text);

        // A tap with no payment changes nothing: 5 gems, no item and no popup.
        ButtonAt(five + "/PurchaseButton").onClick.Invoke();
        StandIn.Step(Frame);
        Assert.Equal(5, Stat(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS));
        Assert.False(ModuleGameDataManager.isItemAvailableInInventory(five));
        Assert.Null(GameObject.Find("WowPopupPrefab(Clone)"));

        // Offline, the tap stops at the not-online dialog.
        StandIn.Online = false;
        ButtonAt(five + "/PurchaseButton").onClick.Invoke();
        Assert.Equal(CoreConstants.ConfirmationDialogNotOnlineText, Utils.findText("/Canvas/ConfirmationDialogPrefab(Clone)/Frame/Text").text);

        // C52's reward enables the discounted bundle.
        ModuleGameDataManager.addRemovePlayerStatistic(ModuleGameDataManager.PLAYER_STAT_FRIENDS_INVITED, 100);
        // Reopening rebuilds the list, which now includes the bundle in catalog order.
        Open(Navigation.navigateToShopEnergy, CoreConstants.SCENE_SHOP);
        Assert.Equal(gems, Listed());
    }

    [Fact]
    public void APaidPurchaseAddsTheItemAndRewardsShowsTheWowPopupAndSaves()
    {
        Start();
        Open(Navigation.navigateToShopEnergy, CoreConstants.SCENE_SHOP);
        string five = GameConfigConstants.SHOP_ITEM_PLANETS_5;

        ButtonAt(five + "/PurchaseButton").onClick.Invoke();
        // The payment lands: gems go from 5 to 10, so this item grants 5.
        StorePays(five);
        Assert.Equal(10, Stat(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS));
        Assert.Equal("Add\n5 Planets", Utils.findText("/Canvas/WowPopupPrefab(Clone)/Text").text);
        Assert.Equal("10", Utils.findText("EnergyAmountText").text);
        // A bought one-off item shows Unlocked and can no longer be pressed.
        Assert.Equal("Unlocked", TextAt(five + "/PurchaseButton/CurrencyCostText").text);
        Assert.False(ButtonAt(five + "/PurchaseButton").interactable);
        // Reloading from disk proves the purchase and the gems were saved.
        ReloadSavedData();
        Assert.True(ModuleGameDataManager.isItemAvailableInInventory(five));
        Assert.Equal(10, Stat(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS));
    }

    static void Own(string itemId) { ModuleGameDataManager.addItemInInventory(ModuleItemsCatalog.getCatalogItem(itemId)); }

    [Fact]
    public void SkinsShopAppliesAnOwnedSkyboxWhichTheGameSceneShowsAndSendsLockedSkinsToTheStore()
    {
        Start();
        string featured = GameConfigConstants.SHOP_ITEM_SKYBOX_3, owned = GameConfigConstants.SHOP_ITEM_SKYBOX_2, basic = GameConfigConstants.SkinsDefaultSkinId;
        string texture = GameConfigConstants.SHOP_ITEM_PLANET_TEXTURE_2, locked = GameConfigConstants.SHOP_ITEM_PLANET_TEXTURE_1;
        // The featured skin lives in private title data, reached by reflection. The cast fails if
        // its type changes.
        var titleData = (System.Collections.Generic.Dictionary<string, string>)typeof(ModuleGameDataManager).GetField("titleData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        titleData[ModuleGameDataManager.TITLE_DATA_FEATURED_SKIN_ID] = featured;
        Own(owned);
        Own(texture);
        Open(Navigation.navigateToShopSkins, CoreConstants.SCENE_SHOP);

        // The featured skin is listed first and the default skin second.
        Assert.Equal(new[] { featured, basic }, Listed().Take(2));
        Assert.Equal("Apply", TextAt(featured + "/PurchaseButton/CurrencyCostText").text);
        // The default skin starts out applied and cannot be pressed.
        Assert.Equal("Applied", TextAt(basic + "/PurchaseButton/CurrencyCostText").text);
        Assert.False(ButtonAt(basic + "/PurchaseButton").interactable);
        // An owned planet texture shows Unlocked and is not appliable.
        Assert.Equal("Unlocked", TextAt(texture + "/PurchaseButton/CurrencyCostText").text);
        Assert.False(ButtonAt(texture + "/PurchaseButton").interactable);

        // Applying the owned skybox moves Applied from the default skin to it and re-enables the
        // default.
        ButtonAt(owned + "/PurchaseButton").onClick.Invoke();
        Assert.Equal("Applied", TextAt(owned + "/PurchaseButton/CurrencyCostText").text);
        Assert.False(ButtonAt(owned + "/PurchaseButton").interactable);
        Assert.Equal("Apply", TextAt(basic + "/PurchaseButton/CurrencyCostText").text);
        Assert.True(ButtonAt(basic + "/PurchaseButton").interactable);

        Assert.Equal("Buy", TextAt(locked + "/PurchaseButton/CurrencyCostText").text);
        // Tapping a locked item alone does not unlock it; only the store's payment does.
        ButtonAt(locked + "/PurchaseButton").onClick.Invoke();
        Assert.False(ModuleGameDataManager.isItemUnlocked(locked));
        // A paid planet texture is unlocked, never applied: the skybox stays.
        StorePays(locked);
        Assert.Equal("Unlocked", TextAt(locked + "/PurchaseButton/CurrencyCostText").text);
        Assert.Equal("Applied", TextAt(owned + "/PurchaseButton/CurrencyCostText").text);
        Assert.Equal(owned, ModuleGameDataManager.getUserDataValue(ModuleGameDataManager.USER_DATA_PLAYER_SKIN_ID));

        // The game scene loads without errors and uses the applied skybox.
        Open(Navigation.navigateToGame, CoreConstants.SCENE_GAME);
        Assert.Empty(StandIn.Errors);
        Assert.Equal(owned, RenderSettings.skybox.name);
    }

    [Fact]
    public void CoinsShopListsItsEmptyCatalogAndTheRestorePurchasesButtonHidesItself()
    {
        Start();
        Open(Navigation.navigateToShopCoins, CoreConstants.SCENE_SHOP);

        // The coins catalog is empty, so the list has no items.
        Assert.Empty(Listed());
        // 4 columns of 150 fit 800 with 40 between; no rows: 40 + 2 * 80 high, 80 below.
        Assert.Equal(-280f, GameObject.Find(Items).GetComponent<RectTransform>().offsetMin.y, 3);
        // The restore button deactivates itself in this setup.
        Assert.False(GameObject.Find("/Canvas").transform.Find("RestorePurchasesButton").gameObject.activeSelf);
    }

    [Fact]
    public void AVirtualPurchaseTakesTheCurrencyAndAddsTheItemOrShowsTheGetResourcesDialog()
    {
        Start();
        NewCanvas();
        // The item costs 100 coins.
        CatalogItem item = new CatalogItem().setItemId("upgrade1").setItemClass("upgrade").setDisplayName("Upgrade")
            .setCatalogId(ModuleItemsCatalog.CATALOG_UPGRADES).addPrice(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_COINS, 100);
        var calls = new System.Collections.Generic.List<string>();
        ModuleGameDataManager.PurchaseStarted started = () => calls.Add("started");
        ModuleGameDataManager.PurchaseCompleted completed = (ok, cls, id) => calls.Add(ok + " " + cls + " " + id);

        ModuleGameDataManager.purchaseVirtualMoneyItem(item, started, completed);
        // The purchase calls started and then completed with success, the item class and the item
        // id.
        Assert.Equal(new[] { "started", "True upgrade upgrade1" }, calls);
        ReloadSavedData();
        // A fresh player holds 105 coins, since the saved-data test reads 115 after adding 10. So
        // 105 − 100 leaves 5, and the reload shows it was saved.
        Assert.Equal(5, Stat(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_COINS));
        Assert.True(ModuleGameDataManager.isItemAvailableInInventory("upgrade1"));
        Assert.Null(GameObject.Find("/Canvas/ConfirmGetResourcesDialogPrefab(Clone)"));

        // With 5 coins against a price of 100, neither callback runs and the coins stay at 5. The
        // get-resources dialog opens instead.
        ModuleGameDataManager.purchaseVirtualMoneyItem(item, started, completed);
        Assert.Equal(2, calls.Count);
        Assert.Equal(5, Stat(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_COINS));
        Assert.NotNull(GameObject.Find("/Canvas/ConfirmGetResourcesDialogPrefab(Clone)"));
    }

    [Fact]
    public void MoreGamesListsTheOtherGamesOpensTheirStorePageAndMarksInstalledOnes()
    {
        Start();
        // The entry ids also name statistics, read back through Stat.
        string snake = "more_games_battle_snake", sub = "more_games_crazy_sub";
        StandIn.InstalledPackages.Add("com.example.battlesnake");
        // Focus regained as the screen opens, before the list is read, changes nothing.
        Navigation.navigateToMoreGames();
        StandIn.Step(Frame);
        StandIn.SendFocus(true);
        Assert.Empty(StandIn.Errors);
        // An empty route only steps the two frames and checks the scene.
        Open(() => { }, CoreConstants.SCENE_MORE_GAMES);

        Assert.Equal(new[] { snake, sub }, Listed());
        Assert.Equal("Crazy\nSub", TextAt(sub + "/GameNameText").text);
        Assert.Equal(sub, Utils.findImage(Items + sub + "/Image").sprite.name);
        // An installed game shows Installed, is disabled and has its statistic set to 1.
        Assert.Equal("Installed", TextAt(snake + "/MoreInfoButton/ButtonText").text);
        Assert.False(ButtonAt(snake + "/MoreInfoButton").interactable);
        Assert.Equal(1, Stat(snake));
        Assert.Equal("Get it free", TextAt(sub + "/MoreInfoButton/ButtonText").text);
        Assert.Equal(0, Stat(sub));

        ButtonAt(sub + "/MoreInfoButton").onClick.Invoke();
        // Tapping opens the other game's store page exactly once.
        Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=com.example.submarine" }, StandIn.OpenedUrls);
        StandIn.Online = false;
        // Offline, the tap shows the dialog and opens no page.
        ButtonAt(sub + "/MoreInfoButton").onClick.Invoke();
        Assert.Equal(CoreConstants.ConfirmationDialogNotOnlineText, Utils.findText("/Canvas/ConfirmationDialogPrefab(Clone)/Frame/Text").text);
        Assert.Single(StandIn.OpenedUrls);

        // Back from the store with the game installed: both games give D04's reward.
        StandIn.InstalledPackages.Add("com.example.submarine");
        // Regaining focus checks installs again, so the other game turns Installed.
        StandIn.SendFocus(true);
        Assert.Equal("Installed", TextAt(sub + "/MoreInfoButton/ButtonText").text);
        Assert.True(ModuleGameDataManager.getAchievements().Find(a => a.Id == "D04").IsCompleted);
        // Gems go from 5 to 6 with D04's reward.
        Assert.Equal(6, Stat(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS));
    }

    [Fact]
    public void AnAdShowsOnLeavingTheGameSceneOnlyWhenDue()
    {
        Start();
        // A ratio of 1 keeps chance from blocking the ad.
        GameConfigConstants.SHOW_ADS_SHOW_RATIO = 1f;
        // At exactly the maximum logins for the rating dialog, leaving the game scene shows no ad.
        ModuleGameDataManager.setPlayerStatistics(ModuleGameDataManager.PLAYER_STAT_PLAYER_LOGINS, CoreConstants.MaximumLoginsToShowRatingDialog);
        Open(Navigation.navigateToGame, CoreConstants.SCENE_GAME);
        UnityEngine.Object.FindObjectOfType<MenuFadeInOut>().navigateToMain();
        StandIn.Step(Frame);
        Assert.Equal(0, Advertisement.ShownCount);

        // One login more makes the ad due.
        ModuleGameDataManager.setPlayerStatistics(ModuleGameDataManager.PLAYER_STAT_PLAYER_LOGINS, CoreConstants.MaximumLoginsToShowRatingDialog + 1);
        Open(Navigation.navigateToGame, CoreConstants.SCENE_GAME);
        UnityEngine.Object.FindObjectOfType<MenuFadeInOut>().navigateToMain();
        // The ad shows at once, before the frame that loads the main menu.
        Assert.Equal(1, Advertisement.ShownCount);
        StandIn.Step(Frame);
        Assert.Equal(CoreConstants.SCENE_MAIN_MENU, Scene);

        // A ratio of 0 suppresses the ad, and so does owning the remove-ads item; the count stays
        // at 1.
        GameConfigConstants.SHOW_ADS_SHOW_RATIO = 0f;
        Utils.showAd();
        GameConfigConstants.SHOW_ADS_SHOW_RATIO = 1f;
        Own(GameConfigConstants.SHOP_ITEM_REMOVE_ADS);
        Utils.showAd();
        Assert.Equal(1, Advertisement.ShownCount);
    }
}
