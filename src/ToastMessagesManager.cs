/*
 * Shows short toast texts through a static mailbox. setTextToDisplay stores the latest string
 * unless MenuElementsInit.MenuInInit is set, and Update picks it up. When the user's hint duration
 * is above 0.1 seconds and both the Text and the CanvasGroup exist, Update copies the text, clears
 * the mailbox and starts a fade-in, hold and fade-out cycle unless one is already running. Text
 * that arrives during a cycle replaces the shown text without restarting the timing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ToastMessagesManager : MonoBehaviour
{
    private static float MIN_DISPLAY_DURATION = 0.1f;
    private static float FADE_OUT_SPEED = 0.25f;

    private Text text;
    private CanvasGroup canvasGroup;

    private bool textNotDisplayed = true;
    /// <summary>
    /// Static, so callers need no instance, and a newer message overwrites one that hasn't been
    /// read yet.
    /// </summary>
    private static string textToDisplay;

    void Start()
    {
        text = gameObject.GetComponent<Text>();
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
    }

    void Update()
    {
        if (textToDisplay != null)
        {
            float displayDuration = UserDataUtils.getHintsTextsDuration();
            // If the duration is 0.1 or less, the mailbox isn't cleared and the message stays
            // pending.
            if (displayDuration > MIN_DISPLAY_DURATION && text != null && canvasGroup != null)
            {
                text.text = textToDisplay;
                textToDisplay = null;
                if (textNotDisplayed)
                {
                    textNotDisplayed = false;
                    StartCoroutine(displayText(displayDuration));
                }
            }
        }
    }

    public static void setTextToDisplay(string text)
    {
        if (!MenuElementsInit.MenuInInit)
        {
            textToDisplay = text;
        }
    }

    /// <summary>
    /// Inspector UI events can't target static methods, so this instance wrapper forwards to
    /// setTextToDisplay.
    /// </summary>
    public void setTextToDisplayMB(string text)
    {
        setTextToDisplay(text);
    }

    private IEnumerator displayText(float displayDuration)
    {
        while (canvasGroup.alpha < 1)
        {
            // With 0.25, each fade takes about a quarter of a second.
            canvasGroup.alpha += Time.deltaTime / FADE_OUT_SPEED;
            yield return null;
        }
        yield return new WaitForSeconds(displayDuration);
        while (canvasGroup.alpha > 0)
        {
            canvasGroup.alpha -= Time.deltaTime / FADE_OUT_SPEED;
            yield return null;
        }
        textNotDisplayed = true;
    }
}
