/*
 * Typed static accessors for user settings. Each method reads one stored string from
 * ModuleGameDataManager under a key and converts it with Utils.getFloatValue or
 * Utils.getBoolValue, or returns it unchanged. Nothing is cached, so every call reads the store
 * again and a changed setting takes effect on the next call. The three orbit checks each compare
 * the raw orbit mode against one constant. getEquippedSkin uses a key defined on
 * ModuleGameDataManager itself, and its caller SaveGameData handles a null result.
 */
using UnityEngine;

public class UserDataUtils
{
    public static float getPlanetTrailLength()
    {
        string userData = ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_PLANET_TRAILS_LENGTH_ID);
        return Utils.getFloatValue(userData);
    }

    public static bool cometLikeShortTrails()
    {
        string userData = ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_COMET_LIKE_SHORT_TRAILS_ID);
        return Utils.getBoolValue(userData);
    }

    public static int getAsteroidsBeltSize()
    {
        string userData = ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_ASTEROIDS_BELT_SIZE_ID);
        float value = Utils.getFloatValue(userData);
        // The value is stored as a float. Mathf.RoundToInt rounds halves to even, so 2.5 gives 2
        // and 3.5 gives 4.
        return Mathf.RoundToInt(value);
    }

    public static float getAsteroidsBeltDiffusion()
    {
        string userData = ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_ASTEROIDS_BELT_DIFFUSION_ID);
        return Utils.getFloatValue(userData);
    }

    public static float getMenuFadeOutDelay()
    {
        string userData = ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_MENU_FADE_OUT_DELAY_ID);
        return Utils.getFloatValue(userData);
    }

    public static bool showCollisionFlashes()
    {
        string userData = ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_SHOW_COLLISION_FLASHES_ID);
        return Utils.getBoolValue(userData);
    }

    public static float getHintsTextsDuration()
    {
        string userData = ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_HINTS_TEXTS_DURATION_ID);
        // ToastMessagesManager shows no toast when this returns 0.1 or less.
        return Utils.getFloatValue(userData);
    }

    public static bool addPlanetsIn2D()
    {
        string userData = ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_PLANETS_ADD_IN_2D_ID);
        return Utils.getBoolValue(userData);
    }

    public static string getPlanetsOrbitMode()
    {
        // Returned raw because the orbit checks below compare it against string constants.
        return ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_PLANETS_ORBIT_MODE_ID);
    }

    public static bool showPlanetsTrails()
    {
        string userData = ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_SHOW_PLANETS_TRAILS_ID);
        return Utils.getBoolValue(userData);
    }

    public static float getAnimationSpeed()
    {
        string userData = ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_ANIMATION_SPEED_ID);
        return Utils.getFloatValue(userData);
    }

    public static bool isPaused()
    {
        string userData = ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_PAUSE_ID);
        return Utils.getBoolValue(userData);
    }

    public static bool isOrbitLargestMassEnabled()
    {
        // The constant is the receiver, so a null mode gives false rather than an exception. The
        // comparison is ordinal and case-sensitive.
        return GameConfigConstants.USER_DATA_PLANETS_ORBIT_LARGEST_MASS.Equals(getPlanetsOrbitMode());
    }

    public static bool isOrbitClosestPlanetEnabled()
    {
        return GameConfigConstants.USER_DATA_PLANETS_ORBIT_CLOSEST.Equals(getPlanetsOrbitMode());
    }

    public static bool isOrbitNoneEnabled()
    {
        return GameConfigConstants.USER_DATA_PLANETS_ORBIT_NONE.Equals(getPlanetsOrbitMode());
    }

    public static bool useRealisticEngine()
    {
        string userData = ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_USE_REALISTIC_ENGINE_ID);
        return Utils.getBoolValue(userData);
    }

    public static float getTouchSensitivity()
    {
        string userData = ModuleGameDataManager.getUserDataValue(GameConfigConstants.USER_DATA_TOUCH_SENSITIVITY_ID);
        // Read fresh on every call, so callers in per-frame code pay the lookup and conversion
        // cost each time.
        return Utils.getFloatValue(userData);
    }

    public static string getEquippedSkin()
    {
        return ModuleGameDataManager.getUserDataValue(ModuleGameDataManager.USER_DATA_PLAYER_SKIN_ID);
    }
}
