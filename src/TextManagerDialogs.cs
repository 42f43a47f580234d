/*
 * Sets the attached Text's color to the dialog text color once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManagerDialogs : MonoBehaviour
{
    void Start()
    {
        Text gameObjectText = gameObject.GetComponent<Text>();
        if (gameObjectText != null)
        {
            gameObjectText.color = GameConfigConstants.DefaultTextColorDialogs;
        }
    }
}
