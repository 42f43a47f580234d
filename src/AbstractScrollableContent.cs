/*
 * Lays out a grid of prefab copies inside a scrollable container. populateScrollItems clears the
 * container and asks the subclass for the item count. It then works out the columns, the even
 * spacing and the container height, and for each index asks the subclass to create, name and fill
 * an item. Subclasses supply the count, the names and the data, and may override item creation and
 * a horizontal offset.
 */
using UnityEngine;

public abstract class AbstractScrollableContent : MonoBehaviour
{
    public GameObject scrollableItemPrefab;
    /// <summary>
    /// Minimum gap in pixels between items and at the sides, used only to decide how many columns
    /// fit.
    /// </summary>
    private int minDistance = 10;
    /// <summary>
    /// Padding in pixels kept above the first row and below the last.
    /// </summary>
    private int topAndBottomDistance = 80;

    public void populateScrollItems(GameObject scrollableObject)
    {
        if(scrollableObject == null)
        {
            return;
        }

        // Destroy only takes effect at the end of the frame, so old children are renamed first and
        // no longer carry an item name while they linger.
        foreach (Transform child in scrollableObject.transform)
        {
            child.name = "TO_REMOVE";
            GameObject.Destroy(child.gameObject);
        }

        RectTransform scrollableRectTransform = scrollableObject.GetComponent<RectTransform>();
        RectTransform scrollableItemRectTransform = scrollableItemPrefab.GetComponent<RectTransform>();

        float scrollableWidth = scrollableRectTransform.rect.width;
        float itemWidth = scrollableItemRectTransform.rect.width * CoreConstants.UpgradeShopItemScale;
        float itemHeight = scrollableItemRectTransform.rect.height * CoreConstants.UpgradeShopItemScale;

        // Example: the container is 800 wide and the prefab is 200x240, scaled by 0.75 to 150x180.
        // That gives floor(790 / 160) = 4 columns and (800 - 600) / 5 = 40 px of space between and
        // beside items. At least one column must fit, because itemsPerRow is used as a divisor
        // below.
        int itemsPerRow = Mathf.FloorToInt((scrollableWidth - minDistance) / (itemWidth + minDistance));
        float horizontalDistance = (scrollableWidth - itemsPerRow * itemWidth) / (itemsPerRow + 1);

        int totalItems = initAndGetNumberOfScrollableItems();
        int totalRows = Mathf.CeilToInt((float)totalItems / itemsPerRow);
        // With 10 items there are 3 rows, so the height is 40 + 220 * 3 + 160 = 860 and
        // offsetMin.y becomes -940.
        float scrollableMinHeight = horizontalDistance + (itemHeight + horizontalDistance) * totalRows + 2 * topAndBottomDistance;
        scrollableRectTransform.offsetMin = new Vector2(scrollableRectTransform.offsetMin.x, -scrollableMinHeight - topAndBottomDistance);

        int currentRow = -1;
        for (int itemIndex = 0; itemIndex < totalItems; itemIndex++)
        {
            // A new row starts every itemsPerRow items, so with 4 columns indexes 0, 4 and 8 open
            // rows 0, 1 and 2.
            if(itemIndex % itemsPerRow == 0)
            {
                currentRow++;
            }

            string itemName = getScrollableItemName(itemIndex);
            // Column 0 gives -400 + 75 + 40 = -285 and column 3 gives 285, which leaves 40 px at
            // both edges.
            float itemXPosition = -scrollableRectTransform.rect.width / 2 + itemWidth / 2 + (itemIndex % itemsPerRow) * (itemWidth + horizontalDistance) + horizontalDistance;
            float itemYPosition = scrollableRectTransform.rect.height / 2 - itemHeight / 2 - currentRow * (itemHeight + horizontalDistance) - topAndBottomDistance - horizontalDistance / 2;
            
            // When the subclass returns null the item is skipped, but its grid slot stays empty
            // rather than being reused.
            GameObject itemObject = instantiateScrollItem(itemIndex);
            if (itemObject != null)
            {
                itemObject.name = itemName;
                itemObject.transform.SetParent(scrollableObject.transform);
                itemObject.transform.localScale = new Vector3(CoreConstants.UpgradeShopItemScale, CoreConstants.UpgradeShopItemScale, CoreConstants.UpgradeShopItemScale);
                itemObject.transform.localPosition = new Vector3(itemXPosition + getItemPositionOffset(), itemYPosition, 0);
                populateScrollableItemData(itemIndex);
            }
        }

    }

    protected abstract int initAndGetNumberOfScrollableItems();
    protected virtual GameObject instantiateScrollItem(int itemIndex)
    {
        return GameObject.Instantiate(scrollableItemPrefab);
    }
    protected abstract string getScrollableItemName(int itemIndex);
    protected abstract void populateScrollableItemData(int itemIndex);
    protected virtual int getItemPositionOffset()
    {
        return 0;
    }
}
