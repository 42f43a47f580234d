/*
 * MonoBehaviour for one simulated body. init stores its PlanetData, builds a child visual from the
 * material id, then sets the trail, scale, position and light, and may play a collision flash.
 * Update spins the object by rotationVector scaled by frame time. Trigger contacts with other
 * Planet objects are passed to PlanetsModel. updatePlanetUi replaces every child, so the light
 * init looks up comes from the freshly built visual.
 */
using System;
using System.Collections;
using UnityEngine;

public class Planet : MonoBehaviour
{
    /// <summary>
    /// Trail lifetime in seconds, used when the stored trail time reaches the configured maximum
    /// length.
    /// </summary>
    private const float PLANET_TRAIL_MAX = 5000;
    /// <summary>
    /// Trail times below this value get the comet-like width profile when that user option is on.
    /// </summary>
    private const float PLANET_TRAIL_DYNAMIC_LIMIT = 5;
    private const float PLANET_TRAIL_REGULAR_WIDTH = 25;
    private const float COLLISION_FLASH_EXPAND_FACTOR = 3f;
    private const float COLLISION_FLASH_REDUCE_FACTOR = 0.2f;
    private const float PLANET_ROTATION_SPEED_FACTOR = 20f;
    private const float ASTEROID_ROTATION_SPEED_FACTOR = 35f;

    public PlanetData Data;

