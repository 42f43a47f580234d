/*
 * Tests saving, screenshotting, listing, loading and deleting saved systems against scenes built
 * from bare GameObjects. SystemsTest builds the pieces the behaviours need: the game menu with its
 * save panel and name field, a toast text, and the systems list with its item prefab and delete
 * dialog. OpenLocalList joins them: it saves each named system through the menu, then hooks scene
 * loading so the list is built when the upgrades scene loads. A saved system shows up as a .ssi
 * file and a .png under DataPath, both named after the filtered save name, and as a list item
 * under the scrollable, also named after it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// What the game scene and the systems screen hold for the systems jobs (J20, J21, J23, J24).
public abstract class SystemsTest : GameTest
{
    /// <summary>
    /// The Text, CanvasGroup and ToastMessagesManager sit together on one object named "Toast".
    /// Tests read its text to see which message was shown.
    /// </summary>
    protected static Text Toast(Transform canvas) { return Ui("Toast", canvas, typeof(Text), typeof(CanvasGroup), typeof(ToastMessagesManager)).GetComponent<Text>(); }

    // The game scene: planets model on the main camera, the save dialog and the menu behaviour.
    protected static MenuManagerMB Game(GameObject canvas)
    {
        PlanetsScene();
        GameObject menus = new GameObject("Menus");
        menus.SetActive(false);
        MenuManagerMB menu = menus.AddComponent<MenuManagerMB>();
        menu.saveGamePanel = Ui("SaveGamePanel", canvas.transform);
        menu.saveGameNameInputField = Ui("NameInput", menu.saveGamePanel.transform, typeof(InputField), typeof(SaveGameNameFilter)).GetComponent<InputField>();
        menus.SetActive(true);
        return menu;
    }

    // The systems screen: the scrollable grid with the local (and online) list, its item prefab,
    // the "nothing here" text and the delete confirmation dialog.
    protected static GameObject List(GameObject canvas)
    {
        Ui("NothingHereText", canvas.transform, typeof(Text));
        // The item prefab has no parent. Its children are named to match the paths the tests read
        // later, such as "Beta/NameText" or "Beta/LoadButton".
        GameObject item = Ui("SystemItem", null);
        ((RectTransform)item.transform).sizeDelta = new Vector2(200, 240);
        foreach (string part in new[] { "Image", "OwnOnlineSystemImage" }) Ui(part, item.transform, typeof(Image));
        foreach (string part in new[] { "NameText", "InfoText" }) Ui(part, item.transform, typeof(Text));
        foreach (string part in new[] { "DeleteButton", "LoadButton", "UploadButton", "ShareButton" }) Ui(part, item.transform, typeof(Button));
        Ui("Text", item.transform.Find("UploadButton"), typeof(Text));
        Ui("LockImage", item.transform.Find("LoadButton"), typeof(Image));
        // The nesting Canvas/Frame/VisibleRect/Scrollable must match the path used by Find and
        // OpenLocalList.
        GameObject scrollable = Ui("Scrollable", Ui("VisibleRect", Ui("Frame", canvas.transform).transform).transform);
        ((RectTransform)scrollable.transform).sizeDelta = new Vector2(800, 600);
        scrollable.SetActive(false);
        PopulateUpgrades local = scrollable.AddComponent<PopulateUpgrades>();
        PopulateUpgradesOnline online = scrollable.AddComponent<PopulateUpgradesOnline>();
        // The local and online lists share one item prefab.
        local.scrollableItemPrefab = online.scrollableItemPrefab = item;
        local.deleteConfirmationDialog = Ui("DeleteDialog", canvas.transform);
        local.deleteConfirmationDialog.SetActive(false);
        scrollable.AddComponent<AutoPopulateOnOpenUpgrades>();
        scrollable.SetActive(true);
        return scrollable;
    }

    /// <summary>
    /// Items are named after their save names, so Find&lt;Text&gt;("Alpha/NameText") reads the name
    /// text of the system saved as "Alpha".
    /// </summary>
    protected static T Find<T>(string itemPath) { return GameObject.Find("/Canvas/Frame/VisibleRect/Scrollable/" + itemPath).GetComponent<T>(); }

    // Saves the named systems in the game scene, then opens the local systems list on the device.
    protected static PopulateUpgrades OpenLocalList(params string[] systems)
    {
        StartGameToMain();
        Canvas canvas = NewCanvas().GetComponent<Canvas>();
        MenuManagerMB menu = Game(canvas.gameObject);
        // One frame runs so the game scene objects start before the first save.
        StandIn.Step(Frame);
        foreach (string name in systems)
        {
            menu.saveGameNameInputField.text = name;
            menu.saveSystem(canvas);
            // Each save gets 0.1f of running before the next name is entered.
            StandIn.Run(0.1f);
        }
        // The hook builds the list screen on a fresh canvas only when the upgrades scene loads. It
        // has to be set before navigateToUpgrades, which triggers that load.
        StandIn.SceneLoading = scene => { if (scene == CoreConstants.SCENE_UPGRADES) List(NewCanvas()); };
        Navigation.navigateToUpgrades();
        StandIn.Run(0.1f);
        return GameObject.Find("/Canvas/Frame/VisibleRect/Scrollable").GetComponent<PopulateUpgrades>();
    }
}

public class SystemsTests : SystemsTest
{
    /// <summary>
    /// The path is made absolute so the paths Directory.GetFiles returns compare equal to the ones
    /// recorded by the gallery insert and the share call.
    /// </summary>
    string Gallery { get { return Path.GetFullPath(Path.Combine(DataPath, "../../../../DCIM", GameConfigConstants.ScreenshotGalleryName)); } }

    static Texture2D Png(string file)
    {
        // The 8x8 size is only a starting point, because LoadImage resizes the texture to the
        // PNG's own dimensions.
        Texture2D texture = new Texture2D(8, 8);
        Assert.True(texture.LoadImage(File.ReadAllBytes(file)));
        return texture;
    }

    [Fact]
    public void AScreenshotGoesToTheGalleryIsSharedAndCountsAShare()
    {
        StartGameToMain();
        Canvas canvas = NewCanvas().GetComponent<Canvas>();
        MenuManagerMB menu = Game(canvas.gameObject);
        Text toast = Toast(canvas.transform);
        StandIn.Step(Frame);
        // The count is read beforehand so the test can check that exactly one share is added.
        int shares = ModuleGameDataManager.getPlayerStatisticIfAvailable(ModuleGameDataManager.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA);

        menu.takeScreenshot(canvas);
        StandIn.Step(Frame);

        string shot = Assert.Single(Directory.GetFiles(Gallery, "*.png"));
        Assert.StartsWith(GameConfigConstants.ScreenshotFilenameStart + "_", Path.GetFileName(shot));
        Assert.Equal((Screen.width, Screen.height), (Png(shot).width, Png(shot).height));
        Assert.Equal(shot, AndroidJavaObject.GalleryInserts.Single());
        // The canvas must be enabled again after the capture.
        Assert.True(canvas.enabled);
        Assert.Equal(shot, NativeShare.Shared.Single().path);
        // The toast text is checked only after 1.1f of running.
        StandIn.Run(1.1f);
        Assert.Equal("screenshot saved", toast.text);
        Assert.Equal(shares + 1, ModuleGameDataManager.getPlayerStatisticIfAvailable(ModuleGameDataManager.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA));
    }

    [Fact]
    public void SavingASystemWritesItAndASmallScreenshotUnderAFilteredName()
    {
        StartGameToMain();
        Canvas canvas = NewCanvas().GetComponent<Canvas>();
        MenuManagerMB menu = Game(canvas.gameObject);
        Text toast = Toast(canvas.transform);
        StandIn.Run(0.5f);
        // The model is paused and saved so getGameSpecificData holds data. SaveName is then set to
        // "Old" to check that the dialog fills the field with it.
        PlanetsModel.IsPaused = true;
        PlanetsModel.saveGameDataStatic();
        ((SaveGameData)ModuleGameDataManager.getGameSpecificData()).SaveName = "Old";
        InputField input = menu.saveGameNameInputField;

        menu.displaySaveGameDialog(menu.saveGamePanel);
        Assert.Equal("Old", input.text);
        // A name of only spaces is refused: the toast asks for a name and no .ssi file is written.
        input.text = "  ";
        menu.saveSystem(canvas);
        StandIn.Step(Frame);
        Assert.Equal("enter save name", toast.text);
        Assert.Empty(Directory.GetFiles(DataPath, "*.ssi"));

        input.text = "My/System_2!";
        input.GetComponent<SaveGameNameFilter>().filterText(input);
        menu.saveSystem(canvas);
        StandIn.Run(0.2f);

        Assert.False(menu.saveGamePanel.activeSelf);
        Assert.Equal("system saved", toast.text);
        Texture2D small = Png(Path.Combine(DataPath, "MySystem2.png"));
        // The saved screenshot is scaled down to SCREENSHOT_WIDTH by SCREENSHOT_HEIGHT, not the
        // screen size.
        Assert.Equal((Utils.SCREENSHOT_WIDTH, Utils.SCREENSHOT_HEIGHT), (small.width, small.height));
        SaveGameData loaded = PlanetsModel.loadGameDataFromFile("MySystem2");
        Assert.Equal(5, loaded.PlanetsData.Count);
        Assert.Equal(PlanetsModel.planets.Select(p => (p.Data.Mass, p.Data.MaterialId, p.Data.IsManuallyAdded)),
            loaded.PlanetsData.Select(p => (p.Mass, p.MaterialId, p.IsManuallyAdded)));
        // The centre is the mean planet location. Saved planet and camera positions are stored
        // relative to it and compared within 0.01, while the rotation is stored unchanged.
        Vector3 centre = PlanetsModel.planets.Aggregate(Vector3.zero, (s, p) => s + (Vector3)p.Data.Location) / PlanetsModel.planets.Count;
        for (int i = 0; i < loaded.PlanetsData.Count; i++)
            Assert.True(Utils.isAlmostSameVector3((Vector3)PlanetsModel.planets[i].Data.Location - centre, loaded.PlanetsData[i].Location, 0.01f));
        Assert.True(Utils.isAlmostSameVector3(Camera.main.transform.position - centre, loaded.CameraLocation, 0.01f));
        Assert.Equal(Camera.main.transform.rotation, (Quaternion)loaded.CameraRotation);
        // The skybox name is the equipped skin, or the default skin when none is equipped.
        Assert.Equal(UserDataUtils.getEquippedSkin() ?? GameConfigConstants.SkinsDefaultSkinId, loaded.SkyboxName);
    }

    [Fact]
    public void TheLocalListShowsEachSavedSystemAndLoadsOneIntoTheGame()
    {
        // The list runs offline, so each item shows the offline info text.
        StandIn.Online = false;
        OpenLocalList("Alpha", "Beta");

        Assert.Equal(2, GameObject.Find("/Canvas/Frame/VisibleRect/Scrollable").transform.childCount);
        foreach (string name in new[] { "Alpha", "Beta" })
        {
            Assert.Equal(name, Find<Text>(name + "/NameText").text);
            Assert.Equal(CoreConstants.LoadScreenOfflineSystemText, Find<Text>(name + "/InfoText").text);
            Assert.Equal(Utils.SCREENSHOT_WIDTH, Find<Image>(name + "/Image").sprite.texture.width);
        }
        Assert.Equal("", Utils.findText("/Canvas/NothingHereText").text);

        // Clicking Beta's load button must switch to the game scene with Beta's save data.
        Find<Button>("Beta/LoadButton").onClick.Invoke();
        StandIn.Step(Frame);

        Assert.Equal(CoreConstants.SCENE_GAME, Scene);
        Assert.Equal("Beta", ((SaveGameData)ModuleGameDataManager.getGameSpecificData()).SaveName);
    }

    [Fact]
    public void DeletingAsksThenRemovesFilesAndItemAndACorruptFileDoesNotLoad()
    {
        StandIn.Online = false;
        // A .ssi with invalid contents still gets a list item named "Broken". Loading it shows the
        // corrupted toast and leaves the upgrades scene in place.
        File.WriteAllText(Path.Combine(DataPath, "Broken.ssi"), "not a system");
        PopulateUpgrades list = OpenLocalList("Alpha");
        Text toast = Toast(GameObject.Find("Canvas").transform);
        GameObject dialog = list.deleteConfirmationDialog;

        Find<Button>("Broken/LoadButton").onClick.Invoke();
        StandIn.Run(0.1f);
        Assert.Equal("data is corrupted, loading failed", toast.text);
        Assert.Equal(CoreConstants.SCENE_UPGRADES, Scene);

        foreach (string name in new[] { "Broken", "Alpha" })
        {
            // The delete button only opens the dialog, and the file remains until
            // deleteSaveGameConfirmed runs. After that the dialog closes and the item is gone.
            Find<Button>(name + "/DeleteButton").onClick.Invoke();
            Assert.True(dialog.activeSelf);
            Assert.True(File.Exists(Path.Combine(DataPath, name + ".ssi")));
            list.deleteSaveGameConfirmed();
            StandIn.Step(Frame);
            Assert.False(dialog.activeSelf);
            Assert.Null(GameObject.Find("/Canvas/Frame/VisibleRect/Scrollable/" + name));
        }
        // Both the .ssi and .png files are removed for every system, including "Broken", which
        // never had a screenshot.
        Assert.Empty(Directory.GetFiles(DataPath, "*.ssi").Concat(Directory.GetFiles(DataPath, "*.png")));
        Assert.Equal(CoreConstants.LoadScreenNoOfflineSystems, Utils.findText("/Canvas/NothingHereText").text);
    }
}
