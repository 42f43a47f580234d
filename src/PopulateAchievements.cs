/*
 * Fills a scrolling list of achievements from ModuleGameDataManager, one item per achievement,
 * with name, description, progress, a locked or unlocked image and optional custom content. Items
 * are found by path as the scroll root plus the achievement Id, which is also the item name given
 * to the base class. The completion state of each achievement is taken when the list is built, and
 * Update compares against it every frame to refresh items that become complete while the screen is
 * open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopulateAchievements : AbstractScrollableContent {

    private static string notingHereTextPath = "/Canvas/NothingHereText";

    private static string achievementsHierarchyPath = "/Canvas/Frame/VisibleRect/Scrollable/";

    private static string imagePath = "/Image";
    private static string nameTextPath = "/NameText";
    private static string descriptionTextPath = "/DescriptionText";
    private static string progressTextPath = "/ProgressText";

    private static string customContentPath = "/Custom";
    
    public ResourceDisplayPanelScript resourcesDisplay;

    public Sprite achievementLockedImage;
    public Sprite achievementUnlockedImage;

    private List<GameAchievement> achievementsList;
    /// <summary>
    /// Snapshot of IsCompleted per achievement, taken when the list is built; Update sets an entry
    /// to true once the item has been refreshed, so each achievement is refreshed at most once.
    /// </summary>
    private Dictionary<GameAchievement, bool> achievementsCompletedOnInit = new Dictionary<GameAchievement, bool>();

    public void Update() {
        if (achievementsCompletedOnInit != null && achievementsCompletedOnInit.Count > 0) {
            foreach (GameAchievement ga in achievementsList) {
                // if an achievement was incomplete on init but is complete now, re-populate it to update data
                if (ga.IsCompleted && !achievementsCompletedOnInit[ga]) {
                    achievementsCompletedOnInit[ga] = true;
                    populateItemData(ga);
                }
            }
        }
    }

    protected override int initAndGetNumberOfScrollableItems() {
        // Rebuilds the list and the snapshot; the count returned tells the base class how many
        // items to create.
        achievementsList = ModuleGameDataManager.getAchievements();
        achievementsCompletedOnInit.Clear();
        foreach (GameAchievement ga in achievementsList) {
            achievementsCompletedOnInit[ga] = ga.IsCompleted;
        }

        int numberOfAchievements = 0;
        if (achievementsList != null) {
            numberOfAchievements = achievementsList.Count;
        }

        Text notingHereText = Utils.findText(notingHereTextPath);
        // The empty-list text is hidden only when there is at least one achievement.
        if (notingHereText != null && numberOfAchievements > 0) {
            notingHereText.gameObject.SetActive(false);
        }

        return numberOfAchievements;
    }

    /// <summary>
    /// Item names must equal the achievement Id, since every populate method finds the item's
    /// children by that Id.
    /// </summary>
    protected override string getScrollableItemName(int itemIndex) {
        if (achievementsList != null && achievementsList.Count > itemIndex) {
            return achievementsList[itemIndex].Id;
        }
        return string.Empty;
    }

    protected override void populateScrollableItemData(int itemIndex) {
        if (achievementsList != null && achievementsList.Count > itemIndex) {
            GameAchievement achievement = achievementsList[itemIndex];

            populateItemData(achievement);
        }
    }

    /// <summary>
    /// Achievements without a custom prefab use the base class item; otherwise the prefab is loaded
    /// from Resources by its path. Load or instantiate failures are swallowed and give null, as
    /// does an index out of range.
    /// </summary>
    protected override GameObject instantiateScrollItem(int itemIndex) {
        if (achievementsList != null && achievementsList.Count > itemIndex) {
            GameAchievement achievement = achievementsList[itemIndex];

            if (achievement.CustomPrefab == null) {
                return base.instantiateScrollItem(itemIndex);
            }
            
            try {
                UnityEngine.Object prefab = Resources.Load(achievement.CustomPrefab);
                if (prefab != null) {
                    return (GameObject) Instantiate(prefab);
                }
            } catch (System.Exception) {}
        }
        return null;
    }

    private void populateItemData(GameAchievement achievement) {
        string progressText = string.Empty;

        // Completed achievements show no progress text. With ShowCombinedProgress all objectives
        // are summed, e.g. targets {a:5, b:3} with progress a=2, b=3 give "5/8"; otherwise the
        // first unmet objective in key order is shown, here "2/5". Negative progress counts as 0.
        if (!achievement.IsCompleted) {

            int currentSumOfActual = 0;
            int currentSumOfTarget = 0;
            foreach (string key in achievement.Objectives.Keys) {
                int targetValue = achievement.Objectives[key];
                int actualValue = ModuleGameDataManager.getCurrentAchievementProgress(achievement, key);
                if (actualValue < 0) {
                    actualValue = 0;
                }

                if (achievement.ShowCombinedProgress) {
                    currentSumOfActual += actualValue;
                    currentSumOfTarget += targetValue;
                } else if (actualValue < targetValue) {
                    progressText = getProgressString(actualValue, targetValue);
                    break;
                }
            }

            if (achievement.ShowCombinedProgress) {
                progressText = getProgressString(currentSumOfActual, currentSumOfTarget);
            }
        }

        populateText(achievement.Id, nameTextPath, achievement.Name);
        populateText(achievement.Id, descriptionTextPath, achievement.Description);
        populateText(achievement.Id, progressTextPath, progressText);
        populateAchievementImage(achievement.Id, achievement.IsCompleted, achievement.CustomPrefab);
        populateAchievementCustomContent(achievement.Id, achievement.IsCompleted, achievement.CustomPrefab);
    }

    private string getProgressString(int actualProgress, int targetProgress) {
        return actualProgress.ToString() + "/" + targetProgress.ToString();
    }

    private void populateText(string achievementId, string elementPath, string value) {
        GameObject textObject = GameObject.Find(achievementsHierarchyPath + achievementId + elementPath);

        if (textObject != null) {
            Text textComponent = textObject.GetComponent<Text>();
            if (textComponent != null) {
                textComponent.text = value;
            }
        }
    }

    /// <summary>
    /// An incomplete achievement with a custom prefab hides its image by scaling it to zero; every
    /// other case shows it at full scale with the locked or unlocked sprite.
    /// </summary>
    private void populateAchievementImage(string achievementId, bool achievementCompleted, string customPrefab) {
        GameObject imageObject = GameObject.Find(achievementsHierarchyPath + achievementId + imagePath);

        if (imageObject != null) {
            if (customPrefab != null && !achievementCompleted) {
                imageObject.transform.localScale = Vector3.zero;
            } else {
                Image imageComponent = imageObject.GetComponent<Image>();
                if (imageComponent != null) {
                    imageObject.transform.localScale = Vector3.one;

                    if (achievementCompleted) {
                        imageComponent.sprite = achievementUnlockedImage;
                    } else {
                        imageComponent.sprite = achievementLockedImage;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Custom content is hidden once the achievement is complete and shown while it is incomplete
    /// with a custom prefab; incomplete achievements without one leave its scale as it is.
    /// </summary>
    private void populateAchievementCustomContent(string achievementId, bool achievementCompleted, string customPrefab) {
        GameObject contentObject = GameObject.Find(achievementsHierarchyPath + achievementId + customContentPath);

        if (contentObject != null) {
            if (achievementCompleted) {
                contentObject.transform.localScale = Vector3.zero;
            } else {
                if (customPrefab != null) {
                    contentObject.transform.localScale = Vector3.one;
                }
            }
        }
    }
}
