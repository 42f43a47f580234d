/// <summary>
/// Shared static values for the game: the login range for the rating dialog, scene and tab names,
/// prefab resource paths, the shop item scale, dynamic resource folders, UI texts and format
/// strings, and the cross-promotion game list. All fields are public static and not readonly, so
/// any code can reassign them at runtime.
/// </summary>
public class CoreConstants
{
    /// <summary>
    /// Together with the maximum below, this gives the inclusive-looking range 2 to 5 of login
    /// counts used for the rating prompt.
    /// </summary>
    public static int MinimumLoginsToShowRatingDialog = 2;
    public static int MaximumLoginsToShowRatingDialog = 5;

    public static string DRANEVEX_FACEBOOK_PAGE = "https://www.facebook.com/exampleapps/";

    // Scenes
    public static string SCENE_MAIN_MENU = "Main";
    /// <summary>
    /// Scene and tab names are plain strings and must match the scene and tab names they refer to
    /// exactly.
    /// </summary>
    public static string SCENE_UPGRADES = "Upgrades";
    public static string SCENE_SHOP = "Shop";
    public static string SCENE_SPLASH_SCREEN = "SplashScreen";
    public static string SCENE_MORE_GAMES = "MoreGames";
    public static string SCENE_GAME = "GameScene";
    public static string SCENE_SHOP_SKINS_TAB = "Skins";
    public static string SCENE_SHOP_COINS_TAB = "Coins";
    public static string SCENE_SHOP_ENERGY_TAB = "Energy";
    public static string SCENE_UPGRADES_UPGRADES_TAB = "Upgrades";
    public static string SCENE_UPGRADES_UPGRADES_ONLINE_TAB = "UpgradesOnline";
    public static string SCENE_UPGRADES_ACHIEVEMENTS_TAB = "Achievements";

    // Prefabs
    public static string AchievementLikeFacebookPrefab = "CoreImportAlways/Prefabs/AchievementLikeFacebook";
    /// <summary>
    /// Prefab locations given as paths under the project's resource folders.
    /// </summary>
    public static string AchievementRateGamePrefab = "CoreImportAlways/Prefabs/AchievementRateGame";
    public static string AchievementInviteFriendsPrefab = "CoreImportAlways/Prefabs/AchievementInviteFriends";
    public static string AchievementMoreGames = "CoreImportAlways/Prefabs/AchievementMoreGames";
    public static string ConfirmGetResourcesDialogPrefab = "CoreImportAlways/Prefabs/ConfirmGetResourcesDialogPrefab";
    public static string ConfirmRateGameDialogPrefab = "CoreImportAlways/Prefabs/ConfirmRateGameDialogPrefab";
        
    public static string GameOverDialogPrefab = "CoreImportAlways/Prefabs/GameOverDialogPrefab";
    public static string ConfirmationDialogPrefab = "CoreImportAlways/Prefabs/ConfirmationDialogPrefab";
    public static string ConfirmExitGameDialogPrefab = "CoreImportAlways/Prefabs/ConfirmExitGameDialogPrefab";
    public static string WowPopupPrefab = "CoreImportAlways/Prefabs/WowPopupPrefab";

    public static string AchievementPopupPrefab = "CoreImportAlways/Prefabs/AchievementPopupPrefab";

    public static string ConfirmLoadStrippedDownSystemPrefab = "CoreImportAlways/Prefabs/ConfirmLoadStrippedDownSystemPrefab";

    /// <summary>
    /// Scale applied to each scrollable item, both when spacing the grid and as the item's
    /// localScale; 0.75 turns a 200 px prefab into 150 px.
    /// </summary>
    public static float UpgradeShopItemScale = 0.75f;

    // Store and upgrade shop constants
    public static string UpgradesMaxLevelString = "MAX";
    /// <summary>
    /// Shown in place of a level value for upgrades that are not yet available.
    /// </summary>
    public static string UpgradesNotYetUnlockedString = "--";

    public static string TUTORIAL_IMAGES_NAME = "Tutorial";

