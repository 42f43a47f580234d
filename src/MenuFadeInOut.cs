/*
 * Fades a menu's CanvasGroup in and out. While the menu is visible, a countdown runs each frame,
 * and when it reaches zero the menu fades out and stops taking input. While the countdown is
 * positive and the menu is hidden, it fades back in. Escape leaves for the main scene if the menu
 * is visible, and otherwise restarts the countdown, which brings the menu back. The fading flag
 * keeps a second coroutine from starting while one is running.
 */
using System.Collections;
using UnityEngine;

public class MenuFadeInOut : MonoBehaviour
{

    private CanvasGroup group;
    private bool visible;
    private bool fading;

    /// <summary>
    /// The static initialiser reads the delay once, and Start reads it again so each new instance
    /// picks up the current stored setting.
    /// </summary>
    private static float FADE_OUT_DELAY = UserDataUtils.getMenuFadeOutDelay();
    private static float FADE_OUT_SPEED = 2f;
    private float fadeoutValue = FADE_OUT_DELAY;

    private bool fadeoutEnabled = true;


    void Start()
    {
        FADE_OUT_DELAY = UserDataUtils.getMenuFadeOutDelay();
        fadeoutValue = FADE_OUT_DELAY;
        group = GetComponent<CanvasGroup>();
    }

    // a disabled object's fade coroutine stops, so the next Update may start another
    void OnDisable()
    {
        fading = false;
    }

    void Update()
    {
        // While fade-out is disabled, Update does nothing at all, including the Escape handling
        // and the fade-in.
        if(!fadeoutEnabled) {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape)) {
            if(visible) {
                navigateToMain();
            } else {
                resetFadeOutDelay();
            }
        }

        // visible starts false, so the first Update with a positive countdown starts fadeIn.
        // Example: with a 3 s delay, about 3 s after the fade-in ends fadeoutValue is at or below
        // 0 and fadeOut starts. Resetting the countdown while hidden starts fadeIn on the next
        // frame.
        if (fadeoutValue > 0) {
            if (visible) {
                fadeoutValue -= Time.deltaTime;
            } else if (!fading) {
                StartCoroutine(fadeIn());
            }
        } else {
            if(visible && !fading) {
                StartCoroutine(fadeOut());
            }
        }
    }

    public void navigateToMain() {
        Utils.showAd();
        PlanetsModel.saveGameDataStatic();
        Navigation.navigateToMain();
    }

    public void resetFadeOutDelay() {
        fadeoutValue = FADE_OUT_DELAY;
    }

    public void disableFadeOut() {
        fadeoutEnabled = false;
    }

    public void enableFadeOut() {
        fadeoutEnabled = true;
    }

    IEnumerator fadeOut()
    {
        if (group == null) {
            yield break;
        }
        group.interactable = false;
        fading = true;
        while (group.alpha > 0) {
            // With FADE_OUT_SPEED 2, alpha drops by deltaTime/2 each frame, so a full fade from 1
            // to 0 takes about 2 seconds. fadeIn below works the same way in reverse.
            group.alpha -= Time.deltaTime / FADE_OUT_SPEED;
            yield return null;
        }
        visible = false;
        fading = false;
    }

    IEnumerator fadeIn()
    {
        if (group == null) {
            yield break;
        }
        group.interactable = true;
        fading = true;
        while (group.alpha < 1) {
            group.alpha += Time.deltaTime / FADE_OUT_SPEED;
            yield return null;
        }
        visible = true;
        fading = false;
    }

}
