/*
 * Describes one shop catalog entry: ids, class, display name, whether it is consumable, prices per
 * currency, string properties and rewards. The setters and adders return the same object, so an
 * item is built in one chained expression.
 */
using System.Collections.Generic;

public class CatalogItem
{
    public string ItemId = string.Empty;
    public string ItemClass = string.Empty;
    public string CatalogId = string.Empty;
    public string DisplayName = string.Empty;
    public bool IsConsumable;
    public Dictionary<string, int> Price = new Dictionary<string, int>();
    public Dictionary<string, string> ItemProperties = new Dictionary<string, string>();
    public Dictionary<string, int> Rewards = new Dictionary<string, int>();

    public CatalogItem()
    {
    }

    public CatalogItem setItemId(string itemId)
    {
        ItemId = itemId;
        return this;
    }

    public CatalogItem setItemClass(string itemClass)
    {
        ItemClass = itemClass;
        return this;
    }

        
    public CatalogItem setCatalogId(string catalogId)
    {
        CatalogId = catalogId;
        return this;
    }

        
    public CatalogItem setDisplayName(string displayName)
    {
        DisplayName = displayName;
        return this;
    }

        
    public CatalogItem setConsumable(bool isConsumable)
    {
        IsConsumable = isConsumable;
        return this;
    }

        
    public CatalogItem addPrice(string currencyId, int priceVlaue)
    {
        // Adding a currency again replaces its price instead of adding a second one.
        Price[currencyId] = priceVlaue;
        return this;
    }
        
    public CatalogItem addItemProperty(string propertyId, string propertyVlaue)
    {
        // A repeated property id overwrites the earlier value.
        ItemProperties[propertyId] = propertyVlaue;
        return this;
    }

    public CatalogItem addReward(string rewardId, int rewardValue)
    {
        // A repeated reward id overwrites the earlier amount.
        Rewards[rewardId] = rewardValue;
        return this;
    }

}
