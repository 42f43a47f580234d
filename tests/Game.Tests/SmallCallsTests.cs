// Issue 10: small public calls (J34 timing log, J35 utility calls, J36 catalog and item classes).
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;
using M = ModuleGameDataManager;

public class SmallCallsTests : GameTest
{
    /// <summary>
    /// UP and RM shorten the upgrades catalog id and the real-money currency id that the items
    /// built here use.
    /// </summary>
    static readonly string UP = ModuleItemsCatalog.CATALOG_UPGRADES, RM = M.REAL_MONEY_CURRENCY_ID;

    /// <summary>
    /// Fills every field an item needs to stay in the catalog: id, class, display name (the id
    /// itself), catalog and a price of 1 in real money.
    /// </summary>
    static CatalogItem Item(string id, string itemClass, string catalog)
    {
        return new CatalogItem().setItemId(id).setItemClass(itemClass).setDisplayName(id).setCatalogId(catalog).addPrice(RM, 1);
    }

    [Fact]
    public void TheTimingLogPrintsTheTimeSinceTheLastCallAndSinceTheFirst()
    {
        // The console writer is kept so the finally block can restore it even if a call throws.
        // Without that, later tests would keep printing into this StringWriter.
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            // The call for "a" comes first so that "b" has an earlier call to measure from. Only
            // the line printed for "b" is checked.
            TestUtils.printTimeFromLastCall("a");
            Thread.Sleep(30);
            TestUtils.printTimeFromLastCall("b");
        }
        finally { Console.SetOut(stdout); }

