/*
 * Keeps menu state in static fields: the active menu, the chosen planet index for adding, and the
 * single-planet options toggle and dialog. Making a menu active rescales tagged help objects, so
 * only that menu's help shows, and only while ShowHelpItems is on. Showing options for a planet
 * consumes the toggle's on state and opens and fills the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager
{

    public static bool ShowHelpItems = false;

    public static Menu ActiveMenu;
    public static Toggle SinglePlanetOptionsToggle;
    public static GameObject SinglePlanetOptionsDialog;

    public static int planetToAddIndex;
    public static Planet selectedPlanet;

    public static void setActiveMenu(Menu menu) {
        ActiveMenu = menu;
        switchHelpOnOffForActiveMenu();
    }

    public static bool isAddMenuActive() {
        return ActiveMenu == Menu.Add;
    }

    public static bool isRemoveMenuActive() {
        return ActiveMenu == Menu.Remove;
    }

    public static bool isRotateMenuActive() {
        return ActiveMenu == Menu.Rotate;
    }

    public static bool isOptionsMenuActive() {
        return ActiveMenu == Menu.Options;
    }

    public static bool isNoMenuActive() {
        return ActiveMenu == Menu.None;
    }

    /// <summary>
    /// The index is stored as given. isAddingAsteroidsCloudEnabled treats -1 as the asteroid cloud
    /// choice.
    /// </summary>
    public static void planetSelectionChanged(int oneBasedPlanetIndex) {
        planetToAddIndex = oneBasedPlanetIndex;
    }

    public static bool isAddingAsteroidsCloudEnabled() {
        return planetToAddIndex == -1;
    }

    public static bool isSinglePlanetOptionsActive() {
        if (SinglePlanetOptionsToggle != null) {
            return SinglePlanetOptionsToggle.isOn;
        }
        return false;
    }

    /// <summary>
    /// Acts only when the options toggle is on. It switches the toggle off first, so even when the
    /// dialog or its SinglePlanetOptionsInit component is missing, the toggle still ends up off.
    /// </summary>
    public static void showOptionsForPlanet(Planet planet) {
        if(SinglePlanetOptionsToggle == null) {
            return;
        }
        if(SinglePlanetOptionsToggle.isOn) {
            SinglePlanetOptionsToggle.isOn = false;
            if (SinglePlanetOptionsDialog != null && SinglePlanetOptionsDialog.gameObject != null) {
                SinglePlanetOptionsInit init 
                    = SinglePlanetOptionsDialog.GetComponent<SinglePlanetOptionsInit>();
                if (init != null) {
                    SinglePlanetOptionsDialog.gameObject.SetActive(true);
                    init.initOptionsForPlanet(planet);
                }
            }
        }
    }

    /// <summary>
    /// Only the active menu's help objects are updated here. Turning help off also stores
    /// USER_DATA_SHOW_TUTORIAL_ID as "false", while turning it on stores nothing.
    /// </summary>
    public static void switchHelpOnOff(bool showHelp) {
        ShowHelpItems = showHelp;
        switchHelpOnOffForMenu(ActiveMenu, ShowHelpItems);

        if (!showHelp) {
            ModuleGameDataManager.setUserDataValue(
            ModuleGameDataManager.USER_DATA_SHOW_TUTORIAL_ID, "false");
        }
    }

    /// <summary>
    /// Visits every Menu value, so help for the previously active menu is hidden when another menu
    /// becomes active.
    /// </summary>
    private static void switchHelpOnOffForActiveMenu() {
        foreach (Menu menu in Enum.GetValues(typeof(Menu))) {
            if (menu == ActiveMenu) {
                switchHelpOnOffForMenu(menu, ShowHelpItems);
            } else {
                switchHelpOnOffForMenu(menu, false);
            }
        }
    }

    public static void switchHelpOnOffForMenu(Menu menu, bool showHelp) {
        // The tag is "HELP_" plus the upper-cased enum name, e.g. Menu.Rotate gives "HELP_ROTATE"
        // and None gives "HELP_NONE". Unity throws for a tag not defined in the project. Help is
        // hidden by scaling to zero, not by deactivating the object.
        GameObject[] helpItems = GameObject.FindGameObjectsWithTag("HELP_" + menu.ToString().ToUpper());
        if (helpItems != null && helpItems.Length > 0) {
            foreach (GameObject helpItem in helpItems) {
                if (helpItem != null) {
                    if (showHelp) {
                        helpItem.transform.localScale = Vector3.one;
                    } else {
                        helpItem.transform.localScale = Vector3.zero;
                    }
                }
            }
        }
    }

    public enum Menu {
        None,
        Add,
        Remove,
        Rotate,
        Options
    };

}
