/*
 * Exercises sharing saved systems online against a local DriveServer. The constructor points both
 * OnlineSaveManager base URLs at that server, and disposal stops the server before the inherited
 * cleanup runs. UploadAsAnotherPlayer uploads a save and then removes every local trace of it, so
 * the upload reads as another player's system. OpenOnlineList builds the online list through the
 * StandIn.SceneLoading hook. Search drives one of the list's search methods, steps a frame and
 * reads back the item names. The tests cover uploads and re-uploads, search, likes, views, loading
 * a stripped-down system, token renewal and certificate rejection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineSystemsTests : SystemsTest, IDisposable
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets its own server.
    /// </summary>
    readonly DriveServer server = new DriveServer();

    public OnlineSystemsTests()
    {
        // These are statics, so each test overwrites the previous test's URLs; both must point
        // here or downloads would leave the server.
        OnlineSaveManager.API_BASE_URL = OnlineSaveManager.CONTENT_BASE_URL = server.Url;
    }

    void IDisposable.Dispose()
    {
        // The server stops first, then the inherited Dispose runs.
        server.Dispose();
        Dispose();
    }

    // Another player's system with the given manually added planets: uploaded from this device
    // before sign-in, under the device's identity, then no longer known here as an own system.
    void UploadAsAnotherPlayer(string name, int manualPlanets)
    {
        // The particle count is one more than the number of flags. For example, 7 gives a count of
        // 8 with flags 0 to 6, which leaves one particle unflagged.
        File.WriteAllLines(Path.Combine(DataPath, name + ".ssi"), new[] { "PARAMETER_PARTICLES_COUNT=" + (manualPlanets + 1) }
            .Concat(Enumerable.Range(0, manualPlanets).Select(i => "PARAMETER_PARTICLE_MANUALLY_ADDED_" + i + "=True")));
        // A screenshot is written beside the save so the upload has one to send.
        File.WriteAllBytes(Path.Combine(DataPath, name + ".png"), new Texture2D(4, 4).EncodeToPNG());
        OnlineSaveManager.uploadSaveGame(name);
        // Both the save and the screenshot are deleted, so the system exists only on the server.
        foreach (string file in Directory.GetFiles(DataPath, name + ".*")) File.Delete(file);
        // Emptying the private record of own uploads makes the next lists treat this upload as a
        // stranger's. If the field name stops matching, GetField returns null and SetValue throws.
        typeof(OnlineSaveManager).GetField("ownSystemsOnline", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, new Dictionary<string, OnlineSaveManager.GravitySystemInfo>());
    }

    static PopulateUpgradesOnline OpenOnlineList()
    {
        // The hook has to be set before navigating. It builds a canvas and list only for the
        // upgrades scene, so other scenes load empty.
        StandIn.SceneLoading = scene => { if (scene == CoreConstants.SCENE_UPGRADES) List(NewCanvas()); };
        Navigation.navigateToUpgradesOnline();
        // A tenth of a second lets the scene load and the list component start.
        StandIn.Run(0.1f);
        return GameObject.Find("/Canvas/Frame/VisibleRect/Scrollable").GetComponent<PopulateUpgradesOnline>();
    }

    // Searches as the search panel does and answers the names of the listed items.
    static string[] Search(Action<PopulateUpgradesOnline> search)
    {
        GameObject scrollable = GameObject.Find("/Canvas/Frame/VisibleRect/Scrollable");
        search(scrollable.GetComponent<PopulateUpgradesOnline>());
        // One frame lets the list rebuild its children before they are counted.
        StandIn.Step(Frame);
        return Enumerable.Range(0, scrollable.transform.childCount).Select(i => scrollable.transform.GetChild(i).name).ToArray();
    }

    static string[] Search(string text)
    {
        // The search field is added under the canvas and handed to searchSystems, just as the
        // search panel would pass its own Text.
        Text field = Ui("SearchText", GameObject.Find("Canvas").transform, typeof(Text)).GetComponent<Text>();
        field.text = text;
        return Search(list => list.searchSystems(field));
    }

    static string NothingHere { get { return Utils.findText("/Canvas/NothingHereText").text; } }

    [Fact]
    public void AnUploadedSystemIsFoundOnlineAndLoadingItCountsAView()
    {
        UploadAsAnotherPlayer("Comet", 0);
        OpenLocalList("Moon Base");
        Assert.Equal(CoreConstants.LoadScreenOfflineSystemUploadButtonText, Find<Text>("Moon Base/UploadButton/Text").text);

        Find<Button>("Moon Base/UploadButton").onClick.Invoke();
        Assert.Equal(CoreConstants.LoadScreenOnlineSystemUploadButtonText, Find<Text>("Moon Base/UploadButton/Text").text);
        // A re-upload refused once keeps updating the same online file.
        OnlineSaveManager.GravitySystemInfo uploaded = OnlineSaveManager.getGravitySystemInfo(OnlineSaveManager.getLocalUserIdentifier() + "Moon Base");
        string systemFileId = uploaded.systemFileId;
        // The server refuses the next request. The first click fails and the second gets a new
        // token.
        server.ExpireTokens();
        Find<Button>("Moon Base/UploadButton").onClick.Invoke();
        Find<Button>("Moon Base/UploadButton").onClick.Invoke();
        Assert.Equal(systemFileId, uploaded.systemFileId);
        Assert.Equal("ONLINE: 0 Views, 0 Likes", Find<Text>("Moon Base/InfoText").text);
        // Sharing an own system passes the local screenshot path, and Single also proves it was
        // shared exactly once.
        Find<Button>("Moon Base/ShareButton").onClick.Invoke();
        Assert.Equal(Path.Combine(DataPath, "Moon Base.png"), NativeShare.Shared.Single().path);

        OpenOnlineList();
        // Before any search, the empty list shows the search prompt rather than the no-results
        // text.
        Assert.Equal(CoreConstants.LoadScreenSearchOnlineSystems, NothingHere);
        string moon = OnlineSaveManager.getLocalUserIdentifier() + "Moon Base";
        // "oon b" matches "Moon Base" regardless of case and excludes Comet. Items are named by
        // identifier plus name, while NameText shows the bare name.
        Assert.Equal(new[] { moon }, Search("oon b"));
        Assert.Equal("Moon Base", Find<Text>(moon + "/NameText").text);
        Assert.Equal("ONLINE: 0 Views, 0 Likes", Find<Text>(moon + "/InfoText").text);
        // The screenshot arrives asynchronously, so the test waits up to five seconds for the
        // sprite.
        RunUntil(() => Find<Image>(moon + "/Image").sprite != null, 5f);
        Assert.Equal(Utils.SCREENSHOT_WIDTH, Find<Image>(moon + "/Image").sprite.texture.width);
        // A download that fails still answers, with no data.
        byte[] missing = new byte[0];
        var answered = new System.Threading.ManualResetEventSlim();
        OnlineSaveManager.downloadFileAsync("missing", OnlineSaveManager.CONTENT_TYPE_IMAGE, bytes => { missing = bytes; answered.Set(); });
        // The callback runs off the calling thread; Wait returns false if it never ran within 5000
        // ms.
        Assert.True(answered.Wait(5000));
        Assert.Null(missing);
        // Only Moon Base counts as own, because Comet's record was cleared after its upload.
        Assert.Equal(new[] { moon }, Search(list => list.searchOwnSystems()));
        // A random search yields exactly one item, either of the two uploads.
        Assert.Contains(Assert.Single(Search(list => list.searchRandomSystem())), new[] { moon, "Sstandin-device-0001--Comet" });

        // The search rebuilds the list so Moon Base's load button exists.
        Search("Moon");
        Find<Button>(moon + "/LoadButton").onClick.Invoke();
        StandIn.Step(Frame);
        Assert.Equal(CoreConstants.SCENE_GAME, Scene);
        Assert.Equal("Moon Base", ((SaveGameData)ModuleGameDataManager.getGameSpecificData()).SaveName);
        // The view is counted on the server and read back as the string "1".
        Assert.Equal("1", OnlineSaveManager.searchOnlineSystems("Moon")[moon].views);
    }

    [Fact]
    public void ALikeCountsOnceAndABigSystemLoadsStrippedDownToTheEnergy()
    {
        // Seven manually added planets make this upload too big to load whole.
        UploadAsAnotherPlayer("Comet", 7);
        StartGameToMain();
        OpenOnlineList();
        string comet = "Sstandin-device-0001--Comet";
        Assert.Equal(new[] { comet }, Search("comet"));
        Assert.Equal("ONLINE: 0 Views, 0 Likes", Find<Text>(comet + "/InfoText").text);
        // A stranger's system shows a like button where the upload button is, and no share button.
        Assert.Equal(CoreConstants.LoadScreenLikeButtonEnabledText, Find<Text>(comet + "/UploadButton/Text").text);
        Assert.Null(GameObject.Find("/Canvas/Frame/VisibleRect/Scrollable/" + comet + "/ShareButton"));

        Find<Button>(comet + "/UploadButton").onClick.Invoke();
        Assert.False(Find<Button>(comet + "/UploadButton").interactable);
        Assert.Equal(CoreConstants.LoadScreenLikeButtonDisabledText, Find<Text>(comet + "/UploadButton/Text").text);
        Assert.Equal("ONLINE: 0 Views, 1 Likes", Find<Text>(comet + "/InfoText").text);
        OnlineSaveManager.GravitySystemInfo info = OnlineSaveManager.getGravitySystemInfo(comet);
        // A second like from the same user is not added: the likes list holds the local identifier
        // only once.
        OnlineSaveManager.incrementLikes(info.systemFileId, info.viewsCommentId);
        Assert.Equal(new[] { OnlineSaveManager.getLocalUserIdentifier() }, OnlineSaveManager.searchOnlineSystems("Comet")[comet].likes);

        // While offline, loading stops at the not-online dialog.
        StandIn.Online = false;
        Find<Button>(comet + "/LoadButton").onClick.Invoke();
        Assert.Equal(CoreConstants.ConfirmationDialogNotOnlineText, Utils.findText("/Canvas/ConfirmationDialogPrefab(Clone)/Frame/Text").text);
        StandIn.Online = true;
        Find<Button>(comet + "/LoadButton").onClick.Invoke();
        // The big system waits for confirmation, which is given through the dialog's own
        // component.
        GameObject.Find("/Canvas/ConfirmLoadStrippedDownSystemPrefab(Clone)").GetComponent<PopulateUpgradesOnline>().confirmLoadStrippedDownSystem();
        StandIn.Step(Frame);

        Assert.Equal(CoreConstants.SCENE_GAME, Scene);
        SaveGameData loaded = (SaveGameData)ModuleGameDataManager.getGameSpecificData();
        // The 7 manual planets are cut to 5, the energy a fresh player holds. With the one
        // unflagged particle this gives 6 planets.
        Assert.Equal(5, PlanetsModel.getNumberOfUsedCustomPlanetsInSystem(loaded));
        Assert.Equal(6, loaded.PlanetsData.Count);
        Assert.Equal("1", OnlineSaveManager.searchOnlineSystems("Comet")[comet].views);
    }

    [Fact]
    public void ARefusedTokenIsReplacedByANewOne()
    {
        UploadAsAnotherPlayer("Comet", 0);
        StartGameToMain();
        OpenOnlineList();
        // Tokens expire after the list opens, so the first search is refused.
        server.ExpireTokens();

        Assert.Empty(Search("Comet"));
        Assert.Equal(CoreConstants.LoadScreenNoOnlineSystems, NothingHere);
        // The refused search took a new token, so repeating it finds Comet.
        Assert.Single(Search("Comet"));
    }

    [Fact]
    public void AServerWhoseCertificateIsSelfSignedIsRefused()
    {
        // The certificate is valid from yesterday to tomorrow, so only its untrusted self-signed
        // root can fail it.
        using (RSA key = RSA.Create(2048))
        using (X509Certificate2 certificate = new CertificateRequest("CN=www.googleapis.com", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)))
        using (X509Chain chain = new X509Chain())
        {
            // Revocation checks are off so the chain fails only for the untrusted root.
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            Assert.False(chain.Build(certificate));
            // Chain errors on a self-signed certificate must make the callback return false, even
            // with a null sender.
            Assert.False(OnlineSaveManager.MyRemoteCertificateValidationCallback(null, certificate, chain, SslPolicyErrors.RemoteCertificateChainErrors));
        }
    }
}
