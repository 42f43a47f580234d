// Issue 3: saved player data (J2) and progress (J3).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;
using M = ModuleGameDataManager;

public class SavedDataAndProgressTests : GameTest
{
    /// <summary>
    /// This is the path of the save file that the tests delete and then expect to be written again.
    /// </summary>
    string SaveFile { get { return Path.Combine(DataPath, "DefaultGame"); } }

    [Fact]
    public void SavedDataIsReadBackAtTheNextStartWithMissingDefaultsMergedAndAchievementsSorted()
    {
        StartGameToMain();
        M.addRemovePlayerStatistic(M.PLAYER_STAT_VIRTUAL_COINS, 10);
        M.addItemInInventory(ModuleItemsCatalog.getCatalogItem(GameConfigConstants.SHOP_ITEM_REMOVE_ADS));
        M.setUserDataValue(GameConfigConstants.USER_DATA_PAUSE_ID, "true");
        var planet = new PlanetData(5f, new Vector3(1, 2, 3), Vector3.zero, Vector3.one, 1f, true, "PLANET_1");
        M.setGameSpecificData(new SaveGameData(new List<PlanetData> { planet }, new Vector3(0, 0, -10), Quaternion.identity, "Mine"));
        // an older save: a statistic, a user entry and an achievement unknown then, another order
        var data = (GameData)typeof(M).GetField("gameData", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        // Removing a statistic, a user entry and B02, then reversing the list, mimics a save
        // written before those existed.
        data.playerStatistics.Remove(M.PLAYER_STAT_VIRTUAL_GEMS);
        data.userData.Remove(GameConfigConstants.USER_DATA_ANIMATION_SPEED_ID);
        data.achievements.RemoveAll(a => a.Id == "B02");
        data.achievements.Reverse();
        // The edited data is written to disk so the next start has to read it back.
        M.saveGameData();

        // Resetting StandIn and the game statics leaves the file as the only source of state.
        StandIn.Reset();
        ResetGameStatics();
        StartGameToMain();

        Assert.Equal(115, M.getPlayerStatisticIfAvailable(M.PLAYER_STAT_VIRTUAL_COINS));
        // Two starts make two logins.
        Assert.Equal(2, M.getPlayerStatisticIfAvailable(M.PLAYER_STAT_PLAYER_LOGINS));
        Assert.True(M.isItemAvailableInInventory(GameConfigConstants.SHOP_ITEM_REMOVE_ADS));
        Assert.Equal("true", M.getUserDataValue(GameConfigConstants.USER_DATA_PAUSE_ID));
        var saved = (SaveGameData)M.getGameSpecificData();
        Assert.Equal("Mine", saved.SaveName);
        Assert.Equal(new Vector3(1, 2, 3), (Vector3)saved.PlanetsData.Single().Location);
        // The missing defaults come back: 5 gems and an animation speed of "0.95".
        Assert.Equal(5, M.getPlayerStatisticIfAvailable(M.PLAYER_STAT_VIRTUAL_GEMS));
        Assert.Equal("0.95", M.getUserDataValue(GameConfigConstants.USER_DATA_ANIMATION_SPEED_ID));
        var ids = M.getAchievements().Select(a => a.Id).ToList();
        // The achievements, B02 included, come back in ordinal id order despite the reversal.
        Assert.Equal(GameConfigConstants.getAchievements().Select(a => a.Id).OrderBy(i => i, StringComparer.Ordinal), ids);
    }

    [Fact]
    public void MetObjectivesCompleteAnAchievementOnceWithRewardsSaveAndPopup()
    {
        StartGameToMain();
        GameObject canvas = NewCanvas();
        File.Delete(SaveFile);

        M.setPlayerStatistics(M.PLAYER_STAT_GAME_RATED, 1);
        // The same statistic is set twice, yet gems go from 5 to 6 only once and only one popup
        // appears.
        M.setPlayerStatistics(M.PLAYER_STAT_GAME_RATED, 1);

        Assert.Equal(6, M.getPlayerStatisticIfAvailable(M.PLAYER_STAT_VIRTUAL_GEMS));
        Assert.True(M.getAchievements().Single(a => a.Id == "B02").IsCompleted);
        Assert.True(File.Exists(SaveFile));
        GameObject popup = canvas.transform.Find("AchievementPopupPrefab(Clone)").gameObject;
        Assert.Equal(1, canvas.transform.childCount);
        Assert.Equal("Rate It", popup.GetComponentInChildren<Text>().text);
        Assert.Equal(new[] { "appear" }, popup.GetComponent<Animator>().triggers);
        // The analytics event is sent with the achievement's title as a key.
        Assert.Contains(Analytics.Events, e => e.Item1 == "Achievement Completed" && e.Item2.ContainsKey("Rate It"));

        // Another achievement's reward can be an inventory item rather than currency.
        M.addRemovePlayerStatistic(M.PLAYER_STAT_FRIENDS_INVITED, 25);
        Assert.True(M.isItemAvailableInInventory(GameConfigConstants.SHOP_ITEM_PLANET_TEXTURE_9));
    }

    [Fact]
    public void ADailyQuestFromYesterdayStartsOverAndWaitsForAllItsObjectives()
    {
        StartGameToMain();
        NewCanvas();
        GameAchievement daily = M.getAchievements().Single(a => a.Id == "A01");
        // A01 appears completed yesterday with the sharing objective already met.
        daily.setCompleted(true);
        daily.DailyQuestLastUpdate = DateTime.Today.AddDays(-1);
        daily.DailyCompletedObjectives[M.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA] = 1;

        // Any statistic change restarts a stale daily quest: the quest is no longer completed, its
        // date becomes today and the earlier objective progress no longer counts.
        M.addRemovePlayerStatistic(M.PLAYER_STAT_PLAYED_GAMES, 3);
        Assert.False(daily.IsCompleted);
        Assert.Equal(DateTime.Today, daily.DailyQuestLastUpdate);

        // Sharing once now meets the remaining objective. Completing the quest counts one daily
        // mission.
        M.addRemovePlayerStatistic(M.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA, 1);
        Assert.True(daily.IsCompleted);
        Assert.Equal(1, M.getPlayerStatisticIfAvailable(M.PLAYER_STAT_COMPLETED_DAILY_MISSIONS));
    }

    [Fact]
    public void PausingTheApplicationWritesTheSaveFile()
    {
        StartGameToMain();
        new GameObject("Saver").AddComponent<SaveGameDataOnPause>();
        // Deleting the file first makes its reappearance the proof that the pause saved.
        File.Delete(SaveFile);

        StandIn.SendPause(true);

        Assert.True(File.Exists(SaveFile));
    }
}
