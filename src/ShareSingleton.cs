/*
 * Keeps a single GameObject that carries both NativeShare and ShareSingleton and lasts across
 * scenes, and sends text, or text with a file path, through that NativeShare using a configured
 * dialog title. On first use, Instance builds the object, and the AddComponent call triggers
 * Awake, which records the NativeShare.
 */
using UnityEngine;

public class ShareSingleton : MonoBehaviour
{
    private static ShareSingleton instance;
    private static NativeShare shareInstance;

    public static ShareSingleton Instance
    {
        get
        {
            // ReferenceEquals checks only the C# reference, so unlike Unity's == it does not treat
            // a destroyed instance as missing.
            if (ReferenceEquals(instance, null))
            {
                GameObject shareWrapper = new GameObject("ShareSingleton");
                NativeShare shareComponent = shareWrapper.AddComponent<NativeShare>();
                instance = shareComponent.gameObject.AddComponent<ShareSingleton>();
            }
            return instance;
        }
    }

    void Awake()
    {
        // A second copy destroys its own GameObject, so only the first one stays.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            instance = Instance;
        }
        else
        {
            instance = this;
        }

        DontDestroyOnLoad(gameObject);
        shareInstance = gameObject.GetComponent<NativeShare>();
    }

    public void shareText(string text)
    {
        if (shareInstance != null)
        {
            // Passing null as the file path shares text only.
            shareInstance.Share(text, null, string.Empty, GameConfigConstants.ShareDialogTitle);
        }
        else
        {
            Utils.debugLog("ShareSingleton.shareText: Share instance is null, sharing failed");
        }
    }

    public void shareScreenshot(string text, string screenshotPath)
    {
        if (shareInstance != null)
        {
            shareInstance.Share(text, screenshotPath, string.Empty, GameConfigConstants.ShareDialogTitle);
        }
        else
        {
            Utils.debugLog("ShareSingleton.shareScreenshot: Share instance is null, sharing failed");
        }
    }
}
