/*
 * Holds the game's static configuration: sharing and UI settings, the key strings for per-user
 * settings and player statistics, shop item ids and the achievement list. The fill methods write
 * default values into dictionaries passed in by the caller and register the shop items with
 * ModuleItemsCatalog, so the strings declared here are the keys those defaults and catalog entries
 * are stored under. The achievement array is built once during static initialization, which is
 * also when getMoreGamesAchievement asks Utils for the list of other games; getAchievements hands
 * out that single array.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static and no field is readonly or const, so any code can reassign these values
/// at runtime; derived values such as ShareScreenshotMessageText and the achievement array are
/// computed once and do not follow later changes.
/// </summary>
public class GameConfigConstants{
	//Global configuration
	public static bool DEBUG_LOG_ENABLED = false;

	public static int SCREEN_ORIENTATION = Loader.SCREEN_ORIENTATION_LANDSCAPE;
	public static string GameUrlAndroid = "https://play.google.com/store/apps/details?id=com.example.spacesim";
	public static string GameUrlIos = "https://itunes.apple.com/app/idYOUR_APP_STORE_ID";
	public static string ScreenshotFilenameStart = "SpaceSim3D";
	public static string ScreenshotGalleryName = "Space Gravity Simulator 3D Pro";

	public static string ShareDialogTitle = "Share with everyone";
	public static string ShareMessageText = "Awesome gravity & space simulator, give it a try :)";
	public static string ShareDeepLinkUrl = "https://share.spacesim.example/link";
	/// <summary>
	/// Concatenated once during static initialization; C# runs static field initializers in textual
	/// order, so ShareDeepLinkUrl must stay above this line, otherwise it would still be null here
	/// and the message would end at the newline. Reassigning ShareDeepLinkUrl later leaves this
	/// message with the old value.
	/// </summary>
	public static string ShareScreenshotMessageText = "Check my awesome planets system :)\n" + ShareDeepLinkUrl;

	public static bool OnlineOnlyGame = false;
	public static int TutorialScreensNumber = 8;

	public static float GameOverDialogPositionY = 0f;

	public static Color DefaultTextColor = Color.white;
	public static Color DefaultTextColorDialogs = Color.white;
	/// <summary>
	/// Unity Color channels run from 0 to 1, so 15f/255f and 100f/255f express the 8-bit values 15
	/// and 100; the result is RGB (0, 15, 100) at full alpha, a dark blue.
	/// </summary>
	public static Color DefaultTextColorDialogsButtons = new Color(0f,15f/255f,100f/255f,1f);

	/// <summary>
	/// fillTitleData writes the same literal as the featured skin, but as a separate string, so
	/// changing this field does not change that default.
	/// </summary>
	public static string SkinsDefaultSkinId = "skybox_default";
	/// <summary>
	/// The \n splits the label onto two lines, the same convention the catalog display names use.
	/// </summary>
	public static string SkinsDefaultSkinText = "Skybox\nbasic";
	public static int PlanetSkinsFree = 8;
	public static int PlanetSkinsPayedTextures = 9;
	/// <summary>
	/// fillCatalogItems registers five skybox items, SHOP_ITEM_SKYBOX_1 to SHOP_ITEM_SKYBOX_5,
	/// matching this count.
	/// </summary>
	public static int SkyboxSkins = 5;

	//===============================================================
	//Game specific stuff
	public static int MIN_SCORE_TO_DISPLAY_SHARE_BUTTON = 50;

	//=============================================================
	public static float USER_DATA_PLANET_TRAILS_MAX_LENGTH = 15f;

	/// <summary>
	/// These three are possible values of the orbit-mode setting rather than keys; each string
	/// equals its own field name.
	/// </summary>
	public static string USER_DATA_PLANETS_ORBIT_LARGEST_MASS = "USER_DATA_PLANETS_ORBIT_LARGEST_MASS";
	public static string USER_DATA_PLANETS_ORBIT_CLOSEST = "USER_DATA_PLANETS_ORBIT_CLOSEST";
	public static string USER_DATA_PLANETS_ORBIT_NONE = "USER_DATA_PLANETS_ORBIT_NONE";

	//User Data
	public static string USER_DATA_PLANET_TRAILS_LENGTH_ID = "USER_DATA_PLANET_TRAILS_LENGTH_ID";
	/// <summary>
	/// Each key in this group gets a string default in fillUserData; booleans are stored as "true"
	/// or "false" and numbers as text such as "100" or "2.5", so any reader has to parse them back.
	/// </summary>
	public static string USER_DATA_COMET_LIKE_SHORT_TRAILS_ID = "USER_DATA_COMET_LIKE_SHORT_TRAILS_ID";
	public static string USER_DATA_ASTEROIDS_BELT_SIZE_ID = "USER_DATA_ASTEROIDS_BELT_SIZE_ID";
	public static string USER_DATA_ASTEROIDS_BELT_DIFFUSION_ID = "USER_DATA_ASTEROIDS_BELT_DIFFUSION_ID";
	public static string USER_DATA_MENU_FADE_OUT_DELAY_ID = "USER_DATA_MENU_FADE_OUT_DELAY_ID";
	public static string USER_DATA_SHOW_COLLISION_FLASHES_ID = "USER_DATA_SHOW_COLLISION_FLASHES_ID";
	public static string USER_DATA_HINTS_TEXTS_DURATION_ID = "USER_DATA_HINTS_TEXTS_DURATION_ID";
	public static string USER_DATA_USE_REALISTIC_ENGINE_ID = "USER_DATA_USE_REALISTIC_ENGINE_ID";
	public static string USER_DATA_TOUCH_SENSITIVITY_ID = "USER_DATA_TOUCH_SENSITIVITY_ID";
	public static string USER_DATA_PLANETS_ADD_IN_2D_ID = "USER_DATA_PLANETS_ADD_IN_2D_ID";
	public static string USER_DATA_PLANETS_ORBIT_MODE_ID= "USER_DATA_PLANETS_ORBIT_MODE_ID";
	/// <summary>
	/// Lookups of this setting go through the string value, so editing the value, not the field
	/// name, changes which dictionary entry is read or written.
	/// </summary>
	public static string USER_DATA_SHOW_PLANETS_TRAILS_ID = "USER_DATA_SHOW_PLANETS_TARCES_ID";
	public static string USER_DATA_ANIMATION_SPEED_ID = "USER_DATA_ANIMATION_SPEED_ID";
	public static string USER_DATA_PAUSE_ID = "USER_DATA_PAUSE_ID";

	//PlayerStats
	public static string PLAYER_STAT_PLANETS_ADDED = "PLAYER_STAT_PLANETS_ADDED";
	/// <summary>
	/// This key and PLAYER_STAT_PLANETS_ADDED are achievement objectives: planets added drives M13
	/// through R18 at thresholds 1, 10, 50, 250, 500 and 1000, and one black hole completes R29.
	/// </summary>
	public static string PLAYER_STAT_BLACK_HOLE_CREATED = "PLAYER_STAT_BLACK_HOLE_CREATED";

	/// <summary>
	/// COMPLETED_DAILY_MISSIONS appears both here and as the reward of achievement A01, and E05
	/// needs that stat to reach 25.
	/// </summary>
	public static string[] AWARDABLE_PLAYER_STATS = new string[]{
		ModuleGameDataManager.PLAYER_STAT_VIRTUAL_COINS,
		ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS,
		ModuleGameDataManager.PLAYER_STAT_COMPLETED_DAILY_MISSIONS
	};
		
	//Music and Sound Effects
	public static string GAME_ONLY_AUDIO_PATH = "GameOnly/Audio/";
	public static string[] GAME_ONLY_AUDIO_CLIPS_EXTENSION = new string[]{
	};

	/// <summary>
	/// Each of these ids is also used as its item's class in fillCatalogItems; the five planet
	/// packs reward PLAYER_STAT_VIRTUAL_GEMS by their pack size, so SHOP_ITEM_PLANETS_20 adds 20 to
	/// that stat.
	/// </summary>
	public static string SHOP_ITEM_PLANETS_5 = "market_item_stellars_5";
	public static string SHOP_ITEM_PLANETS_10 = "market_item_stellars_10";
	public static string SHOP_ITEM_PLANETS_20 = "market_item_stellars_20";
	public static string SHOP_ITEM_PLANETS_50 = "market_item_stellars_50";
	public static string SHOP_ITEM_PLANETS_100 = "market_item_stellars_100";

	public static string SHOP_ITEM_REMOVE_ADS = "market_item_remove_ads";
	public static string SHOP_ITEM_SYSTEM_LOAD = "market_item_load";
	public static string SHOP_ITEM_UNLIMITED_PLANETS = "market_item_stellars_unlimited";
	public static string SHOP_ITEM_ASTEROIDS_CLOUD = "market_item_dust_cloud";
	public static string SHOP_ITEM_EVERYTHING = "market_item_everything";
	public static string SHOP_ITEM_EVERYTHING_DISCOUNTED = "market_item_everything_discounted";
	/// <summary>
	/// No catalog entry uses this as an item id; achievement C52 awards it as a reward key, while
	/// SHOP_ITEM_EVERYTHING_DISCOUNTED is the item actually registered in the catalog.
	/// </summary>
	public static string ITEM_EVERYTHING_DISCOUNTED_ENABLED = "market_item_everything_discounted_enabled";
	public static string SHOP_ITEM_SKYBOX_1 = "market_item_skybox1";
	public static string SHOP_ITEM_SKYBOX_2 = "market_item_skybox2";
	public static string SHOP_ITEM_SKYBOX_3 = "market_item_skybox3";
	public static string SHOP_ITEM_SKYBOX_4 = "market_item_skybox4";
	public static string SHOP_ITEM_SKYBOX_5 = "market_item_skybox5";
	/// <summary>
	/// Premium textures 1 to 9 and the Earth texture are all registered in CATALOG_SKINS; texture 9
	/// is also the reward of achievement C51.
	/// </summary>
	public static string SHOP_ITEM_PLANET_TEXTURE_1 = "texture_premium_1";
	public static string SHOP_ITEM_PLANET_TEXTURE_2 = "texture_premium_2";
	public static string SHOP_ITEM_PLANET_TEXTURE_3 = "texture_premium_3";
	public static string SHOP_ITEM_PLANET_TEXTURE_4 = "texture_premium_4";
	public static string SHOP_ITEM_PLANET_TEXTURE_5 = "texture_premium_5";
	public static string SHOP_ITEM_PLANET_TEXTURE_6 = "texture_premium_6";
	public static string SHOP_ITEM_PLANET_TEXTURE_7 = "texture_premium_7";
	public static string SHOP_ITEM_PLANET_TEXTURE_8 = "texture_premium_8";
	public static string SHOP_ITEM_PLANET_TEXTURE_9 = "texture_premium_9";
	public static string SHOP_ITEM_EARTH_TEXTURE = "texture_premium_earth";

	//===============================================================
	//App configuration
	//Not payed version -> Ads
	public static bool LOAD_ITEM_PAYED = false;
	/// <summary>
	/// Gates registration of the Remove Ads item in fillCatalogItems, as LOAD_ITEM_PAYED gates the
	/// Load Systems item; with the values set here, Remove Ads is registered and Load Systems is
	/// not.
	/// </summary>
	public static bool SHOW_ADS_ENABLED = true;
	public static float SHOW_ADS_SHOW_RATIO = 0.6f;

	/// <summary>
	/// Adds three title-data defaults, all as strings. Dictionary.Add throws ArgumentException when
	/// a key is already present, so the dictionary must not hold these keys yet and the method must
	/// not run twice on the same one.
	/// </summary>
	public static void fillTitleData(Dictionary<string,string> titleData){
		titleData.Add(ModuleGameDataManager.TITLE_DATA_REWARD_FOR_RATING_ID,"1");
		titleData.Add(ModuleGameDataManager.TITLE_DATA_REWARD_FOR_SHARE_HIGHSCORE_ID,"0");
		// Repeats the SkinsDefaultSkinId literal instead of referencing that field.
		titleData.Add(ModuleGameDataManager.TITLE_DATA_FEATURED_SKIN_ID,"skybox_default");
	}
	/// <summary>
	/// Fills default per-user settings: first the shared ones keyed by ModuleGameDataManager
	/// constants, then the game-specific ones keyed by the constants above. As in fillTitleData,
	/// Add throws on a key already in the dictionary, and it also throws if two of these constants
	/// ever hold the same string. The trails-length default is USER_DATA_PLANET_TRAILS_MAX_LENGTH
	/// converted with ToString, so 15f becomes "15" and trails start at the maximum length.
	/// </summary>
	public static void fillUserData(Dictionary<string,string> userData){
		//Shared configuration
		userData.Add(ModuleGameDataManager.USER_DATA_SHOW_TUTORIAL_ID,"true");
		// The skin id comes from ModuleGameDataManager.getDefaultSkinId at call time rather than
		// from a literal.
		userData.Add(ModuleGameDataManager.USER_DATA_PLAYER_SKIN_ID,ModuleGameDataManager.getDefaultSkinId());
		userData.Add(ModuleGameDataManager.USER_DATA_BACKGROUND_MUSIC_VOLUME_ID,"0.3");
		userData.Add(ModuleGameDataManager.USER_DATA_SOUND_EFFECTS_VOLUME_ID,"1");
		userData.Add(ModuleGameDataManager.USER_DATA_KEEP_SCREEN_ON_ID,"true");

		//Game specific configuration
		userData.Add(GameConfigConstants.USER_DATA_PLANET_TRAILS_LENGTH_ID,GameConfigConstants.USER_DATA_PLANET_TRAILS_MAX_LENGTH.ToString());
		userData.Add(GameConfigConstants.USER_DATA_COMET_LIKE_SHORT_TRAILS_ID,"true");
		userData.Add(GameConfigConstants.USER_DATA_ASTEROIDS_BELT_SIZE_ID,"100");
		userData.Add(GameConfigConstants.USER_DATA_ASTEROIDS_BELT_DIFFUSION_ID,"10");
		userData.Add(GameConfigConstants.USER_DATA_MENU_FADE_OUT_DELAY_ID,"8");
		userData.Add(GameConfigConstants.USER_DATA_SHOW_COLLISION_FLASHES_ID,"true");
		userData.Add(GameConfigConstants.USER_DATA_HINTS_TEXTS_DURATION_ID,"1");
		userData.Add(GameConfigConstants.USER_DATA_USE_REALISTIC_ENGINE_ID,"false");
		// Fractional defaults here and below, such as "2.5" and "0.95", are written with a dot as
		// the decimal separator.
		userData.Add(GameConfigConstants.USER_DATA_TOUCH_SENSITIVITY_ID,"2.5");
		userData.Add(GameConfigConstants.USER_DATA_PLANETS_ADD_IN_2D_ID,"true");
		// The default mode is stored as the USER_DATA_PLANETS_ORBIT_NONE value string itself; the
		// LARGEST_MASS and CLOSEST strings are the alternatives.
		userData.Add(GameConfigConstants.USER_DATA_PLANETS_ORBIT_MODE_ID,GameConfigConstants.USER_DATA_PLANETS_ORBIT_NONE);
		userData.Add(GameConfigConstants.USER_DATA_SHOW_PLANETS_TRAILS_ID,"true");
		userData.Add(GameConfigConstants.USER_DATA_ANIMATION_SPEED_ID,"0.95");
		userData.Add(GameConfigConstants.USER_DATA_PAUSE_ID,"false");
	}
	/// <summary>
	/// Seeds starting statistics, so a new player begins with 105 coins, 5 gems, a top score of 0
	/// and upgrade level 1; like the other fill methods it uses Add, so an entry that already
	/// exists causes an exception.
	/// </summary>
	public static void fillPlayerStatistics(Dictionary<string,int> playerStatistics){
		//Initial data packages for players
		//Player data game specific
		playerStatistics.Add(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_COINS,105);
		// The planet packs in the catalog add to this same gems stat by their size, so the
		// starting 5 equals one five-pack.
		playerStatistics.Add(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS,5);

		playerStatistics.Add(ModuleGameDataManager.PLAYER_STAT_TOP_SCORE,0);
		playerStatistics.Add(ModuleGameDataManager.PLAYER_STAT_UPGRADE_LEVEL,1);
	}

	/// <summary>
	/// Registers shop items with ModuleItemsCatalog in the order written: the two flag-gated items,
	/// then the planet packs and unlocks in CATALOG_GEMS, then skyboxes and planet textures in
	/// CATALOG_SKINS. Every item uses its id as its item class and carries a single price of 1 in
	/// REAL_MONEY_CURRENCY_ID; only the planet packs add a reward.
	/// </summary>
	public static void fillCatalogItems(){
		//Start payed stuff catalog
		if(GameConfigConstants.LOAD_ITEM_PAYED) {
			// Registered only when LOAD_ITEM_PAYED is true.
			ModuleItemsCatalog.addCatalogItem(new CatalogItem()
				.setItemId (SHOP_ITEM_SYSTEM_LOAD)
				.setItemClass (SHOP_ITEM_SYSTEM_LOAD)
				.setDisplayName ("Load Systems")
				.setCatalogId(ModuleItemsCatalog.CATALOG_GEMS)
				.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		}
		if(GameConfigConstants.SHOW_ADS_ENABLED) {
			ModuleItemsCatalog.addCatalogItem(new CatalogItem()
				.setItemId (SHOP_ITEM_REMOVE_ADS)
				.setItemClass (SHOP_ITEM_REMOVE_ADS)
				.setDisplayName ("Remove Ads")
				.setCatalogId(ModuleItemsCatalog.CATALOG_GEMS)
				.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		}

		//Other players services / Gems Catalog
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_PLANETS_5)
			.setItemClass (SHOP_ITEM_PLANETS_5)
			.setDisplayName ("Add\n5 Planets")
			.setCatalogId(ModuleItemsCatalog.CATALOG_GEMS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1)
			.addReward(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS,5));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_PLANETS_10)
			.setItemClass (SHOP_ITEM_PLANETS_10)
			.setDisplayName ("Add\n10 Planets")
			.setCatalogId(ModuleItemsCatalog.CATALOG_GEMS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1)
			.addReward(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS,10));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_PLANETS_20)
			.setItemClass (SHOP_ITEM_PLANETS_20)
			.setDisplayName ("Add\n20 Planets")
			.setCatalogId(ModuleItemsCatalog.CATALOG_GEMS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1)
			.addReward(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS,20));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_PLANETS_50)
			.setItemClass (SHOP_ITEM_PLANETS_50)
			.setDisplayName ("Add\n50 Planets")
			.setCatalogId(ModuleItemsCatalog.CATALOG_GEMS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1)
			.addReward(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS,50));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_PLANETS_100)
			.setItemClass (SHOP_ITEM_PLANETS_100)
			.setDisplayName ("Add\n100 Planets")
			.setCatalogId(ModuleItemsCatalog.CATALOG_GEMS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1)
			.addReward(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS,100));
		// The unlimited, asteroid-cloud and unlock-everything items carry no reward in their
		// catalog entries, unlike the packs above.
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_UNLIMITED_PLANETS)
			.setItemClass (SHOP_ITEM_UNLIMITED_PLANETS)
			.setDisplayName ("Unlimited\nPlanets")
			.setCatalogId(ModuleItemsCatalog.CATALOG_GEMS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));

		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_ASTEROIDS_CLOUD)
			.setItemClass (SHOP_ITEM_ASTEROIDS_CLOUD)
			.setDisplayName ("Unlock\nAsteroids\nClouds")
			.setCatalogId(ModuleItemsCatalog.CATALOG_GEMS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_EVERYTHING)
			.setItemClass (SHOP_ITEM_EVERYTHING)
			.setDisplayName ("Unlock\neverything!!")
			.setCatalogId(ModuleItemsCatalog.CATALOG_GEMS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		// Has the same display name as SHOP_ITEM_EVERYTHING and is registered unconditionally;
		// ITEM_EVERYTHING_DISCOUNTED_ENABLED, which C52 awards, is a separate key and is not
		// checked here.
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_EVERYTHING_DISCOUNTED)
			.setItemClass (SHOP_ITEM_EVERYTHING_DISCOUNTED)
			.setDisplayName ("Unlock\neverything!!")
			.setCatalogId(ModuleItemsCatalog.CATALOG_GEMS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
	
		//Skins
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_SKYBOX_1)
			.setItemClass (SHOP_ITEM_SKYBOX_1)
			.setDisplayName ("Skybox\ndeep space")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_SKYBOX_2)
			.setItemClass (SHOP_ITEM_SKYBOX_2)
			.setDisplayName ("Skybox\ngreen nebula")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_SKYBOX_3)
			.setItemClass (SHOP_ITEM_SKYBOX_3)
			.setDisplayName ("Skybox\nblue energy")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_SKYBOX_4)
			.setItemClass (SHOP_ITEM_SKYBOX_4)
			.setDisplayName ("Skybox\nspace dust")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_SKYBOX_5)
			.setItemClass (SHOP_ITEM_SKYBOX_5)
			.setDisplayName ("Skybox\nnebulas clash")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));

		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_PLANET_TEXTURE_1)
			.setItemClass (SHOP_ITEM_PLANET_TEXTURE_1)
			.setDisplayName ("High Res\nCeres")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_PLANET_TEXTURE_2)
			.setItemClass (SHOP_ITEM_PLANET_TEXTURE_2)
			.setDisplayName ("High Res\nJupiter")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_PLANET_TEXTURE_3)
			.setItemClass (SHOP_ITEM_PLANET_TEXTURE_3)
			.setDisplayName ("High Res\nMakemake")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_PLANET_TEXTURE_4)
			.setItemClass (SHOP_ITEM_PLANET_TEXTURE_4)
			.setDisplayName ("High Res\nHaumea")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_PLANET_TEXTURE_5)
			.setItemClass (SHOP_ITEM_PLANET_TEXTURE_5)
			.setDisplayName ("High Res\nMars")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_PLANET_TEXTURE_6)
			.setItemClass (SHOP_ITEM_PLANET_TEXTURE_6)
			.setDisplayName ("High Res\nEris")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_PLANET_TEXTURE_7)
			.setItemClass (SHOP_ITEM_PLANET_TEXTURE_7)
			.setDisplayName ("High Res\nVenus")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_PLANET_TEXTURE_8)
			.setItemClass (SHOP_ITEM_PLANET_TEXTURE_8)
			.setDisplayName ("High Res\nMoon")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_PLANET_TEXTURE_9)
			.setItemClass (SHOP_ITEM_PLANET_TEXTURE_9)
			.setDisplayName ("High Res\nNight Earth")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		ModuleItemsCatalog.addCatalogItem(new CatalogItem()
			.setItemId (SHOP_ITEM_EARTH_TEXTURE)
			.setItemClass (SHOP_ITEM_EARTH_TEXTURE)
			.setDisplayName ("High Res\nEarth")
			.setCatalogId(ModuleItemsCatalog.CATALOG_SKINS)
			.addPrice(ModuleGameDataManager.REAL_MONEY_CURRENCY_ID,1));
		//End payed stuff catalog
}

	//Achievements
	private static GameAchievement[] GAME_ACHIEVEMENTS = new GameAchievement[]{ 
		//Base achievements
		new GameAchievement()
			.setId("A01")
			.setName("Daily Quest")
			.setDescription("Add 3 planets in a system, share online")
			.addObjective(ModuleGameDataManager.PLAYER_STAT_PLAYED_GAMES,3)
			.addObjective(ModuleGameDataManager.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA,1)
			.addReward(ModuleGameDataManager.PLAYER_STAT_COMPLETED_DAILY_MISSIONS,1)
			.setDailyRepetable(true),
		new GameAchievement()
			.setId("B02")
			.setName("Rate It")
			.setDescription("Engage by rating 5 stars\n\n.")
			.addObjective(ModuleGameDataManager.PLAYER_STAT_GAME_RATED,1)
			.addReward(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS,1)
			.setNeedsOnlineStorage(true)
			.setGpgsOnlineId("YOUR_GPGS_ACHIEVEMENT_ID_B02")
			.setCustomPrefab(CoreConstants.AchievementRateGamePrefab),
		new GameAchievement()
			.setId("C03")
			.setName("I Like It")
			.setDescription("Like Dranevex Facebook page\n\n.")
			.addObjective(ModuleGameDataManager.PLAYER_STAT_FACEBOOK_PAGE_LIKED,1)
			.addReward(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS,1)
			.setNeedsOnlineStorage(true)
			.setGpgsOnlineId("YOUR_GPGS_ACHIEVEMENT_ID_C03")
			.setCustomPrefab(CoreConstants.AchievementLikeFacebookPrefab),
		new GameAchievement()
			.setId("C50")
			.setName("Invite Friends")
			.setDescription("Invite friends 3 times\n\n.")
			.addObjective(ModuleGameDataManager.PLAYER_STAT_FRIENDS_INVITED,3)
			.addReward(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS,1)
			.setCustomPrefab(CoreConstants.AchievementInviteFriendsPrefab),
		new GameAchievement()
			.setId("C51")
			.setName("Spread The Word")
			.setDescription("Invite friends 25 times\n\nReward: Night Earth skin")
			.addObjective(ModuleGameDataManager.PLAYER_STAT_FRIENDS_INVITED,25)
			.addReward(SHOP_ITEM_PLANET_TEXTURE_9,1)
			.setCustomPrefab(CoreConstants.AchievementInviteFriendsPrefab),
		new GameAchievement()
			.setId("C52")
			.setName("Awesome Deal")
			.setDescription("Invite friends 100 times\n\nReward: 50% discounted full unlock")
			.addObjective(ModuleGameDataManager.PLAYER_STAT_FRIENDS_INVITED,100)
			.addReward(ITEM_EVERYTHING_DISCOUNTED_ENABLED,1)
			.setNeedsOnlineStorage(true)
			.setGpgsOnlineId("YOUR_GPGS_ACHIEVEMENT_ID_C52")
			.setCustomPrefab(CoreConstants.AchievementInviteFriendsPrefab),
		getMoreGamesAchievement(),
		new GameAchievement()
			.setId("E05")
			.setName("Never Give Up!")
			.setDescription("Complete 25 daily quests\n\n.")
			.addObjective(ModuleGameDataManager.PLAYER_STAT_COMPLETED_DAILY_MISSIONS,25)
			.addReward(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS,1)
			.setNeedsOnlineStorage(true)
			.setGpgsOnlineId("YOUR_GPGS_ACHIEVEMENT_ID_E05"),
		new GameAchievement()
			.setId("F06")
			.setName("Great Start!")
			.setDescription("Complete the tutorial")
			.addObjective(ModuleGameDataManager.PLAYER_STAT_TUTORIAL_COMPLETED,1),
		new GameAchievement()
			.setId("M13")
			.setName("First Planet!")
			.setDescription("Use 1 planet")
			.addObjective(PLAYER_STAT_PLANETS_ADDED,1),
		new GameAchievement()
			.setId("N14")
			.setName("Warming Up")
			.setDescription("Use 10 planets")
			.addObjective(PLAYER_STAT_PLANETS_ADDED,10),
		new GameAchievement()
			.setId("O15")
			.setName("Experienced")
			.setDescription("Use 50 planets")
			.addObjective(PLAYER_STAT_PLANETS_ADDED,50),
		new GameAchievement()
			.setId("P16")
			.setName("Advanced")
			.setDescription("Use 250 planets")
			.addObjective(PLAYER_STAT_PLANETS_ADDED,250),
		new GameAchievement()
			.setId("Q17")
			.setName("Expert")
			.setDescription("Use 500 planets")
			.addObjective(PLAYER_STAT_PLANETS_ADDED,500),
		new GameAchievement()
			.setId("R18")
			.setName("Master!")
			.setDescription("Use 1000 planets")
			.addObjective(PLAYER_STAT_PLANETS_ADDED,1000)
			.setNeedsOnlineStorage(true)
			.setGpgsOnlineId("YOUR_GPGS_ACHIEVEMENT_ID_R18"),
		new GameAchievement()
			.setId("R29")
			.setName("God!")
			.setDescription("Create a Black Hole")
			.addObjective(PLAYER_STAT_BLACK_HOLE_CREATED,1),
		//Sharing achievements
		new GameAchievement()
			.setId("S19")
			.setName("First Share!")
			.setDescription("Share system 1 time")
			.addObjective(ModuleGameDataManager.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA,1),
		new GameAchievement()
			.setId("T20")
			.setName("Guide")
			.setDescription("Share system 10 times")
			.addObjective(ModuleGameDataManager.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA,10),
		new GameAchievement()
			.setId("U21")
			.setName("Influencer")
			.setDescription("Share system 25 times")
			.addObjective(ModuleGameDataManager.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA,25),
		new GameAchievement()
			.setId("V22")
			.setName("Mentor")
			.setDescription("Share system 50 times")
			.addObjective(ModuleGameDataManager.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA,50),
		new GameAchievement()
			.setId("W23")
			.setName("Visionary")
			.setDescription("Share system 100 times")
			.addObjective(ModuleGameDataManager.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA,100),
		new GameAchievement()
			.setId("X24")
			.setName("True Leader!")
			.setDescription("Share system 250 times\n\n.")
			.addObjective(ModuleGameDataManager.PLAYER_STAT_SHARED_IN_SOCIAL_MEDIA,250)
			.addReward(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS,1)
			.setNeedsOnlineStorage(true)
			.setGpgsOnlineId("YOUR_GPGS_ACHIEVEMENT_ID_X24")
		};
	/// <summary>
	/// Returns the shared array itself, not a copy, so a caller that replaces an element changes
	/// the list every other caller sees. The array's static initializer runs after the string
	/// fields it references because initializers run in textual order; moving those fields below it
	/// would leave rewards and objectives keyed by null.
	/// </summary>
	public static GameAchievement[] getAchievements(){
		// Achievement A01 repeats daily and rewards one completed daily mission, which E05 counts
		// toward 25. Sharing achievements S19 to X24 need 1, 10, 25, 50, 100 and 250 shares. Each
		// achievement that sets an online id also sets online storage.
		return GAME_ACHIEVEMENTS;
	}
	/// <summary>
	/// Builds achievement D04, whose objectives come from a list fetched through Utils: each game's
	/// id becomes an objective with target 1, so three games give three objectives. Combined
	/// progress is switched on, and an empty list leaves D04 with no objectives at all.
	/// </summary>
	private static GameAchievement getMoreGamesAchievement(){
		GameAchievement achievement = new GameAchievement()
			.setId("D04")
			.setName("True Gamer")
			.setDescription("Get other Dranevex games\n\nReward: 1 Planet")
			.addReward(ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS,1)
			.setNeedsOnlineStorage(true)
			.setGpgsOnlineId("YOUR_GPGS_ACHIEVEMENT_ID_D04")
			.setCustomPrefab(CoreConstants.AchievementMoreGames)
			.setShowCombinedProgress(true);

		// This runs inside the GAME_ACHIEVEMENTS initializer, so the lookup happens once during
		// type initialization. A null list would make the foreach throw, and any exception here
		// surfaces as a TypeInitializationException on first use of the class.
		List<DranevexGameInfo> games = Utils.getOtherDranevexGames();
		foreach(DranevexGameInfo info in games){
			achievement.addObjective(info.getId(),1);
		}

		return achievement;
	}
}
