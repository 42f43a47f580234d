/*
 * Reports the outcome of one startup step to the caller through two status flags: init clears
 * both, then logs and sets the success flag, and no fallback scene is given on error.
 */
using System;
using UnityEngine;

public class ModuleInitGooglePlayServices : ModuleInterface
{
	private bool successful;
	private bool inError;

	public ModuleInitGooglePlayServices() { }

	public void init(Loader loader)
	{
		// init start
		successful = false;
		inError = false;

		// Both flags are cleared first so a repeated init reports only this run's result.
		initGooglePlayServices();
	}

	public bool isSuccessful()
	{
		return successful;
	}

	public bool isInError()
	{
		return inError;
	}

	public string getNextSceneWhenInError()
	{
		return null;
	}

	private void initGooglePlayServices()
	{
		Utils.debugLog("MODULE INIT GPGS: init");

		try
		{
			successful = true;
		}
		catch (Exception e)
		{
			if (e == null)
				Utils.debugLog("MODULE INIT GPGS: error occured, no additional info");
			else
				Utils.debugLog("MODULE INIT GPGS: error occured: " + e.ToString());

			inError = true;
		}
	}
}
