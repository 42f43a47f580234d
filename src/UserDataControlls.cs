/*
 * Base helpers for settings screens: each finds a control by object name, sets its initial state
 * or range, then adds a listener that writes the new value to user data under the given id as a
 * string and calls the virtual hook. The initial value is set before the listener is added, so
 * setting up a control writes nothing. Subclasses override the hook to apply a change at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UserDataControlls : MonoBehaviour {
   
	/// <summary>
	/// Does nothing if no object with that name exists.
	/// </summary>
	protected void initRadioToogle(string toggleId, bool isSelected, string setValueWhenSelected, string userDataIdToUpdate) {
        GameObject toggleGo = GameObject.Find(toggleId);
        if (toggleGo != null) {
            Toggle toggle = toggleGo.GetComponent<Toggle>();
            initRadioToogle(toggle, isSelected, setValueWhenSelected, userDataIdToUpdate);
        }
    }

    protected void initRadioToogle(Toggle toggle, bool isSelected, string setValueWhenSelected, string userDataIdToUpdate) {
        if (toggle != null) {
            toggle.isOn = isSelected;
            // Only the toggle that ends up selected writes its value, but the hook runs for both
            // the selected and the deselected toggle.
            toggle.onValueChanged.AddListener(delegate {
                if (toggle.isOn) {
                    ModuleGameDataManager.setUserDataValue(userDataIdToUpdate, setValueWhenSelected);
                }
                performSettingUpdatePostAction(userDataIdToUpdate);
            });
        }
    }

    protected void initSingleToogle(string toggleId, bool isSelected, string userDataIdToUpdate) {
        GameObject toggleGo = GameObject.Find(toggleId);
        if (toggleGo != null) {
            Toggle toggle = toggleGo.GetComponent<Toggle>();
            initSingleToogle(toggle, isSelected, userDataIdToUpdate);
        }
    }

    protected void initSingleToogle(Toggle toggle, bool isSelected, string userDataIdToUpdate) {
        if (toggle != null) {
            toggle.isOn = isSelected;
            toggle.onValueChanged.AddListener(delegate {
                // bool.ToString gives "True" or "False", capitalised, unlike the radio toggles'
                // values.
                ModuleGameDataManager.setUserDataValue(userDataIdToUpdate, toggle.isOn.ToString());
                performSettingUpdatePostAction(userDataIdToUpdate);
            });
        }
    }

    /// <summary>
    /// These overloads use a range of 0 to 1.
    /// </summary>
    protected void initSlider(string sliderId, float currentValue, string userDataIdToUpdate) {
        initSlider(sliderId, 0, 1, currentValue, userDataIdToUpdate);
    }

    protected void initSlider(Slider slider, float currentValue, string userDataIdToUpdate) {
        initSlider(slider, 0, 1, currentValue, userDataIdToUpdate);
    }

    protected void initSlider(string sliderId, float minValue, float maxValue, float currentValue, string userDataIdToUpdate) {
        GameObject sliderGo = GameObject.Find(sliderId);
        if (sliderGo != null) {
            Slider slider = sliderGo.GetComponent<Slider>();
            initSlider(slider, minValue, maxValue, currentValue, userDataIdToUpdate);
        }
    }

    protected void initSlider(Slider slider, float minValue, float maxValue, float currentValue, string userDataIdToUpdate) {
        if (slider != null) {
            slider.minValue = minValue;
            slider.maxValue = maxValue;
            slider.value = currentValue;
            slider.onValueChanged.AddListener(delegate (float value) {
                ModuleGameDataManager.setUserDataValue(userDataIdToUpdate, value.ToString());
                performSettingUpdatePostAction(userDataIdToUpdate);
            });
        }
    }

    /// <summary>
    /// No-op by default.
    /// </summary>
    protected virtual void performSettingUpdatePostAction(string userDataId) { }
}
