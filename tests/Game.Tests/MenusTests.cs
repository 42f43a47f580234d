// Issue 4, menus (J4 to J11): the main menu's objects are built as the scene holds them and the
// scripts are driven through the methods its buttons call, frames and keys.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GD = ModuleGameDataManager;

/// <summary>
/// Each test starts the game from the splash scene. StartToMain also builds each later scene's
/// objects as that scene loads. The tests that call StartGameToMain build the main scene
/// themselves, after changing statistics, so its scripts read the new values on their first frame.
/// </summary>
public class MenusTests : GameTest
{
    /// <summary>
    /// The camera every built scene gets. It is tagged MainCamera and carries the AudioManager that
    /// the audio and settings tests reach through AudioManagerSingleton.Instance.
    /// </summary>
    static GameObject NewCamera()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioManager>();
        return camera;
    }

    // The Main scene: canvas with the resources panel and level text, camera with the audio
    // manager, the back handler and the rating controller.
    static void BuildMain()
    {
        // The object names and parents make up the paths the asserts look up, such as
        // /Canvas/ResourceDisplayPanel/CoinsAmountText.
        Transform canvas = NewCanvas().transform;
        Transform panel = Ui<ResourceDisplayPanelScript>("ResourceDisplayPanel", canvas).transform;
        Ui<Text>("CoinsAmountText", panel);
        Ui<Text>("EnergyAmountText", panel);
        // LevelText is parented to the canvas rather than to Level, so the asserts find it as
        // /Canvas/LevelText. It is handed to the Level script through snakeLevelText instead of
        // being found under it.
        Ui<PlayerLevelUpdate>("Level", canvas).snakeLevelText = Ui<Text>("LevelText", canvas);
        GameObject camera = NewCamera();
        camera.AddComponent<BackButtonExit>();
        camera.AddComponent<RateGameController>();
    }

    static void StartToMain()
    {
        // The hook receives each scene name as it loads. The main menu gets the full BuildMain
        // set. The game scene gets nothing. Every other scene gets a camera with BackButtonToMain,
        // which is what lets Escape lead back to the main menu.
        StandIn.SceneLoading = s =>
        {
            if (s == CoreConstants.SCENE_MAIN_MENU) { BuildMain(); return; }
            if (s == CoreConstants.SCENE_GAME) return;
            NewCamera().AddComponent<BackButtonToMain>();
        };
        // StartGameToMain stops on the frame the active scene becomes the main menu. The extra
        // step gives the objects built for that scene their first frame.
        StartGameToMain();
        StandIn.Step(Frame);
    }

    static int Stat(string id) { return GD.getPlayerStatisticIfAvailable(id); }
    /// <summary>
    /// First throws when no achievement has this id, so a mistyped id fails the test rather than
    /// reading as not completed.
    /// </summary>
    static bool Completed(string id) { return GD.getAchievements().First(a => a.Id == id).IsCompleted; }
    /// <summary>
    /// Each call adds a new NavigationMB on its own object, so no test depends on one left over
    /// from an earlier press.
    /// </summary>
    static NavigationMB Nav() { return new GameObject("Buttons").AddComponent<NavigationMB>(); }
    /// <summary>
    /// The tests treat the first source as the music and the second as the sound effects.
    /// </summary>
    static AudioSource[] Sources() { return AudioManagerSingleton.Instance.GetComponents<AudioSource>(); }

    [Fact]
    public void MainMenuShowsLevelCoinsAndEnergy()
    {
        StartGameToMain();
        GD.setPlayerStatistics(GD.PLAYER_STAT_UPGRADE_LEVEL, 3);
        GD.setPlayerStatistics(GD.PLAYER_STAT_VIRTUAL_COINS, 120);
        // Energy is never set here, so the expected 5 is the value the started game already holds.
        BuildMain();
        StandIn.Step(Frame);

        Assert.Equal("Level 3", Utils.findText("/Canvas/LevelText").text);
        Assert.Equal("120", Utils.findText("/Canvas/ResourceDisplayPanel/CoinsAmountText").text);
        Assert.Equal("5", Utils.findText("/Canvas/ResourceDisplayPanel/EnergyAmountText").text);
    }

    [Fact]
    public void AtTheLoginLimitTheRateDialogShowsAndRatingOpensTheGamePage()
    {
        StartGameToMain();
        // The login count is set exactly to the limit. The companion test below sets it one lower,
        // where no dialog appears.
        GD.setPlayerStatistics(GD.PLAYER_STAT_PLAYER_LOGINS, CoreConstants.MaximumLoginsToShowRatingDialog);
        BuildMain();
        StandIn.Step(Frame);

        Text text = Utils.findText("/Canvas/ConfirmRateGameDialogPrefab(Clone)/Frame/Text");
        Assert.Equal(String.Format(CoreConstants.RatingDialogText, "1"), text.text);
        // The dialog's NavigationMB sits two levels above its Text, on the dialog clone, and is
        // pressed as its rate button would be.
        text.transform.parent.parent.GetComponent<NavigationMB>().navigateToRatingPage();
        Assert.Equal(GameConfigConstants.GameUrlAndroid, StandIn.OpenedUrls.Single());
        // Together these two runs bracket the reward: the rated statistic is still 0 at 0.9 s and
        // is 1 by 1.1 s after the press. Achievement B02 and a gem count of 6 come with it.
        StandIn.Run(0.9f);
        Assert.Equal(0, Stat(GD.PLAYER_STAT_GAME_RATED));
        StandIn.Run(0.2f);
        Assert.Equal(1, Stat(GD.PLAYER_STAT_GAME_RATED));
        Assert.True(Completed("B02"));
        Assert.Equal(6, Stat(GD.PLAYER_STAT_VIRTUAL_GEMS));
    }

    [Fact]
    public void TheRateDialogWaitsForTheLimitAndNeverReturnsOnceDeclined()
    {
        StartGameToMain();
        GD.setPlayerStatistics(GD.PLAYER_STAT_PLAYER_LOGINS, CoreConstants.MaximumLoginsToShowRatingDialog - 1);
        BuildMain();
        StandIn.Step(Frame);
        Assert.Null(GameObject.Find("ConfirmRateGameDialogPrefab(Clone)"));

        // rateNever is pressed before the login count moves to 9. Reloading the saved file then
        // shows that the -1 it stores reached the device, and a new RateGameController started
        // with that data shows no dialog.
        Nav().rateNever();
        GD.setPlayerStatistics(GD.PLAYER_STAT_PLAYER_LOGINS, 9);
        ReloadSavedData();
        Assert.Equal(-1, Stat(GD.PLAYER_STAT_GAME_RATED));
        new GameObject("Rate").AddComponent<RateGameController>();
        StandIn.Step(Frame);
        Assert.Null(GameObject.Find("ConfirmRateGameDialogPrefab(Clone)"));
    }

    [Fact]
    public void OfflineTheRatingFacebookAndInviteButtonsOnlyShowTheNotOnlineDialog()
    {
        StartToMain();
        StandIn.Online = false;
        NavigationMB nav = Nav();
        // The three buttons are pressed in turn.
        foreach (Action press in new Action[] { nav.navigateToRatingPage, nav.navigateToDranevexFacebookPage, nav.navigateToSendAppInvite })
        {
            press();
            GameObject dialog = GameObject.Find("ConfirmationDialogPrefab(Clone)");
            Assert.Equal(CoreConstants.ConfirmationDialogNotOnlineText, Utils.findText("/Canvas/ConfirmationDialogPrefab(Clone)/Frame/Text").text);
            // The dialog is destroyed before the next press, so each find sees only that press's
            // dialog. The 1.5 s run leaves time for any delayed reward before the final checks.
            UnityEngine.Object.Destroy(dialog);
            StandIn.Run(1.5f);
        }
        Assert.Empty(StandIn.OpenedUrls);
        Assert.Empty(NativeShare.Shared);
        // The three counters are summed, so any one of them moving off 0 fails the assert.
        Assert.Equal(0, Stat(GD.PLAYER_STAT_GAME_RATED) + Stat(GD.PLAYER_STAT_FACEBOOK_PAGE_LIKED) + Stat(GD.PLAYER_STAT_FRIENDS_INVITED));
    }

    [Fact]
    public void EachRouteSavesRecordsAndLoadsItsSceneWithItsTab()
    {
        StartToMain();
        // Each entry is the route's press, the scene it must load, and the tab passed in
        // Navigation.LOADED_SCENE_DATA. An empty tab is used for scenes that take none.
        var routes = new (Action<NavigationMB>, string, string)[] {
            (n => n.navigateToUpgrades(), "Upgrades", "Upgrades"), (n => n.navigateToUpgradesOnline(), "Upgrades", "UpgradesOnline"),
            (n => n.navigateToAchievements(), "Upgrades", "Achievements"), (n => n.navigateToShop(), "Shop", "Coins"),
            (n => n.navigateToSkins(), "Shop", "Skins"), (n => n.navigateToShopEnergy(), "Shop", "Energy"),
            (n => n.navigateToMoreGames(), "MoreGames", ""), (n => n.navigateToSplashScreen(), "SplashScreen", "") };
        foreach (var (route, scene, tab) in routes)
        {
            // The coins take a value derived from the route, for example 4 + 5 = 9 for Shop and
            // Coins. Reading the file back after the press then proves the route saved the game
            // before leaving.
            GD.setPlayerStatistics(GD.PLAYER_STAT_VIRTUAL_COINS, scene.Length + tab.Length);
            route(Nav());
            StandIn.Step(Frame);
            Assert.Equal((scene, tab), (Scene, Navigation.LOADED_SCENE_DATA));
            // The analytics check only asks for some Scene Loaded event whose data has the scene's
            // name as a key.
            Assert.Contains(UnityEngine.Analytics.Analytics.Events, e => e.Item1 == "Scene Loaded" && e.Item2.ContainsKey(scene));
            ReloadSavedData();
            Assert.Equal(scene.Length + tab.Length, Stat(GD.PLAYER_STAT_VIRTUAL_COINS));
        }
    }

    [Fact]
    public void EscapeReturnsToMainWhereItAsksBeforeExiting()
    {
        StartToMain();
        // navigateToShopSkins is not one of the routes above. The scene it loads gets
        // BackButtonToMain from the loading hook.
        Nav().navigateToShopSkins();
        StandIn.Step(Frame);
        StandIn.PressKey(KeyCode.Escape);
        StandIn.Step(Frame);
        StandIn.Step(Frame);
        Assert.Equal(CoreConstants.SCENE_MAIN_MENU, Scene);

        // The save file is deleted first, so its reappearance shows that pressing Escape on the
        // main menu saves before it asks.
        File.Delete(Path.Combine(DataPath, "DefaultGame"));
        StandIn.PressKey(KeyCode.Escape);
        StandIn.Step(Frame);
        Assert.True(File.Exists(Path.Combine(DataPath, "DefaultGame")));
        Assert.NotNull(GameObject.Find("/Canvas/ConfirmExitGameDialogPrefab(Clone)"));

        StandIn.PressKey(KeyCode.Escape);
        StandIn.Step(Frame);
        Assert.Null(GameObject.Find("ConfirmExitGameDialogPrefab(Clone)"));

        StandIn.PressKey(KeyCode.Escape);
        StandIn.Step(Frame);
        GameObject.Find("ConfirmExitGameDialogPrefab(Clone)").GetComponent<NavigationMB>().exitGame();
        Assert.True(StandIn.QuitRequested);
    }

    [Fact]
    public void FacebookOpensThePageAndASecondLaterCountsTheLike()
    {
        StartToMain();
        Nav().navigateToDranevexFacebookPage();
        Assert.Equal(CoreConstants.DRANEVEX_FACEBOOK_PAGE, StandIn.OpenedUrls.Single());
        // The like is counted after the page opens: by 1.1 s the statistic is 1 and C03 is
        // complete.
        StandIn.Run(1.1f);
        Assert.Equal(1, Stat(GD.PLAYER_STAT_FACEBOOK_PAGE_LIKED));
        Assert.True(Completed("C03"));
    }

    [Fact]
    public void InvitesShareTheInviteTextAndCountTowardsTheirRewards()
    {
        StartToMain();
        NavigationMB nav = Nav();
        // Each pair sets the invite count just below a reward. One more invite must then complete
        // that achievement, which is checked false before the press and true after the run.
        foreach (var (before, achievement) in new[] { (2, "C50"), (24, "C51"), (99, "C52") })
        {
            GD.setPlayerStatistics(GD.PLAYER_STAT_FRIENDS_INVITED, before);
            Assert.False(Completed(achievement));
            nav.navigateToSendAppInvite();
            StandIn.Run(1.1f);
            Assert.True(Completed(achievement));
        }
        // One share per invite. The first carries the share message and deep link joined by a
        // newline, with no file path.
        Assert.Equal(3, NativeShare.Shared.Count);
        Assert.Equal((GameConfigConstants.ShareMessageText + "\n" + GameConfigConstants.ShareDeepLinkUrl, (string)null),
            (NativeShare.Shared[0].text, NativeShare.Shared[0].path));
        // The two inventory items are rewards from these invites.
        Assert.True(GD.isItemAvailableInInventory(GameConfigConstants.SHOP_ITEM_PLANET_TEXTURE_9));
        Assert.True(GD.isItemAvailableInInventory(GameConfigConstants.ITEM_EVERYTHING_DISCOUNTED_ENABLED));
    }

    /// <summary>
    /// An empty control name gives the path of the settings dialog object itself.
    /// </summary>
    static string SettingsPath(string control) { return "/Canvas/SettingsDialogPrefab(Clone)/" + control; }
    static Slider SettingsSlider(string name) { return Utils.findSlider(SettingsPath(name + "Slider")); }
    static Toggle SettingsToggle(string name) { return GameObject.Find(SettingsPath(name + "Toggle")).GetComponent<Toggle>(); }

    [Fact]
    public void SettingsShowTheSavedValuesApplyChangesAtOnceAndSave()
    {
        StartToMain();
        new GameObject("Settings").AddComponent<SettingsDisplay>().showSettingsDialog();
        StandIn.Step(Frame);

        string[] sliders = { "BackgroundMusicVolume", "SoundEffectsVolume", "PlanetTrailsLength", "AsteroidsBeltSize",
            "AsteroidsBeltDiffusion", "MenuFadeOutDelay", "HintsTextsDuration", "TouchSensitivity" };
        // These are the values a new player's settings hold, in the order of the slider names
        // above.
        Assert.Equal(new[] { 0.3f, 1f, 15f, 100f, 10f, 8f, 1f, 2.5f }, sliders.Select(n => SettingsSlider(n).value));
        string[] toggles = { "CometTrails", "ShowCollisionFlashes", "GravityEngineRealistic", "GravityEngineNice", "KeepScreenOn" };
        Assert.Equal(new[] { true, true, false, true, true }, toggles.Select(n => SettingsToggle(n).isOn));

        // No save happens between these changes and the asserts. The volumes reach the two audio
        // sources, and the keep-screen-on toggle reaches Screen.sleepTimeout, as soon as the
        // controls change.
        SettingsSlider("BackgroundMusicVolume").value = 0.5f;
        SettingsSlider("SoundEffectsVolume").value = 0.25f;
        Assert.Equal((0.5f, 0.25f), (Sources()[0].volume, Sources()[1].volume));
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        SettingsToggle("KeepScreenOn").isOn = false;
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);

        // saveSettings closes the dialog on the next frame. The reload then finds the values
        // stored as text, with the toggle written as "False".
        GameObject.Find(SettingsPath("")).GetComponent<SettingsController>().saveSettings();
        StandIn.Step(Frame);
        Assert.Null(GameObject.Find(SettingsPath("")));
        ReloadSavedData();
        Assert.Equal(("0.5", "0.25", "False"), (GD.getUserDataValue(GD.USER_DATA_BACKGROUND_MUSIC_VOLUME_ID),
            GD.getUserDataValue(GD.USER_DATA_SOUND_EFFECTS_VOLUME_ID), GD.getUserDataValue(GD.USER_DATA_KEEP_SCREEN_ON_ID)));

        new GameObject("Settings").AddComponent<SettingsDisplay>().showSettingsDialog();
        // switchPlayer leaves for the splash scene.
        GameObject.Find(SettingsPath("")).GetComponent<SettingsController>().switchPlayer();
        StandIn.Step(Frame);
        Assert.Equal(CoreConstants.SCENE_SPLASH_SCREEN, Scene);
    }

    [Fact]
    public void EachSettingsControlStoresItsValueUnderItsOwnKey()
    {
        StartToMain();
        new GameObject("Settings").AddComponent<SettingsDisplay>().showSettingsDialog();
        StandIn.Step(Frame);

        // None of these changes is saved through the dialog. UserDataUtils reads each one back at
        // once, which shows each control writes its own key as it changes.
        SettingsSlider("PlanetTrailsLength").value = 4f;
        SettingsSlider("AsteroidsBeltSize").value = 250f;
        SettingsSlider("AsteroidsBeltDiffusion").value = 40f;
        SettingsSlider("MenuFadeOutDelay").value = 12f;
        SettingsSlider("HintsTextsDuration").value = 3f;
        SettingsSlider("TouchSensitivity").value = 6f;
        SettingsToggle("CometTrails").isOn = false;
        SettingsToggle("ShowCollisionFlashes").isOn = false;
        SettingsToggle("GravityEngineNice").isOn = false;
        SettingsToggle("GravityEngineRealistic").isOn = true;

        // The belt size comes back as a whole number, so it is compared with the int 250.
        Assert.Equal((4f, 250, 40f, 12f, 3f, 6f), (UserDataUtils.getPlanetTrailLength(), UserDataUtils.getAsteroidsBeltSize(),
            UserDataUtils.getAsteroidsBeltDiffusion(), UserDataUtils.getMenuFadeOutDelay(), UserDataUtils.getHintsTextsDuration(),
            UserDataUtils.getTouchSensitivity()));
        Assert.Equal((false, false, true), (UserDataUtils.cometLikeShortTrails(), UserDataUtils.showCollisionFlashes(), UserDataUtils.useRealisticEngine()));
        // The two engine toggles act as a pair: turning Nice on again makes the realistic engine
        // read false.
        SettingsToggle("GravityEngineNice").isOn = true;
        Assert.False(UserDataUtils.useRealisticEngine());
    }

    [Fact]
    public void MenuMusicPlaysOnceAcrossMenusGameMusicInGameAndEffectsOnTheirSource()
    {
        StartToMain();
        AudioSource music = Sources()[0], effects = Sources()[1];
        // These are the defaults: music at 0.3 and looping, effects at 1.
        Assert.Equal((0.3f, 1f, true, true), (music.volume, effects.volume, music.isPlaying, music.loop));

        // The effects volume is stored directly rather than set through the dialog. After the
        // scene change it shows on the effects source.
        GD.setUserDataValue(GD.USER_DATA_SOUND_EFFECTS_VOLUME_ID, "0.6");
        Nav().navigateToShopEnergy();
        StandIn.Step(Frame);
        StandIn.Step(Frame);
        Assert.Equal(0.6f, effects.volume);
        new GameObject("Play").AddComponent<GameplayManager>().startGame();
        UnityEngine.Object.FindObjectOfType<AudioManager>().playSoundBackgroundInGame();
        StandIn.Step(Frame);
        Assert.Equal(CoreConstants.SCENE_GAME, Scene);
        // The played list keeps every clip started. The Energy scene left the menu music running,
        // so only the in-game music was added.
        Assert.Equal(new[] { "background_menus", "background_in_game" }, music.played.Select(c => c.name));

        Navigation.navigateToMain();
        StandIn.Step(Frame);
        StandIn.Step(Frame);
        UnityEngine.Object.FindObjectOfType<AudioManager>().playSoundButtonClick();
        AudioManagerSingleton.Instance.playSoundGameOver();
        Utils.showWowPopup(CoreConstants.WowPopupTextUpgradePurchased);
        Assert.Equal("background_menus", music.played.Last().name);
        // Going back to the main menu starts the menu music a third time, and the three sounds all
        // go to the effects source.
        Assert.Equal(3, music.played.Count);
        Assert.Equal(new[] { "button_click", "game_over", "upgrade_unlock" }, effects.played.Select(c => c.name));

        // A second manager placed in a scene goes; the first one stays the instance.
        new GameObject("AudioManagerCopy", typeof(AudioSource), typeof(AudioSource), typeof(AudioManagerSingleton));
        // One frame is enough for the copy to remove itself.
        StandIn.Step(Frame);
        Assert.Same(AudioManagerSingleton.Instance, Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioManagerSingleton>()));
        Assert.Same(music.gameObject, AudioManagerSingleton.Instance.gameObject);
    }

    [Fact]
    public void TutorialPagesByButtonsAndSwipesSnapsToTheNearestPageAndCompletesOnTheLast()
    {
        StartToMain();
        Transform canvas = GameObject.Find("Canvas").transform;
        TutorialScrollController tutorial = Ui<TutorialScrollController>("Tutorial", canvas);
        ((RectTransform)tutorial.transform).sizeDelta = new Vector2(300, 200);
        GameObject content = new GameObject("Content");
        content.AddComponent<RectTransform>().SetParent(tutorial.transform, false);
        ScrollRect scroll = tutorial.GetComponent<ScrollRect>();
        scroll.content = (RectTransform)content.transform;
        tutorial.nextButton = Ui<Button>("Next", canvas);
        tutorial.previousButton = Ui<Button>("Previous", canvas);
        tutorial.pageNumberLabel = Ui<Text>("Page", canvas);
        StandIn.Step(Frame);
        // The first frame sets up page 1 of 8 with the previous button disabled.
        Assert.Equal("How to play 1/8", tutorial.pageNumberLabel.text);
        Assert.False(tutorial.previousButton.interactable);

        tutorial.nextButton.onClick.Invoke();
        StandIn.Run(1f);
        // After one second of easing, x is checked against 305 × 2.5 = 762.5, to one decimal
        // place.
        Assert.Equal(305f * 2.5f, scroll.content.anchoredPosition.x, 1);

        // A swipe is replayed by calling the drag handlers directly with null event data. Between
        // the calls, the content is moved and time is run.
        tutorial.OnBeginDrag(null);
        tutorial.OnDrag(null);
        // The content moves 150 to the left within 0.1 s: a quick swipe, which moves on one page,
        // from 2 to 3.
        scroll.content.anchoredPosition -= new Vector2(150, 0);
        StandIn.Run(0.1f);
        tutorial.OnEndDrag(null);
        Assert.Equal("How to play 3/8", tutorial.pageNumberLabel.text);

        tutorial.OnBeginDrag(null);
        tutorial.OnDrag(null);
        // This slow drag leaves x at -305 × 0.5 + 40 = -112.5 after 0.5 s. The label is asserted
        // as page 5, and a second later the content has settled at -152.5.
        scroll.content.anchoredPosition = new Vector2(-305f * 0.5f + 40f, 0);
        StandIn.Run(0.5f);
        tutorial.OnEndDrag(null);
        Assert.Equal("How to play 5/8", tutorial.pageNumberLabel.text);
        StandIn.Run(1f);
        Assert.Equal(-305f * 0.5f, scroll.content.anchoredPosition.x, 1);

        // Three presses take page 5 to 8. The last page disables next and completes F06.
        for (int i = 0; i < 3; i++) tutorial.nextButton.onClick.Invoke();
        Assert.Equal("How to play 8/8", tutorial.pageNumberLabel.text);
        Assert.False(tutorial.nextButton.interactable);
        Assert.True(Completed("F06"));

        // Paging vertically, later pages lie below: a quick swipe moving the content down goes on.
        TutorialScrollController vertical = Ui<TutorialScrollController>("VerticalTutorial", canvas);
        ((RectTransform)vertical.transform).sizeDelta = new Vector2(300, 200);
        ScrollRect verticalScroll = vertical.GetComponent<ScrollRect>();
        verticalScroll.horizontal = false;
        // This content is a new root object and is not placed under the vertical tutorial. Only
        // the scroll rect refers to it.
        verticalScroll.content = new GameObject("VerticalContent").AddComponent<RectTransform>();
        vertical.pageNumberLabel = Ui<Text>("VerticalPage", canvas);
        StandIn.Step(Frame);
        vertical.OnBeginDrag(null);
        vertical.OnDrag(null);
        verticalScroll.content.anchoredPosition -= new Vector2(0, 150);
        StandIn.Run(0.1f);
        vertical.OnEndDrag(null);
        Assert.Equal("How to play 2/8", vertical.pageNumberLabel.text);
    }

    [Fact]
    public void OnTheFirstRunHelpShowsForTheActiveMenuUntilTurnedOff()
    {
        StartToMain();
        GameObject popups = new GameObject("TutorialPopups");
        // The popups start inactive, so activeSelf after the first frame shows the first-run help
        // turning them on.
        popups.SetActive(false);
        new GameObject("TutorialDisplay").AddComponent<TutorialDisplayController>().tutorialPopups = popups;
        MenuManagerMB menus = new GameObject("Menus").AddComponent<MenuManagerMB>();
        Toggle help = Ui<Toggle>("HelpToggle", GameObject.Find("Canvas").transform);
        help.isOn = false;
        // The toggle's change is wired to the menu manager, as the scene's help toggle is, so that
        // switching it off below goes through switchHelpOnOff.
        help.onValueChanged.AddListener(menus.switchHelpOnOff);
        help.gameObject.AddComponent<TutorialEnableOnFirstRun>();
        // The help objects are found by these tags. The asserts read their scales: one shows the
        // help, zero hides it.
        Transform addHelp = new GameObject("AddHelp") { tag = "HELP_ADD" }.transform;
        Transform removeHelp = new GameObject("RemoveHelp") { tag = "HELP_REMOVE" }.transform;
        StandIn.Step(Frame);
        Assert.True(popups.activeSelf);
        Assert.True(help.isOn);

        // Selecting the add menu shows only the add help. Selecting the remove menu swaps the two.
        menus.addMenuSelectionChanged(true);
        Assert.Equal((Vector3.one, Vector3.zero), (addHelp.localScale, removeHelp.localScale));
        menus.removeMenuSelectionChanged(true);
        Assert.Equal((Vector3.zero, Vector3.one), (addHelp.localScale, removeHelp.localScale));

        // Turning help off hides the remaining help and stores "false". It also ends the forced
        // showing that the first run had turned on.
        help.isOn = false;
        Assert.Equal(Vector3.zero, removeHelp.localScale);
        Assert.Equal("false", GD.getUserDataValue(GD.USER_DATA_SHOW_TUTORIAL_ID));
        Assert.False(Utils.shouldForceShowHelp());
    }
}
