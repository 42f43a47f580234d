/*
 * On Start, passes this object to the PopulateMoreGames component on the same object, which fills
 * the scroll items.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoPopulateOnOpenMoreGames: MonoBehaviour
{

	void Start()
	{
		PopulateMoreGames populateMoreGames = this.gameObject.GetComponent<PopulateMoreGames> ();
		populateMoreGames.populateScrollItems (this.gameObject);
	}
}
