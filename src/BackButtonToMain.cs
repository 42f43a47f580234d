/*
 * On the Escape key, saves the game and then returns to the main scene.
 */
using UnityEngine;

public class BackButtonToMain : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ModuleGameDataManager.saveGameData();
            Navigation.navigateToMain();
        }
    }
}
