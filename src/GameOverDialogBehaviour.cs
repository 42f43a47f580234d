/*
 * Fills in and controls the game-over dialog. The static entry point instantiates the dialog
 * prefab through Utils, then finds its child objects by absolute scene paths and writes score,
 * personal best, rank and title into them. The share message prepared there is kept in a static
 * field that the instance method shareHighScores reads. Sharing clears that field and starts a
 * coroutine that grants the share reward after a delay. updateGlobalRank can be called later,
 * after an asynchronous rank lookup completes, and rewrites the rank text in the dialog that is
 * still open.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public sealed class GameOverDialogBehaviour : MonoBehaviour
{
    private static string CANVAS_PATH = "/Canvas";
    /// <summary>
    /// A leading slash makes GameObject.Find search from the scene root, so these paths resolve
    /// only while the instantiated clone sits directly under a root object named Canvas. If the
    /// prefab name or hierarchy changes, every lookup returns null and the helpers below silently
    /// do nothing.
    /// </summary>
    private static string GAME_OVER_DIALOG_PATH = CANVAS_PATH + "/GameOverDialogPrefab(Clone)";
    private static string GAME_OVER_TITLE_PATH = GAME_OVER_DIALOG_PATH + "/TitleText";
    private static string GAME_OVER_SCORES_PATH = GAME_OVER_DIALOG_PATH + "/ScoreText";
    private static string GAME_OVER_PERSONAL_BEST_PATH = GAME_OVER_DIALOG_PATH + "/PersonalBestText";
    private static string GAME_OVER_GLOBAL_RANK_PATH = GAME_OVER_DIALOG_PATH + "/GlobalRankText";
    private static string GAME_OVER_GLOBAL_RANK_LABEL_PATH = GAME_OVER_DIALOG_PATH + "/GlobalRankLabel";
    private static string GAME_OVER_HIGH_SCORE_PATH = GAME_OVER_DIALOG_PATH + "/ShareButton";
    private static string GAME_OVER_HIGH_SCORE_SHARE_TEXT_PATH = GAME_OVER_HIGH_SCORE_PATH + "/ShareRewardText";
    /// <summary>
    /// Null means sharing is not allowed. It is set when a share-eligible dialog is shown, and
    /// cleared after a share or when a later dialog is not eligible, so repeated presses cannot
    /// share or reward twice.
    /// </summary>
    private static string highScoresShareText = null;

    public static GameObject showGameOverDialog(int coinsRewarded, string multiplayerRank, int lastHighScore, bool highScoreAchieved)
    {
        return showGameOverDialogWithBonus(coinsRewarded, multiplayerRank, lastHighScore, highScoreAchieved, 0);
    }

    public static GameObject showGameOverDialogWithBonus(int coinsRewarded, string multiplayerRank, int lastHighScore, bool highScoreAchieved, int bonusCoins)
    {
        GameObject gameOverDialog = Utils.showConfirmationDialog(CoreConstants.GameOverDialogPrefab);

        // A configured Y of zero means the prefab's own position is kept; only the Y coordinate is
        // ever overridden.
        if (gameOverDialog != null && GameConfigConstants.GameOverDialogPositionY != 0f)
        {
            gameOverDialog.transform.localPosition = new Vector3(
                    gameOverDialog.transform.localPosition.x,
                    GameConfigConstants.GameOverDialogPositionY,
                    gameOverDialog.transform.localPosition.z);
        }

        string score = string.Format(CoreConstants.GameOverDialogScoresText, coinsRewarded);
        // The bonus is appended as a separate formatted segment. For example, 120 coins with 30
        // bonus gives the scores text followed by the bonus text, while a bonus of 0 shows only
        // the first part.
        if (bonusCoins > 0)
        {
            score += string.Format(CoreConstants.GameOverDialogScoresBonusText, bonusCoins);
        }
        displayTextAtPath(GAME_OVER_SCORES_PATH, score);
        displayTextAtPath(GAME_OVER_PERSONAL_BEST_PATH, lastHighScore.ToString());

        // The rank appears only when the player is signed in and a rank string was passed.
        // Otherwise both the value and its label are deactivated, so no empty slot is left.
        if (Utils.isUserAuthenticatedInSocialPlatform() && multiplayerRank != null)
        {
            displayTextAtPath(GAME_OVER_GLOBAL_RANK_PATH, multiplayerRank);
        } else
        {
            GameObject globalRank = GameObject.Find(GAME_OVER_GLOBAL_RANK_PATH);
            if (globalRank != null)
            {
                globalRank.gameObject.SetActive(false);
            }

            GameObject globalRankLabel = GameObject.Find(GAME_OVER_GLOBAL_RANK_LABEL_PATH);
            if (globalRankLabel != null)
            {
                globalRankLabel.gameObject.SetActive(false);
            }
        }

        if (highScoreAchieved)
        {
            displayTextAtPath(GAME_OVER_TITLE_PATH, CoreConstants.GameOverDialogHighScoreText);
        } else
        {
            displayTextAtPath(GAME_OVER_TITLE_PATH, CoreConstants.GameOverDialogNoHighScoreText);
        }

        // Eligibility counts bonus coins. With a threshold of 100, 80 earned plus 20 bonus
        // qualifies even without a high score, while the shared message quotes coinsRewarded
        // alone.
        if (highScoreAchieved || (coinsRewarded + bonusCoins) >= GameConfigConstants.MIN_SCORE_TO_DISPLAY_SHARE_BUTTON)
        {
            // player got high score or earned coins, display share text and share button
            string shareRewardSting = ModuleGameDataManager.getTitleDataValue(ModuleGameDataManager.TITLE_DATA_REWARD_FOR_SHARE_HIGHSCORE_ID);
            string shareRewardText = string.Format(CoreConstants.GameOverDialogExtraRewardForShareText, shareRewardSting);
            displayTextAtPath(GAME_OVER_HIGH_SCORE_SHARE_TEXT_PATH, shareRewardText);
            highScoresShareText = string.Format(CoreConstants.GameOverDialogHighScoreShareText, coinsRewarded) + "\n" + GameConfigConstants.ShareDeepLinkUrl;
        }
        else
        {
            // player did not earn coins, hide share text and share button
            hideElementAtPath(GAME_OVER_HIGH_SCORE_PATH);
            // Clearing here stops a share prepared for an earlier dialog from being sent from this
            // one.
            highScoresShareText = null;
        }

        return gameOverDialog;
    }

    /// <summary>
    /// Writes into the dialog that is currently open. If the dialog was closed or the rank object
    /// was deactivated, Find returns nothing and the call has no effect.
    /// </summary>
    public static void updateGlobalRank(int rank)
    {
        // rank starts from 0, to display it appropriately, add 1
        displayTextAtPath(GAME_OVER_GLOBAL_RANK_PATH, (rank + 1).ToString());
    }

    /// <summary>
    /// A missing object, or one without a Text component, is ignored. GameObject.Find returns only
    /// active objects, so text cannot be written into hidden elements.
    /// </summary>
    private static void displayTextAtPath(string textPath, string textToDisplay)
    {
        GameObject textObject = GameObject.Find(textPath);
        if (textObject != null)
        {
            Text textComponent = textObject.GetComponent<Text>();
            if (textComponent != null)
            {
                textComponent.text = textToDisplay;
            }
        }
    }

    /// <summary>
    /// Hiding the share button also hides its reward text, because that text is a child under the
    /// button's path.
    /// </summary>
    private static void hideElementAtPath(string path)
    {
        GameObject element = GameObject.Find(path);
        if (element != null)
        {
            element.SetActive(false);
        }
    }

    public void shareHighScores()
    {
        // When offline, only a notice is shown and the share text is kept, so the player can
        // retry. On success the text is cleared before the reward coroutine starts, so a second
        // press does nothing.
        if (highScoresShareText != null)
        {
            if (Utils.isDeviceOffline())
            {
                Utils.showConfirmationDialogWithText(CoreConstants.ConfirmationDialogNotOnlineText);
            }
            else
            {
                ShareSingleton.Instance.shareText(highScoresShareText);
                highScoresShareText = null;
                StartCoroutine(giveShareRewardsDelayed());
            }
        }
    }

    /// <summary>
    /// The coroutine runs on this behaviour's instance, so destroying or deactivating its
    /// GameObject within 1.5 seconds stops it and no reward is given.
    /// </summary>
    static IEnumerator giveShareRewardsDelayed()
    {
        yield return new WaitForSeconds(1.5f);
        giveShareRewards();
    }

    static void giveShareRewards()
    {
        // The reward amount is read from title data as text and converted to a number. A result of
        // zero skips the coin grant, but the share counter below still increases by one.
        int shareRewardCoins = Utils.getIntValue(ModuleGameDataManager.getTitleDataValue(ModuleGameDataManager.TITLE_DATA_REWARD_FOR_SHARE_HIGHSCORE_ID));
        if (shareRewardCoins != 0)
        {
            ModuleGameDataManager.addRemovePlayerStatistic(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_COINS, shareRewardCoins);
        }
        ModuleGameDataManager.addRemovePlayerStatistic(ModuleGameDataManager.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA, 1);
    }
}
