/*
 * A loader module that signs the local user into the active social platform and reports the
 * outcome through the flags the loader polls. Authentication completes in a callback, so both
 * flags stay false, and the loader keeps waiting, until that callback fires.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class ModuleAutoLogin : ModuleInterface
{
    private bool successful;
    private bool inError;

    public void init(Loader loader)
    {
        successful = false; inError = false;
        autoLogin();
    }
    public bool isSuccessful() { return successful; }
    public bool isInError() { return inError; }
    public string getNextSceneWhenInError() { return null; } // run next module even if error

    public void autoLogin()
    {
        Utils.debugLog("MODULE AUTO LOGIN: init");

        try
        {
            Social.localUser.Authenticate(success => {
                if (success)
                {
                    Utils.debugLog("MODULE AUTO LOGIN: success");
                    successful = true;
                }
                else
                {
                    Utils.debugLog("MODULE AUTO LOGIN: failed");
                    inError = true;
                }
            });
        }
        catch (System.Exception exc)
        {
            if (exc == null)
            {
                Utils.debugLog("MODULE AUTO LOGIN: error occured, no additional info");
            }
            else
            {
                Utils.debugLog("MODULE AUTO LOGIN: error occured: " + exc);
            }
            inError = true;
        }
    }
}
