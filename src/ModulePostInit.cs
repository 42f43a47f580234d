/*
 * Records one more player login, starts an online sync and applies the screen keep-alive mode,
 * then reports success.
 */
using UnityEngine;

public class ModulePostInit : ModuleInterface
{
    private bool successful;
    private bool inError;

    public void init(Loader loader)
    {
        successful = false;
        inError = false;

        postInit();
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

    /// <summary>
    /// No try/catch here: an exception from any step leaves both successful and inError false.
    /// </summary>
    public void postInit()
    {
        Utils.debugLog("MODULE POST INIT: init");

        ModuleGameDataManager.addRemovePlayerStatistic(ModuleGameDataManager.PLAYER_STAT_PLAYER_LOGINS, 1);

        Utils.attemptOnlineSync();

        Utils.applyScreenKeepAliveMode();

        Utils.debugLog("MODULE POST INIT: success");
        successful = true;
    }
}
