/*
 * Describes one achievement: objectives and rewards keyed by player statistic id, plus flags for
 * completion, online storage and daily repetition. The fluent setters build it in one expression.
 * Defaults are set both on construction and before deserialization. Equality and hashing use only
 * Id, so lists and sets treat two achievements with the same Id as one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class GameAchievement
{
    public string Id = string.Empty;
    public string Name = string.Empty;
    public string Description = string.Empty;
    public bool IsCompleted;
    public bool NeedsOnlineStorage;
    public bool NeedsOnlineUpdate;
    public string GpgsOnlineId = string.Empty;
    public bool IsDailyRepeatable;
    public Dictionary<string, int> Objectives = new Dictionary<string, int>();
    public Dictionary<string, int> Rewards = new Dictionary<string, int>();
    public string CustomPrefab;
    public bool ShowCombinedProgress;
    /// <summary>
    /// Starts as the local date at midnight on creation.
    /// </summary>
    public DateTime DailyQuestLastUpdate = DateTime.Today;
    public Dictionary<string, int> DailyCompletedObjectives = new Dictionary<string, int>();

    public GameAchievement()
    {
        initDefaultValues();
    }

    /// <summary>
    /// Serializers that honour this attribute create the object without its constructor or field
    /// initialisers. Resetting here means fields missing from saved data get defaults instead of
    /// nulls.
    /// </summary>
    [OnDeserializing]
    void setDefaultValues(StreamingContext sc)
    {
        initDefaultValues();
    }

    private void initDefaultValues()
    {
        Id = string.Empty;
        Name = string.Empty;
        Description = string.Empty;
        IsCompleted = false;
        NeedsOnlineStorage = false;
        NeedsOnlineUpdate = false;
        GpgsOnlineId = string.Empty;
        IsDailyRepeatable = false;
        Objectives = new Dictionary<string, int>();
        Rewards = new Dictionary<string, int>();
        CustomPrefab = null;
        ShowCombinedProgress = false;
        DailyQuestLastUpdate = DateTime.Today;
        DailyCompletedObjectives = new Dictionary<string, int>();
    }

    public override bool Equals(object obj)
    {
        if (obj is GameAchievement)
        {
            // Id must not be null, because it is the receiver of Equals.
            return Id.Equals((obj as GameAchievement).Id);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

    public GameAchievement setId(string id)
    {
        Id = id;
        return this;
    }

    public GameAchievement setName(string name)
    {
        Name = name;
        return this;
    }

    public GameAchievement setDescription(string description)
    {
        Description = description;
        return this;
    }

    /// <summary>
    /// Unlike the other setters, this and setNeedsOnlineUpdate return void and cannot be chained.
    /// </summary>
    public void setCompleted(bool isCompleted)
    {
        IsCompleted = isCompleted;
    }

    public GameAchievement setNeedsOnlineStorage(bool storedOnline)
    {
        NeedsOnlineStorage = storedOnline;
        return this;
    }

    public void setNeedsOnlineUpdate(bool updateNow)
    {
        NeedsOnlineUpdate = updateNow;
    }

    public GameAchievement setGpgsOnlineId(string onlineId)
    {
        GpgsOnlineId = onlineId;
        return this;
    }

    public GameAchievement setDailyRepetable(bool isDailyRepeatable)
    {
        IsDailyRepeatable = isDailyRepeatable;
        return this;
    }

    public GameAchievement addObjective(string playerStatisticId, int valueToAchieve)
    {
        // Each statistic gets at most one target; adding it again replaces the earlier value.
        Objectives[playerStatisticId] = valueToAchieve;
        return this;
    }

    public GameAchievement addReward(string playerStatisticId, int rewardValue)
    {
        Rewards[playerStatisticId] = rewardValue;
        return this;
    }

    public GameAchievement setCustomPrefab(string customPrefab)
    {
        CustomPrefab = customPrefab;
        return this;
    }

    public GameAchievement setShowCombinedProgress(bool showCombinedProgress)
    {
        ShowCombinedProgress = showCombinedProgress;
        return this;
    }
}
