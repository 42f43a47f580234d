/*
 * Sets the attached Text's color to the dialog button text color once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManagerDialogsButtons : MonoBehaviour
{
    void Start()
    {
        Text gameObjectText = gameObject.GetComponent<Text>();
        if (gameObjectText != null)
        {
            gameObjectText.color = GameConfigConstants.DefaultTextColorDialogsButtons;
        }
    }
}