    // Game config resources paths
    public static string GAME_CONFIG_IMAGES_PATH = "GameConfigImportOnce/ImagesDynamic/";
    public static string GAME_CONFIG_PREFABS_PATH = "GameConfigImportOnce/Prefabs/";
    /// <summary>
    /// The audio manager appends clip names straight onto this path, so the trailing slash is
    /// required.
    /// </summary>
    public static string GAME_CONFIG_AUDIO_PATH = "GameConfigImportOnce/Audio/";


    // Some messages
    public static string WowPopupTriggerName = "appear";

    /// <summary>
    /// Popup texts; the trigger name above is the animator trigger used to show the popup.
    /// </summary>
    public static string WowPopupTextUpgradePurchased = "Level Up!";
    /// <summary>
    /// Two placeholders, current and total, so page 2 of 5 reads "How to play 2/5".
    /// </summary>
    public static string TutorialDialogText = "How to play {0}/{1}";
    public static string RatingDialogText = "If you like this app, please support it by rating 5 stars";
    public static string StoreBuyButtonFallbackString = "Buy";
    public static string StoreBuyButtonItemunlockedString = "Unlocked";
    public static string SkinsEquipButtonText = "Apply";
    public static string SkinsEquippedButtonText = "Applied";
    public static string GameOverDialogLoadingText = "loading";
    public static string GameOverDialogScoresText = "Score: {0}";
    /// <summary>
    /// Appended after the score text, with a leading space and a plus sign.
    /// </summary>
    public static string GameOverDialogScoresBonusText = " + {0} bonus";
    public static string GameOverDialogExtraRewardForShareText = "+{0}";
    public static string GameOverDialogHighScoreText = "New High Score!";
    /// <summary>
    /// Takes the new score as its only placeholder.
    /// </summary>
    public static string GameOverDialogHighScoreShareText = "New High Score: {0}!! Can you do better?";
    public static string GameOverDialogNoHighScoreText = "Try Again?";
    public static string MainScreenPlayerLevelText = "Level {0}";
    public static string MoreGamesGameInstalledText = "Installed";
    public static string MoreGamesGameNotInstalledText = "Get it free";
    /// <summary>
    /// Embedded line breaks split the message into separate lines.
    /// </summary>
    public static string ConfirmationDialogNotOnlineText = "You need to be online\n\nEnable internet access and hit Ok";

    // Local and cloud file persistence
    public static string LoadScreenOnlineSystemUploadButtonText = "Update";
    public static string LoadScreenOfflineSystemUploadButtonText = "Upload";
    /// <summary>
    /// Placeholder 0 is the view count and placeholder 1 is the like count.
    /// </summary>
    public static string LoadScreenOnlineViewsAndLikesText = "ONLINE: {0} Views, {1} Likes";
    public static string LoadScreenOfflineSystemText = "OFFLINE: upload to enable views and likes";
    public static string LoadScreenNoOfflineSystems = "No saved systems yet";
    public static string LoadScreenNoOnlineSystems = "No online systems";
    public static string LoadScreenSearchOnlineSystems = "Use the Search buttons to find systems stored online";
    public static string LoadScreenLikeButtonEnabledText = "Like it";
    public static string LoadScreenLikeButtonDisabledText = "Liked";

    // More Games screen
    public static DranevexGameInfo[] DranevexGames = {
        new DranevexGameInfo(
            "more_games_space_simulator",
            "Star Sim 3D:\nGravity in Space",
            "https://play.google.com/store/apps/details?id=com.example.spacesim",
            "https://itunes.apple.com/app/id0000000001"),
        new DranevexGameInfo(
            "more_games_battle_snake",
            "Battle\nSnake",
            "https://play.google.com/store/apps/details?id=com.example.battlesnake",
            "https://itunes.apple.com/app/id0000000002"),
        new DranevexGameInfo(
            "more_games_crazy_sub",
            "Crazy\nSub",
            "https://play.google.com/store/apps/details?id=com.example.submarine",
            "https://itunes.apple.com/app/id0000000003")
    };
}
