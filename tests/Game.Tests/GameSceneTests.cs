// Issue 5: the gravity scene (J12 to J19, J22), driven by frames, touches and the menus' calls.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests : GameTest
{
    /// <summary>
    /// All of these fields are assigned again by BuildGameScene on each load of the game scene.
    /// After a reload they point at the new scene's objects.
    /// </summary>
    GameObject cam;
    PlanetsModel model;
    CameraTouchManager touch;
    MenuManagerMB menu;
    MenuElementsInit elements;
    Toggle optionsToggle;
    GameObject optionsDialog;
    Text toast, usedText;

    // A planet look as PlanetsMaterials' prefabs hold it: a mesh with two materials and a light.
    static GameObject Look(Transform prefabs, string name)
    {
        // Each look carries two materials because the skin test reads the name of
        // sharedMaterials[1] on the planet's first child after a skin change.
        GameObject go = new GameObject(name);
        // Passing false keeps the look's local values as they are under the prefab holder.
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
        // The planet prefab pairs a Planet with a trigger SphereCollider and a TrailRenderer. The
        // trail test reads and sets that renderer's time.
        GameObject planet = new GameObject("Planet", typeof(Planet), typeof(MeshRenderer), typeof(SphereCollider), typeof(TrailRenderer));
        planet.transform.SetParent(prefabs, false);
        planet.GetComponent<SphereCollider>().isTrigger = true;
        planet.GetComponent<TrailRenderer>().material = new Material((Shader)null);
        // The skin item prefab is a button image with a LockImage child. The copies are named by
        // skin id, for example PLANET_3 or texture_premium_1, and only locked ones should keep
        // LockImage.
        GameObject skinItem = Ui<Image>("SkinItem", prefabs).gameObject;
        skinItem.AddComponent<Button>();
        Ui<Image>("LockImage", skinItem.transform);

        // The PlanetsMaterials object stays inactive while its five look prefabs are set. It is
        // activated only once all of them are in place.
        GameObject looks = new GameObject("PlanetsMaterials");
        looks.SetActive(false);
        PlanetsMaterials materials = looks.AddComponent<PlanetsMaterials>();
        materials.planetPrefabPlain = Look(prefabs, "Plain");
        materials.planetPrefabAsteroid = Look(prefabs, "Asteroid");
        materials.planetPrefabSun = Look(prefabs, "Sun");
        materials.planetPrefabEarth = Look(prefabs, "Earth");
        materials.planetPrefabPayedTexture = Look(prefabs, "Texture");
        looks.SetActive(true);

        // Menu sits under the canvas with its own CanvasGroup, whose alpha and interactable the
        // fade test reads.
        Transform ui = Ui<RectTransform>("Menu", NewCanvas().transform);
        ui.gameObject.AddComponent<CanvasGroup>();
        MenuFadeInOut fade = ui.gameObject.AddComponent<MenuFadeInOut>();
        elements = ui.gameObject.AddComponent<MenuElementsInit>();
        elements.PauseButtonToggle = Ui<Toggle>("Pause", ui);
        elements.Camera2DToggle = Ui<Toggle>("2D", ui);
        elements.Camera3DToggle = Ui<Toggle>("3D", ui);
        elements.AddOrbitBiggestToggle = Ui<Toggle>("OrbitBiggest", ui);
        elements.AddOrbitClosestToggle = Ui<Toggle>("OrbitClosest", ui);
        elements.AddOrbitNoneToggle = Ui<Toggle>("OrbitNone", ui);
        elements.TrailsOnOffToggle = Ui<Toggle>("Trails", ui);
        elements.AnimationSpeedSlider = Ui<Slider>("AnimationSpeed", ui);
        elements.asteroidsBeltToggle = Ui<Toggle>("AsteroidsBelt", ui);
        // The asteroid belt toggle starts off; turning it on later should lead to the shop's
        // energy tab.
        elements.asteroidsBeltToggle.isOn = false;
        elements.asteroidsBeltToggle.image = elements.asteroidsBeltToggle.gameObject.AddComponent<Image>();
        elements.asteroidsBeltCheckImage = Ui<Image>("AsteroidsBeltCheck", ui);
        elements.asteroidsBeltButtonLocked = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        usedText = Ui<Text>("UsedPlanets", ui);
        toast = Ui<Text>("Toast", ui);
        // The toast starts fully transparent; a shown message must raise its alpha above zero.
        toast.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
        toast.gameObject.AddComponent<ToastMessagesManager>();
        Image arrow = Ui<Image>("AddArrow", ui);
        // The add arrow starts inactive.
        arrow.gameObject.SetActive(false);

        menu = ui.gameObject.AddComponent<MenuManagerMB>();
        menu.singlePlanetOptionsToggle = optionsToggle = Ui<Toggle>("SinglePlanetOptions", ui);
        // The options toggle starts off. OpenOptions turns it on and expects a planet tap to
        // switch it off again.
        optionsToggle.isOn = false;
        optionsDialog = Ui<SinglePlanetOptionsInit>("SinglePlanetOptionsDialog", ui).gameObject;
        menu.singlePlanetOptionsDialog = optionsDialog;
        Transform dialog = optionsDialog.transform;
        // The dialog's children carry the names that the Dialog paths use, with the skins
        // scrollable under PlanetTypesScrollFrame/VisibleRect.
        Ui<Slider>("TrailSizeSlider", dialog);
        Ui<Button>("ChangePlanetTypeButton", dialog);
        Ui<Image>("ChangePlanetTypeImage", dialog);
        Ui<Button>("FollowPlanetButton", dialog);
        Transform frame = Ui<RectTransform>("PlanetTypesScrollFrame", dialog);
        SinglePlanetOptionsSkinsInit skins = Ui<SinglePlanetOptionsSkinsInit>("Scrollable", Ui<RectTransform>("VisibleRect", frame));
        skins.scrollableItemPrefab = skinItem;
        skins.initScript = optionsDialog.GetComponent<SinglePlanetOptionsInit>();
        // The options dialog stays inactive until a planet is tapped in options selection mode.
        optionsDialog.SetActive(false);

        // The MainCamera tag lets Camera.main find this camera. The far clip plane is 100000,
        // while the default camera position checked later is about 7170 units from the origin.
        cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        cam.GetComponent<Camera>().farClipPlane = 100000f;
        model = cam.AddComponent<PlanetsModel>();
        model.PlanetPrefab = planet;
        model.UsedPlanetsText = usedText;
        // The touch manager gets the menu's fade script and the add arrow, so touches can fade the
        // menu back in.
        touch = cam.AddComponent<CameraTouchManager>();
        touch.fadeScript = fade;
        touch.addArrowImage = arrow;
    }

    void StartGameScene()
    {
        // Only the game scene gets built; loading the main menu or the shop builds nothing.
        StandIn.SceneLoading = scene => { if (scene == CoreConstants.SCENE_GAME) BuildGameScene(); };
        Navigation.navigateToGame();
        // The test also waits for gameObjectStatic to be this run's camera, because the scene name
        // alone would not show that the newly built PlanetsModel has started.
        RunUntil(() => Scene == CoreConstants.SCENE_GAME && PlanetsModel.gameObjectStatic == cam, 1f);
    }

    /// <summary>
    /// When no finger is given the touch uses finger 0, and its delta defaults to zero.
    /// </summary>
    static Touch At(Vector2 position, TouchPhase phase, Vector2 delta = default, int finger = 0)
    {
        return new Touch { fingerId = finger, position = position, phase = phase, deltaPosition = delta };
    }

    /// <summary>
    /// Each phase lasts one frame: Began at from, then Moved at to with delta to - from, then
    /// Ended. Touches are cleared at the end, so later frames see none. For example, (300,600) to
    /// (360,620) moves by (60,20).
    /// </summary>
    static void Drag(Vector2 from, Vector2 to)
    {
        StandIn.SetTouches(At(from, TouchPhase.Began)); StandIn.Step(Frame);
        StandIn.SetTouches(At(to, TouchPhase.Moved, to - from)); StandIn.Step(Frame);
        StandIn.SetTouches(At(to, TouchPhase.Ended)); StandIn.Step(Frame);
        StandIn.SetTouches();
    }

    /// <summary>
    /// Vector3 to Vector2 conversion drops the screen depth. The tap is one Began frame followed by
    /// a frame with no touches, with no Ended phase.
    /// </summary>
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

        // The default system has five bodies, and the largest of them has mass 100000.
        Assert.Equal(5, PlanetsModel.planets.Count);
        Planet sun = PlanetsModel.getLargestPlanet();
        Assert.Equal(100000f, sun.Data.Mass);
        Assert.Equal(new Vector3(4717.582f, 1159.709f, 5278.204f), cam.transform.position);
        Assert.Equal("skybox_default", RenderSettings.skybox.name);
        Assert.Equal("0/5", usedText.text);
        Vector3[] before = PlanetsModel.planets.Select(Location).ToArray();
        StandIn.Run(1f);
        // Each planet is compared with its own location from a second earlier, and its transform
        // must follow its data's location.
        Assert.All(PlanetsModel.planets, p => Assert.NotEqual(before[PlanetsModel.planets.IndexOf(p)], Location(p)));
        Assert.All(PlanetsModel.planets, p => Assert.Equal(Location(p), p.transform.position));

        // Setting isOn raises the toggle's onValueChanged, and through it the pause.
        elements.PauseButtonToggle.isOn = true;
        before = PlanetsModel.planets.Select(Location).ToArray();
        StandIn.Run(1f);
        Assert.Equal(before, PlanetsModel.planets.Select(Location).ToArray());

        // Left with Escape, then a new run (unpaused at first) from the saved data keeps the pause.
        StandIn.PressKey(KeyCode.Escape);
        RunUntil(() => Scene == CoreConstants.SCENE_MAIN_MENU, 1f);
        // IsPaused is cleared by hand, so the pause seen after the reload can only come from the
        // saved data.
        PlanetsModel.IsPaused = false;
        ReloadSavedData();
        StartGameScene();
        Assert.True(elements.PauseButtonToggle.isOn);
        before = PlanetsModel.planets.Select(Location).ToArray();
        StandIn.Run(1f);
        Assert.Equal(before, PlanetsModel.planets.Select(Location).ToArray());
        // No errors may be logged during the whole run.
        Assert.Empty(StandIn.Errors);
    }

    static bool Near(Vector3 a, Vector3 b, float within) { return (a - b).magnitude < within; }

    static bool Completed(string id) { return ModuleGameDataManager.getAchievements().Single(a => a.Id == id).IsCompleted; }

    /// <summary>
    /// Total momentum is the sum of speed times mass over all planets.
    /// </summary>
    static Vector3 Momentum() { return PlanetsModel.planets.Aggregate(Vector3.zero, (sum, p) => sum + (Vector3)p.Data.Speed * p.Data.Mass); }

    [Fact]
    public void TheRealisticEnginePullsEachBodyByTheInverseSquareAndKeepsTheMomentum()
    {
        StartGameToMain();
        // The realistic engine is switched on through user data before the scene loads.
        ModuleGameDataManager.setUserDataValue(GameConfigConstants.USER_DATA_USE_REALISTIC_ENGINE_ID, "true");
        StartGameScene();
        // planets[0] is taken as the sun and planets[3] as the asteroid, by their order in the
        // default system.
        Planet sun = PlanetsModel.planets[0], asteroid = PlanetsModel.planets[3];
        Vector3 momentum = Momentum(), speed = asteroid.Data.Speed, towards = Location(sun) - Location(asteroid);

        StandIn.Run(2 * Frame);

        // pull is the asteroid's speed change over the two frames.
        Vector3 pull = (Vector3)asteroid.Data.Speed - speed;
        Assert.True(Vector3.Angle(pull, towards) < 10f, "pulled towards the largest mass");
        // pull must lie within 10 percent of 200·M/r², where M is the sun's mass and r the
        // starting distance. For M = 100000 and r = 1000 that is about 20.
        Assert.InRange(pull.magnitude / (200f * sun.Data.Mass / towards.sqrMagnitude), 0.9f, 1.1f);
        // Momentum may drift by at most 0.1 percent of its size plus 1.
        Assert.True((Momentum() - momentum).magnitude < 1e-3f * momentum.magnitude + 1f, "momentum kept");
    }

    [Fact]
    public void ADragInTheAddMenuAddsAPlanetOfTheSelectedMassWithItsSpeedAndOrbit()
    {
        StartGameToMain();
        StartGameScene();
        // In the add menu, selection 2 should add a planet of mass 100.
        menu.addMenuSelectionChanged(true);
        menu.planetSelectionChanged(2);
        // The expected start point is the drag's first screen point, at the depth of the camera
        // point from the camera.
        Vector3 start = Camera.main.ScreenToWorldPoint(new Vector3(300, 600, (cam.transform.position - CameraTouchManager.cameraPoint).magnitude));
        // The drag moves by (60,20) on screen. The new planet's speed is expected as the reverse,
        // (-60,-20,0) in camera space, turned into world space.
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
        // With orbit biggest on, a Began and then Ended touch at the same point adds a planet with
        // no drag.
        StandIn.SetTouches(At(new Vector2(300, 200), TouchPhase.Began)); StandIn.Step(Frame);
        StandIn.SetTouches(At(new Vector2(300, 200), TouchPhase.Ended)); StandIn.Step(Frame);
        StandIn.SetTouches();

        added = PlanetsModel.planets.Last();
        // r and v are the offset and relative speed to the sun in camera space.
        Vector3 r = cam.transform.InverseTransformDirection(Location(added) - Location(sun));
        Vector3 v = cam.transform.InverseTransformDirection((Vector3)added.Data.Speed - sun.Data.Speed);
        // With r's depth dropped, a dot product of unit vectors under 0.05 means the speed stands
        // nearly at right angles to the offset.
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
        // With one gem, the first drag below still adds a sixth planet.
        ModuleGameDataManager.setPlayerStatistics(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS, 1);
        Drag(new Vector2(200, 600), new Vector2(210, 600));
        Assert.Equal(6, PlanetsModel.planets.Count);

        // The next drag only shows the "out of planets" toast, and no dialog opens. The drag after
        // that opens the get resources dialog under the canvas and adds no planet.
        Drag(new Vector2(400, 600), new Vector2(410, 600));
        StandIn.Step(Frame);
        Assert.Equal("out of planets", toast.text);
        Assert.Null(GameObject.Find("ConfirmGetResourcesDialogPrefab(Clone)"));
        Drag(new Vector2(400, 600), new Vector2(410, 600));
        Assert.NotNull(GameObject.Find("/Canvas/ConfirmGetResourcesDialogPrefab(Clone)"));
        Assert.Equal(6, PlanetsModel.planets.Count);

        // With unlimited planets in the inventory a planet is added again, and the used count is
        // shown with no limit, "2" instead of "2/5".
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
        // The belt size is set to 12, so a wide enough cloud drag should add 12 asteroids.
        ModuleGameDataManager.setUserDataValue(GameConfigConstants.USER_DATA_ASTEROIDS_BELT_SIZE_ID, "12");
        elements.AddOrbitBiggestToggle.isOn = true;
        menu.addMenuSelectionChanged(true);
        menu.planetSelectionChanged(PlanetsModel.ASTEROID_CLOUD_ID);

        // A 20 pixel drag is too short and adds nothing; the 100 pixel drag below adds the cloud.
        Drag(new Vector2(300, 600), new Vector2(320, 600));
        Assert.Equal(5, PlanetsModel.planets.Count);

        // Sun and drag start are turned into camera space. The ring's inner radius is the distance
        // between them in the camera's x and y.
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
            // Each asteroid must lie from 50 under to 1000 past that radius, within 200 in depth,
            // with mass 10 to 20. None counts as manually added, so the used count stays "0/5".
            Assert.InRange(ring, inner - 50f, inner + 1000f);
            Assert.InRange(local.z, -200f, 200f);
            Assert.InRange(asteroid.Data.Mass, 10f, 20f);
            Assert.False(asteroid.Data.IsManuallyAdded);
        }
        Assert.Equal("0/5", usedText.text);

        // Turning on the locked belt toggle should open the shop at its energy tab.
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
        // A destroyed Unity object converts to false, so this checks the tapped planet was
        // removed.
        Assert.False(added);
        Assert.Equal(5, PlanetsModel.planets.Count);
        Assert.Equal("0/5", usedText.text);

        Planet behind = PlanetsModel.planets[2];
        // planets[2] is moved 1000 units behind the camera. Removing the planets outside the
        // viewport should drop it and one more, leaving three.
        behind.transform.position = cam.transform.position - cam.transform.forward * 1000f;
        model.removeAllPlanetsOutsideViewport();
        Assert.Equal(3, PlanetsModel.planets.Count); // the last default asteroid lies above the view
        Assert.DoesNotContain(behind, PlanetsModel.planets);

        model.removeAllPlanets();
        // A frame passes so the destroyed planets are gone before FindObjectsOfType is checked.
        StandIn.Step(Frame);
        Assert.Empty(PlanetsModel.planets);
        Assert.Empty(Object.FindObjectsOfType<Planet>());

        // Left empty, the system is saved and starts again empty, with its camera and skybox.
        StandIn.PressKey(KeyCode.Escape);
        RunUntil(() => Scene == CoreConstants.SCENE_MAIN_MENU, 1f);
        // The skybox is cleared, so its check below proves the reload sets it again.
        RenderSettings.skybox = null;
        StartGameScene();
        Assert.Empty(PlanetsModel.planets);
        // With no planets left, the camera position must still be a number, not NaN.
        Assert.False(float.IsNaN(cam.transform.position.x));
        Assert.Equal("skybox_default", RenderSettings.skybox.name);
    }

    [Fact]
    public void TouchingPlanetsMergeWithSummedMassAndMomentumAndABlackHoleRecordsR29()
    {
        StartGameToMain();
        StartGameScene();
        Planet a = PlanetsModel.planets[0], b = PlanetsModel.planets[1];
        // b is placed 100 units from a, in both its transform and its data, so the two touch on
        // the next frames.
        b.transform.position = b.Data.Location = (Vector3)a.Data.Location + Vector3.right * 100f;
        float m = a.Data.Mass + b.Data.Mass;
        // The merged body should keep the total momentum (mass-weighted speed) and sit at the
        // centre of mass.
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

        // After the merge planets[0] is another body. It and the merged one are given black hole
        // mass at the same place, so their merge leaves three bodies and completes R29.
        Planet c = PlanetsModel.planets[0];
        c.Data.Mass = merged.Data.Mass = PlanetsModel.BLACK_HOLE_MASS;
        c.transform.position = merged.transform.position;
        StandIn.Run(2 * Frame);
        Assert.Equal(3, PlanetsModel.planets.Count);
        Assert.True(Completed("R29"));
        Assert.Empty(StandIn.Errors);
    }

    // Two fingers from a and b, each moving by its step a frame for the given frames, then lifted.
    static void TwoFingers(Vector2 a, Vector2 b, Vector2 stepA, Vector2 stepB, int frames)
    {
        // Finger 1 is the second finger. On frame i each finger sits at its start plus i steps and
        // reports one step as its delta.
        StandIn.SetTouches(At(a, TouchPhase.Began), At(b, TouchPhase.Began, default, 1)); StandIn.Step(Frame);
        for (int i = 1; i <= frames; i++)
        {
            StandIn.SetTouches(At(a + stepA * i, TouchPhase.Moved, stepA), At(b + stepB * i, TouchPhase.Moved, stepB, 1));
            StandIn.Step(Frame);
        }
        StandIn.SetTouches();
    }

    [Fact]
    public void OneFingerRotatesAroundTheCentrePinchZoomsToTheMinimumTwoFingersPanEachEasingOut()
    {
        StartGameToMain();
        StartGameScene();
        Transform t = cam.transform;
        Vector3 centre = CameraTouchManager.cameraPoint;
        float distance = (t.position - centre).magnitude;
        Vector3 forward = t.forward;

        // A 20 pixel move of one finger should turn the camera about the camera point and keep its
        // distance to one decimal.
        StandIn.SetTouches(At(new Vector2(640, 360), TouchPhase.Began)); StandIn.Step(Frame);
        StandIn.SetTouches(At(new Vector2(660, 360), TouchPhase.Moved, new Vector2(20, 0))); StandIn.Step(Frame);
        StandIn.SetTouches();
        Assert.True(Vector3.Angle(forward, t.forward) > 1f, "rotated");
        Assert.Equal(distance, (t.position - centre).magnitude, 1);
        // After release the camera still moves on the next frame, and after five seconds it has
        // come to rest.
        Vector3 released = t.position;
        StandIn.Step(Frame);
        Assert.NotEqual(released, t.position);
        StandIn.Run(5f);
        released = t.position;
        StandIn.Step(Frame);
        Assert.Equal(released, t.position);
        Assert.Equal(distance, (t.position - centre).magnitude, 1);

        // The fingers start 200 apart and spread 20 a frame, so they are 260 apart after three
        // frames. That pinch must bring the camera over 300 units closer.
        TwoFingers(new Vector2(540, 360), new Vector2(740, 360), new Vector2(-10, 0), new Vector2(10, 0), 3);
        float zoomed = (t.position - centre).magnitude;
        Assert.True(zoomed < distance - 300f, "zoomed in");
        StandIn.Step(Frame);
        Assert.True((t.position - centre).magnitude < zoomed, "eases out");
        // After 60 frames the fingers are 1400 apart. Once the camera settles, the distance is
        // held between 500 and 700.
        TwoFingers(new Vector2(540, 360), new Vector2(740, 360), new Vector2(-10, 0), new Vector2(10, 0), 60);
        StandIn.Run(3f);
        Assert.InRange((t.position - centre).magnitude, 500f, 700f);

        Vector3 before = t.position;
        // Both fingers move up by 10 a frame. The camera should move along its own down direction,
        // and the camera point should move by the same vector.
        TwoFingers(new Vector2(540, 360), new Vector2(740, 360), new Vector2(0, 10), new Vector2(0, 10), 3);
        Vector3 moved = t.position - before;
        Assert.True(Vector3.Dot(moved.normalized, -t.up) > 0.99f, "pans against the fingers");
        Assert.True((moved - (CameraTouchManager.cameraPoint - centre)).magnitude < 0.1f, "the centre moves along");
        StandIn.Step(Frame);
        Assert.True((t.position - before).magnitude > moved.magnitude, "eases out");
    }

    [Fact]
    public void TheCameraSwitchesTo2DAndBackCentresOnTheLargestMassAndPlanetShiftsStop()
    {
        StartGameToMain();
        StartGameScene();
        Transform t = cam.transform;
        Vector3 centre = CameraTouchManager.cameraPoint, start = t.position;
        float distance = (start - centre).magnitude;

        Assert.True(elements.Camera2DToggle.isOn);
        // With the 2D toggle on, the switch should bring the camera straight above the centre at
        // the same distance, looking down.
        touch.switchBetween2DAnd3D(elements.Camera2DToggle);
        RunUntil(() => Near(t.position, centre + Vector3.up * distance, 0.01f), 10f);
        Assert.True(Vector3.Angle(t.forward, Vector3.down) < 0.1f, "looks down on the centre");
        elements.Camera3DToggle.isOn = true;
        elements.Camera2DToggle.isOn = false;
        // Switching back returns the camera to its start position and stores "false" for adding
        // planets in 2D.
        touch.switchBetween2DAnd3D(elements.Camera2DToggle);
        RunUntil(() => Near(t.position, start, 0.01f), 10f);
        Assert.Equal("false", ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_PLANETS_ADD_IN_2D_ID));

        // The camera point should move to the largest mass and the total momentum drop under 1.
        // The camera should then shift by the same offset and look at that mass.
        touch.stopPlanetShiftsAndCenterToLargestMass();
        Vector3 sun = Location(PlanetsModel.getLargestPlanet());
        Assert.Equal(sun, CameraTouchManager.cameraPoint);
        Assert.True(Momentum().magnitude < 1f, "no shift");
        RunUntil(() => Near(t.position, start + sun - centre, 0.01f), 10f);
        Assert.True(Vector3.Angle(t.forward, sun - t.position) < 0.1f, "looks at the largest mass");
    }

    /// <summary>
    /// Turns the options toggle on, enters selection mode and taps the planet. The tap must turn
    /// the toggle off and open the dialog.
    /// </summary>
    void OpenOptions(Planet planet)
    {
        optionsToggle.isOn = true;
        menu.enterSinglePlanetOptionsSelectionMode(true);
        Tap(Location(planet));
        Assert.False(optionsToggle.isOn);
        Assert.True(optionsDialog.activeSelf);
    }

    const string Dialog = "/Canvas/Menu/SinglePlanetOptionsDialog/";

    [Fact]
    public void TheTouchedPlanetsOptionsSetItsTrailAndSkinAndTheCameraFollowsIt()
    {
        StartGameToMain();
        StartGameScene();
        menu.optionsMenuSelectionChanged(true);
        Planet a = PlanetsModel.planets[2], b = PlanetsModel.planets[3];
        OpenOptions(a);
        Assert.Equal("select planet for extra options", toast.text);
        // The slider's change event should set the trail time to 5 on both the planet's data and
        // its TrailRenderer.
        Utils.findSlider(Dialog + "TrailSizeSlider").value = 5f;
        Assert.Equal(5f, a.Data.TrailTime);
        Assert.Equal(5f, a.GetComponent<TrailRenderer>().time);

        // The change type button opens the skin list, named by skin id. Picking PLANET_3 sets the
        // material id, the second material's name and the dialog's image, and closes the list.
        Utils.findButton(Dialog + "ChangePlanetTypeButton").onClick.Invoke();
        StandIn.Step(Frame);
        Utils.findButton(Dialog + "PlanetTypesScrollFrame/VisibleRect/Scrollable/PLANET_3").onClick.Invoke();
        StandIn.Step(Frame);
        Assert.Equal("PLANET_3", a.Data.MaterialId);
        Assert.Equal("PLANET_3", a.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterials[1].name);
        Assert.Equal("PLANET_3", Utils.findImage(Dialog + "ChangePlanetTypeImage").sprite.name);
        Assert.Null(GameObject.Find(Dialog + "PlanetTypesScrollFrame"));

        OpenOptions(b);
        // Opening the dialog for b leaves a's trail time as it was.
        Assert.Equal(5f, a.Data.TrailTime);
        // Following b closes the dialog. Over a second the camera stays within 10 percent of its
        // distance to b, with the camera point on b, looking at it.
        Utils.findButton(Dialog + "FollowPlanetButton").onClick.Invoke();
        Assert.False(optionsDialog.activeSelf);
        StandIn.Step(Frame);
        float distance = (cam.transform.position - Location(b)).magnitude;
        StandIn.Run(1f);
        Assert.InRange((cam.transform.position - Location(b)).magnitude, 0.9f * distance, 1.1f * distance);
        Assert.Equal(Location(b), CameraTouchManager.cameraPoint);
        Assert.True(Vector3.Angle(cam.transform.forward, Location(b) - cam.transform.position) < 0.1f, "looks at the followed planet");

        // Paused, a planet added with no drag stands still; following it keeps the camera in place.
        elements.PauseButtonToggle.isOn = true;
        elements.AddOrbitNoneToggle.isOn = true;
        menu.addMenuSelectionChanged(true);
        // A drag that starts and ends at the same point gives the new planet no speed.
        Drag(new Vector2(300, 600), new Vector2(300, 600));
        Planet still = PlanetsModel.planets.Last();
        menu.optionsMenuSelectionChanged(true);
        OpenOptions(still);
        Utils.findButton(Dialog + "FollowPlanetButton").onClick.Invoke();
        Vector3 position = cam.transform.position;
        StandIn.Run(0.5f);
        Assert.Equal(position, cam.transform.position);

        OpenOptions(a);
        // Reopening a's dialog should show the trail time stored earlier.
        Assert.Equal(5f, Utils.findSlider(Dialog + "TrailSizeSlider").value);
        Utils.findButton(Dialog + "ChangePlanetTypeButton").onClick.Invoke();
        StandIn.Step(Frame);
        // The premium skin shows a LockImage and PLANET_1 does not. Picking the locked skin opens
        // the shop at its skins tab.
        Assert.NotNull(GameObject.Find(Dialog + "PlanetTypesScrollFrame/VisibleRect/Scrollable/texture_premium_1/LockImage"));
        Assert.Null(GameObject.Find(Dialog + "PlanetTypesScrollFrame/VisibleRect/Scrollable/PLANET_1/LockImage"));
        Utils.findButton(Dialog + "PlanetTypesScrollFrame/VisibleRect/Scrollable/texture_premium_1").onClick.Invoke();
        RunUntil(() => Scene == CoreConstants.SCENE_SHOP, 1f);
        Assert.Equal(CoreConstants.SCENE_SHOP_SKINS_TAB, Navigation.LOADED_SCENE_DATA);
    }

    /// <summary>
    /// Runs the change, lets one frame pass, then returns the toast text.
    /// </summary>
    string Shown(System.Action change)
    {
        change();
        StandIn.Step(Frame);
        return toast.text;
    }

    [Fact]
    public void TheGameMenusSetTheActiveMenuAndStoreAndApplyEachSettingWithItsToast()
    {
        StartGameToMain();
        StartGameScene();
        menu.rotateMenuSelectionChanged(true);
        Assert.True(MenuManager.isRotateMenuActive());
        menu.rotateMenuSelectionChanged(false);
        Assert.True(MenuManager.isNoMenuActive());

        Assert.Equal("pause", Shown(() => elements.PauseButtonToggle.isOn = true));
        Assert.True(PlanetsModel.IsPaused);
        // The pause value is stored as "True".
        Assert.Equal("True", ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_PAUSE_ID));
        Assert.Equal("resume", Shown(() => elements.PauseButtonToggle.isOn = false));
        Assert.True(toast.GetComponent<CanvasGroup>().alpha > 0f);

        Assert.Equal("hide planet traces", Shown(() => elements.TrailsOnOffToggle.isOn = false));
        Assert.All(PlanetsModel.planets, p => Assert.Equal(0f, p.GetComponent<TrailRenderer>().time));
        Assert.Equal("show planet traces", Shown(() => elements.TrailsOnOffToggle.isOn = true));
        Assert.All(PlanetsModel.planets, p => Assert.True(p.GetComponent<TrailRenderer>().time > 0f));

        // An animation speed of 0 is stored as "0", and the planets no longer move.
        Assert.Equal("animation speed updated", Shown(() => elements.AnimationSpeedSlider.value = 0f));
        Assert.Equal("0", ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_ANIMATION_SPEED_ID));
        Vector3[] before = PlanetsModel.planets.Select(Location).ToArray();
        StandIn.Run(0.5f);
        Assert.Equal(before, PlanetsModel.planets.Select(Location).ToArray());

        elements.AddOrbitClosestToggle.isOn = true;
        Assert.True(UserDataUtils.isOrbitClosestPlanetEnabled());

        // The panel starts hidden, inactive, transparent and not interactable.
        CanvasGroup panel = Ui<CanvasGroup>("Panel", GameObject.Find("Canvas").transform);
        panel.alpha = 0f;
        panel.interactable = false;
        panel.gameObject.SetActive(false);
        Toggle show = Ui<Toggle>("ShowPanel", GameObject.Find("Canvas").transform);
        // A new toggle is on by default in the stub UI, so this call shows the panel.
        show.gameObject.AddComponent<ShowHideMenu>().performToggleShowHide(panel);
        RunUntil(() => panel.interactable && panel.alpha >= 1f, 1f);
        Assert.True(panel.gameObject.activeSelf);
        // Turning the toggle off starts hiding the panel; one frame later it is turned back on.
        show.isOn = false;
        show.GetComponent<ShowHideMenu>().performToggleShowHide(panel);
        StandIn.Step(Frame);
        // Toggled back on while hiding, the panel shows fully and stays.
        show.isOn = true;
        show.GetComponent<ShowHideMenu>().performToggleShowHide(panel);
        RunUntil(() => panel.interactable && panel.alpha >= 1f, 1f);
        StandIn.Run(0.5f);
        Assert.True(panel.gameObject.activeSelf);
        show.isOn = false;
        show.GetComponent<ShowHideMenu>().performToggleShowHide(panel);
        RunUntil(() => !panel.gameObject.activeSelf, 1f);
    }

    [Fact]
    public void TheMenuFadesOutAndInOnTouchAndEscapeSavesTheSystemForTheNextVisit()
    {
        StartGameToMain();
        StartGameScene();
        CanvasGroup group = GameObject.Find("/Canvas/Menu").GetComponent<CanvasGroup>();
        // With no touch for seven seconds the menu is still fully visible.
        StandIn.Run(7f);
        Assert.Equal(1f, group.alpha);
        // Each fade takes its two seconds: halfway after one.
        StandIn.Run(2f);
        Assert.InRange(group.alpha, 0.3f, 0.7f);
        RunUntil(() => group.alpha <= 0f && !group.interactable, 3f);
        // A touch while the menu is hidden brings it halfway back after one second and fully back
        // later.
        StandIn.SetTouches(At(new Vector2(640, 100), TouchPhase.Began)); StandIn.Step(Frame);
        StandIn.SetTouches();
        StandIn.Run(1f);
        Assert.InRange(group.alpha, 0.3f, 0.7f);
        RunUntil(() => group.alpha >= 1f && group.interactable, 3f);

        menu.addMenuSelectionChanged(true);
        Drag(new Vector2(300, 600), new Vector2(310, 600));
        StandIn.PressKey(KeyCode.Escape);
        RunUntil(() => Scene == CoreConstants.SCENE_MAIN_MENU, 1f);
        // Escape saves six planets, one of them added by hand.
        SaveGameData saved = (SaveGameData)ModuleGameDataManager.getGameSpecificData();
        Assert.Equal(6, saved.PlanetsData.Count);
        Assert.Equal(1, PlanetsModel.getNumberOfUsedCustomPlanetsInSystem(saved));

        StartGameScene();
        Assert.Equal(6, PlanetsModel.planets.Count);
        Assert.Equal("1/5", usedText.text);
        // After reloading the system, the mean of the six planet locations lies within 100 units
        // of the origin.
        Vector3 mean = PlanetsModel.planets.Aggregate(Vector3.zero, (sum, p) => sum + Location(p)) / 6;
        Assert.True(mean.magnitude < 100f, "centred");
    }

    [Fact]
    public void BillboardsFaceTheCameraTheBackgroundFillsTheViewImagesFadeInAndTextsTakeTheirColours()
    {
        // The camera sits at z = -10, tagged so Camera.main finds it; the billboard at (5,0,10)
        // must turn to face it.
        new GameObject("Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);
        Transform billboard = new GameObject("Billboard", typeof(CameraFacingBillboard)).transform;
        billboard.position = new Vector3(5, 0, 10);
        GameObject background = new GameObject("Background");
        background.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(200, 100), new Rect(0, 0, 200, 100), Vector2.zero);
        background.AddComponent<BackgroundScaler>();
        Animator loading = new GameObject("LoadingText", typeof(Animator)).GetComponent<Animator>();
        Image[] images = { Ui<Image>("A", NewCanvas().transform), Ui<Image>("B", GameObject.Find("Canvas").transform) };
        foreach (Image image in images)
        {
            image.color = new Color(1, 1, 1, 0);
            image.gameObject.AddComponent<AppearScript>().loadingTextAnimator = loading;
        }
        GameConfigConstants.DefaultTextColor = Color.red;
        GameConfigConstants.DefaultTextColorDialogs = Color.green;
        Text text = new GameObject("Text", typeof(Text), typeof(TextManager)).GetComponent<Text>();
        Text dialog = new GameObject("Dialog", typeof(Text), typeof(TextManagerDialogs)).GetComponent<Text>();
        Text button = new GameObject("Button", typeof(Text), typeof(TextManagerDialogsButtons)).GetComponent<Text>();

        StandIn.Step(Frame);
        Assert.True(Vector3.Angle(billboard.forward, new Vector3(0, 0, -10) - billboard.position) < 0.01f, "faces the camera");
        // Seen from 10 units away with a 30 degree half angle, the view is 2·10·tan 30° ≈ 11.547
        // high. At 1280 by 720 it is ≈ 20.53 wide, and the background must fill it.
        float height = 2 * 10 * Mathf.Tan(30 * Mathf.Deg2Rad);
        Assert.Equal(height * 1280 / 720, background.GetComponent<SpriteRenderer>().bounds.size.x, 3);
        Assert.Equal(height, background.GetComponent<SpriteRenderer>().bounds.size.y, 3);
        Assert.Equal(Color.red, text.color);
        Assert.Equal(Color.green, dialog.color);
        // Button texts take this fixed colour rather than the dialog default set above.
        Assert.Equal(new Color(0f, 15f / 255f, 100f / 255f, 1f), button.color);

        // Both images start transparent. After four seconds they are opaque, and the loading
        // animator has been triggered with "isLoading" exactly once.
        Assert.Empty(loading.triggers);
        StandIn.Run(4f);
        Assert.All(images, image => Assert.Equal(1f, image.color.a));
        Assert.Equal(new[] { "isLoading" }, loading.triggers);
    }
}
