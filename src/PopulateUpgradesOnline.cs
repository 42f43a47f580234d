/*
 * Turns the save list into a browser for online systems. The search methods fill foundSystems,
 * populateSaveFilesList returns that list as the item source, and populateFoundSystemsAfterSearch
 * rebuilds the rows. Item ids are online system identifiers: getSystemIdentifier returns them
 * unchanged, and getSystemName strips the part before ONLINE_FILE_SEPARATOR for display.
 * Screenshots download asynchronously, and their bytes are queued in updateImageAction for Update
 * to apply. Loading downloads the system synchronously. When the system needs more custom planets
 * than the player can afford, the data is kept in static fields until
 * confirmLoadStrippedDownSystem finishes the load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class PopulateUpgradesOnline : PopulateUpgrades
{
    /// <summary>
    /// Static so the pending load survives until the confirmation dialog answers. These are set
    /// only when that dialog is shown and cleared at the start of each loadSaveGame.
    /// </summary>
    public static SaveGameData saveGameDataToLoad = null;
    public static OnlineSaveManager.GravitySystemInfo systemDataToLoad = null;

    public Button searchButton;
    public Button searchMySystemsButton;
    public Button searchRandomSystemButton;
    public GameObject searchPanel;
    public ScrollRect scrollRect;

    /// <summary>
    /// Same object the base class holds as saveFiles; searches clear it and refill it in place.
    /// </summary>
    List<string> foundSystems = new List<string>();
    /// <summary>
    /// First-in, first-out queue of downloaded screenshots waiting to be turned into sprites.
    /// </summary>
    List<UpdateImageInfo> updateImageAction = new List<UpdateImageInfo>();

    /// <summary>
    /// Applies at most one queued screenshot per frame. Bytes that give no sprite are dropped and
    /// leave the image unchanged.
    /// </summary>
    private void Update()
    {
        if(updateImageAction.Count > 0)
        {
            UpdateImageInfo updateImageInfo = updateImageAction[0];
            updateImageAction.RemoveAt(0);
            Sprite sprite = Utils.getSpriteFromBytes(updateImageInfo.imageData);
            if (sprite != null)
            {
                updateImageInfo.imageToUpdate.sprite = sprite;
            }
        }
    }

    /// <summary>
    /// Shows the search buttons before the base init. With an empty result it then replaces the
    /// base "none found" text with a search prompt, so the first opening asks for a search.
    /// </summary>
    protected override int initAndGetNumberOfScrollableItems()
    {
        if (searchButton != null)
        {
            searchButton.gameObject.SetActive(true);
        }
        if (searchMySystemsButton != null)
        {
            searchMySystemsButton.gameObject.SetActive(true);
        }
        if (searchRandomSystemButton != null)
        {
            searchRandomSystemButton.gameObject.SetActive(true);
        }
        int numberOfElements = base.initAndGetNumberOfScrollableItems();
        if (nothingHereText != null)
        {
            if (numberOfElements > 0)
            {
                nothingHereText.text = string.Empty;
            }
            else
            {
                nothingHereText.text = CoreConstants.LoadScreenSearchOnlineSystems;
            }
        }
        return numberOfElements;
    }

    /// <summary>
    /// Returns the live list rather than a copy, so later searches change what the rows are built
    /// from.
    /// </summary>
    protected override List<string> populateSaveFilesList()
    {
        return foundSystems;
    }

    protected override void populateSaveNameText(string itemCategoryId)
    {
        Text saveNameText = Utils.findText(upgradeItemsHierarchyPath + itemCategoryId + saveNameTextPath);
        if (saveNameText != null)
        {
            saveNameText.text = getSystemName(itemCategoryId);
        }
    }

    protected override string getNoSystemsFoundText()
    {
        return CoreConstants.LoadScreenNoOnlineSystems;
    }

    /// <summary>
    /// The upload button works as a like button here. systemInfo is fetched once at wiring time and
    /// captured. A click adds the local user to its likes before sending the increment, so the row
    /// refresh that follows sees the like as used and disables the button. If systemInfo is null,
    /// the button is disabled.
    /// </summary>
    protected override void addUploadButtonAction(string itemCategoryId)
    {
        string systemIdentifier = getSystemIdentifier(itemCategoryId);
        OnlineSaveManager.GravitySystemInfo systemInfo = OnlineSaveManager.getGravitySystemInfo(systemIdentifier);
        Button uploadButton = Utils.findButton(upgradeItemsHierarchyPath + itemCategoryId + uploadButtonPath);
        if (uploadButton != null)
        {
            uploadButton.onClick.RemoveAllListeners();
            if (isLikeEnabledForSystem(systemInfo))
            {
                uploadButton.interactable = true;
                uploadButton.onClick.AddListener(
                    delegate
                    {
                        systemInfo.likes.Add(OnlineSaveManager.getLocalUserIdentifier());
                        OnlineSaveManager.incrementLikes(systemInfo.systemFileId, systemInfo.viewsCommentId);
                        populateItemData(itemCategoryId);
                    });
            }
            else
            {
                uploadButton.interactable = false;
            }
        }

        Text uploadButtonText = Utils.findText(upgradeItemsHierarchyPath + itemCategoryId + uploadButtonTextPath);
        if (uploadButtonText != null)
        {
            if (isLikeEnabledForSystem(systemInfo))
            {
                uploadButtonText.text = CoreConstants.LoadScreenLikeButtonEnabledText;
            }
            else
            {
                uploadButtonText.text = CoreConstants.LoadScreenLikeButtonDisabledText;
            }
        }
    }

    /// <summary>
    /// A like is allowed only when the info and its likes list exist and the local user is not
    /// already in that list.
    /// </summary>
    private bool isLikeEnabledForSystem(OnlineSaveManager.GravitySystemInfo systemInfo)
    {
        string localUserIdentifier = OnlineSaveManager.getLocalUserIdentifier();
        return !(systemInfo == null || systemInfo.likes == null || systemInfo.likes.Contains(localUserIdentifier));
    }

    /// <summary>
    /// Only the user's own systems keep a share button, and it passes the display name, so
    /// shareScreenshot resolves the locally stored screenshot for that save name. Other rows have
    /// the button hidden.
    /// </summary>
    protected override void addShareButtonAction(string itemCategoryId)
    {
        Button shareButton = Utils.findButton(upgradeItemsHierarchyPath + itemCategoryId + shareButtonPath);
        if (shareButton != null)
        {
            string systemIdentifier = getSystemIdentifier(itemCategoryId);
            bool ownedOnlineSystem = OnlineSaveManager.isOwnOnlineSystem(systemIdentifier);
            if (ownedOnlineSystem)
            {
                string systemName = getSystemName(itemCategoryId);
                shareButton.onClick.RemoveAllListeners();
                shareButton.onClick.AddListener(
                    delegate
                    {
                        shareScreenshot(systemName);
                    });
            }
            else
            {
                shareButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Looks up the info with the item id directly and starts an asynchronous download. The
    /// callback only queues the bytes together with the captured Image, and Update applies them
    /// later; null bytes are ignored, and an exception while starting is logged.
    /// </summary>
    protected override void populateScreenshotImage(string itemCategoryId)
    {
        Image image = Utils.findImage(upgradeItemsHierarchyPath + itemCategoryId + screenshotImagePath);
        if (image != null)
        {
            OnlineSaveManager.GravitySystemInfo gravitySystemInfo = OnlineSaveManager.getGravitySystemInfo(itemCategoryId);
            if (gravitySystemInfo != null)
            {
                try
                {
                    OnlineSaveManager.downloadFileAsync(gravitySystemInfo.imageFileId, OnlineSaveManager.CONTENT_TYPE_IMAGE,
                        delegate (byte[] bytes)
                        {
                            if (bytes != null)
                            {
                                updateImageAction.Add(new UpdateImageInfo(bytes, image));
                            }
                        });
                }
                catch (System.Exception e)
                {
                    Utils.logError(e);
                }
            }
        }
    }

    /// <summary>
    /// Clears any stashed load first so an earlier attempt's data can't be confirmed later. After
    /// the lock check and the offline check, a missing system info or a null download ends
    /// silently; an exception logs and shows the corrupted-data toast.
    /// </summary>
    protected override void loadSaveGame(string systemId)
    {
        saveGameDataToLoad = null;
        systemDataToLoad = null;
        if (systemId != null)
        {
            if (isLoadEnabled())
            {
                if (Utils.isDeviceOffline())
                {
                    Utils.showConfirmationDialogWithText(CoreConstants.ConfirmationDialogNotOnlineText);
                }
                else
                {
                    try
                    {
                        OnlineSaveManager.GravitySystemInfo systemInfo = OnlineSaveManager.getGravitySystemInfo(systemId);
                        if (systemInfo != null)
                        {
                            byte[] saveGameDataSerialized = OnlineSaveManager.downloadFileSync(systemInfo.systemFileId, OnlineSaveManager.CONTENT_TYPE_SYSTEM);
                            if (saveGameDataSerialized != null)
                            {
                                string saveGameDataSerializedString = System.Text.Encoding.UTF8.GetString(saveGameDataSerialized, 0, saveGameDataSerialized.Length);
                                // "\r\n" is listed before "\n" so a Windows line ending is
                                // consumed whole rather than leaving a "\r" on each row. Empty
                                // lines are dropped, so "a\r\n\r\nb" gives two rows.
                                string[] rows = saveGameDataSerializedString.Split(new string[] { "\r\n", "\n"}, System.StringSplitOptions.RemoveEmptyEntries);
                                SaveGameData saveGameDataDeserialized = PlanetsModel.loadGameDataFromDataRows(rows, getSystemName(systemId));

                                if (saveGameDataDeserialized == null)
                                {
                                    ToastMessagesManager.setTextToDisplay("data is corrupted, loading failed");
                                }
                                else
                                {
                                    // Compares custom planets used against the gem stat. For
                                    // example, 5 planets with 3 gems and unlimited planets locked
                                    // shows the strip-down dialog, while 3 planets with 3 gems
                                    // loads directly.
                                    int starsAvailable = ModuleGameDataManager.getPlayerStatisticIfAvailable(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS);
                                    int planetsAvailable = PlanetsModel.getNumberOfUsedCustomPlanetsInSystem(saveGameDataDeserialized);
                                    if (!PlanetsModel.isUnlimitedPlanetsUnlocked() && planetsAvailable > starsAvailable)
                                    {
                                        saveGameDataToLoad = saveGameDataDeserialized;
                                        systemDataToLoad = systemInfo;
                                        Utils.showConfirmationDialog(CoreConstants.ConfirmLoadStrippedDownSystemPrefab);
                                    }
                                    else
                                    {
                                        loadSaveGame(systemInfo, saveGameDataDeserialized);
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        Utils.logError(e);
                        ToastMessagesManager.setTextToDisplay("data is corrupted, loading failed");
                    }
                }
            }
            else
            {
                Navigation.navigateToShopEnergy();
            }
        }
    }

    /// <summary>
    /// Sets the game data and sends a view increment. For the user's own system it also bumps the
    /// cached views string, so "7" becomes "8", before moving to the game.
    /// </summary>
    private static void loadSaveGame(OnlineSaveManager.GravitySystemInfo info, SaveGameData saveGameData)
    {
        ModuleGameDataManager.setGameSpecificData(saveGameData);
        OnlineSaveManager.incrementViews(info.systemFileId, info.viewsCommentId);
        if(OnlineSaveManager.isOwnOnlineSystem(info.key))
        {
            int numberOfViews = Utils.getIntValue(info.views);
            numberOfViews = numberOfViews + 1;
            info.views = numberOfViews.ToString();
        }
        Navigation.navigateToGame();
    }


    /// <summary>
    /// Public handler for the strip-down dialog. It needs both stashed fields, trims the manual
    /// planets to what is available, and then loads through the static overload.
    /// </summary>
    public void confirmLoadStrippedDownSystem()
    {
        if(systemDataToLoad != null && saveGameDataToLoad != null)
        {
            SaveGameData strippedDownSaveGameData = PlanetsModel.stripDownManualPlanetsToAvailable(saveGameDataToLoad);
            loadSaveGame(systemDataToLoad, strippedDownSaveGameData);
        }
    }

    /// <summary>
    /// Online rows can't be deleted, so the button is hidden instead of wired.
    /// </summary>
    protected override void addDeleteButtonAction(string itemCategoryId)
    {
        Button deleteButton = Utils.findButton(
            upgradeItemsHierarchyPath + itemCategoryId + deleteButtonPath);
        if (deleteButton != null)
        {
            deleteButton.gameObject.SetActive(false);
        }
    }

    protected override string getSystemIdentifier(string itemCategoryId)
    {
        return itemCategoryId;
    }

    /// <summary>
    /// Searches with the local user's identifier as the search term.
    /// </summary>
    public void searchOwnSystems()
    {
        string userIdentifier = OnlineSaveManager.getLocalUserIdentifier();
        searchSystems(userIdentifier);
    }

    /// <summary>
    /// Searches with an empty term and keeps at most one key. Random.value is in [0,1], so with 4
    /// results value*3 is rounded to an index from 0 to 3. The pick follows the dictionary's
    /// enumeration order.
    /// </summary>
    public void searchRandomSystem()
    {
        foundSystems.Clear();
        Dictionary<string, OnlineSaveManager.GravitySystemInfo> returnedSystems = OnlineSaveManager.searchOnlineSystems(string.Empty);
        if (returnedSystems != null && returnedSystems.Count > 0)
        {
            int randomValue = Mathf.RoundToInt(UnityEngine.Random.value * (returnedSystems.Count - 1));
            if(randomValue >= 0 && randomValue < returnedSystems.Count)
            {
                foundSystems.Add(returnedSystems.ElementAt(randomValue).Key);
            }
        }
        populateFoundSystemsAfterSearch();
    }

    /// <summary>
    /// Public UI entry that reads the term from the given Text component.
    /// </summary>
    public void searchSystems(Text searchTextField)
    {
        string searchTerm = searchTextField.text;
        searchSystems(searchTerm);
    }

    /// <summary>
    /// A null result leaves foundSystems empty, which shows the "none found" text.
    /// </summary>
    private void searchSystems(string searchTerm)
    {
        foundSystems.Clear();
        Dictionary<string, OnlineSaveManager.GravitySystemInfo> returnedSystems = OnlineSaveManager.searchOnlineSystems(searchTerm);
        if (returnedSystems != null)
        {
            foundSystems.AddRange(returnedSystems.Keys);
        }
        populateFoundSystemsAfterSearch();
    }

    /// <summary>
    /// Rebuilds the rows from foundSystems, updates the placeholder, and scrolls back to the top,
    /// since a normalized position of (0,1) is the top-left of a ScrollRect.
    /// </summary>
    private void populateFoundSystemsAfterSearch()
    {
        populateScrollItems(gameObject);
        if (nothingHereText != null)
        {
            if (foundSystems.Count == 0)
            {
                nothingHereText.text = CoreConstants.LoadScreenNoOnlineSystems;
            }
            else
            {
                nothingHereText.text = string.Empty;
            }
        }

        if(scrollRect != null)
        {
            scrollRect.normalizedPosition = new Vector2(0, 1);
        }
    }

    /// <summary>
    /// Returns the text after the first separator, so "id" + separator + "Alpha" gives "Alpha". A
    /// missing separator, or one at index 0, returns the whole id.
    /// </summary>
    private string getSystemName(string systemId)
    {
        int separatorIndex = systemId.IndexOf(OnlineSaveManager.ONLINE_FILE_SEPARATOR);
        if (separatorIndex > 0)
        {
            return systemId.Substring(separatorIndex + OnlineSaveManager.ONLINE_FILE_SEPARATOR.Length);
        }
        return systemId;
    }

    /// <summary>
    /// Pairs downloaded bytes with the Image they belong to until Update applies them.
    /// </summary>
    private class UpdateImageInfo
    {
        public byte[] imageData;
        public Image imageToUpdate;

        public UpdateImageInfo(byte[] imageData, Image imageToUpdate)
        {
            this.imageData = imageData;
            this.imageToUpdate = imageToUpdate;
        }
    }
}
