/*
 * Shows the coin and energy balances in Text objects found by name, on Start and whenever
 * populateAmounts or updatePanelContent is called; the energy figure is read from the gems
 * statistic.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceDisplayPanelScript: MonoBehaviour
{
	private string resourceDisplayPanelPath;

	void Start()
	{
		populateAmounts ();
	}

	public void populateAmounts()
	{
		populateCoinsAmount ();
		populateEnergyAmount ();
	}

	public void populateCoinsAmount()
	{
		populateResourceAmountText ("CoinsAmountText", ModuleGameDataManager.getPlayerStatisticIfAvailable(
			ModuleGameDataManager.PLAYER_STAT_VIRTUAL_COINS));
	}

	public void populateEnergyAmount()
	{
		populateResourceAmountText ("EnergyAmountText", ModuleGameDataManager.getPlayerStatisticIfAvailable(
			ModuleGameDataManager.PLAYER_STAT_VIRTUAL_GEMS));
	}

	private void populateResourceAmountText(string textObjectName, int amount)
	{
		// Searched across the whole scene, not just under this panel; a missing object or Text
		// leaves nothing written.
		GameObject textObject = GameObject.Find(textObjectName);
		if (textObject != null)
		{
			Text text = textObject.GetComponent<Text>();
			if (text != null)
			{
				text.text = amount.ToString();
			}
		}
	}

	public static void updatePanelContent(string path)
	{
		// Refreshes the same two values as populateAmounts on the panel found at path, doing
		// nothing if the panel or its script is absent.
		GameObject resourcePanel = GameObject.Find(path);
		if (resourcePanel != null)
		{
			ResourceDisplayPanelScript resourceDisplayPanel = resourcePanel.GetComponent<ResourceDisplayPanelScript>();
			if (resourceDisplayPanel != null)
			{
				resourceDisplayPanel.populateCoinsAmount ();
				resourceDisplayPanel.populateEnergyAmount ();
			}
		}
	}

}