    private Vector3 rotationVector = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        TrailRenderer trail = gameObject.GetComponent<TrailRenderer>();
        if (trail != null) {
            trail.Clear();
        }
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.Rotate(new Vector3(rotationVector.x * Time.deltaTime,
                                                rotationVector.y * Time.deltaTime,
                                                rotationVector.z * Time.deltaTime));
    }

    /// <summary>
    /// Builds PlanetData, whose constructor supplies defaults for a zero scale or a null material
    /// id, then hands off to the other overload.
    /// </summary>
    public void init(float mass,
                     Vector3 locationVector,
                     Vector3 speedVector,
                     Vector3 scaleVector,
                     float trailTime,
                     bool isManuallyAdded,
                     bool flash,
                     string materialId) {
        PlanetData data = new PlanetData(mass, locationVector, speedVector, scaleVector, trailTime, isManuallyAdded, materialId);
        init(data, flash);
    }

    public void init(PlanetData data, bool flash) {
        Data = data;
        GameObject planetUi = updatePlanetUi(data.MaterialId);
        // Trails are set up from Data.Scale, so this call does not depend on the transform scale
        // assigned just after it.
        showHidePlanetTrails();

        transform.localScale = Data.Scale;
        transform.position = Data.Location;

        Light planetLight = planetUi.GetComponentInChildren<Light>();
        if (planetLight != null) {
            // The three axes are summed and divided by 2, so a uniform scale of 4 gives 6, which
            // is 1.5 times the axis size.
            float averageScale = (Data.Scale.x + Data.Scale.y + Data.Scale.z) / 2;
            // Asteroids, Earth, premium textures and a null id get no glow (range 0), and any
            // other material lights a radius of averageScale. The test uses the requested id,
            // which may differ from the one drawn if that skin is locked.
            if (Data.MaterialId == null
                    || PlanetsMaterials.ASTEROID.Equals(Data.MaterialId)
                    || PlanetsMaterials.EARTH.Equals(Data.MaterialId)
                    || Data.MaterialId.StartsWith(PlanetsMaterials.PLANET_PAYED_TEXTURE_PREFIX)) {
                planetLight.range = 0;
            } else {
                planetLight.range = averageScale;
            }
            // The flash starts at three times averageScale and shrinks toward the range just
            // chosen. For example, an averageScale of 6 starts the flash at 18.
            if (flash && UserDataUtils.showCollisionFlashes()) {
                StartCoroutine(showCollisionFlash(averageScale * COLLISION_FLASH_EXPAND_FACTOR,
                                                  planetLight.range,
                                                  planetLight));
            }
        }
    }

    public GameObject updatePlanetUi(string materialId) {
        Data.MaterialId = materialId;

        // Destroy takes effect at the end of the frame, so childCount does not drop during this
        // loop and the index walk reaches every old child.
        for (int i = 0; i < gameObject.transform.childCount; i++) {
            Transform child = gameObject.transform.GetChild(i);
            if (child != null) {
                GameObject.Destroy(child.gameObject);
            }
        }

        GameObject planetUi = PlanetsMaterials.createPlanetUi(materialId);
        // Parenting with an identity local transform makes the visual take the planet's position,
        // rotation and scale.
        planetUi.transform.parent = gameObject.transform;
        planetUi.transform.localScale = Vector3.one;
        planetUi.transform.localPosition = Vector3.zero;
        planetUi.transform.localRotation = Quaternion.identity;

        updateColorAccordingToMass(planetUi, materialId);

        // Random.value lies in 0..1, so an asteroid turns between -28 and -63 degrees per second
        // on each axis. Other bodies spin only on Y, between -16 and -36.
        if (PlanetsMaterials.ASTEROID.Equals(materialId)) {
            rotationVector = new Vector3((-0.8f - UnityEngine.Random.value) * ASTEROID_ROTATION_SPEED_FACTOR,
                                            (-0.8f - UnityEngine.Random.value) * ASTEROID_ROTATION_SPEED_FACTOR,
                                            (-0.8f - UnityEngine.Random.value) * ASTEROID_ROTATION_SPEED_FACTOR);
        } else {
            rotationVector = new Vector3(0, (-0.8f - UnityEngine.Random.value) * PLANET_ROTATION_SPEED_FACTOR, 0);
        }

        return planetUi;
    }

    IEnumerator showCollisionFlash(float initialRange, float targetRange, Light light) { 
        light.range = initialRange;
        while (light.range > targetRange) {
            // Each frame closes 20% of the gap to the target. Going from 12 toward 3, the range
            // reads 12, 10.2, 8.76 and so on.
            light.range = Mathf.Lerp(light.range, targetRange, COLLISION_FLASH_REDUCE_FACTOR);
            yield return null;
        }
    }

    void updateColorAccordingToMass(GameObject planetUi, string materialId) {
        // One colour taken from the mass always tints the trail and any light, and tints the mesh
        // only for materials that support colouring.
        Color planetColor = PlanetsModel.getDefaultColorForMass(Data.Mass);

        TrailRenderer trail = gameObject.GetComponent<TrailRenderer>();
        if (trail != null) {
            trail.material.color = planetColor;
        }

        if (PlanetsMaterials.isPlanetColorSupported(materialId)) {
            MeshRenderer renderer = planetUi.GetComponent<MeshRenderer>();
            if (renderer != null) {
                renderer.material.color = planetColor;
            }
        }

        Light light = planetUi.GetComponentInChildren<Light>();
        if (light != null) {
            light.color = planetColor;
        }
    }

    /// <summary>
    /// Only contacts with another Planet are reported. Each of the two bodies gets its own trigger
    /// event, so registerCollision can be called once from each side.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        Planet otherPlanet = other.gameObject.GetComponent<Planet>();
        if (otherPlanet != null) {
            PlanetsModel.registerCollision(this, otherPlanet);
        }
    }

    public void showHidePlanetTrails() {
        TrailRenderer trail = gameObject.GetComponent<TrailRenderer>();
        if (trail != null) {
            if (UserDataUtils.showPlanetsTrails()) {
                // A trail time at or above the configured maximum is replaced by PLANET_TRAIL_MAX.
                // When trails are hidden the time is 0, which is also below the dynamic limit.
                if (Data.TrailTime >= GameConfigConstants.USER_DATA_PLANET_TRAILS_MAX_LENGTH) {
                    trail.time = PLANET_TRAIL_MAX;
                } else {
                    trail.time = Data.TrailTime;
                }
            } else {
                trail.time = 0;
            }

            if (trail.time < PLANET_TRAIL_DYNAMIC_LIMIT && UserDataUtils.cometLikeShortTrails()) {
                // Example: a scale of 8 on each axis gives a start width of (8+8+8)/4 = 6 at the
                // head and 25 at the tail.
                trail.startWidth = (Data.Scale.x + Data.Scale.y + Data.Scale.z) / 4;
                trail.endWidth = PLANET_TRAIL_REGULAR_WIDTH;
            } else {
                trail.startWidth = PLANET_TRAIL_REGULAR_WIDTH;
                trail.endWidth = PLANET_TRAIL_REGULAR_WIDTH;
            }
        }
    }

}
