/*
 * Connects the settings screen's sliders and toggles to stored user data: at start each control is
 * found by its object name, given its range and current value, and set to write back on every
 * change through the base class helpers. Changes are written as they happen, and only music
 * volume, sound volume and keep-screen-on are applied at once through the post-action hook; other
 * settings are only stored. Saving plays a click, calls saveGameData and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SettingsController : UserDataControlls {

    void Start() {
        initSlider("BackgroundMusicVolumeSlider", ModuleGameDataManager.getBackgroundMusicVolume(), ModuleGameDataManager.USER_DATA_BACKGROUND_MUSIC_VOLUME_ID);
        initSlider("SoundEffectsVolumeSlider", ModuleGameDataManager.getSoundEffectsVolume(), ModuleGameDataManager.USER_DATA_SOUND_EFFECTS_VOLUME_ID);

        // The trail length slider runs from 0 to the maximum length plus one.
        initSlider("PlanetTrailsLengthSlider", 0, GameConfigConstants.USER_DATA_PLANET_TRAILS_MAX_LENGTH + 1, UserDataUtils.getPlanetTrailLength(), GameConfigConstants.USER_DATA_PLANET_TRAILS_LENGTH_ID);
        initSingleToogle("CometTrailsToggle", UserDataUtils.cometLikeShortTrails(), GameConfigConstants.USER_DATA_COMET_LIKE_SHORT_TRAILS_ID);

        initSlider("AsteroidsBeltSizeSlider", 10, 500, UserDataUtils.getAsteroidsBeltSize(), GameConfigConstants.USER_DATA_ASTEROIDS_BELT_SIZE_ID);
        initSlider("AsteroidsBeltDiffusionSlider", 0, 100, UserDataUtils.getAsteroidsBeltDiffusion(), GameConfigConstants.USER_DATA_ASTEROIDS_BELT_DIFFUSION_ID);

        initSingleToogle("ShowCollisionFlashesToggle", UserDataUtils.showCollisionFlashes(), GameConfigConstants.USER_DATA_SHOW_COLLISION_FLASHES_ID);
        initSlider("MenuFadeOutDelaySlider", 1, 20, UserDataUtils.getMenuFadeOutDelay(), GameConfigConstants.USER_DATA_MENU_FADE_OUT_DELAY_ID);
        initSlider("HintsTextsDurationSlider", 0, 4, UserDataUtils.getHintsTextsDuration(), GameConfigConstants.USER_DATA_HINTS_TEXTS_DURATION_ID);

        // Both engine toggles write to the same id: the selected one writes "true" or "false".
        initRadioToogle("GravityEngineRealisticToggle", UserDataUtils.useRealisticEngine(), "true", GameConfigConstants.USER_DATA_USE_REALISTIC_ENGINE_ID);
        initRadioToogle("GravityEngineNiceToggle", !UserDataUtils.useRealisticEngine(), "false", GameConfigConstants.USER_DATA_USE_REALISTIC_ENGINE_ID);

        initSlider("TouchSensitivitySlider", 0.5f, 8, UserDataUtils.getTouchSensitivity(), GameConfigConstants.USER_DATA_TOUCH_SENSITIVITY_ID);
        initSingleToogle("KeepScreenOnToggle", ModuleGameDataManager.keepScreenOn(), ModuleGameDataManager.USER_DATA_KEEP_SCREEN_ON_ID);
    }

    public void saveSettings() {
        AudioManagerSingleton.Instance.playSoundButtonClick();
        ModuleGameDataManager.saveGameData();
        // Destroying the object closes the settings screen; each value was already written when it
        // was changed.
        Destroy(gameObject);
    }

    /// <summary>
    /// Called after any control writes its value; ids other than these three need nothing applied
    /// at once.
    /// </summary>
    protected override void performSettingUpdatePostAction(string userDataId) {
        if (ModuleGameDataManager.USER_DATA_BACKGROUND_MUSIC_VOLUME_ID.Equals(userDataId)) {
            AudioManagerSingleton.Instance.setBackgroundMusicVolume(ModuleGameDataManager.getBackgroundMusicVolume());
        } else if (ModuleGameDataManager.USER_DATA_SOUND_EFFECTS_VOLUME_ID.Equals(userDataId)) {
            AudioManagerSingleton.Instance.setSoundEffectsVolume(ModuleGameDataManager.getSoundEffectsVolume());
        } else if (ModuleGameDataManager.USER_DATA_KEEP_SCREEN_ON_ID.Equals(userDataId)) {
            Utils.applyScreenKeepAliveMode();
        }
    }

    public void switchPlayer() {
        Navigation.navigateToSplashScreen();
    }
}