        // The two groups capture the numbers after "from last call:" and after "total time:".
        Match m = Regex.Match(log.ToString(), @"TIMER: b: from last call: ([\d.,]+), total time: ([\d.,]+)");
        Assert.True(m.Success, log.ToString());
        double sinceLast = double.Parse(m.Groups[1].Value), total = double.Parse(m.Groups[2].Value);
        // The 30 ms sleep sets the lower bound, and 1000 allows for scheduling delay.
        Assert.InRange(sinceLast, 30, 1000);
        // The total must exceed the time since "a", so it is counted from a point earlier than
        // that call.
        Assert.True(total > sinceLast);
    }

    [Fact]
    public void UtilityCallsGiveTheirResults()
    {
        // 2,000,000,000 becomes "2B", 3,000,000 becomes "3M" and 5,000 becomes "5K", while 1250 is
        // returned unchanged.
        Assert.Equal(new[] { "2B", "3M", "5K", "1250" }, new[] { "2000000000", "3000000", "5000", "1250" }.Select(Utils.getPriceTextCompact));
        Color grey = new Color(0.5f, 0.5f, 0.5f);
        // The second colour differs by 0.05 in green and by 1 in alpha (0 against the default 1),
        // yet it still counts as the same within 0.1. So alpha is not compared here.
        Assert.True(Utils.isAlmostSameColor(grey, new Color(0.5f, 0.55f, 0.5f, 0f), 0.1f));
        Assert.False(Utils.isAlmostSameColor(grey, new Color(0.5f, 0.5f, 0.7f), 0.1f));
        // The tolerance is not a plain per-axis distance: an offset of 0.05 passes with 0.01,
        // while 0.2 on y fails.
        Assert.True(Utils.isAlmostSameVector3(Vector3.zero, new Vector3(0.05f, 0f, 0f), 0.01f));
        Assert.False(Utils.isAlmostSameVector3(Vector3.zero, new Vector3(0f, 0.2f, 0f), 0.01f));
        Assert.Equal(new[] { "a", "b", "c" }, Utils.enhanceStringArray(new[] { "a" }, new[] { "b", "c" }));
        // The Android store URL yields its package id, while a URL without one gives null.
        Assert.Equal("com.example.spacesim", Utils.getGamePackage(GameConfigConstants.GameUrlAndroid));
        Assert.Null(Utils.getGamePackage("https://example.com/app"));
    }

    [Fact]
    public void TheCatalogSkipsIncompleteItemsAndLooksUpByCatalogClassAndCategory()
    {
        // Each of the first five items lacks one field in turn: id, class, display name, catalog
        // and price. The sixth is complete but is a consumable in the upgrades catalog. None of
        // them can be looked up afterwards.
        ModuleItemsCatalog.addCatalogItem(new CatalogItem().setItemClass("x").setDisplayName("n").setCatalogId(UP).addPrice(RM, 1));
        ModuleItemsCatalog.addCatalogItem(new CatalogItem().setItemId("x1").setDisplayName("n").setCatalogId(UP).addPrice(RM, 1));
        ModuleItemsCatalog.addCatalogItem(new CatalogItem().setItemId("x2").setItemClass("x").setCatalogId(UP).addPrice(RM, 1));
        ModuleItemsCatalog.addCatalogItem(new CatalogItem().setItemId("x3").setItemClass("x").setDisplayName("n").addPrice(RM, 1));
        ModuleItemsCatalog.addCatalogItem(new CatalogItem().setItemId("x4").setItemClass("x").setDisplayName("n").setCatalogId(UP));
        ModuleItemsCatalog.addCatalogItem(Item("x5", "x", UP).setConsumable(true));
        // The empty id stands for the first item, which had none.
        Assert.All(new[] { "", "x1", "x2", "x3", "x4", "x5" }, id => Assert.Null(ModuleItemsCatalog.getCatalogItem(id)));

        ModuleItemsCatalog.addCatalogItem(Item("upg2", "upg", UP));
        ModuleItemsCatalog.addCatalogItem(Item("upg1", "upg", UP));
        ModuleItemsCatalog.addCatalogItem(Item("boost1", "boost", UP));
        ModuleItemsCatalog.addCatalogItem(Item("gem1", "gem", ModuleItemsCatalog.CATALOG_GEMS).setConsumable(true).addReward(M.PLAYER_STAT_VIRTUAL_GEMS, 5));

        // The catalog keeps insertion order, with upg2 before upg1.
        Assert.Equal(new[] { "upg2", "upg1", "boost1" }, ModuleItemsCatalog.getCatalog(UP).Select(i => i.ItemId));
        // Lookup by class returns upg1 before upg2, even though upg2 was added first.
        Assert.Equal(new[] { "upg1", "upg2" }, ModuleItemsCatalog.getAllItemsOfClass("upg").Select(i => i.ItemId));
        // Categories are the distinct classes in the given catalog, listed once each. The gem
        // class, which is in another catalog, is left out.
        Assert.Equal(new[] { "boost", "upg" }, ModuleItemsCatalog.getItemsCategories(UP));
        // A consumable is accepted in the gems catalog, unlike x5 in the upgrades catalog.
        Assert.Equal("gem", ModuleItemsCatalog.getCatalogItem("gem1").ItemClass);
    }

    [Fact]
    public void OwnedUpgradeItemsGiveTheItemClassLevelDetailsAttributeAndPlayerLevel()
    {
        M.openSavedGame();
        // Levels 1 to 3 get the power values "10", "20" and "30".
        for (int level = 1; level <= 3; level++)
            ModuleItemsCatalog.addCatalogItem(Item("upg" + level, "upg", UP).addItemProperty("power", (10 * level).ToString()));

        M.addItemInInventory(ModuleItemsCatalog.getCatalogItem("upg1"));
        M.addItemInInventory(ModuleItemsCatalog.getCatalogItem("upg2"));

        // Owning upg1 and upg2 gives level 2, which is the highest owned level. Its power is "20",
        // and the next upgrade is upg3.
        Assert.Equal(2, M.getItemClassCurrentUpgradeLevel("upg"));
        Assert.Equal("upg2", M.getItemClassCurrentUpgradeDetails("upg").ItemId);
        Assert.Equal("20", M.getItemClassCurrentUpgradeAttributeValue("upg", "power"));
        Assert.Equal("upg3", M.getItemClassNextUpgradeDetails("upg").ItemId);
        // The player level is 3 here, with upgrades 1 and 2 owned in one class.
        Assert.Equal(3, M.getCurrentPlayerUpgradeLevel());
        // A class with no owned item reports ITEM_NOT_PURCHASED.
        Assert.Equal(M.ITEM_NOT_PURCHASED, M.getItemClassCurrentUpgradeLevel("boost"));
    }
}
