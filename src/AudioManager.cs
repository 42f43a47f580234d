/*
 * Scene component that hands music and button-click requests to the shared AudioManagerSingleton,
 * so scene buttons can call it.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    /// <summary>
    /// Moves the shared audio object to the camera and applies the saved volumes before menu music
    /// starts.
    /// </summary>
    private void Start()
    {
        AudioManagerSingleton.Instance.setAudioSourcePosition(Camera.main.transform.position);
        AudioManagerSingleton.Instance.setBackgroundMusicVolume(ModuleGameDataManager.getBackgroundMusicVolume());
        AudioManagerSingleton.Instance.setSoundEffectsVolume(ModuleGameDataManager.getSoundEffectsVolume());
        playSoundBackgroundInMenus();
    }

    public void playSoundBackgroundInGame()
    {
        AudioManagerSingleton.Instance.playSoundBackgroundInGame();
    }

    public void playSoundBackgroundInMenus()
    {
        AudioManagerSingleton.Instance.playSoundBackgroundInMenus();
    }

    public void playSoundButtonClick()
    {
        AudioManagerSingleton.Instance.playSoundButtonClick();
    }

}
