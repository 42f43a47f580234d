using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class ModuleGameDataManager : ModuleInterface
{
	public static int ITEM_NOT_PURCHASED = 0;
	public static string REAL_MONEY_CURRENCY_ID = "REAL_MONEY";

	public static string PLAYER_STAT_VIRTUAL_COINS = "PLAYER_STAT_VIRTUAL_COINS";
	public static string PLAYER_STAT_VIRTUAL_GEMS = "PLAYER_STAT_VIRTUAL_GEMS";
	public static string PLAYER_STAT_TOP_SCORE = "PLAYER_STAT_TOP_SCORE";
	public static string PLAYER_STAT_UPGRADE_LEVEL = "PLAYER_STAT_UPGRADE_LEVEL";
	public static string PLAYER_STAT_GAME_RATED = "PLAYER_STAT_GAME_RATED";
	public static string PLAYER_STAT_PLAYER_LOGINS = "PLAYER_STAT_PLAYER_LOGINS";
	public static string PLAYER_STAT_FACEBOOK_PAGE_LIKED = "PLAYER_STAT_FACEBOOK_PAGE_LIKED";
	public static string PLAYER_STAT_PLAYED_GAMES = "PLAYER_STAT_PLAYED_GAMES";
	public static string PLAYER_STAT_SCORES_GAINED = "PLAYER_STAT_SCORES_GAINED";
	public static string PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA = "PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA";
	public static string PLAYER_STAT_COMPLETED_DAILY_MISSIONS = "PLAYER_STAT_COMPLETED_DAILY_MISSIONS";
	public static string PLAYER_STAT_TUTORIAL_COMPLETED = "PLAYER_STAT_TUTORIAL_COMPLETED";
	public static string PLAYER_STAT_FRIENDS_INVITED = "PLAYER_STAT_FRIENDS_INVITED";

	private static string DEFAULT_SAVE_NAME = "DefaultGame";

	public static string USER_DATA_SHOW_TUTORIAL_ID = "showTutorial";
	public static string USER_DATA_BACKGROUND_MUSIC_VOLUME_ID = "backgroundMusicVolume";
	public static string USER_DATA_SOUND_EFFECTS_VOLUME_ID = "soundEffectsVolume";
	public static string USER_DATA_PLAYER_SKIN_ID = "playerSkin";
	public static string USER_DATA_KEEP_SCREEN_ON_ID = "keepScreenOn";

	public static string TITLE_DATA_REWARD_FOR_RATING_ID = "RewardForRating";
	public static string TITLE_DATA_REWARD_FOR_SHARE_HIGHSCORE_ID = "RewardForHighscoreShare";
	public static string TITLE_DATA_FEATURED_SKIN_ID = "FeaturedSkin";

	// internal local storage of game data
	static GameData gameData = null;
	private static DateTime gameStartedTime = new DateTime(); // not serializable, but note that user never access directly, but rather via tracking methods, supporting initialization and accrual logic.
	private static TimeSpan newPlayTime = TimeSpan.Zero; //not serializable, but note that user never accesses directly, but rather via tracking methods, supporting initialization and accrual logic
	
	static Dictionary<string, string> titleData = new Dictionary<string, string>();

	private static bool successful = false;
	private static bool inError = false;
	private static Loader loaderInstance;

	public delegate void PurchaseCompleted (bool isSuccessful, string itemCategoryId, string itemId);
	public delegate void PurchaseStarted ();

	public ModuleGameDataManager() { }

	public void init(Loader loader)
	{
		// init start
		successful = false;
		inError = false;
		loaderInstance = loader;

		titleData.Clear();
		GameConfigConstants.fillTitleData(titleData);

		// init end
		openSavedGame(DEFAULT_SAVE_NAME);
	}

	public bool isSuccessful()
	{
		return successful;
	}

	public bool isInError()
	{
		return inError;
	}

	public string getNextSceneWhenInError()
	{
		return null;
	}

	public static void openSavedGame()
	{
		openSavedGame(DEFAULT_SAVE_NAME);
	}

	public static void openSavedGame(string saveName)
	{
		newPlayTime = TimeSpan.Zero;
		gameStartedTime = DateTime.UtcNow;
		loadOrCreateNewLocalGameData(saveName);
	}

	// save game
	public static void saveGameData()
	{
		saveGameData(DEFAULT_SAVE_NAME);
	}

	// save game
	public static void saveGameData(string saveName)
	{
		File.WriteAllBytes(Application.persistentDataPath + "/" + saveName, getGameSaveAsBytes());
	}

	// have the gameData been set
	public static bool isGameDataInitialized()
	{
		return (gameData != null);
	}

	public static void loadOrCreateNewLocalGameData(string saveName)
	{
		if (gameData == null)
		{
			// let's check local save file
			try
			{
				if (File.Exists(Application.persistentDataPath + "/" + saveName))
				{
					Utils.debugLog("MODULE GAME DATA MANAGER: loading local game data");

					byte[] data = File.ReadAllBytes(Application.persistentDataPath + "/" + saveName);
					if (data != null)
					{
						initGameData(data);
					}
				}
			}
			catch (Exception e)
			{
				Utils.logError(e);
			}

			if (gameData == null)
			{
				Utils.debugLog("MODULE GAME DATA MANAGER: creating new game data");

				// create new game save
				gameData = new GameData();
			}
		}

		Utils.debugLog("MODULE GAME DATA MANAGER: success");
		successful = true;
	}

	public static void initGameData(byte[] data)
	{
		// local game data is the old one
		MemoryStream memoryStream = new MemoryStream(data);
		gameData = (GameData)(new BinaryFormatter()).Deserialize(memoryStream);

		// to account for not having deep copies, we need to synchronize the game data and config to have the same keys:
		// add unexisting gameData default player statistics and user data from GameConfigConstants:
		var defaultStatistics = new Dictionary<string, int>();
		GameConfigConstants.fillPlayerStatistics(defaultStatistics);
		foreach(string playerStatisticId in defaultStatistics.Keys)
		{
			if (!gameData.playerStatistics.ContainsKey(playerStatisticId))
				gameData.playerStatistics[playerStatisticId] = defaultStatistics[playerStatisticId];
		}

		var defaultUserData = new Dictionary<string, string>();
		GameConfigConstants.fillUserData(defaultUserData);
		foreach (string userDataId in defaultUserData.Keys)
		{
			if (!gameData.userData.ContainsKey(userDataId))
				gameData.userData[userDataId] = defaultUserData[userDataId];
		}

		foreach(GameAchievement gameAchievement in GameConfigConstants.getAchievements())
		{
			if (!gameData.achievements.Contains(gameAchievement))
				gameData.achievements.Add(gameAchievement);
			else
			{
				int index = gameData.achievements.IndexOf(gameAchievement);
				if (index >= 0)
				{
					gameData.achievements[index].Name = gameAchievement.Name;
					gameData.achievements[index].Description = gameAchievement.Description;
				}
			}
		}
		gameData.achievements.Sort((GameAchievement x, GameAchievement y) => {
			return x.Id.CompareTo(y.Id);
		});


		Utils.debugLog("MODULE GAME DATA MANAGER: game data initialized");
		successful = true;
	}

	public static byte[] getGameSaveAsBytes()
	{
		byte[] result;
		IFormatter formatter = new BinaryFormatter();
		using (MemoryStream memoryStream = new MemoryStream())
		{
			formatter.Serialize(memoryStream, gameData);
			result = memoryStream.ToArray();
		}

		return result;
	}

	// starting tracking new play or resume session (may be called more than once).
	public static void startGameplayTracking()
	{
		gameStartedTime = DateTime.UtcNow;
	}

	// stop counting play
	public static void stopGameplayTracking()
	{
		// accumulate play time of this session
		newPlayTime = newPlayTime.Add(DateTime.UtcNow.Subtract(gameStartedTime));
	}

	// returns game data object set by the client
	public static object getGameSpecificData()
	{
		return gameData.gameSpecificData;
	}

	// set serializable object holding game data
	public static void setGameSpecificData(object dataObject)
	{
		gameData.gameSpecificData = dataObject;
	}

	// get the locally stored value of a player statistic, 0 if not set
	public static int getPlayerStatisticIfAvailable(string playerStatisticId)
	{
		if (gameData.playerStatistics.ContainsKey(playerStatisticId))
		{
			return gameData.playerStatistics[playerStatisticId];
		}
		else
		{
			// default player statistics values
			return 0;
		}
	}

	// set player statistic immediately
	public static void setPlayerStatistics(string playerStatisticsId, int newAmount)
	{
		Utils.debugLog("MODULE GAME DATA MANAGER: setPlayerStatistic, statistic: " + playerStatisticsId + ", amount: " + newAmount);

		gameData.playerStatistics[playerStatisticsId] = newAmount;
		updateAchievements(playerStatisticsId, newAmount);
	}

	// add or remove an amount of a statistic
	public static void addRemovePlayerStatistic(string playerStatisticsId, int amount)
	{
		if (gameData.playerStatistics.ContainsKey(playerStatisticsId))
		{
			gameData.playerStatistics[playerStatisticsId] += amount;
		}
		else
		{
			gameData.playerStatistics[playerStatisticsId] = amount;
		}

		Utils.debugLog("MODULE GAME DATA MANAGER: addRemovePlayerStatistic, statistic: " + playerStatisticsId + ", amount: " + amount
			+ ", value after change: " + gameData.playerStatistics[playerStatisticsId]);

		updateAchievements(playerStatisticsId, amount);
	}

	//check for finished achievements
	private static void updateAchievements(string statisticId, int amount)
	{
		sendAnalyticsEvent("Statistic changed", statisticId, amount);

		bool syncOnline = false;

		foreach(GameAchievement gameAchievement in gameData.achievements)
		{
			if (gameAchievement.IsDailyRepeatable && !gameAchievement.DailyQuestLastUpdate.Equals(DateTime.Today))
			{
				gameAchievement.DailyCompletedObjectives.Clear();
				gameAchievement.DailyQuestLastUpdate = DateTime.Today;
				gameAchievement.setCompleted(false);
			}

			if (gameAchievement.IsCompleted || !gameAchievement.Objectives.ContainsKey(statisticId))
				continue;

			syncOnline = true;
			gameAchievement.NeedsOnlineUpdate = true;

			if (gameAchievement.IsDailyRepeatable && gameAchievement.Objectives.ContainsKey(statisticId))
			{
				if (gameAchievement.DailyCompletedObjectives.ContainsKey(statisticId))
					gameAchievement.DailyCompletedObjectives[statisticId] += amount;
				else
					gameAchievement.DailyCompletedObjectives[statisticId] = amount;
			}

			// if all objectives have been achieved, mark as complete and update local storage progress
			bool completed = true;
			foreach (string objectiveKey in gameAchievement.Objectives.Keys)
			{
				int targetAmount = gameAchievement.Objectives[objectiveKey];
				int currentAmount = getCurrentAchievementProgress(gameAchievement, objectiveKey);

				if (currentAmount < targetAmount)
				{
					completed = false;
					break;
				}
			}

			if (completed)
			{
				gameAchievement.setCompleted(true);
				addRewardsToInventory(gameAchievement.Rewards);

				saveGameData();

				Utils.showAchievementPopup(gameAchievement.Name);
				Utils.debugLog("MODULE GAME DATA MANAGER: achievement unlocked: " + gameAchievement.Name);
				sendAnalyticsEvent("Achievement Completed", gameAchievement.Name, 1);
			}
		}

		if(syncOnline)
			Utils.attemptOnlineSync();
	}

	public static void sendAnalyticsEvent(string eventId, string eventDataName, object eventDataValue)
	{
		var dict = new Dictionary<string, object>();
		dict.Add(eventDataName, eventDataValue);

		sendAnalyticsEvent(eventId, dict);
	}

	public static void sendAnalyticsEvent(string eventId, Dictionary<string, object> dict)
	{
		try
		{
			Analytics.CustomEvent(eventId, dict);
		}
		catch(Exception e)
		{
			Utils.logError(e);
		}
	}

	public static int getCurrentAchievementProgress(GameAchievement achievement, string objectiveKey)
	{
		int currentProgress;

		if (achievement.IsDailyRepeatable)
		{
			if (achievement.DailyCompletedObjectives.ContainsKey(objectiveKey))
				currentProgress = achievement.DailyCompletedObjectives[objectiveKey];
			else
				currentProgress = 0;
		}
		else
			currentProgress = getPlayerStatisticIfAvailable(objectiveKey);

		return currentProgress;
	}

	// add item to inventory and increase player upgrade level
	public static void addItemInInventory(CatalogItem item)
	{
		if (!item.IsConsumable)
			gameData.inventoryItems.Add(item.ItemId);

		if (item.Rewards != null && item.Rewards.Count > 0)
		{
			addRewardsToInventory(item.Rewards);
		}

		updateCurrentPlayerUpgradeLevel();
	}

	// as some of the rewards from catalog items can be double items or virtual currency, we need to better handle the adition of rewards to inventory.
	// rewards here work as a dictionary of what the item is going to give to the player when purchased
	public static void addRewardsToInventory(Dictionary<string, int> rewards)
	{
		foreach (string itemId in rewards.Keys)
		{
			if (Array.IndexOf(GameConfigConstants.AWARDABLE_PLAYER_STATS, itemId) > -1)
			{
				addRemovePlayerStatistic(itemId, rewards[itemId]);
			}
			else
			{
				for (int i = 0; i < rewards[itemId]; i++)
				{
					gameData.inventoryItems.Add(itemId);
				}
			}
		}
	}

	public static bool isItemAvailableInInventory(string itemId)
	{
		return gameData.inventoryItems.Contains(itemId);
	}

	// check if item is unlocked directly or unlocked with the everything in shop
	public static bool isItemUnlocked(string itemId)
	{
		return isItemAvailableInInventory(itemId)
			|| isItemAvailableInInventory(GameConfigConstants.SHOP_ITEM_EVERYTHING)
			|| isItemAvailableInInventory(GameConfigConstants.SHOP_ITEM_EVERYTHING_DISCOUNTED);
	}

	public static int getCurrentPlayerUpgradeLevel()
	{
		int currentLevel = getPlayerStatisticIfAvailable(PLAYER_STAT_UPGRADE_LEVEL);

		// default amount and level
		if (currentLevel <= 0)
			return 1;

		return currentLevel;
	}

	private static void updateCurrentPlayerUpgradeLevel()
	{
		int newLevel = 1;

		// new player upgrade level is equal to amount of upgraded
		List<CatalogItem> upgradeItems = ModuleItemsCatalog.getCatalog(ModuleItemsCatalog.CATALOG_UPGRADES);

		foreach (CatalogItem item in upgradeItems)
		{
			if (isItemAvailableInInventory(item.ItemId))
			{
				newLevel++;
			}
		}

		setPlayerStatistics(PLAYER_STAT_UPGRADE_LEVEL, newLevel);
	}

	// returns ITEM_NOT_PURCHASED if player does not own the item, otherwise current item level starting from 1
	public static int getItemClassCurrentUpgradeLevel(string itemClassId)
	{
		List<CatalogItem> availableItems = ModuleItemsCatalog.getAllItemsOfClass(itemClassId);
		int level = 0;
		foreach (CatalogItem item in availableItems)
		{
			if (isItemAvailableInInventory(item.ItemId))
			{
				level++;
			}
		}

		if (level > 0)
		{
			return level;
		}
		else
		{
			return ITEM_NOT_PURCHASED;
		}
	}

	// returns item catalog element, null if not purchased
	public static CatalogItem getItemClassCurrentUpgradeDetails(string itemClassId)
	{
		int currentLevel = getItemClassCurrentUpgradeLevel(itemClassId);

		if (currentLevel > ITEM_NOT_PURCHASED)
		{
			string currentItemId = getItemId(itemClassId, currentLevel);

			return ModuleItemsCatalog.getCatalogItem(currentItemId);
		}
		else
		{
			return null;
		}
	}

	public static CatalogItem getItemClassNextUpgradeDetails(string itemClassId)
	{
		int newLevel = getItemClassCurrentUpgradeLevel(itemClassId) + 1;
		string nextItemId = getItemId(itemClassId, newLevel);

		return ModuleItemsCatalog.getCatalogItem(nextItemId);
	}

	// builds the item id from the item class id and level
	public static string getItemId(string itemClassId, int itemLevel)
	{
		return itemClassId + itemLevel;
	}

	// virtual items means virtual currency, no real money involved here
	public static void purchaseVirtualMoneyItem(CatalogItem item, PurchaseStarted purchaseStartedCallback, PurchaseCompleted purchaseCompletedCallback)
	{
		// verify if purchase is possible (if player has enough virtual coins)
		bool isProcessFailed = false;
		foreach (string virtualCurrencyKey in item.Price.Keys)
		{
			// player cannot aford
			if (getPlayerStatisticIfAvailable(virtualCurrencyKey) < item.Price[virtualCurrencyKey])
			{
				isProcessFailed = true;
				break;
			}
		}

		if (isProcessFailed)
		{
			Utils.showConfirmationDialog(CoreConstants.ConfirmGetResourcesDialogPrefab);
			return;
		}

		// notify that the purchase has started
		if (purchaseStartedCallback != null)
		{
			purchaseStartedCallback();
		}

		// remove coins
		foreach (string virtualCurrencyKey in item.Price.Keys)
		{
			addRemovePlayerStatistic(virtualCurrencyKey, -item.Price[virtualCurrencyKey]);
		}

		// add item
		addItemInInventory(item);
		saveGameData();

		if (purchaseCompletedCallback != null)
		{
			// call callback onece data is updated in local store
			purchaseCompletedCallback(true, item.ItemClass, item.ItemId);
		}
	}

	// return item custom attribute for current item: null if not exists or does not own
	public static string getItemClassCurrentUpgradeAttributeValue(string itemClassId, string attributeId)
	{
		CatalogItem item = getItemClassCurrentUpgradeDetails(itemClassId);

		if (item != null)
		{
			return ModuleItemsCatalog.getItemCustomAttribute(item.ItemId, attributeId);
		}

		return null;
	}

	public static string getTitleDataValue(string titleDataKey)
	{
		if (titleData.ContainsKey(titleDataKey))
			return titleData[titleDataKey];

		return null;
	}

	public static string getUserDataValue(string userDataKey)
	{
		if (gameData != null && gameData.userData.ContainsKey(userDataKey))
			return gameData.userData[userDataKey];
		return null;
	}

	public static void setUserDataValue(string userDataKey, string userDataValue)
	{
		gameData.userData[userDataKey] = userDataValue;
	}

	public static List<GameAchievement> getAchievements()
	{
		return gameData.achievements;
	}

	public static bool shouldDisplayGameRateDialogWhenLoggedIn()
	{
		int isGameRated = getPlayerStatisticIfAvailable(PLAYER_STAT_GAME_RATED);
		int playerLogins = getPlayerStatisticIfAvailable(PLAYER_STAT_PLAYER_LOGINS);

		return playerLogins >= CoreConstants.MaximumLoginsToShowRatingDialog && isGameRated == 0;
	}

	public static float getBackgroundMusicVolume()
	{
		string volumeValue = getUserDataValue(USER_DATA_BACKGROUND_MUSIC_VOLUME_ID);
		if (volumeValue != null)
			return Utils.getFloatValue(volumeValue);
		else
			return 0;
	}

	public static float getSoundEffectsVolume()
	{
		string volumeValue = getUserDataValue(USER_DATA_SOUND_EFFECTS_VOLUME_ID);
		if (volumeValue != null)
			return Utils.getFloatValue(volumeValue);
		else
			return 0;
	}

	public static bool keepScreenOn()
	{
		string data = getUserDataValue(USER_DATA_KEEP_SCREEN_ON_ID);
		return Utils.getBoolValue(data);
	}

	public static string getDefaultSkinId()
	{
		string result = null;

		if (titleData.ContainsKey(TITLE_DATA_FEATURED_SKIN_ID))
		{
			result = titleData[TITLE_DATA_FEATURED_SKIN_ID];
		}

		if (result == null ||
			ModuleItemsCatalog.getCatalogItem(result) == null ||
			!ModuleItemsCatalog.CATALOG_SKINS.Equals(ModuleItemsCatalog.getCatalogItem(result).CatalogId))
		{
			result = GameConfigConstants.SkinsDefaultSkinId;
		}

		return result;
	}

	public static void updateSkinId(string skinId)
	{
		//change skybox name in game data here
		if (gameData != null && gameData.gameSpecificData != null && gameData.gameSpecificData is SaveGameData)
		{
			((SaveGameData)gameData.gameSpecificData).SkyboxName = skinId;
		}
	}
}
