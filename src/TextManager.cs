/*
 * Sets the attached Text's color to the default text color once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManager : MonoBehaviour {

    void Start()
    {
        Text gameObjectText = gameObject.GetComponent<Text>();
        if (gameObjectText != null)
        {
            gameObjectText.color = GameConfigConstants.DefaultTextColor;
        }
    }
}
