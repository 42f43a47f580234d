/*
 * Holds everything saved for a player: title and user key-value data, inventory ids, statistics,
 * achievements and an untyped game-specific object. Creation and deserialization both start from
 * the game's default statistics, user data and achievements.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class GameData
{

    public Dictionary<string, string> titleData = new Dictionary<string, string>();
    public List<string> inventoryItems = new List<string>();
    public Dictionary<string, string> userData = new Dictionary<string, string>();
    public Dictionary<string, int> playerStatistics = new Dictionary<string, int>();
    public List<GameAchievement> achievements = new List<GameAchievement>();
    public object gameSpecificData;

    public GameData()
    {
        initDefaultValues();
    }

    [OnDeserializing]
    void setDefaultValues(StreamingContext sc)
    {
        initDefaultValues();
    }

    private void initDefaultValues()
    {
        inventoryItems = new List<string>();
        titleData = new Dictionary<string, string>();
        userData = new Dictionary<string, string>();
        playerStatistics = new Dictionary<string, int>();
        achievements = new List<GameAchievement>();
        gameSpecificData = null;

        // Filled from the game's configuration, so a fresh save starts with its statistics, user
        // entries and achievement list; saved values then replace them on load.
        GameConfigConstants.fillPlayerStatistics(playerStatistics);
        GameConfigConstants.fillUserData(userData);
        achievements.AddRange(GameConfigConstants.getAchievements());
    }
}
