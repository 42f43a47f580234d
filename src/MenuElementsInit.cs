/*
 * Loads the simulation menu's toggles and speed slider from stored user settings, then reacts
 * after a setting changes by pushing the new value into PlanetsModel and showing a toast. Start
 * calls the init helpers inherited from UserDataControlls, and sets the static MenuInInit to true
 * before them and back to false after them. performSettingUpdatePostAction is the override that
 * handles a changed setting, chosen by its user data id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuElementsInit : UserDataControlls
{

  public Toggle PauseButtonToggle;
  public Toggle Camera2DToggle;
  public Toggle Camera3DToggle;
  public Toggle AddOrbitBiggestToggle;
  public Toggle AddOrbitClosestToggle;
  public Toggle AddOrbitNoneToggle;
  public Toggle TrailsOnOffToggle;
  public Slider AnimationSpeedSlider;
  public Toggle asteroidsBeltToggle;

  public Image asteroidsBeltCheckImage;
  public Sprite asteroidsBeltButtonLocked;
  public Sprite asteroidsBeltButtonUnlocked;

  /// <summary>
  /// Static, so one flag is shared by every instance. It is raised at the first statement of Start
  /// and lowered at its last.
  /// </summary>
  public static bool MenuInInit = false;

  // Use this for initialization
  void Start()
  {
    MenuInInit = true;
    initSingleToogle(PauseButtonToggle, UserDataUtils.isPaused(), GameConfigConstants.USER_DATA_PAUSE_ID);

    // The 2D and 3D toggles share the USER_DATA_PLANETS_ADD_IN_2D_ID key and are given opposite
    // selected states, with the values "true" and "false", so exactly one of them starts selected.
    initRadioToogle(Camera2DToggle, UserDataUtils.addPlanetsIn2D(), "true", 
                    GameConfigConstants.USER_DATA_PLANETS_ADD_IN_2D_ID);
    initRadioToogle(Camera3DToggle, !UserDataUtils.addPlanetsIn2D(), "false",
                    GameConfigConstants.USER_DATA_PLANETS_ADD_IN_2D_ID);

    // The three orbit-mode toggles share USER_DATA_PLANETS_ORBIT_MODE_ID, each with its own mode
    // constant. Which one starts selected depends on the three separate UserDataUtils checks.
    initRadioToogle(AddOrbitBiggestToggle, UserDataUtils.isOrbitLargestMassEnabled(),
                    GameConfigConstants.USER_DATA_PLANETS_ORBIT_LARGEST_MASS,
                    GameConfigConstants.USER_DATA_PLANETS_ORBIT_MODE_ID);
    initRadioToogle(AddOrbitClosestToggle, UserDataUtils.isOrbitClosestPlanetEnabled(),
                     GameConfigConstants.USER_DATA_PLANETS_ORBIT_CLOSEST,
                    GameConfigConstants.USER_DATA_PLANETS_ORBIT_MODE_ID);
    initRadioToogle(AddOrbitNoneToggle, UserDataUtils.isOrbitNoneEnabled(),
                     GameConfigConstants.USER_DATA_PLANETS_ORBIT_NONE,
                    GameConfigConstants.USER_DATA_PLANETS_ORBIT_MODE_ID);

    initSingleToogle(TrailsOnOffToggle, UserDataUtils.showPlanetsTrails(), GameConfigConstants.USER_DATA_SHOW_PLANETS_TRAILS_ID);

    initSlider(AnimationSpeedSlider, UserDataUtils.getAnimationSpeed(), GameConfigConstants.USER_DATA_ANIMATION_SPEED_ID);

    // The asteroid belt toggle is optional, and when it is absent no sprite is touched.
    // asteroidsBeltCheckImage is not null-checked, so it must be assigned whenever the toggle is.
    if(asteroidsBeltToggle != null) {
        if (ModuleGameDataManager.isItemUnlocked(GameConfigConstants.SHOP_ITEM_ASTEROIDS_CLOUD)) {
            asteroidsBeltCheckImage.sprite = asteroidsBeltButtonUnlocked;
            asteroidsBeltToggle.image.sprite = asteroidsBeltButtonUnlocked;
        } else {
            asteroidsBeltCheckImage.sprite = asteroidsBeltButtonLocked;
            asteroidsBeltToggle.image.sprite = asteroidsBeltButtonLocked;
            // A listener is attached only while the shop item is locked. Selecting the toggle then
            // opens the energy shop, and deselecting it does nothing.
            asteroidsBeltToggle.onValueChanged.AddListener((bool selected) => {
                if (selected) {
                    Navigation.navigateToShopEnergy();
                }
            });
        }
    }

    MenuInInit = false;
  }

  /// <summary>
  /// Ids other than pause, animation speed and trails fall through with no effect. Each branch
  /// re-reads the stored value through UserDataUtils instead of receiving it as an argument.
  /// </summary>
  protected override void performSettingUpdatePostAction(string userDataId)
  {
    if (GameConfigConstants.USER_DATA_PAUSE_ID.Equals(userDataId)) {
        PlanetsModel.IsPaused = UserDataUtils.isPaused();
        if (PlanetsModel.IsPaused) {
            ToastMessagesManager.setTextToDisplay("pause");
        } else {
            ToastMessagesManager.setTextToDisplay("resume");
        }
    } else if (GameConfigConstants.USER_DATA_ANIMATION_SPEED_ID.Equals(userDataId)) {
        PlanetsModel.updateAnimationSpeed();
        ToastMessagesManager.setTextToDisplay("animation speed updated");
    } else if (GameConfigConstants.USER_DATA_SHOW_PLANETS_TRAILS_ID.Equals(userDataId)) {
        // The model updates the trails first, and the toast text is then picked from the stored
        // flag.
        PlanetsModel.showHidePlanetsTrails();
        if (UserDataUtils.showPlanetsTrails()) {
            ToastMessagesManager.setTextToDisplay("show planet traces");
        } else {
            ToastMessagesManager.setTextToDisplay("hide planet traces");
        }
    }
  }

}
