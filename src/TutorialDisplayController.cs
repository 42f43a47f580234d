/*
 * On Start, shows the tutorial popups when Utils.shouldForceShowHelp is true and hides them
 * otherwise.
 */
using UnityEngine;

public class TutorialDisplayController: MonoBehaviour
{
	public GameObject tutorialPopups;

	void Start()
	{
		if (tutorialPopups != null)
		{
			if (Utils.shouldForceShowHelp())
			{
				tutorialPopups.SetActive (true);
			}
			else
			{
				tutorialPopups.SetActive (false);
			}
		}
	}
}
