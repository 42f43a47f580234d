/*
 * On Start, if the rating dialog is due, shows it and writes the rating reward from title data
 * into its text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RateGameController : MonoBehaviour
{
	public ResourceDisplayPanelScript resourcesDisplay;

	void Start()
	{
		if (ModuleGameDataManager.shouldDisplayGameRateDialogWhenLoggedIn())
		{
			Utils.showConfirmationDialog(CoreConstants.ConfirmRateGameDialogPrefab);
			// The fixed path only matches if the prefab sits directly under /Canvas with its
			// default (Clone) name; otherwise the text is left as authored.
			GameObject textGameObject = GameObject.Find("/Canvas/ConfirmRateGameDialogPrefab(Clone)/Frame/Text");
			if (textGameObject != null) {
				Text rateGameDialogText = textGameObject.GetComponent<Text> ();
				if (rateGameDialogText != null) {
					string dialogText = String.Format(CoreConstants.RatingDialogText,
						ModuleGameDataManager.getTitleDataValue(ModuleGameDataManager.TITLE_DATA_REWARD_FOR_RATING_ID));
					rateGameDialogText.text = dialogText;
				}
			}
		}
	}
}
