/*
 * A loader module that, for online-only games, shows a not-online dialog while the device is
 * offline. It succeeds once the device is online or the game is not online-only. It never sets its
 * error flag, and the loader's polling of isSuccessful repeats the check every frame until it
 * succeeds.
 */
using UnityEngine;

public class ModuleCheckIfOnline : ModuleInterface
{
    private bool successful;
    private bool inError;
    static GameObject dialog = null;

    public void init(Loader loader)
    {
        successful = false; inError = false;
        checkIfOnline();
    }
    public bool isSuccessful() { checkIfOnline(); return successful; }
    public bool isInError() { return inError; }
    public string getNextSceneWhenInError() { return null; }

    private void checkIfOnline()
    {
        Utils.debugLog("MODULE CHECK IF ONLINE: init / re-display");

        // While the dialog is still open nothing is rechecked. Once the dialog is dismissed, the
        // next poll checks again and reopens it if the device is still offline.
        if (dialog == null || !dialog.activeInHierarchy)
        {
            // no previous dialog on screen (no dialog or user didn't accept the retry request)
            if (GameConfigConstants.OnlineOnlyGame && Utils.isDeviceOffline())
            {
                Utils.debugLog("MODULE CHECK IF ONLINE: device offline, displaying online required dialog");
                dialog = Utils.showConfirmationDialogWithText(CoreConstants.ConfirmationDialogNotOnlineText);
            }
            else
            {
                successful = true;
                Utils.debugLog("MODULE CHECK IF ONLINE: success");
            }
        }
    }
}
