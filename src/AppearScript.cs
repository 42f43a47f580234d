using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AppearScript : MonoBehaviour
{
	//all scripts access that list to decide when all menu objects have been loaded, but only the first that has 
	//been changed will make the call, all other scripts will do not make the call anymore, because the id obviosly was removed
	public static List<int> scriptsIds = new List<int>(); //propertie to hold scripts instances ids, to control changes in the loading info text
	//the speed/delay values are responsible for change fadein/appear speed of the object attached with this script
	private static float appearanceSpeedMin = 0.6f;
	private static float appearanceSpeedMax = 1f;
	private static float appearanceDelayMax = 2f;

	//variables accessed directly on the editor
	public Animator loadingTextAnimator;

	bool isDone; //member to prevent update on objects that reach maximum alfa color
	float appearanceDelay;
	float appearanceSpeed;
	Image image;

	void Start ()
	{
		isDone = false;
		scriptsIds.Add(this.GetInstanceID());
		image = this.gameObject.GetComponent<Image>();
		appearanceSpeed = appearanceSpeedMin + Random.value*(appearanceSpeedMax-appearanceSpeedMin);
		appearanceDelay = Random.value*appearanceDelayMax;
    }

	void Update()
	{
		if(isDone){return;} //if is already done, no need to invoke others updates stuffs

		if(appearanceDelay > 0f){
			appearanceDelay = appearanceDelay - Time.deltaTime;
		}
		else
		{
			float updatedAlfa = image.color.a + Time.deltaTime * appearanceSpeed;
			if(updatedAlfa > 1f){
				updatedAlfa = 1f;
				isDone = true;
				scriptsIds.Remove(this.GetInstanceID());
				if(scriptsIds.Count == 0){ //all objects are loaded so change animator state
					loadingTextAnimator.SetTrigger("isLoading");
				}
			}
			if(image != null){
				image.color = new Color(image.color.r, image.color.g, image.color.b, updatedAlfa);
			}
		}

	}

	void OnDestroy()
	{
		scriptsIds.Remove(this.GetInstanceID());
	}

}
