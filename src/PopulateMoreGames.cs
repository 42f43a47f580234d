using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopulateMoreGames : AbstractScrollableContent {

	private static string imagesLocationPath = "CoreImportAlways/Images/"; //path for the locally stored images of the games

	private static string moreGamesItemsHierarchyPath = "/Canvas/Frame/VisibleRect/Scrollable/";
	private static string imagePath = "/Image"; //image for the shortcut to the game
	private static string gameNameTextPath = "/GameNameText"; //name of the game
	private static string getGameButtonPath = "/MoreInfoButton"; //button for going on the game store page
	private static string getGameButtonTextPath = getGameButtonPath + "/ButtonText"; //text whether to install or play the game

	//list with the games
	private List<DranevexGameInfo> dranevexGames;
	
	//on focus event, recheck for installed status
	private void OnApplicationFocus(bool hasFocus) {
		if (hasFocus && dranevexGames != null) {
			//just recall the populate for every game, so we do not need separate logic
			foreach (DranevexGameInfo game in dranevexGames) {
				populateButtonActionAndText(game);
			}
		}
	}
	
	// returns the number of items that the list with the shop items will have
	protected override int initAndGetNumberOfScrollableItems() {
		dranevexGames = Utils.getOtherDranevexGames();
		if (dranevexGames != null) {
			return dranevexGames.Count;
		}
		return 0;
	}

	//the name of the item with 1/2/3... as parameter, just used so the list can be populated using unity's UI API design
	protected override string getScrollableItemName(int itemIndex) {
		if (dranevexGames != null && dranevexGames.Count > itemIndex) {
			return dranevexGames[itemIndex].getId();
		}
		return string.Empty;
	}
	
	//this is called in a loop (with itemIndex values: 1, 2, 3, ...) in the Start() and is used for actually populating data
	protected override void populateScrollableItemData(int itemIndex) {
		if (dranevexGames != null && dranevexGames.Count > itemIndex) {
			DranevexGameInfo gameInfo = dranevexGames[itemIndex];
			populateItemData(gameInfo);
		}
	}
	
	private void populateItemData(DranevexGameInfo gameInfo) {
		populateNameText(gameInfo);
		populateImage(gameInfo);
		populateButtonActionAndText(gameInfo);
	}

	//finds the text component and assigns the game name text
	private void populateNameText(DranevexGameInfo gameInfo) {
		GameObject nameTextObject = GameObject.Find(moreGamesItemsHierarchyPath + gameInfo.getId() + gameNameTextPath);
		if (nameTextObject != null) {
			Text nameTextComponent = nameTextObject.GetComponent<Text>();
			if (nameTextComponent != null) {
				nameTextComponent.text = gameInfo.getName();
			}
		}
	}
	
	//finds the image component and tries to load and set the appropriate sprite (the game store image)
	private void populateImage(DranevexGameInfo gameInfo) {
		GameObject imageObject = GameObject.Find(moreGamesItemsHierarchyPath + gameInfo.getId() + imagePath);
		if (imageObject != null) {
			Image imageComponent = imageObject.GetComponent<Image>();
			if (imageComponent != null) {
				Sprite sprite = Utils.loadImage(imagesLocationPath + gameInfo.getId(), null);
				if (sprite != null) {
					imageComponent.sprite = sprite;
				}
			}
		}
	}

	//showing either installed or install (with appropriate on-click url), depending if the game is already installed
	private void populateButtonActionAndText(DranevexGameInfo gameInfo) {

		string gamePackage = Utils.getGamePackage(gameInfo.getGameUrl());
		bool isInstalled = false;
		
		if (gamePackage != null && Utils.isGameInstalled(gamePackage)) {
			setStat(gameInfo.getId(), 1); //just mark it as installed if it now is (no need to uninstall ever)
			isInstalled = true;
		}

		//the button to execute
		Button button = Utils.findButton(moreGamesItemsHierarchyPath + gameInfo.getId() + getGameButtonPath);
		
		//button onClick view and action
		if (button != null) {

			//when installed, gray button and remove action
			if (isInstalled) {
				button.interactable = false;
			} else {
				//play the sound click (rely on current implementation that there is script attached to the root object - AudioManager
				button.interactable = true;
				button.onClick.RemoveAllListeners();
				button.onClick.AddListener(() => {
					AudioManagerSingleton.Instance.playSoundButtonClick();
					
					if (Utils.isDeviceOffline()) {
						Utils.showConfirmationDialogWithText(CoreConstants.ConfirmationDialogNotOnlineText);
					} else {
						Application.OpenURL(gameInfo.getGameUrl());
					}
				});
			}
		}

		//set appropriate text for the action button
		Text buttonText = Utils.findText(moreGamesItemsHierarchyPath + gameInfo.getId() + getGameButtonTextPath);
		if (isInstalled) {
			buttonText.text = CoreConstants.MoreGamesGameInstalledText;
		} else {
			buttonText.text = CoreConstants.MoreGamesGameNotInstalledText;
		}
	}

	//wait the delay, than set the stat given its id - just for aesthetic purpose, so the change is noticeable for some time and not immediately (there is no change if stat set immediately)
	private IEnumerator executeDelayedStatSet(float delayTime, string playerStatId, int newValue) {
		yield return new WaitForSeconds(delayTime);
		setStat(playerStatId, newValue);
	}

	//set the stat locally and update the view (player stats shown in design)
	private void setStat(string playerStatId, int newValue) {
		ModuleGameDataManager.setPlayerStatistics(playerStatId, newValue);
		Utils.updateResourcesPanel();
	}
}
