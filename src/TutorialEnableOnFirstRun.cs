/*
 * At start, turns this object's Toggle on when Utils.shouldForceShowHelp returns true.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialEnableOnFirstRun : MonoBehaviour {
	void Start () {
		if (Utils.shouldForceShowHelp())
		{
			Toggle toggle = GetComponent<Toggle>();
			if (toggle != null)
			{
				toggle.isOn = true;
			}
		}
	}
}
