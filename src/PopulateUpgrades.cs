/*
 * Builds a scrollable list of the save games found in the app's persistent data folder, and sets
 * up each row's name, status text, screenshot, lock icon, ownership badge and buttons.
 * initAndGetNumberOfScrollableItems fills saveFiles, and getScrollableItemName and
 * populateScrollableItemData both index into it, so it must run before either of them. Each row is
 * found by adding its entry name to upgradeItemsHierarchyPath, and populateItemData fills it
 * through a chain of virtual steps that PopulateUpgradesOnline overrides. Deleting takes two
 * steps: the row's delete button stores the name in saveGameNameToDelete and opens the dialog,
 * then deleteSaveGameConfirmed removes the files, the row and the list entry.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopulateUpgrades: AbstractScrollableContent
{
    /// <summary>
    /// Path suffixes are added after upgradeItemsHierarchyPath plus an item name, so for an item
    /// "Alpha" the name text is looked up at "/Canvas/Frame/VisibleRect/Scrollable/Alpha/NameText".
    /// </summary>
    protected static string notingHereTextPath = "/Canvas/NothingHereText";
    protected static string upgradeItemsHierarchyPath = "/Canvas/Frame/VisibleRect/Scrollable/";
    protected static string screenshotImagePath = "/Image";
    protected static string saveNameTextPath = "/NameText";
    protected static string viewsAndLikesTextPath = "/InfoText";
    protected static string itemLevelTextPath = "/ItemLevelText";

    protected static string deleteButtonPath = "/DeleteButton";

    protected static string loadButtonPath = "/LoadButton";

    protected static string uploadButtonPath = "/UploadButton";
    /// <summary>
    /// Built from the button paths, so the label and the lock icon are searched as children of the
    /// upload and load buttons.
    /// </summary>
    protected static string uploadButtonTextPath = uploadButtonPath + "/Text";
    protected static string lockImagePath = loadButtonPath + "/LockImage";
    protected static string ownOnlineImagePath = "/OwnOnlineSystemImage";
    protected static string shareButtonPath = "/ShareButton";

    public Button localSystemsButton;
    public Button onlineSystemsButton;

    public GameObject deleteConfirmationDialog;
    /// <summary>
    /// Holds the name waiting for confirmation between showDeleteSaveGameConfirmation and
    /// deleteSaveGameConfirmed; null means no delete is pending.
    /// </summary>
    private string saveGameNameToDelete;

    /// <summary>
    /// Item names in display order, where list index equals scroll item index; in
    /// PopulateUpgradesOnline this is the same list object as foundSystems.
    /// </summary>
    List<string> saveFiles;
    protected Text nothingHereText;

    protected override int getItemPositionOffset()
    {
        return -60;
    }

    /// <summary>
    /// Shows the local/online toggle buttons and starts the online manager only when the device is
    /// online. It then rebuilds saveFiles and sets the placeholder text, and its return value is
    /// the number of rows to create.
    /// </summary>
    protected override int initAndGetNumberOfScrollableItems()
    {
        if(localSystemsButton != null)
        {
            localSystemsButton.gameObject.SetActive(true);
        }
        if (onlineSystemsButton != null)
        {
            onlineSystemsButton.gameObject.SetActive(true);
        }
        if (!Utils.isDeviceOffline())
        {
            OnlineSaveManager.init();
        }
        // Rebuilt on every init, so the list matches the folder contents at that moment.
        saveFiles = populateSaveFilesList();

        nothingHereText = Utils.findText(notingHereTextPath);
        if(nothingHereText != null)
        {
            if(saveFiles.Count > 0 && nothingHereText != null)
            {
                // An empty text hides the placeholder whenever at least one entry exists.
                nothingHereText.text = string.Empty;
            }
            else
            {
                nothingHereText.text = getNoSystemsFoundText();
            }
        }

        return saveFiles.Count;
    }

    /// <summary>
    /// Scans only the top level of persistentDataPath and keeps paths ending in SAVE_FILE_EXTENSION
    /// (a case-sensitive match), then strips the folder and extension, so a file Alpha plus the
    /// extension becomes "Alpha". The order follows Directory.GetFiles, which does not sort.
    /// </summary>
    protected virtual List<string> populateSaveFilesList()
    {
        List<string> result = new List<string>();
        string[] saveFilesWithPath = Directory.GetFiles(Application.persistentDataPath);
        foreach (string saveFileWithPath in saveFilesWithPath)
        {
            if(saveFileWithPath != null && saveFileWithPath.EndsWith(Utils.SAVE_FILE_EXTENSION))
            {
                string fileNameWithoutPathEndExtension = Path.GetFileNameWithoutExtension(saveFileWithPath);
                result.Add(fileNameWithoutPathEndExtension);
            }
        }
        return result;
    }

    /// <summary>
    /// Virtual so the online list can show its own empty-list wording.
    /// </summary>
    protected virtual string getNoSystemsFoundText()
    {
        return CoreConstants.LoadScreenNoOfflineSystems;
    }

    protected override string getScrollableItemName(int itemIndex)
    {
        // Returns an empty name when the list is null (before init) or the index is past its end.
        if (saveFiles != null && saveFiles.Count > itemIndex)
        {
            return saveFiles[itemIndex];
        }
        return string.Empty;
    }

    protected override void populateScrollableItemData(int itemIndex)
    {
        // Uses the same guard as getScrollableItemName; an index out of range leaves the row
        // untouched.
        if (saveFiles != null && saveFiles.Count > itemIndex)
        {
            string itemCategoryId = saveFiles[itemIndex];
            populateItemData(itemCategoryId);
        }
    }

    /// <summary>
    /// The id serves both as the key for the row's hierarchy path and as the save name. Upload and
    /// like handlers call this again to refresh one row, and each button step removes old listeners
    /// first, so repeated calls don't stack handlers.
    /// </summary>
    protected void populateItemData(string itemCategoryId)
    {
        populateSaveNameText(itemCategoryId);
        populateLikesAndViewsText(itemCategoryId);
        populateScreenshotImage(itemCategoryId);
        populateLoadLockedImage(itemCategoryId);
        populateOwnOnlineSystemIdentifier(itemCategoryId);
        addDeleteButtonAction(itemCategoryId);
        addLoadButtonAction(itemCategoryId);
        addUploadButtonAction(itemCategoryId);
        addShareButtonAction(itemCategoryId);
    }

    protected virtual void populateSaveNameText(string itemCategoryId)
    {
        Text saveNameText = Utils.findText(upgradeItemsHierarchyPath + itemCategoryId + saveNameTextPath);
        if (saveNameText != null)
        {
            saveNameText.text = itemCategoryId;
        }
    }

    /// <summary>
    /// Looks up online status through getSystemIdentifier, so local and online lists share this
    /// code but resolve ids differently.
    /// </summary>
    private void populateLikesAndViewsText(string itemCategoryId)
    {
        Text viewsAndLikesText = Utils.findText(upgradeItemsHierarchyPath + itemCategoryId + viewsAndLikesTextPath);

        if (viewsAndLikesText != null)
        {
            string systemIdentifier = getSystemIdentifier(itemCategoryId);
            if (OnlineSaveManager.isSystemSavedOnline(systemIdentifier))
            {
                viewsAndLikesText.text = string.Format(CoreConstants.LoadScreenOnlineViewsAndLikesText, OnlineSaveManager.getSystemViewsAndLikes(systemIdentifier));
            }
            else
            {
                viewsAndLikesText.text = CoreConstants.LoadScreenOfflineSystemText;
            }
        }
    }

    /// <summary>
    /// Local saves are keyed by the local user's identifier combined with the save name; the online
    /// subclass uses the item id as it is.
    /// </summary>
    protected virtual string getSystemIdentifier(string itemCategoryId)
    {
        return OnlineSaveManager.getSystemIdentifier(OnlineSaveManager.getLocalUserIdentifier(), itemCategoryId);
    }

    /// <summary>
    /// The screenshot is stored beside the save under SCREENSHOT_FILE_EXTENSION; if no sprite can
    /// be built, the prefab's image stays.
    /// </summary>
    protected virtual void populateScreenshotImage(string itemCategoryId)
    {
        Image screenshotImage = Utils.findImage(upgradeItemsHierarchyPath + itemCategoryId + screenshotImagePath);
        if (screenshotImage != null)
        {
            string pathToScreenshot = Utils.getFullStorageFileName(itemCategoryId, Utils.SCREENSHOT_FILE_EXTENSION);
            Sprite screenshotSprite = Utils.getSpriteFromFile(pathToScreenshot);
            if (screenshotSprite != null)
            {
                screenshotImage.sprite = screenshotSprite;
            }
        }
    }

    /// <summary>
    /// This only hides the lock. When load is not enabled, the lock keeps whatever state the prefab
    /// gave it.
    /// </summary>
    private void populateLoadLockedImage(string itemCategoryId)
    {
        Image loadLockedImage = Utils.findImage(upgradeItemsHierarchyPath + itemCategoryId + lockImagePath);
        if (loadLockedImage != null && isLoadEnabled())
        {
            loadLockedImage.gameObject.SetActive(false);
        }
    }

    private void populateOwnOnlineSystemIdentifier(string itemCategoryId)
    {
        Image ownOnlineImage = Utils.findImage(upgradeItemsHierarchyPath + itemCategoryId + ownOnlineImagePath);
        if(ownOnlineImage != null)
        {
            string systemIdentifier = getSystemIdentifier(itemCategoryId);
            bool isOwnOnlineSystem = OnlineSaveManager.isOwnOnlineSystem(systemIdentifier);
            Utils.showOrHideImage(ownOnlineImage, isOwnOnlineSystem);
        }
    }

    /// <summary>
    /// Listeners are cleared before adding so a row that is filled again fires one handler. The
    /// delegate captures this row's id.
    /// </summary>
    protected virtual void addDeleteButtonAction(string itemCategoryId)
    {
        Button deleteButton = Utils.findButton(upgradeItemsHierarchyPath + itemCategoryId + deleteButtonPath);
        if (deleteButton != null)
        {
            deleteButton.onClick.RemoveAllListeners();
            deleteButton.onClick.AddListener(
                delegate
                {
                    showDeleteSaveGameConfirmation(itemCategoryId);
                });
        }
    }

    private void addLoadButtonAction(string itemCategoryId)
    {
        Button loadButton = Utils.findButton(upgradeItemsHierarchyPath + itemCategoryId + loadButtonPath);
        if (loadButton != null)
        {
            loadButton.onClick.RemoveAllListeners();
            loadButton.onClick.AddListener(
                delegate
                {
                    // Calls the virtual loadSaveGame, so the online list runs its download-based
                    // version.
                    loadSaveGame(itemCategoryId);
                });
        }
    }

    protected virtual void addUploadButtonAction(string itemCategoryId)
    {
        Button uploadButton = Utils.findButton(upgradeItemsHierarchyPath + itemCategoryId + uploadButtonPath);
        if (uploadButton != null)
        {
            uploadButton.onClick.RemoveAllListeners();
            uploadButton.onClick.AddListener(
                delegate
                {
                    uploadSaveGame(itemCategoryId);
                });
        }

        // The label shows whether the save already exists online.
        Text uploadButtonText = Utils.findText(upgradeItemsHierarchyPath + itemCategoryId + uploadButtonTextPath);
        if (uploadButtonText != null)
        {
            string systemIdentifier = getSystemIdentifier(itemCategoryId);
            if (OnlineSaveManager.isSystemSavedOnline(systemIdentifier))
            {
                uploadButtonText.text = CoreConstants.LoadScreenOnlineSystemUploadButtonText;
            }
            else
            {
                uploadButtonText.text = CoreConstants.LoadScreenOfflineSystemUploadButtonText;
            }
        }
    }

    protected virtual void addShareButtonAction(string itemCategoryId)
    {
        Button shareButton = Utils.findButton(upgradeItemsHierarchyPath + itemCategoryId + shareButtonPath);
        if (shareButton != null)
        {
            shareButton.onClick.RemoveAllListeners();
            shareButton.onClick.AddListener(
                delegate
                {
                    shareScreenshot(itemCategoryId);
                });
        }
    }

    /// <summary>
    /// Resolves the screenshot path from the id in the same way as populateScreenshotImage, then
    /// hands it to Utils.shareContent along with a player-stat key.
    /// </summary>
    protected void shareScreenshot(string itemCategoryId)
    {
        string pathToScreenshot = Utils.getFullStorageFileName(itemCategoryId, Utils.SCREENSHOT_FILE_EXTENSION);
        Utils.shareContent(GameConfigConstants.ShareScreenshotMessageText, pathToScreenshot, this, ModuleGameDataManager.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA);
    }

    /// <summary>
    /// When offline, shows a dialog and uploads nothing; otherwise uploads and refreshes the row so
    /// its status text and upload label change.
    /// </summary>
    private void uploadSaveGame(string saveGameName)
    {
        if (Utils.isDeviceOffline())
        {
            Utils.showConfirmationDialogWithText(CoreConstants.ConfirmationDialogNotOnlineText);
        }
        else
        {
            OnlineSaveManager.uploadSaveGame(saveGameName);
            populateItemData(saveGameName);
        }
    }

    /// <summary>
    /// If no dialog is assigned, nothing is recorded, so the delete cannot be confirmed.
    /// </summary>
    private void showDeleteSaveGameConfirmation(string itemCategoryId)
    {
        if(deleteConfirmationDialog != null)
        {
            saveGameNameToDelete = itemCategoryId;
            deleteConfirmationDialog.SetActive(true);
        }
    }

    /// <summary>
    /// Public entry point for the confirmation dialog. The save file, the screenshot and the row
    /// update each sit in their own try block, so a failure in one is logged and the others still
    /// run. saveGameNameToDelete is reset at the end, so a second call without a new request does
    /// nothing.
    /// </summary>
    public void deleteSaveGameConfirmed()
    {
        if (saveGameNameToDelete != null)
        {
            if (deleteConfirmationDialog != null)
            {
                deleteConfirmationDialog.SetActive(false);
            }
            try
            {
                File.Delete(Utils.getFullStorageFileName(saveGameNameToDelete, Utils.SAVE_FILE_EXTENSION));
            } catch(System.Exception e)
            {
                Utils.logError(e);
            }

            try
            {
                File.Delete(Utils.getFullStorageFileName(saveGameNameToDelete, Utils.SCREENSHOT_FILE_EXTENSION));
            } catch (System.Exception e)
            {
                Utils.logError(e);
            }

            //instead of redrawing all, delete the current item
            try
            {
                GameObject itemObject = GameObject.Find(upgradeItemsHierarchyPath + saveGameNameToDelete);
                if (itemObject != null)
                {
                    // Only the destroyed row and its saveFiles entry change; the rest of the list
                    // is not rebuilt.
                    Destroy(itemObject);
                }
                saveFiles.Remove(saveGameNameToDelete);
                if (saveFiles.Count <= 0 && nothingHereText != null)
                {
                    nothingHereText.text = getNoSystemsFoundText();
                }
            } catch (System.Exception e)
            {
                Utils.logError(e);
            }
            saveGameNameToDelete = null;
        }
    }

    /// <summary>
    /// A null name is ignored. If load is locked, the player goes to the energy shop. A null result
    /// from deserializing shows a toast, and an exception is only logged.
    /// </summary>
    protected virtual void loadSaveGame(string saveGameName)
    {
        if(saveGameName != null)
        {
            if (isLoadEnabled())
            {
                try
                {
                    SaveGameData saveGameDataDeserialized = PlanetsModel.loadGameDataFromFile(saveGameName);

                    if(saveGameDataDeserialized == null)
                    {
                        ToastMessagesManager.setTextToDisplay("data is corrupted, loading failed");
                    }
                    else
                    {
                        ModuleGameDataManager.setGameSpecificData(saveGameDataDeserialized);
                        Navigation.navigateToGame();
                    }
                }
                catch (System.Exception e)
                {
                    Utils.logError(e);
                }
            }
            else
            {
                Navigation.navigateToShopEnergy();
            }
        }
    }

    /// <summary>
    /// Load is always allowed unless the LOAD_ITEM_PAYED config flag is set; then the
    /// SHOP_ITEM_SYSTEM_LOAD item must be unlocked.
    /// </summary>
    protected bool isLoadEnabled()
    {
        if (GameConfigConstants.LOAD_ITEM_PAYED)
        {
            return ModuleGameDataManager.isItemUnlocked(GameConfigConstants.SHOP_ITEM_SYSTEM_LOAD);
        }
        return true;
    }
}
