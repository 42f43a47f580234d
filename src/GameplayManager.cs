/*
 * Starts a game by beginning play-time tracking and switching to the game scene. Ends a game by
 * computing the total score, updating saved player statistics, showing the game-over dialog and,
 * when social APIs are usable, reporting the score and fetching the player's leaderboard rank. The
 * rank arrives asynchronously and is written into the already open dialog through
 * GameOverDialogBehaviour.updateGlobalRank, so the dialog must be shown before the lookup starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;

public class GameplayManager : MonoBehaviour {

    // call this to start a new game (for a new score)
    public void startGame()
    {
        // first and foremost - tell player stats to start tracking game time
        Utils.debugLog("GAMEPLAY MANAGER: start game");
        ModuleGameDataManager.startGameplayTracking();

        Navigation.navigateToGame();
    }

    // call this method when the game is over
    public static void giveEndGameReward(int earnedPoints)
    {
        giveEndGameReward(earnedPoints, 0);
    }

    public static void giveEndGameReward(int earnedPoints, int bonusPoints)
    {
        ModuleGameDataManager.stopGameplayTracking();

        AudioManagerSingleton.Instance.playSoundGameOver();

        int totalRewardPoints = earnedPoints + bonusPoints;

        bool highScoreAchieved = false;
        int lastHighScore = ModuleGameDataManager.getPlayerStatisticIfAvailable(ModuleGameDataManager.PLAYER_STAT_TOP_SCORE);
        // The strict comparison means that tying the previous best is not a new high score: with a
        // best of 200 and a total of 200, highScoreAchieved stays false. On a new high,
        // lastHighScore takes the total so the dialog's personal best shows it.
        if (lastHighScore < totalRewardPoints)
        {
            highScoreAchieved = true;
            lastHighScore = totalRewardPoints;
        }

        Dictionary<string, object> analyticsParameters = new Dictionary<string, object>();
        analyticsParameters.Add("Score", totalRewardPoints);
        analyticsParameters.Add("Is High Score", highScoreAchieved);
        ModuleGameDataManager.sendAnalyticsEvent("Game completed", analyticsParameters);

        bool canUseSocialApis = Utils.canUseSocialApis();

        // The loading text is passed only when social APIs are usable, and the real rank replaces
        // it later. Null makes the dialog hide the rank row.
        string rankText = null;
        if (canUseSocialApis)
        {
            rankText = CoreConstants.GameOverDialogLoadingText;
        }
        // Points and bonus are passed separately so the dialog can show the bonus, while the
        // statistics below use the combined total.
        GameOverDialogBehaviour.showGameOverDialogWithBonus(earnedPoints, rankText, lastHighScore, highScoreAchieved, bonusPoints);

        // high score achieved, or...
        if (highScoreAchieved)
        {
            // Update player stats
            ModuleGameDataManager.setPlayerStatistics(ModuleGameDataManager.PLAYER_STAT_TOP_SCORE, totalRewardPoints);
        }

        // Update player stats
        ModuleGameDataManager.addRemovePlayerStatistic(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_COINS, totalRewardPoints);
        ModuleGameDataManager.setPlayerStatistics(ModuleGameDataManager.PLAYER_STAT_SCORES_GAINED, totalRewardPoints);
        ModuleGameDataManager.addRemovePlayerStatistic(ModuleGameDataManager.PLAYER_STAT_PLAYED_GAMES, 1);

        // save game for cloud sync after updating statistics
        ModuleGameDataManager.saveGameData();

        Utils.debugLog("GAMEPLAY MANAGER: game over, GPGS can be used: " + Utils.isUserAuthenticatedInSocialPlatform() + ", device offline: " + Utils.isDeviceOffline());

        // A new high score is reported first, and the rank is fetched only after the report
        // succeeds, so the lookup includes the new score. Otherwise the existing rank is fetched
        // directly. If the report fails, the dialog keeps the loading text.
        if (canUseSocialApis)
        {
            string highScoresLeaderboardId = "YOUR_LEADERBOARD_ID";
            if (highScoreAchieved)
            {
                Social.ReportScore(totalRewardPoints, highScoresLeaderboardId, success => {
                    if (success)
                    {
                        updateGlobalRank(highScoresLeaderboardId);
                        Utils.attemptOnlineSync();
                    }
                });
            }
            else
            {
                updateGlobalRank(highScoresLeaderboardId);
            }
        }
    }

    /// <summary>
    /// Loads the leaderboard's scores and looks for the local user's entry by ID. If the result is
    /// null or the user is not in it, the rank text is left unchanged.
    /// </summary>
    private static void updateGlobalRank(string highScoresLeaderboardId)
    {
        Social.LoadScores(highScoresLeaderboardId, (IScore[] scores) => {
            IScore playerScore = scores == null ? null : System.Array.Find(scores, score => score.userID == Social.localUser.id);
            if (playerScore != null)
            {
                GameOverDialogBehaviour.updateGlobalRank(playerScore.rank);
            }
        });
    }

    class RewardParameters
    {
        public int earnedCoins;
        public int earnedBonus;

        public RewardParameters(int earnedCoins, int earnedBonus)
        {
            this.earnedCoins = earnedCoins;
            this.earnedBonus = earnedBonus;
        }
    }
}
