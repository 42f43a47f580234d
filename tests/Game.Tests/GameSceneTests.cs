// Issue 5: the gravity scene (J12 to J19, J22), driven by frames, touches and the menus' calls.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests : GameTest
{
    GameObject cam;
    PlanetsModel model;
    CameraTouchManager touch;
    MenuManagerMB menu;
    MenuElementsInit elements;
    Toggle optionsToggle;
    GameObject optionsDialog;
    Text toast, usedText;

    static T Ui<T>(Transform parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // A planet look as PlanetsMaterials' prefabs hold it: a mesh with two materials and a light.
    static GameObject Look(Transform prefabs, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(prefabs, false);
        go.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material((Shader)null), new Material((Shader)null) };
        new GameObject("Light", typeof(Light)).transform.SetParent(go.transform, false);
        return go;
    }

    // What the game scene holds; prefabs lie under an inactive holder, out of the running scene.
    void BuildGameScene()
    {
        Transform prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        GameObject planet = new GameObject("Planet", typeof(Planet), typeof(MeshRenderer), typeof(SphereCollider), typeof(TrailRenderer));
        planet.transform.SetParent(prefabs, false);
        planet.GetComponent<SphereCollider>().isTrigger = true;
        planet.GetComponent<TrailRenderer>().material = new Material((Shader)null);
        GameObject skinItem = Ui<Image>(prefabs, "SkinItem").gameObject;
        skinItem.AddComponent<Button>();
        Ui<Image>(skinItem.transform, "LockImage");

        GameObject looks = new GameObject("PlanetsMaterials");
        looks.SetActive(false);
        PlanetsMaterials materials = looks.AddComponent<PlanetsMaterials>();
        materials.planetPrefabPlain = Look(prefabs, "Plain");
        materials.planetPrefabAsteroid = Look(prefabs, "Asteroid");
        materials.planetPrefabSun = Look(prefabs, "Sun");
        materials.planetPrefabEarth = Look(prefabs, "Earth");
        materials.planetPrefabPayedTexture = Look(prefabs, "Texture");
        looks.SetActive(true);

        Transform ui = Ui<RectTransform>(NewCanvas().transform, "Menu");
        ui.gameObject.AddComponent<CanvasGroup>();
        MenuFadeInOut fade = ui.gameObject.AddComponent<MenuFadeInOut>();
        elements = ui.gameObject.AddComponent<MenuElementsInit>();
        elements.PauseButtonToggle = Ui<Toggle>(ui, "Pause");
        elements.Camera2DToggle = Ui<Toggle>(ui, "2D");
        elements.Camera3DToggle = Ui<Toggle>(ui, "3D");
        elements.AddOrbitBiggestToggle = Ui<Toggle>(ui, "OrbitBiggest");
        elements.AddOrbitClosestToggle = Ui<Toggle>(ui, "OrbitClosest");
        elements.AddOrbitNoneToggle = Ui<Toggle>(ui, "OrbitNone");
        elements.TrailsOnOffToggle = Ui<Toggle>(ui, "Trails");
        elements.AnimationSpeedSlider = Ui<Slider>(ui, "AnimationSpeed");
        elements.asteroidsBeltToggle = Ui<Toggle>(ui, "AsteroidsBelt");
        elements.asteroidsBeltToggle.isOn = false;
        elements.asteroidsBeltToggle.image = elements.asteroidsBeltToggle.gameObject.AddComponent<Image>();
        elements.asteroidsBeltCheckImage = Ui<Image>(ui, "AsteroidsBeltCheck");
        elements.asteroidsBeltButtonLocked = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        usedText = Ui<Text>(ui, "UsedPlanets");
        toast = Ui<Text>(ui, "Toast");
        toast.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
        toast.gameObject.AddComponent<ToastMessagesManager>();
        Image arrow = Ui<Image>(ui, "AddArrow");
        arrow.gameObject.SetActive(false);

        menu = ui.gameObject.AddComponent<MenuManagerMB>();
        menu.singlePlanetOptionsToggle = optionsToggle = Ui<Toggle>(ui, "SinglePlanetOptions");
        optionsToggle.isOn = false;
        optionsDialog = Ui<SinglePlanetOptionsInit>(ui, "SinglePlanetOptionsDialog").gameObject;
        menu.singlePlanetOptionsDialog = optionsDialog;
        Transform dialog = optionsDialog.transform;
        Ui<Slider>(dialog, "TrailSizeSlider");
        Ui<Button>(dialog, "ChangePlanetTypeButton");
        Ui<Image>(dialog, "ChangePlanetTypeImage");
        Ui<Button>(dialog, "FollowPlanetButton");
        Transform frame = Ui<RectTransform>(dialog, "PlanetTypesScrollFrame");
        SinglePlanetOptionsSkinsInit skins = Ui<SinglePlanetOptionsSkinsInit>(Ui<RectTransform>(frame, "VisibleRect"), "Scrollable");
        skins.scrollableItemPrefab = skinItem;
        skins.initScript = optionsDialog.GetComponent<SinglePlanetOptionsInit>();
        optionsDialog.SetActive(false);

        cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        cam.GetComponent<Camera>().farClipPlane = 100000f;
        model = cam.AddComponent<PlanetsModel>();
        model.PlanetPrefab = planet;
        model.UsedPlanetsText = usedText;
        touch = cam.AddComponent<CameraTouchManager>();
        touch.fadeScript = fade;
        touch.addArrowImage = arrow;
    }

    void StartGameScene()
    {
        StandIn.SceneLoading = scene => { if (scene == CoreConstants.SCENE_GAME) BuildGameScene(); };
        Navigation.navigateToGame();
        RunUntil(() => Scene == CoreConstants.SCENE_GAME && PlanetsModel.planets.Count > 0, 1f);
    }

    static Touch At(Vector2 position, TouchPhase phase, Vector2 delta = default, int finger = 0)
    {
        return new Touch { fingerId = finger, position = position, phase = phase, deltaPosition = delta };
    }

    static void Drag(Vector2 from, Vector2 to)
    {
        StandIn.SetTouches(At(from, TouchPhase.Began)); StandIn.Step(Frame);
        StandIn.SetTouches(At(to, TouchPhase.Moved, to - from)); StandIn.Step(Frame);
        StandIn.SetTouches(At(to, TouchPhase.Ended)); StandIn.Step(Frame);
        StandIn.SetTouches();
    }

    static void Tap(Vector3 world)
    {
        StandIn.SetTouches(At(Camera.main.WorldToScreenPoint(world), TouchPhase.Began)); StandIn.Step(Frame);
        StandIn.SetTouches(); StandIn.Step(Frame);
    }

    static Vector3 Location(Planet p) { return p.Data.Location; }

    [Fact]
    public void TheDefaultSystemLoadsWithItsCameraAndSkyboxAndMovesUnlessPaused()
    {
        StartGameToMain();
        StartGameScene();

        Assert.Equal(5, PlanetsModel.planets.Count);
        Planet sun = PlanetsModel.getLargestPlanet();
        Assert.Equal(100000f, sun.Data.Mass);
        Assert.Equal(new Vector3(4717.582f, 1159.709f, 5278.204f), cam.transform.position);
        Assert.Equal("skybox_default", RenderSettings.skybox.name);
        Assert.Equal("0/5", usedText.text);
        Vector3[] before = PlanetsModel.planets.Select(Location).ToArray();
        StandIn.Run(1f);
        Assert.All(PlanetsModel.planets, p => Assert.NotEqual(before[PlanetsModel.planets.IndexOf(p)], Location(p)));
        Assert.All(PlanetsModel.planets, p => Assert.Equal(Location(p), p.transform.position));

        elements.PauseButtonToggle.isOn = true;
        before = PlanetsModel.planets.Select(Location).ToArray();
        StandIn.Run(1f);
        Assert.Equal(before, PlanetsModel.planets.Select(Location).ToArray());
        Assert.Empty(StandIn.Errors);
    }

    static bool Completed(string id) { return ModuleGameDataManager.getAchievements().Single(a => a.Id == id).IsCompleted; }

    [Fact]
    public void ADragInTheAddMenuAddsAPlanetOfTheSelectedMassWithItsSpeedAndOrbit()
    {
        StartGameToMain();
        StartGameScene();
        menu.addMenuSelectionChanged(true);
        menu.planetSelectionChanged(2);
        Vector3 start = Camera.main.ScreenToWorldPoint(new Vector3(300, 600, (cam.transform.position - CameraTouchManager.cameraPoint).magnitude));
        Vector3 speed = cam.transform.TransformDirection(new Vector3(-60, -20, 0));

        Drag(new Vector2(300, 600), new Vector2(360, 620));

        Planet added = PlanetsModel.planets.Last();
        Assert.Equal(6, PlanetsModel.planets.Count);
        Assert.Equal(100f, added.Data.Mass);
        Assert.True(added.Data.IsManuallyAdded);
        Assert.Equal(start, Location(added));
        Assert.Equal(speed, (Vector3)added.Data.Speed);
        Assert.Equal("1/5", usedText.text);
        Assert.Equal(1, ModuleGameDataManager.getPlayerStatisticIfAvailable(GameConfigConstants.PLAYER_STAT_PLANETS_ADDED));
        Assert.True(Completed("M13"));

        elements.AddOrbitBiggestToggle.isOn = true;
        Planet sun = PlanetsModel.getLargestPlanet();
        StandIn.SetTouches(At(new Vector2(300, 200), TouchPhase.Began)); StandIn.Step(Frame);
        StandIn.SetTouches(At(new Vector2(300, 200), TouchPhase.Ended)); StandIn.Step(Frame);
        StandIn.SetTouches();

        added = PlanetsModel.planets.Last();
        Vector3 r = cam.transform.InverseTransformDirection(Location(added) - Location(sun));
        Vector3 v = cam.transform.InverseTransformDirection((Vector3)added.Data.Speed - sun.Data.Speed);
        Assert.True(Mathf.Abs(Vector3.Dot(new Vector3(r.x, r.y, 0).normalized, v.normalized)) < 0.05f, "orbits the largest mass");
        Assert.Equal("2/5", usedText.text);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void OutOfEnergyAToastThenTheGetResourcesDialogUnlessPlanetsAreUnlimited()
    {
        StartGameToMain();
        StartGameScene();
        menu.addMenuSelectionChanged(true);
        ModuleGameDataManager.setPlayerStatistics(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS, 1);
        Drag(new Vector2(200, 600), new Vector2(210, 600));
        Assert.Equal(6, PlanetsModel.planets.Count);

        Drag(new Vector2(400, 600), new Vector2(410, 600));
        StandIn.Step(Frame);
        Assert.Equal("out of planets", toast.text);
        Assert.Null(GameObject.Find("ConfirmGetResourcesDialogPrefab(Clone)"));
        Drag(new Vector2(400, 600), new Vector2(410, 600));
        Assert.NotNull(GameObject.Find("/Canvas/ConfirmGetResourcesDialogPrefab(Clone)"));
        Assert.Equal(6, PlanetsModel.planets.Count);

        ModuleGameDataManager.addItemInInventory(ModuleItemsCatalog.getCatalogItem(GameConfigConstants.SHOP_ITEM_UNLIMITED_PLANETS));
        Drag(new Vector2(1000, 150), new Vector2(1010, 150));
        Assert.Equal(7, PlanetsModel.planets.Count);
        Assert.Equal("2", usedText.text);
    }

    [Fact]
    public void ACloudWiderThanTheMinimumAddsTheSetNumberOfAsteroidsAroundTheOrbitedBody()
    {
        StartGameToMain();
        StartGameScene();
        ModuleGameDataManager.setUserDataValue(GameConfigConstants.USER_DATA_ASTEROIDS_BELT_SIZE_ID, "12");
        elements.AddOrbitBiggestToggle.isOn = true;
        menu.addMenuSelectionChanged(true);
        menu.planetSelectionChanged(PlanetsModel.ASTEROID_CLOUD_ID);

        Drag(new Vector2(300, 600), new Vector2(320, 600));
        Assert.Equal(5, PlanetsModel.planets.Count);

        Vector3 sun = cam.transform.InverseTransformPoint(Location(PlanetsModel.getLargestPlanet()));
        float depth = (cam.transform.position - CameraTouchManager.cameraPoint).magnitude;
        Vector3 start = cam.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(new Vector3(300, 600, depth)));
        Drag(new Vector2(300, 600), new Vector2(400, 600));

        var cloud = PlanetsModel.planets.Skip(5).ToList();
        Assert.Equal(12, cloud.Count);
        float inner = new Vector2(start.x - sun.x, start.y - sun.y).magnitude;
        foreach (Planet asteroid in cloud)
        {
            Vector3 local = cam.transform.InverseTransformPoint(Location(asteroid)) - sun;
            float ring = new Vector2(local.x, local.y).magnitude;
            Assert.InRange(ring, inner - 50f, inner + 1000f);
            Assert.InRange(local.z, -200f, 200f);
            Assert.InRange(asteroid.Data.Mass, 10f, 20f);
            Assert.False(asteroid.Data.IsManuallyAdded);
        }
        Assert.Equal("0/5", usedText.text);

        elements.asteroidsBeltToggle.isOn = true;
        RunUntil(() => Scene == CoreConstants.SCENE_SHOP, 1f);
        Assert.Equal(CoreConstants.SCENE_SHOP_ENERGY_TAB, Navigation.LOADED_SCENE_DATA);
    }

    [Fact]
    public void RemovingTheTouchedPlanetAllPlanetsOrThoseOutOfView()
    {
        StartGameToMain();
        StartGameScene();
        menu.addMenuSelectionChanged(true);
        Drag(new Vector2(300, 600), new Vector2(310, 600));
        Planet added = PlanetsModel.planets.Last();
        Assert.Equal("1/5", usedText.text);

        menu.removeMenuSelectionChanged(true);
        Tap(Location(added));
        Assert.False(added);
        Assert.Equal(5, PlanetsModel.planets.Count);
        Assert.Equal("0/5", usedText.text);

        Planet behind = PlanetsModel.planets[2];
        behind.transform.position = cam.transform.position - cam.transform.forward * 1000f;
        model.removeAllPlanetsOutsideViewport();
        Assert.Equal(3, PlanetsModel.planets.Count); // the last default asteroid lies above the view
        Assert.DoesNotContain(behind, PlanetsModel.planets);

        model.removeAllPlanets();
        StandIn.Step(Frame);
        Assert.Empty(PlanetsModel.planets);
        Assert.Empty(Object.FindObjectsOfType<Planet>());
    }

    [Fact]
    public void TouchingPlanetsMergeWithSummedMassAndMomentumAndABlackHoleRecordsR29()
    {
        StartGameToMain();
        StartGameScene();
        Planet a = PlanetsModel.planets[0], b = PlanetsModel.planets[1];
        b.transform.position = b.Data.Location = (Vector3)a.Data.Location + Vector3.right * 100f;
        float m = a.Data.Mass + b.Data.Mass;
        Vector3 speed = ((Vector3)a.Data.Speed * a.Data.Mass + (Vector3)b.Data.Speed * b.Data.Mass) / m;
        Vector3 centre = ((Vector3)a.Data.Location * a.Data.Mass + (Vector3)b.Data.Location * b.Data.Mass) / m;

        StandIn.Run(2 * Frame);

        Assert.Equal(4, PlanetsModel.planets.Count);
        Planet merged = PlanetsModel.planets.Last();
        Assert.Equal(m, merged.Data.Mass);
        Assert.Equal(speed, (Vector3)merged.Data.Speed);
        Assert.Equal(centre, Location(merged));
        Assert.Equal(a.Data.MaterialId, merged.Data.MaterialId);
        Assert.False(Completed("R29"));

        Planet c = PlanetsModel.planets[0];
        c.Data.Mass = merged.Data.Mass = PlanetsModel.BLACK_HOLE_MASS;
        c.transform.position = merged.transform.position;
        StandIn.Run(2 * Frame);
        Assert.Equal(3, PlanetsModel.planets.Count);
        Assert.True(Completed("R29"));
        Assert.Empty(StandIn.Errors);
    }
}
