/*
 * Shared static helpers for the game's UI, parsing, online sync, screenshots, sharing, ads and
 * installed-game checks. Dialogs and popups are prefabs loaded from Resources and parented to the
 * scene object named "Canvas", and the find helpers then look their parts up again by hierarchy
 * path. Online sync runs in two steps: attemptOnlineSync checks connectivity and sign-in, then
 * performOnlineSync reports achievement progress and the top score. Screenshots are first written
 * under persistentDataPath and then moved into the device gallery. Player statistics and
 * achievement state are read from and written to ModuleGameDataManager.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class Utils : MonoBehaviour
{
	public const string SAVE_FILE_EXTENSION = ".ssi";
	public const string SCREENSHOT_FILE_EXTENSION = ".png";
	public const int SCREENSHOT_WIDTH = 512;
	public const int SCREENSHOT_HEIGHT = 288;

	/// <summary>
	/// Returns the sprite at imagePath, or else the one at backupImagePath; returns null if neither
	/// loads or the backup path is null.
	/// </summary>
	public static Sprite loadImage(string imagePath, string backupImagePath)
	{
		Sprite loadedSprite = Resources.Load<Sprite>(imagePath);
		if (loadedSprite == null && backupImagePath != null)
		{
			loadedSprite = Resources.Load<Sprite>(backupImagePath);
		}
		return loadedSprite;
	}

	public static GameObject showConfirmationDialog(string prefabName)
	{
		return showConfirmationDialog(prefabName, true);
	}

	/// <summary>
	/// Returns null when no "Canvas" object exists, it has no RectTransform, or the prefab is
	/// missing. Otherwise the new instance is parented to the canvas with unit scale, and its local
	/// position is set to zero last, so it sits at the canvas origin whatever keepWorldPosition
	/// was.
	/// </summary>
	public static GameObject showConfirmationDialog(string prefabName, bool keepWorldPosition)
	{
		GameObject canvas = GameObject.Find("Canvas");
		if (canvas != null)
		{
			RectTransform canvasRect = canvas.GetComponent<RectTransform>();

			// load up the dialog prefab
			UnityEngine.Object confirmationDialogPrefab = Resources.Load(prefabName);
			if (confirmationDialogPrefab != null && canvasRect != null)
			{
				// show the dialog prefab
				var newDialog = (GameObject)Instantiate(confirmationDialogPrefab, Vector3.zero, Quaternion.identity);
				newDialog.transform.SetParent(canvas.transform, keepWorldPosition);
				newDialog.transform.localScale = Vector3.one;
				newDialog.transform.position = Vector3.zero;
				newDialog.transform.localPosition = Vector3.zero;

				return newDialog;
			}
		}
		return null;
	}

	public static GameObject showConfirmationDialogWithText(string textToDisplay)
	{
		GameObject dlg = Utils.showConfirmationDialog(CoreConstants.ConfirmationDialogPrefab);

		// Unity names an instance after its prefab plus "(Clone)", so this path finds the text
		// only when the dialog prefab has that name; otherwise the dialog is still shown with its
		// default text.
		Text dlgText = Utils.findText("/Canvas/ConfirmationDialogPrefab(Clone)/Frame/Text");
		if (dlgText != null)
		{
			dlgText.text = textToDisplay;
		}

		return dlg;
	}

	public static void showAchievementPopup(string messageText)
	{
		showAnimatedPopup(messageText, CoreConstants.AchievementPopupPrefab);
	}

	public static void showWowPopup(string messageText)
	{
		showAnimatedPopup(messageText, CoreConstants.WowPopupPrefab);
	}

	/// <summary>
	/// Both popup kinds play the unlock sound and fire the same animator trigger; the message goes
	/// to the first Text found in the popup's children.
	/// </summary>
	private static void showAnimatedPopup(string messageText, string popupPrefab)
	{
		AudioManagerSingleton.Instance.playSoundUpgradeUnlock();
		var popup = showConfirmationDialog(popupPrefab);
		var popupText = popup.GetComponentInChildren<Text>();
		if (popupText != null)
		{
			popupText.text = messageText;
		}
		Animator animator = popup.GetComponent<Animator>();
		if (animator != null)
		{
			animator.SetTrigger(CoreConstants.WowPopupTriggerName);
		}
	}

	public static void showOrHideImage(Image image, bool show)
	{
		if (image != null)
		{
			if (show)
			{
				image.color = new Color(image.color.r, image.color.g, image.color.b, 255f);
			}
			else
			{
				image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);
			}
		}
	}

	/// <summary>
	/// TryParse leaves the default on failure, so null or unparsable input gives false here, 0 in
	/// getIntValue and 0f in getFloatValue. Parsing is case-insensitive, so "True" also gives true.
	/// </summary>
	public static bool getBoolValue(string value)
	{
		bool tempVal = false;
		if (value != null)
		{
			bool.TryParse(value, out tempVal);
		}
		return tempVal;
	}

	public static int getIntValue(string value)
	{
		int tempVal = 0;
		if (value != null)
		{
			int.TryParse(value, out tempVal);
		}
		return tempVal;
	}

	public static float getFloatValue(string value)
	{
		float tempVal = 0f;
		if (value != null)
		{
			// Uses the current culture, so "3.5" parses as 3.5 only where the decimal separator is
			// a dot.
			float.TryParse(value, out tempVal);
		}
		return tempVal;
	}

	/// <summary>
	/// Replaces only trailing zero groups, trying the largest first: "2000000000" gives "2B",
	/// "1500000" gives "1500K" (its last six digits are not all zeros), and "1250" stays unchanged.
	/// priceText must not be null.
	/// </summary>
	public static string getPriceTextCompact(string priceText)
	{
		string billionZeros = "000000000";
		string millionZeros = "000000";
		string thousandZeros = "000";
		if (priceText.EndsWith(billionZeros) == true)
		{
			return priceText.Substring(0, priceText.Length - billionZeros.Length) + "B";
		}
		else if (priceText.EndsWith(millionZeros) == true)
		{
			return priceText.Substring(0, priceText.Length - millionZeros.Length) + "M";
		}
		else if (priceText.EndsWith(thousandZeros) == true)
		{
			return priceText.Substring(0, priceText.Length - thousandZeros.Length) + "K";
		}

		return priceText;
	}

	/// <summary>
	/// Compares only r, g and b, ignoring alpha; a channel difference exactly equal to the
	/// threshold still counts as the same color.
	/// </summary>
	public static bool isAlmostSameColor(Color color1, Color color2, float treshold)
	{
		if ((Mathf.Abs(color1.r - color2.r) > treshold) ||
			(Mathf.Abs(color1.g - color2.g) > treshold) ||
			(Mathf.Abs(color1.b - color2.b) > treshold))
		{
			return false;
		}
		return true;
	}

	public static bool isAlmostSameVector3(Vector3 vec1, Vector3 vec2, float treshold)
	{
		// Compares the squared distance, so the threshold is in squared units: 0.01 accepts
		// vectors up to 0.1 apart.
		if (Vector3.SqrMagnitude(vec1 - vec2) > treshold)
		{
			return false;
		}
		return true;
	}

	public static string getGameUrl()
	{
		return GameConfigConstants.GameUrlAndroid;
	}

	/// <summary>
	/// Returns a new array with all of strArr1 followed by all of strArr2; neither argument may be
	/// null.
	/// </summary>
	public static String[] enhanceStringArray(String[] strArr1, String[] strArr2)
	{
		String[] newStrArr = new String[strArr1.Length + strArr2.Length];
		strArr1.CopyTo(newStrArr, 0);
		strArr2.CopyTo(newStrArr, strArr1.Length);
		return newStrArr;
	}

	// Social API calls - they will fail in editor
	public static bool canUseSocialApis()
	{
		return (isUserAuthenticatedInSocialPlatform() && !isDeviceOffline());
	}

	public static bool isUserAuthenticatedInSocialPlatform()
	{
		if (Social.Active != null &&
			Social.localUser != null &&
			Social.localUser.authenticated &&
			(Social.localUser.state != UserState.Offline))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns silently when offline. If the user is not signed in, sign-in is attempted first, and
	/// the sync runs only from a successful sign-in callback.
	/// </summary>
	public static void attemptOnlineSync()
	{
		if (isDeviceOffline() == true)
		{
			return;
		}

		if (Social.localUser.state != UserState.Offline)
		{
			try
			{
				if (isUserAuthenticatedInSocialPlatform())
				{
					performOnlineSync();
				}
				else
				{
					debugLog("UTILS: perform late authentication");
					Social.localUser.Authenticate((success) =>
					{
						if (success)
						{
							debugLog("UTILS: late authentication successful");
							performOnlineSync();
						}
						else
						{
							debugLog("UTILS: late authentication failed");
						}
					});
				}
			}
			catch (Exception e)
			{
				logError(e);
			}
		}
	}

	/// <summary>
	/// Sets up the IAP store at most once, reports progress for achievements marked for upload,
	/// then reports the top score. Any exception stops the remaining steps and is only logged.
	/// </summary>
	private static void performOnlineSync()
	{
		debugLog("UTILS: performing async online sync");
		try
		{
			// initialize IAP store if not already initialized
			if (ModuleItemsCatalog.isIapStoreInitialized)
			{
				debugLog("UTILS: IAP store already initialized, skip new initialization");
			}
			else
			{
				debugLog("UTILS: initializing IAP store");
				ModuleItemsCatalog.initIapStore();
			}

			// achievements
			debugLog("UTILS: sync achievements online");
			var achievements = ModuleGameDataManager.getAchievements();
			foreach (var achievement in achievements)
			{
				// Only achievements flagged for update, still needing storage and having an online
				// id are reported; the rest keep their flags untouched.
				if ( (achievement.NeedsOnlineUpdate == true) &&
					 (achievement.NeedsOnlineStorage) &&
					 (achievement.GpgsOnlineId != null) )
				{
					var totalNeeded = 0;
					var currentGain = 0;
					// Progress counted per category is capped at that category's objective. With
					// objectives {a:10, b:5} and progress {a:12, b:2}, gain is 10+2=12 and total
					// is 15, giving 80 percent.
					foreach (var category in achievement.Objectives.Keys)
					{
						int objectiveForCategory = achievement.Objectives[category];
						int currentProgressForCategory = ModuleGameDataManager.getCurrentAchievementProgress(achievement, category);
						if (objectiveForCategory < currentProgressForCategory)
						{
							currentGain += objectiveForCategory;
						}
						else
						{
							currentGain += currentProgressForCategory;
						}
						totalNeeded += objectiveForCategory;
					}

					double progress = 100.0;
					// Achievements with no objectives have a total of 0 and are never reported, so
					// their flags stay set.
					if (totalNeeded != 0)
					{
						// When every category is met, the gain equals the total and progress stays
						// exactly 100.0.
						if (totalNeeded != currentGain)
						{
							progress = 100.0f * currentGain / totalNeeded;
						}

						if (progress < 0)
						{
							progress = 0.0;
						}

						// Each foreach iteration has its own achievement variable, so every
						// callback updates the achievement it reported. Flags are cleared only on
						// success, so failed reports are retried on the next sync. A completed
						// achievement also stops needing storage, which keeps it out of later
						// syncs.
						Social.ReportProgress(achievement.GpgsOnlineId, progress, (success) =>
						{
							if (success == true)
							{
								debugLog("UTILS: achievement " + achievement.Name + " successfully synced online");
								if (achievement.IsCompleted)
								{
									// no need to sync
									achievement.NeedsOnlineStorage = false;
								}
								achievement.NeedsOnlineUpdate = false;
							}
							else
							{
								debugLog("UTILS: achievement " + achievement.Name + " online sync failed");
							}
						});
					}
				}
			}

			// leaderboards
			var topScoreToSend = ModuleGameDataManager.getPlayerStatisticIfAvailable(ModuleGameDataManager.PLAYER_STAT_TOP_SCORE);
			Social.ReportScore(topScoreToSend, "YOUR_LEADERBOARD_ID", (success) =>
			{
				if (success == true)
				{
					debugLog("UTILS: leaderboard successfully synced online");
				}
				else
				{
					debugLog("UTILS: leaderboard online sync failed");
				}
			});
		}
		catch (Exception e)
		{
			if (e == null)
			{
				debugLog("UTILS: async online error, no additional info");
			}
			else
			{
				debugLog("UTILS: async online error: " + e.ToString());
			}
		}
	}

	public static bool isDeviceOffline()
	{
		return Application.internetReachability.Equals(NetworkReachability.NotReachable);
	}

	/// <summary>
	/// Logs only when debug logging is enabled, prefixing each message with the UTC time.
	/// </summary>
	public static void debugLog(string text)
	{
		if (GameConfigConstants.DEBUG_LOG_ENABLED)
		{
			UnityEngine.Debug.Log(DateTime.UtcNow.ToString() + ": " + text);
		}
	}

	public static void logError(Exception e)
	{
		if (e == null)
		{
			debugLog("UTILS: exception (unspecified)");
		}
		else
		{
			debugLog("UTILS: exception: " + e.ToString());
		}
	}

	/// <summary>
	/// Refreshes the coin display if the panel and its script exist in the scene; errors are logged
	/// so callers are never interrupted.
	/// </summary>
	public static void updateResourcesPanel()
	{
		try
		{
			GameObject resPanel = GameObject.Find("Canvas/ResourceDisplayPanel");
			if (resPanel != null)
			{
				ResourceDisplayPanelScript resPanelScript = resPanel.GetComponent<ResourceDisplayPanelScript>();
				if (resPanelScript != null)
				{
					resPanelScript.populateCoinsAmount();
				}
			}
		}
		catch (Exception e)
		{
			logError(e);
		}
	}

	/// <summary>
	/// Lists every known game whose URL differs from this game's; entries with a null URL, and this
	/// game itself, are left out.
	/// </summary>
	public static List<DranevexGameInfo> getOtherDranevexGames()
	{
		string thisGameUrl = getGameUrl();
		List<DranevexGameInfo> listToBuild = new List<DranevexGameInfo>();
		foreach (DranevexGameInfo testedGameInfo in CoreConstants.DranevexGames)
		{
			string testedUrl = testedGameInfo.getGameUrl();
			if (thisGameUrl != null && testedUrl != null && !thisGameUrl.Equals(testedUrl))
			{
				listToBuild.Add(testedGameInfo);
			}
		}
		return listToBuild;
	}

	public static void applyScreenKeepAliveMode()
	{
		if (ModuleGameDataManager.keepScreenOn() == true)
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		else
		{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public static string getFullStorageFileName(string name, string extension)
	{
		string fileName = name + extension;
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	/// <summary>
	/// Strips one '/'-separated segment per step. For "/storage/emulated/0/Android/data/pkg/files"
	/// and 4 steps it returns "/storage/emulated/0". It returns null when no separator is left past
	/// index 0 before the steps run out.
	/// </summary>
	private static string getParentFolderAndroid(string currentFolder, int timesUp)
	{
		if (timesUp <= 0)
		{
			return currentFolder;
		}

		int indexSeparator = currentFolder.LastIndexOf('/');
		if (indexSeparator > 0)
		{
			return getParentFolderAndroid(currentFolder.Substring(0, indexSeparator), timesUp - 1);
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Builds a name from the local time down to the second, writes a full-size capture under
	/// persistentDataPath, then moves it into DCIM/&lt;gallery name&gt;/ under the folder found
	/// four levels up.
	/// </summary>
	public static string takeScreenshotToGallery()
	{
		string nameToUse = GameConfigConstants.ScreenshotFilenameStart + "_" + DateTime.Now.Year + "_"
			+ DateTime.Now.Month + "_" + DateTime.Now.Day + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute
			+ "_" + DateTime.Now.Second;
		string storageLocal = Utils.getFullStorageFileName(nameToUse, SCREENSHOT_FILE_EXTENSION);
		string storageGallery = null;

		string storageRootFolder = getParentFolderAndroid(Application.persistentDataPath, 4);
		storageGallery = Path.Combine(storageRootFolder, "DCIM/" + GameConfigConstants.ScreenshotGalleryName + "/");

		if (storageGallery != null)
		{
			try
			{
				// capture screenshot
				takeScreenshotInternal(nameToUse, false);

				// ensure that directory exists
				if (!Directory.Exists(storageGallery))
				{
					Directory.CreateDirectory(storageGallery);
				}

				// copy to gallery
				string storageFile = Path.Combine(storageGallery, nameToUse + SCREENSHOT_FILE_EXTENSION);
				// File.Move throws if the target exists, for example two shots in the same second;
				// the exception is caught and logged below.
				System.IO.File.Move(storageLocal, storageFile);
				storageLocal = storageFile;

				// save to device gallery
				AndroidJavaObject activity = getAndroidActivity();
				// Registering through MediaStore makes the image show up in the gallery app.
				// Without an Android activity the file is still moved, but it is not registered.
				if (activity != null)
				{
					using (AndroidJavaClass mediaClass = new AndroidJavaClass("android.provider.MediaStore$Images$Media"))
					using (AndroidJavaObject resolver = activity.Call<AndroidJavaObject>("getContentResolver"))
					{
						// insertImage saves for a second time, but needed for moment to appear in gallery
						mediaClass.CallStatic<string>("insertImage", resolver, storageFile, nameToUse, string.Empty);
					}
				}
			}
			catch (Exception e)
			{
				logError(e);
			}
		}

		return storageLocal;
	}

	public static string takeScreenshotInternal(string name)
	{
		return takeScreenshotInternal(name, true);
	}

	/// <summary>
	/// Reads the whole screen into an RGB24 texture, optionally passes it to TextureScale.Bilinear
	/// with the 512x288 screenshot size, and writes it as PNG under persistentDataPath. A file with
	/// the same name is overwritten. Returns the full file path.
	/// </summary>
	public static string takeScreenshotInternal(string name, bool makeSmaller)
	{
		Texture2D screenImage = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

		//Get Image from screen
		screenImage.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0, false);

		if (makeSmaller == true)
		{
			TextureScale.Bilinear(screenImage, SCREENSHOT_WIDTH, SCREENSHOT_HEIGHT);
		}

		//Convert to png
		byte[] imageBytes = screenImage.EncodeToPNG();
		string fileName = getFullStorageFileName(name, SCREENSHOT_FILE_EXTENSION);

		//Save image to file
		System.IO.File.WriteAllBytes(fileName, imageBytes);
		Destroy(screenImage);
		return fileName;
	}

	/// <summary>
	/// The find helpers return null when no object matches the path or the object lacks the
	/// requested component.
	/// </summary>
	public static Text findText(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go != null)
		{
			return go.GetComponent<Text>();
		}
		return null;
	}

	public static Button findButton(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go != null)
		{
			return go.GetComponent<Button>();
		}
		return null;
	}

	public static Image findImage(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go != null)
		{
			return go.GetComponent<Image>();
		}
		return null;
	}

	public static InputField findInputField(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go != null)
		{
			return go.GetComponent<InputField>();
		}
		return null;
	}

	public static Slider findSlider(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go != null)
		{
			return go.GetComponent<Slider>();
		}
		return null;
	}

	public static Sprite getSpriteFromFile(string fullImageFileName)
	{
		if (File.Exists(fullImageFileName))
		{
			byte[] fileData = File.ReadAllBytes(fullImageFileName);
			return getSpriteFromBytes(fileData);
		}
		return null;
	}

	/// <summary>
	/// The 8x8 texture is only a starting size, since LoadImage resizes it to the decoded image.
	/// The sprite pivot is the bottom-left corner (0,0). Returns null for bytes that don't decode.
	/// </summary>
	public static Sprite getSpriteFromBytes(byte[] bytes)
	{
		Texture2D tex = new Texture2D(8, 8);
		if (tex.LoadImage(bytes))
		{
			return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2());
		}
		return null;
	}

	/// <summary>
	/// All conditions must hold: ads are enabled, the player has logged in more times than the
	/// rating-dialog limit, the remove-ads item isn't owned, and a random roll passes. Random.value
	/// lies in [0,1], so a ratio of 0.3 shows an ad on about 30 percent of the calls that meet the
	/// other conditions.
	/// </summary>
	public static void showAd()
	{
		int loginsNumber = ModuleGameDataManager.getPlayerStatisticIfAvailable(ModuleGameDataManager.PLAYER_STAT_PLAYER_LOGINS);
		if (GameConfigConstants.SHOW_ADS_ENABLED &&
			loginsNumber > CoreConstants.MaximumLoginsToShowRatingDialog &&
			!ModuleGameDataManager.isItemUnlocked(GameConfigConstants.SHOP_ITEM_REMOVE_ADS) &&
			GameConfigConstants.SHOW_ADS_SHOW_RATIO > UnityEngine.Random.value &&
			UnityEngine.Advertisements.Advertisement.IsReady())
		{
			// Play a video ad
			UnityEngine.Advertisements.Advertisement.Show();
		}
	}

	/// <summary>
	/// Returns the text after the last '=': "details?id=com.example.game" gives "com.example.game".
	/// It gives null when there is no '=' or it sits at index 0 or 1, and an empty string when '='
	/// is the last character.
	/// </summary>
	public static string getGamePackage(string gameUrl)
	{
		string gamePackage = null;
		int indexSeparator = gameUrl.LastIndexOf("=");
		if (indexSeparator > 1 && indexSeparator < gameUrl.Length)
		{
			gamePackage = gameUrl.Substring(indexSeparator + 1);
		}
		return gamePackage;
	}

	/// <summary>
	/// Returns null on any failure, for example when the Unity Android player class is not
	/// available.
	/// </summary>
	private static AndroidJavaObject getAndroidActivity()
	{
		try
		{
			AndroidJavaClass uPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			return uPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
		catch (Exception)
		{
		}
		return null;
	}

	/// <summary>
	/// getApplicationInfo throws for a package that isn't installed; that arrives here as an
	/// exception and yields false.
	/// </summary>
	public static bool isGameInstalled(string gamePackage)
	{
		try
		{
			AndroidJavaObject activity = getAndroidActivity();

			if (activity != null)
			{
				AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
				// throws on missing app
				AndroidJavaObject appInfo = packageManager.Call<AndroidJavaObject>("getApplicationInfo", gamePackage, 0);

				if (appInfo != null)
				{
					return true;
				}
			}
		}
		catch (Exception)
		{
			return false;
		}
		return false;
	}

	/// <summary>
	/// When offline, only the not-online dialog is shown and no statistic changes. Otherwise
	/// text-only or screenshot sharing is chosen by whether imagePath is null, and the statistic is
	/// then raised by 1.
	/// </summary>
	public static void shareContent(string text, string imagePath, MonoBehaviour mb, string statisticToIncrease)
	{
		if (isDeviceOffline())
		{
			Utils.showConfirmationDialogWithText(CoreConstants.ConfirmationDialogNotOnlineText);
		}
		else
		{
			if (imagePath == null)
			{
				ShareSingleton.Instance.shareText(text);
			}
			else
			{
				ShareSingleton.Instance.shareScreenshot(text, imagePath);
			}

			if (mb != null)
			{
				// The coroutine runs on mb, so if mb's GameObject is destroyed or deactivated
				// within the one-second delay, the statistic is never added.
				mb.StartCoroutine(executeDelayedStatAdd(1f, statisticToIncrease, 1));
			}
			else
			{
				// if mb is null, execute now
				ModuleGameDataManager.addRemovePlayerStatistic(statisticToIncrease, 1);
				Utils.updateResourcesPanel();
			}
		}
	}

	private static IEnumerator executeDelayedStatAdd(float delayTime, string playerStatId, int amount)
	{
		yield return new WaitForSeconds(delayTime);

		ModuleGameDataManager.addRemovePlayerStatistic(playerStatId, amount);
		Utils.updateResourcesPanel();
	}

	/// <summary>
	/// True only when the tutorial flag parses as true and the player has logged in at most once.
	/// </summary>
	public static bool shouldForceShowHelp()
	{
		string showTutorialVal = ModuleGameDataManager.getUserDataValue(ModuleGameDataManager.USER_DATA_SHOW_TUTORIAL_ID);
		bool showTutorial = getBoolValue(showTutorialVal);
		if (showTutorial == true)
		{
			int loginsNumber = ModuleGameDataManager.getPlayerStatisticIfAvailable(ModuleGameDataManager.PLAYER_STAT_PLAYER_LOGINS);
			if (loginsNumber <= 1)
			{
				return true;
			}
		}
		return false;
	}
}
