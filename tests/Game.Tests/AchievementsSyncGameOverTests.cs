// Issue 9: achievements list (J25), online sync (J32), game over (J33).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using M = ModuleGameDataManager;

public class AchievementsSyncGameOverTests : GameTest
{
    /// <summary>
    /// Each achievement's item is looked up as Items plus the achievement Id, for example Items +
    /// "N14" for the item at /Canvas/Frame/VisibleRect/Scrollable/N14.
    /// </summary>
    const string Board = "YOUR_LEADERBOARD_ID", Items = "/Canvas/Frame/VisibleRect/Scrollable/";
    /// <summary>
    /// Locked and Unlocked are two separate Sprite objects, so Assert.Same can tell which one an
    /// item's image was given.
    /// </summary>
    static readonly Sprite Locked = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
    static readonly Sprite Unlocked = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);

    // The achievements tab holds the scrollable under the canvas and the item prefab it copies.
    static void BuildAchievementsScene()
    {
        // The item prefab carries the children the tests read by path: Image, NameText,
        // DescriptionText, ProgressText and Custom.
        GameObject item = new GameObject("AchievementItem");
        item.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 240);
        Ui<Image>("Image", item.transform);
        foreach (string text in new[] { "NameText", "DescriptionText", "ProgressText" }) Ui<Text>(text, item.transform);
        Ui("Custom", item.transform);

        // The nesting Canvas, Frame, VisibleRect, Scrollable matches the Items path, so the copied
        // items land where the tests look for them.
        GameObject scrollable = Ui("Scrollable", Ui("VisibleRect", Ui("Frame", NewCanvas().transform).transform).transform);
        ((RectTransform)scrollable.transform).sizeDelta = new Vector2(800, 600);
        PopulateAchievements populate = scrollable.AddComponent<PopulateAchievements>();
        populate.scrollableItemPrefab = item;
        populate.achievementLockedImage = Locked;
        populate.achievementUnlockedImage = Unlocked;
        scrollable.AddComponent<AutoPopulateOnOpenUpgrades>();
    }

    /// <summary>
    /// Reads the text of the Text found at the given scene path.
    /// </summary>
    static string Text(string path) { return Utils.findText(path).text; }

    [Fact]
    public void TheAchievementsListShowsEveryAchievementAndUpdatesOneCompletedWhileOpen()
    {
        StartGameToMain();
        NewCanvas();
        // Four planets added should show as "4/10" on N14, and a battle snake value of 1 should
        // show as "1/2" on D04.
        M.addRemovePlayerStatistic(GameConfigConstants.PLAYER_STAT_PLANETS_ADDED, 4);
        M.setPlayerStatistics("more_games_battle_snake", 1);
        // The achievements scene is built again on each scene load, so the navigation below finds
        // its scrollable and item prefab.
        StandIn.SceneLoading = scene => BuildAchievementsScene();

        Navigation.navigateToAchievements();
        // Waits up to one second for the first item, A01, to exist before anything is read.
        RunUntil(() => GameObject.Find(Items + "A01") != null, 1f);

        Assert.All(M.getAchievements(), a => Assert.Equal(a.Name, Text(Items + a.Id + "/NameText")));
        Assert.Equal("Use 10 planets", Text(Items + "N14/DescriptionText"));
        Assert.Equal("4/10", Text(Items + "N14/ProgressText"));
        Assert.Equal("1/2", Text(Items + "D04/ProgressText"));
        // M13 counts as completed here: its progress text is empty and it shows the Unlocked
        // sprite.
        Assert.Equal("", Text(Items + "M13/ProgressText"));
        Assert.Same(Unlocked, Utils.findImage(Items + "M13/Image").sprite);
        Assert.Same(Locked, Utils.findImage(Items + "N14/Image").sprite);
        // Only C50 carries a NavigationMB. Its Custom child keeps scale one while its Image is
        // scaled to zero.
        Assert.Null(GameObject.Find(Items + "N14").GetComponent<NavigationMB>());
        GameObject invite = GameObject.Find(Items + "C50");
        Assert.NotNull(invite.GetComponent<NavigationMB>());
        Assert.Equal(Vector3.one, invite.transform.Find("Custom").localScale);
        Assert.Equal(Vector3.zero, invite.transform.Find("Image").localScale);

        // 4 + 6 = 10 planets reaches N14's goal. After one frame the open list should show it
        // completed.
        M.addRemovePlayerStatistic(GameConfigConstants.PLAYER_STAT_PLANETS_ADDED, 6);
        StandIn.Step(Frame);

        Assert.Equal("", Text(Items + "N14/ProgressText"));
        Assert.Same(Unlocked, Utils.findImage(Items + "N14/Image").sprite);
    }

    [Fact]
    public void OnlineSyncReportsProgressInPercentAndTheTopScoreAtStartAndOnProgress()
    {
        StartGameToMain();
        NewCanvas();
        // After start the player's leaderboard entry is 0; the top score of 70 set next must be
        // reported together with the progress below.
        Assert.Equal(0, Social.boards[Board]["standin-player"]);
        M.setPlayerStatistics(M.PLAYER_STAT_TOP_SCORE, 70);

        M.addRemovePlayerStatistic(GameConfigConstants.PLAYER_STAT_PLANETS_ADDED, 250);
        M.setPlayerStatistics("more_games_battle_snake", 5);

        // With 250 planets added, R18 should be reported at 25 percent, and once reported it no
        // longer needs an online update.
        Assert.Equal(25.0, Social.progress["YOUR_GPGS_ACHIEVEMENT_ID_R18"]);
        Assert.Equal(50.0, Social.progress["YOUR_GPGS_ACHIEVEMENT_ID_D04"]);
        Assert.False(M.getAchievements().Single(a => a.Id == "R18").NeedsOnlineUpdate);
        // B02 had no progress in this run, so nothing is reported for it.
        Assert.False(Social.progress.ContainsKey("YOUR_GPGS_ACHIEVEMENT_ID_B02"));
        Assert.Equal(70, Social.boards[Board]["standin-player"]);
    }

    [Fact]
    public void ASignedOutPlayerSignsInBeforeTheSyncAndACompletedAchievementStopsSyncing()
    {
        // Only the saved game is opened here and there is no start to the main menu, so the player
        // begins signed out.
        M.openSavedGame();
        NewCanvas();
        Assert.False(Social.localUser.authenticated);

        // Setting the rating statistic should first sign the player in, then report B02 at 100
        // percent. A completed achievement is left needing neither storage nor update.
        M.setPlayerStatistics(M.PLAYER_STAT_GAME_RATED, 1);

        Assert.True(Social.localUser.authenticated);
        Assert.Equal(100.0, Social.progress["YOUR_GPGS_ACHIEVEMENT_ID_B02"]);
        GameAchievement rated = M.getAchievements().Single(a => a.Id == "B02");
        Assert.False(rated.NeedsOnlineStorage || rated.NeedsOnlineUpdate);
    }

    [Fact]
    public void GameOverShowsTheDialogUpdatesStatisticsAndSharingGivesTheRewardLater()
    {
        StartGameToMain();
        GameObject canvas = NewCanvas();
        // titleData is a private static field, reached by reflection, so the share reward can be
        // set to 5 coins without loading title data.
        var titleData = (Dictionary<string, string>)typeof(M).GetField("titleData", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        titleData[M.TITLE_DATA_REWARD_FOR_SHARE_HIGHSCORE_ID] = "5";
        const string Dialog = "/Canvas/GameOverDialogPrefab(Clone)/";
        // With the rival at 500 and the other at 60, the player's 70 ranks below the rival only,
        // which gives a global rank of "2".
        Social.boards[Board] = new Dictionary<string, long> { ["rival"] = 500, ["other"] = 60 };

        // A score of 60 plus a bonus of 10 gives the 70 that becomes the new top score and
        // personal best.
        GameplayManager.giveEndGameReward(60, 10);

        Assert.Equal("New High Score!", Text(Dialog + "TitleText"));
        Assert.Equal("Score: 60 + 10 bonus", Text(Dialog + "ScoreText"));
        Assert.Equal("70", Text(Dialog + "PersonalBestText"));
        Assert.Equal("2", Text(Dialog + "GlobalRankText"));
        Assert.Equal("+5", Text(Dialog + "ShareButton/ShareRewardText"));
        Assert.Equal(70, M.getPlayerStatisticIfAvailable(M.PLAYER_STAT_TOP_SCORE));
        Assert.Equal(175, M.getPlayerStatisticIfAvailable(M.PLAYER_STAT_VIRTUAL_COINS));
        Assert.Equal(1, M.getPlayerStatisticIfAvailable(M.PLAYER_STAT_PLAYED_GAMES));
        Assert.Equal(70, Social.boards[Board]["standin-player"]);

        // Shared twice, the reward comes once.
        GameObject.Find(Dialog).GetComponent<GameOverDialogBehaviour>().shareHighScores();
        GameObject.Find(Dialog).GetComponent<GameOverDialogBehaviour>().shareHighScores();
        Assert.Contains(NativeShare.Shared, s => s.text.StartsWith("New High Score: 60!!"));
        // The reward lands between 1.4 and 1.6 seconds after sharing: the coins go from 175 to
        // 180, the 5 set above.
        StandIn.Run(1.4f);
        Assert.Equal(0, M.getPlayerStatisticIfAvailable(M.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA));
        StandIn.Run(0.2f);
        Assert.Equal(1, M.getPlayerStatisticIfAvailable(M.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA));
        Assert.Equal(180, M.getPlayerStatisticIfAvailable(M.PLAYER_STAT_VIRTUAL_COINS));

        // The old dialog is destroyed and a frame passes, so the next Find on the same path sees
        // only the new dialog.
        UnityEngine.Object.Destroy(GameObject.Find(Dialog));
        StandIn.Step(Frame);
        // A score of 20 stays under the best of 70. The dialog then offers "Try Again?", keeps the
        // best at 70 and has no share button.
        GameplayManager.giveEndGameReward(20);

        Assert.Equal("Try Again?", Text(Dialog + "TitleText"));
        Assert.Equal("70", Text(Dialog + "PersonalBestText"));
        Assert.Null(GameObject.Find(Dialog + "ShareButton"));
        Assert.Equal(2, M.getPlayerStatisticIfAvailable(M.PLAYER_STAT_PLAYED_GAMES));
    }

    [Fact]
    public void StartGameRecordsThePlayTimeStartAndLoadsTheGameScene()
    {
        StartGameToMain();
        // The recorded start time must fall between this moment and the check just after
        // startGame.
        DateTime before = DateTime.UtcNow;

        new GameObject("GameplayManager").AddComponent<GameplayManager>().startGame();
        StandIn.Step(Frame);

        Assert.InRange((DateTime)typeof(M).GetField("gameStartedTime", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null), before, DateTime.UtcNow);
        Assert.Equal(CoreConstants.SCENE_GAME, Scene);
    }
}
