/*
 * Opens the settings dialog prefab from the game config prefabs path through
 * Utils.showConfirmationDialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsDisplay: MonoBehaviour
{
	public void showSettingsDialog()
	{
		string promptPath = CoreConstants.GAME_CONFIG_PREFABS_PATH + "SettingsDialogPrefab";
		Utils.showConfirmationDialog (promptPath, false);
	}
}
