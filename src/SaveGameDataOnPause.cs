/*
 * Saves game data on both pausing and resuming, as pauseStatus is not checked.
 */
using UnityEngine;

public class SaveGameDataOnPause: MonoBehaviour
{
	void OnApplicationPause(bool pauseStatus)
	{
		ModuleGameDataManager.saveGameData ();
	}
}
