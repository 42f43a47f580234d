/*
 * Scene component that connects UI events to the static MenuManager. Start hands MenuManager the
 * options toggle and dialog, selects planet 1 and applies the forced-help setting. Each menu
 * toggle handler maps selected to its Menu value and deselected to None. It also takes screenshots
 * with the canvas hidden, and saves the current system under a typed name together with an
 * internal screenshot stored under the same name.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuManagerMB : MonoBehaviour
{

    public Toggle singlePlanetOptionsToggle;
    public GameObject singlePlanetOptionsDialog;
    public GameObject saveGamePanel;
    public InputField saveGameNameInputField;

    // Use this for initialization
    void Start()
    {
        MenuManager.SinglePlanetOptionsToggle = singlePlanetOptionsToggle;
        MenuManager.SinglePlanetOptionsDialog = singlePlanetOptionsDialog;
        // Index 1 is the starting add selection, so the asteroid cloud choice (-1) is off at
        // start.
        MenuManager.planetSelectionChanged(1);
        // Uses whatever ActiveMenu holds at this point, since Start does not reset it.
        MenuManager.switchHelpOnOffForMenu(MenuManager.ActiveMenu, Utils.shouldForceShowHelp());
    }

    /// <summary>
    /// Deselection sets None regardless of which menu is currently active. The other three handlers
    /// below behave the same way.
    /// </summary>
    public void addMenuSelectionChanged(bool selected) {
        if(selected) {
            MenuManager.setActiveMenu(MenuManager.Menu.Add);
        } else {
            MenuManager.setActiveMenu(MenuManager.Menu.None);
        }
    }

    public void removeMenuSelectionChanged(bool selected) {
        if (selected) {
            MenuManager.setActiveMenu(MenuManager.Menu.Remove);
        } else {
            MenuManager.setActiveMenu(MenuManager.Menu.None);
        }
    }

    public void rotateMenuSelectionChanged(bool selected) {
        if (selected) {
            MenuManager.setActiveMenu(MenuManager.Menu.Rotate);
        } else {
            MenuManager.setActiveMenu(MenuManager.Menu.None);
        }
    }

    public void optionsMenuSelectionChanged(bool selected) {
        if (selected) {
            MenuManager.setActiveMenu(MenuManager.Menu.Options);
        } else {
            MenuManager.setActiveMenu(MenuManager.Menu.None);
        }
    }

    public void planetSelectionChanged(int oneBasedPlanetIndex) {
        MenuManager.planetSelectionChanged(oneBasedPlanetIndex);
    }

    public void takeScreenshot(Canvas canvas) {
        StartCoroutine(takeScreenshotWithoutUi(canvas, null, "screenshot saved", true));
    }

    public void enterSinglePlanetOptionsSelectionMode(bool toggleSelected) {
        if (toggleSelected) {
            ToastMessagesManager.setTextToDisplay("select planet for extra options");
        }
    }

    /// <summary>
    /// Waits one frame, hides the canvas, then waits until the end of the frame after rendering, so
    /// the capture leaves out the UI. A null file name sends the shot to the gallery; otherwise it
    /// is stored internally under that name. The toast shows only if the capture succeeds. The
    /// canvas is re-enabled either way, and sharing still runs after a failure, in which case it
    /// gets a null file name.
    /// </summary>
    IEnumerator takeScreenshotWithoutUi(Canvas canvas, string screenshotFileName, 
                        string messageWhenDone, bool shareScreenshot) { 
        yield return null;

        if (canvas != null) {
            canvas.enabled = false;
        }

        yield return new WaitForEndOfFrame();

        string fullFileName = null;
        try {
            if (screenshotFileName == null) {
                fullFileName = Utils.takeScreenshotToGallery();
            } else {
                fullFileName = Utils.takeScreenshotInternal(screenshotFileName);
            }
            ToastMessagesManager.setTextToDisplay(messageWhenDone);
        } catch (Exception e) {
            Utils.logError(e);
        }
        if (canvas != null) {
            canvas.enabled = true;
        }

        if (shareScreenshot) {
            Utils.shareContent(GameConfigConstants.ShareScreenshotMessageText, fullFileName,
                this, ModuleGameDataManager.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA);
        }
    }

    /// <summary>
    /// Opens the dialog, then fills the name field with the loaded game's SaveName, but only when
    /// the game-specific data is SaveGameData and the field is empty or blank. Text the user
    /// already typed is kept.
    /// </summary>
    public void displaySaveGameDialog(GameObject dialog) {
        dialog.SetActive(true);

        string defaultSaveName = null;
        object gameData = ModuleGameDataManager.getGameSpecificData();
        if (gameData != null && gameData is SaveGameData) {
            defaultSaveName = ((SaveGameData)gameData).SaveName;
        }
        if (defaultSaveName != null && saveGameNameInputField != null) {
            if (saveGameNameInputField.text == null 
                    || saveGameNameInputField.text.Trim().Length == 0) {
                saveGameNameInputField.text = defaultSaveName;
            }
        }
    }

    /// <summary>
    /// A missing or blank name only shows a toast. The trimmed name is used for both the save file
    /// and the screenshot, which is not shared. The panel is hidden immediately, before the
    /// screenshot coroutine runs its first frame.
    /// </summary>
    public void saveSystem(Canvas canvas) {
        try {
            if(saveGameNameInputField == null ||
                   saveGameNameInputField.text == null ||
                   saveGameNameInputField.text.Trim().Length == 0) {
                ToastMessagesManager.setTextToDisplay("enter save name");
                return;
            }

            string saveGameName = saveGameNameInputField.text.Trim();

            PlanetsModel.saveGameDataInFile(saveGameName);

            StartCoroutine(takeScreenshotWithoutUi(canvas, saveGameName, "system saved", false));

            if (saveGamePanel != null) {
                saveGamePanel.SetActive(false);
            }
        } catch (Exception e) {
            Utils.logError(e);
        }
    }

    public void switchHelpOnOff(bool showHelp) {
        MenuManager.switchHelpOnOff(showHelp);
    }

}
