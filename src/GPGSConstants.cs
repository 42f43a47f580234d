// A static class containing constants addressing our Google Play achievements
public static class GPGSConstants
{
	/// <summary>
	/// Each constant is a compile-time string, so its value is copied into every assembly that uses
	/// it, and changing it means recompiling those assemblies.
	/// </summary>
	public const string achievement_game_rated = "ACHIEVEMENT_GAME_RATED_ID";
	public const string achievement_invited_100_friends = "ACHIEVEMENT_INVITED_100_FRIENDS_ID";
    /// <summary>
    /// This one names a leaderboard, not an achievement, although it sits among the achievement
    /// constants.
    /// </summary>
    public const string leaderboard_high_scores = "LEADERBOARD_HIGH_SCORES_ID";
    public const string achievement_download_more_games = "ACHIEVEMENT_DOWNLOAD_MORE_GAMES_ID";
    public const string achievement_shared_1000_times = "ACHIEVEMENT_SHARED_1000_TIMES_ID";
    public const string achievement_facebook_page_liked = "ACHIEVEMENT_FACEBOOK_PAGE_LIKED_ID";
    public const string achievement_complete_25_daily_missions = "ACHIEVEMENT_COMPLETE_25_DAILY_MISSIONS_ID";
    public const string achievement_added_1000_planets = "ACHIEVEMENT_ADDED_1000_PLANETS_ID";
}
