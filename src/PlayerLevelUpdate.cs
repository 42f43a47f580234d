/*
 * On Start, formats the current upgrade level into the assigned Text; a level of zero or below
 * leaves the text unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevelUpdate : MonoBehaviour
{
	public Text snakeLevelText;

	void Start()
	{
		if (snakeLevelText != null)
		{
			int playerLevel = ModuleGameDataManager.getCurrentPlayerUpgradeLevel ();
			if (playerLevel > 0)
			{
				snakeLevelText.text = String.Format (CoreConstants.MainScreenPlayerLevelText, playerLevel);
			}
		}
	}
}
