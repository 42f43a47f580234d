/*
 * Fades a CanvasGroup in or out to match the Toggle on this same object. Each call first stops any
 * running fade, so a quick re-toggle reverses from the current alpha and two coroutines never
 * compete. Showing activates the object, raises the alpha and enables interaction only at the end.
 * Hiding disables interaction first and deactivates the object once it is transparent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShowHideMenu : MonoBehaviour
{
    private float alphaChangeModifier = 0.2f;

    public void performToggleShowHide(CanvasGroup group)
    {
        if (group != null)
        {
            Toggle toggle = gameObject.GetComponent<Toggle>();
            if(toggle != null)
            {
                StopAllCoroutines();
                if(toggle.isOn)
                {
                    StartCoroutine(performShow(group));
                }
                else
                {
                    StartCoroutine(performHide(group));
                }
            }
        }
    }

    private IEnumerator performShow(CanvasGroup group)
    {
        if (group != null)
        {
            group.gameObject.SetActive(true);
            while (group.alpha < 1)
            {
                // With a modifier of 0.2, alpha rises by deltaTime/0.2 each frame, so a full fade
                // takes about 0.2 seconds, which is roughly 12 frames at 60 fps.
                group.alpha += Time.deltaTime / alphaChangeModifier;
                yield return null;
            }
            group.interactable = true;
        }
    }

    private IEnumerator performHide(CanvasGroup group)
    {
        if (group != null)
        {
            group.interactable = false;
            while (group.alpha > 0f)
            {
                group.alpha -= Time.deltaTime / alphaChangeModifier;
                yield return null;
            }
            group.gameObject.SetActive(false);
        }
    }
}
