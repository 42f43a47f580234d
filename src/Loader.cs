/*
 * Drives the loading screen. Start sets the screen orientation and records the genuine-check
 * result. Update then waits out a minimum delay and runs the modules one at a time, polling each
 * until it reports success or error. A success, or an error without a fallback scene, advances to
 * the next module, while an error with a fallback scene navigates there. Passing the last module
 * goes to the main scene. If the app is not genuine, no module ever starts and the loader stays on
 * this screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

/*
    Performs initial loading and checks before main scene gets loaded.
    - Setup orientation restrictions if any
    - Check if the game is genuine
    - Check connectivity, initialize Google Play Services and log in
    - Load items catalog and game data
*/
public class Loader : MonoBehaviour
{
    /// <summary>
    /// These codes are compared with the configured orientation; the unrestricted value, or any
    /// other value, leaves the Screen settings untouched.
    /// </summary>
    public static int SCREEN_ORIENTATION_PORTRAIT = 1;
    public static int SCREEN_ORIENTATION_LANDSCAPE = 2;
    public static int SCREEN_ORIENTATION_UNRESTRICTED = 3;

    private static float LOADING_SCREEN_MIN_DELAY = 3f;
    /// <summary>
    /// Counts down in seconds by frame time from the minimum delay. Modules start only once it
    /// reaches zero or below, so loading lasts at least that long even if every module finishes at
    /// once.
    /// </summary>
    private float delayTimer;

    private bool genuineApp;

    private ModuleInterface currentModule;
    /// <summary>
    /// Modules run strictly in this order, one at a time, and each instance lives for the life of
    /// this loader.
    /// </summary>
    private ModuleInterface[] modules = new ModuleInterface[]{ 
        new ModuleCheckIfOnline(),
        new ModuleInitGooglePlayServices(),
        new ModuleAutoLogin(),
        new ModuleItemsCatalog(),
        new ModuleGameDataManager(),
        new ModulePostInit() };
    /// <summary>
    /// Holds the index of the module to start next, not the current one.
    /// </summary>
    private int nextModuleIndex;

    void Start () 
    {
        currentModule = null;
        nextModuleIndex = 0;

        delayTimer = LOADING_SCREEN_MIN_DELAY;

        StartCoroutine(LoadGame());
    }

    void Update ()
    {
        if (delayTimer > 0f)
        {
            delayTimer -= Time.deltaTime;
            return;
        }

        // don't execute module init if the game is not genuine
        if (!genuineApp)
        {
            return;
        }

        // A null current module means nothing has started yet, so the first Update after the delay
        // starts module 0.
        if (currentModule == null || currentModule.isSuccessful())
        {
            loadNextModuleOrScene();
        }
        else if (currentModule.isInError())
        {
            string nextSceneWhenError = currentModule.getNextSceneWhenInError();

            if (nextSceneWhenError == null)
            {
                Utils.debugLog("LOADER: error occured, no error fallback scene, loading next module");
                loadNextModuleOrScene();
            }
            else
            {
                Utils.debugLog("LOADER: error occured, loading error fallback scene: " + nextSceneWhenError);
                Navigation.navigateToScene(nextSceneWhenError);
            }
        } else
        {
            // do nothing, as the current module has not finished loading, keep checking
        }
    }

    /// <summary>
    /// Advances the index before calling init, so a module that finishes synchronously inside init
    /// is seen as successful on the next frame. With six modules, indexes 0 to 5 run, and the call
    /// after the last one navigates to the main scene.
    /// </summary>
    private void loadNextModuleOrScene()
    {
        if (nextModuleIndex >= modules.Length)
        {
            Utils.debugLog("LOADER: all modules loaded, navigating to main scene");
            Navigation.navigateToMain();
        }
        else
        {
            Utils.debugLog("LOADER: loading module index " + nextModuleIndex);
            currentModule = modules[nextModuleIndex];
            nextModuleIndex++;
            currentModule.init(this);
        }
    }

    /// <summary>
    /// A coroutine runs up to its first yield inside StartCoroutine, so both checks finish during
    /// Start and genuineApp is set before any Update reads it.
    /// </summary>
    private IEnumerator LoadGame()
    {
        initScreenOrientation();
        checkIfGenuineApplication();
        
        yield return null;
    }

    private void initScreenOrientation ()
    {
        if (GameConfigConstants.SCREEN_ORIENTATION == SCREEN_ORIENTATION_LANDSCAPE)
        {
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
        else if (GameConfigConstants.SCREEN_ORIENTATION == SCREEN_ORIENTATION_PORTRAIT)
        {
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
    }

    private void checkIfGenuineApplication()
    {
        try
        {
            // Any exception while reading the genuine flag is logged and counted as not genuine,
            // which stops module loading for good.
            if (Application.genuineCheckAvailable)
            {
                genuineApp = Application.genuine;
            } else
            {
                // in editor or roboremote, genuineCheckAvailable returns false, but the device is considered genuine
                genuineApp = true;
            }
        } catch (System.Exception exc)
        {
            Utils.logError(exc);
            genuineApp = false;
        }
    }
}
