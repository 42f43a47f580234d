/*
 * Fills the planet skin scroll list with one item for each entry in PlanetsMaterials.allSkins.
 * Start hands this object to the base class's populateScrollItems, and the overridden methods give
 * it the count, the names and the data for each item. Each item is found by a hierarchy path that
 * ends with the skin id. Its sprite is set, and a click passes an unlocked skin to
 * initScript.usePlanetSkin or opens the skins shop for a locked one. The lock image is hidden for
 * an unlocked skin and otherwise gets skinLockedImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class SinglePlanetOptionsSkinsInit : AbstractScrollableContent
{
    private static string itemsHierarchyPath = "/Canvas/Menu/SinglePlanetOptionsDialog/PlanetTypesScrollFrame/VisibleRect/Scrollable/";
    private static string lockImagePath = "/LockImage";
    public Sprite skinLockedImage;
    public SinglePlanetOptionsInit initScript;

    void Start()
    {
        populateScrollItems(gameObject);
    }

    protected override int initAndGetNumberOfScrollableItems()
    {
        return PlanetsMaterials.allSkins.Count;
    }

    protected override string getScrollableItemName(int itemIndex)
    {
        return PlanetsMaterials.allSkins[itemIndex];
    }

    protected override void populateScrollableItemData(int itemIndex)
    {
        string skinImage = getScrollableItemName(itemIndex);
        populateMainButton(skinImage);

        populateMainButton(skinImage);
        populateLockImage(skinImage);
    }

    private void populateMainButton(string skinImage)
    {
        // Scroll items must be named exactly after their skin ids, or the lookup finds nothing and
        // the item is skipped.
        GameObject skinObject = GameObject.Find(itemsHierarchyPath + skinImage);
        if (skinObject != null)
        {
            Image image = skinObject.GetComponent<Image>();
            if (image != null)
            {
                image.sprite = PlanetsMaterials.getSkinSpriteForId(skinImage);
            }
            Button button = skinObject.GetComponent<Button>();
            if (button != null)
            {
                // Clearing listeners first keeps repeated populating from stacking click handlers.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    // Unlock state is checked at click time, so a skin unlocked later works
                    // without repopulating, while the lock icon is set only when the list is
                    // built.
                    if (PlanetsMaterials.isSkinUnlocked(skinImage))
                    {
                        if (initScript != null)
                        {
                            initScript.usePlanetSkin(skinImage);
                        }
                    } else
                    {
                        Navigation.navigateToShopSkins();
                    }
                });
            }
        }
    }

    private void populateLockImage(string skinImage)
    {
        Image lockImage = Utils.findImage(itemsHierarchyPath + skinImage + lockImagePath);
        if (PlanetsMaterials.isSkinUnlocked(skinImage))
        {
            lockImage.gameObject.SetActive(false);
        } else
        {
            lockImage.sprite = skinLockedImage;
        }
    }
}
