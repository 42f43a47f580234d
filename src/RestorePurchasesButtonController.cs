/*
 * Hides its own object on Start; restoreTransactions forwards to ModuleItemsCatalog.
 */
using UnityEngine;

public class RestorePurchasesButtonController: MonoBehaviour
{
	void Start()
	{
		gameObject.SetActive (false);
	}

	public void restoreTransactions()
	{
		ModuleItemsCatalog.restoreTransactions ();
	}
}
