/*
 * Maps material ids to planet visuals. Awake copies the inspector prefabs into static tables and
 * builds allSkins, so the static methods work only after an instance has woken. createPlanetUi
 * swaps a null or locked id for the default free material. It then uses a free prefab or a paid
 * prefab, a premium texture on a shared prefab, or else the plain prefab with a material loaded
 * from Resources.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlanetsMaterials : MonoBehaviour
{

    /// <summary>
    /// Both tables are keyed by material id, static, and cleared in Awake, so a newer instance
    /// replaces the entries.
    /// </summary>
    private static Dictionary<string, GameObject> planetPrefabsFree = new Dictionary<string, GameObject>();
    private static Dictionary<string, GameObject> planetPrefabsPayed = new Dictionary<string, GameObject>();

    public static List<string> allSkins = new List<string>();

    public static string EARTH = GameConfigConstants.SHOP_ITEM_EARTH_TEXTURE;
    public const string SUN = "SUN";
    public const string ASTEROID = "ASTEROID";
    public const string BLACK_HOLE = "BLACK_HOLE";
    public const string PLANET_PAYED_TEXTURE_PREFIX = "texture_premium_";

    private const string PLANET_FREE_MATERIAL_PREFIX = "PLANET_";
    private const string SKYBOX_MATERIAL_PREFIX = "market_item_skybox";

    // Objects displayed in canvas
    public GameObject planetPrefabPlain;
    public GameObject planetPrefabAsteroid;
    public GameObject planetPrefabSun;
    public GameObject planetPrefabEarth;
    public GameObject planetPrefabPayedTexture;

    private static GameObject planetPrefabPlainStatic;
    private static GameObject planetPrefabPayedTextureStatic;

    void Awake() {
        planetPrefabsFree.Clear();
        planetPrefabsFree.Add(ASTEROID, planetPrefabAsteroid);
        planetPrefabsFree.Add(SUN, planetPrefabSun);

        planetPrefabsPayed.Clear();
        planetPrefabsPayed.Add(EARTH, planetPrefabEarth);

        planetPrefabPlainStatic = planetPrefabPlain;
        planetPrefabPayedTextureStatic = planetPrefabPayedTexture;

        allSkins.Clear();
        // allSkins order is premium textures 1..N, Earth, free PLANET_ materials 1..M, then
        // ASTEROID, and SUN is not listed. With 2 premium and 3 free skins it reads
        // texture_premium_1, texture_premium_2, Earth, PLANET_1, PLANET_2, PLANET_3, ASTEROID.
        for (int i = 1; i <= GameConfigConstants.PlanetSkinsPayedTextures; i++) {
            allSkins.Add(PLANET_PAYED_TEXTURE_PREFIX + i);
        }
        allSkins.Add(EARTH);
        for (int i = 1; i <= GameConfigConstants.PlanetSkinsFree; i++) {
            allSkins.Add(PLANET_FREE_MATERIAL_PREFIX + i);
        }
        allSkins.Add(ASTEROID);
    }

    public static string getRandomPlanetMaterialId() {
        // Integer Random.Range excludes its upper bound, so the +1 makes the last free skin
        // reachable: with 3 free skins it returns PLANET_1 to PLANET_3.
        int selectedId = UnityEngine.Random.Range(1, GameConfigConstants.PlanetSkinsFree + 1);
        return PLANET_FREE_MATERIAL_PREFIX + selectedId;
    }

    private static string getDefaultMaterialId() {
        return PLANET_FREE_MATERIAL_PREFIX + "1";
    }

    public static GameObject createPlanetUi(string materialId) {
        string materialIdToUse = materialId;

        if (!isSkinUnlocked(materialIdToUse)) {
            materialIdToUse = getDefaultMaterialId();
        }

        // Free prefab ids (ASTEROID, SUN) are checked first, then paid prefabs, then the premium
        // prefix. Anything left over falls to the plain prefab.
        if (planetPrefabsFree.ContainsKey(materialIdToUse)) {
            return Instantiate(planetPrefabsFree[materialIdToUse]);
        } else if (planetPrefabsPayed.ContainsKey(materialIdToUse)) {
            return Instantiate(planetPrefabsPayed[materialIdToUse]);
        } else if (materialIdToUse.StartsWith(PLANET_PAYED_TEXTURE_PREFIX)) {
            GameObject uiObject = Instantiate(planetPrefabPayedTextureStatic);
            MeshRenderer renderer = uiObject.GetComponent<MeshRenderer>();
            if (renderer != null) {
                renderer.material.mainTexture
                    = loadGameSpecificTexture(materialIdToUse);
            }
            return uiObject;
        } else {
            GameObject uiObject = Instantiate(planetPrefabPlainStatic);

            // If the requested material cannot be loaded, PLANET_1 is tried instead.
            // Renderer.materials returns a copy, so slot 1 is changed in that array and the array
            // is assigned back. Renderers with fewer than two materials are left unchanged.
            Material materialToUse = loadGameSpecificMaterial(materialIdToUse);
            if (materialToUse == null) {
                materialToUse = loadGameSpecificMaterial(getDefaultMaterialId());
            }

            if (materialToUse != null) {
                MeshRenderer renderer = uiObject.GetComponent<MeshRenderer>();
                if (renderer != null
                        && renderer.materials.Length > 1) {
                    Material[] updatedMaterials = renderer.materials;
                    updatedMaterials[1] = materialToUse;
                    renderer.materials = updatedMaterials;
                }
            }
            return uiObject;
        }
    }

    /// <summary>
    /// Null, Earth and premium-texture ids keep their own look and are not tinted by mass.
    /// </summary>
    public static bool isPlanetColorSupported(string materialId) {
        if (materialId == null || EARTH.Equals(materialId)
                || materialId.StartsWith(PLANET_PAYED_TEXTURE_PREFIX)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Ids in the free table or starting with PLANET_ count as unlocked without a shop check.
    /// Everything else, including Earth and premium textures, is decided by ModuleGameDataManager.
    /// </summary>
    public static bool isSkinUnlocked(string skinId) {
        if(skinId == null) {
            return false;
        }

        // free skins:
        if (planetPrefabsFree.ContainsKey(skinId) 
                || skinId.StartsWith(PLANET_FREE_MATERIAL_PREFIX)) {
            return true;
        }

        // payed skins:
        return ModuleGameDataManager.isItemUnlocked(skinId);
    }

    public static Sprite getSkinSpriteForId(string skinId) {
        return Utils.loadImage(CoreConstants.GAME_CONFIG_IMAGES_PATH
                                   + skinId, null);
    }

    /// <summary>
    /// The path is relative to a Resources folder, and a missing asset gives null. Callers rely on
    /// that null to fall back to a default.
    /// </summary>
    public static Material loadGameSpecificMaterial(string name)
    {
        return (Material)Resources.Load("GameOnly/Scenes/GameScene/Materials/" + name);
    }

    public static Texture loadGameSpecificTexture(string name)
    {
        return (Texture)Resources.Load("GameOnly/Scenes/GameScene/Images/" + name);
    }

    /// <summary>
    /// Falls back to the configured default skin when no material exists for the id, and that
    /// default can itself be null.
    /// </summary>
    public static Material getSkyboxMaterial(string skyboxId)
    {
        Material skyboxMaterial = loadGameSpecificMaterial(skyboxId);
        if (skyboxMaterial == null) {
            skyboxMaterial = loadGameSpecificMaterial(GameConfigConstants.SkinsDefaultSkinId);
        }
        return skyboxMaterial;
    }

}
