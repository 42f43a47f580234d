/*
 * Wires the single-planet options dialog to one planet. initOptionsForPlanet stores the planet,
 * then finds the dialog's controls by hierarchy path and replaces their listeners, so each handler
 * closes over the current planet. The skins scroll frame is found once, cached and hidden.
 * usePlanetSkin, called from the skin list, hides that frame, applies the skin to the stored
 * planet and refreshes the preview image, so initOptionsForPlanet must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class SinglePlanetOptionsInit : MonoBehaviour
{
    private const string SINGLE_PLANET_OPTIONS_DIALOG_PATH = "/Canvas/Menu/SinglePlanetOptionsDialog/";
    private const string TRAIL_SIZE_SLIDER_PATH = "/Canvas/Menu/SinglePlanetOptionsDialog/TrailSizeSlider";
    private const string PLANET_SKIN_BUTTON_PATH = "/Canvas/Menu/SinglePlanetOptionsDialog/ChangePlanetTypeButton";
    private const string PLANET_SKIN_IMAGE_PATH = "/Canvas/Menu/SinglePlanetOptionsDialog/ChangePlanetTypeImage";
    private const string FOLLOW_PLANETS_BUTTON_PATH = "/Canvas/Menu/SinglePlanetOptionsDialog/FollowPlanetButton";
    private const string PLANETS_SKINS_DIALOG_PATH = "/Canvas/Menu/SinglePlanetOptionsDialog/PlanetTypesScrollFrame";
    private const string PLANETS_SKINS_SCROLLABLE_PATH = "/Canvas/Menu/SinglePlanetOptionsDialog/PlanetTypesScrollFrame/VisibleRect/Scrollable";

    /// <summary>
    /// Kept for usePlanetSkin, which arrives later from the skin list without a planet argument.
    /// </summary>
    private Planet planetToUpdate;
    private Button planetTypeButton;
    private Image planetTypeImage;
    private GameObject planetTypesScroll;

    public void initOptionsForPlanet(Planet planet)
    {
        planetToUpdate = planet;

        initPlanetSkinsScroll();
        initTrailSizeSlider(planet);
        initChangePlanetTypeButton(planet);
        initFollowPlanetButton(planet);
    }

    private void initPlanetSkinsScroll()
    {
        // GameObject.Find does not return inactive objects, so a second lookup after the frame is
        // hidden would fail. The cached reference is what lets the change-type button show the
        // frame again.
        if (planetTypesScroll == null)
        {
            planetTypesScroll = GameObject.Find(PLANETS_SKINS_DIALOG_PATH);
            if (planetTypesScroll != null)
            {
                planetTypesScroll.SetActive(false);
            }
        }
    }

    private void initTrailSizeSlider(Planet planet)
    {
        Slider sizeSlider = Utils.findSlider(TRAIL_SIZE_SLIDER_PATH);
        if (sizeSlider != null)
        {
            sizeSlider.minValue = 0;
            sizeSlider.maxValue = GameConfigConstants.USER_DATA_PLANET_TRAILS_MAX_LENGTH + 1;
            // Listeners are cleared before value is set, so assigning this planet's trail time
            // doesn't fire a handler for an earlier planet. The new listener is added only
            // afterwards for the same reason.
            sizeSlider.onValueChanged.RemoveAllListeners();
            sizeSlider.value = planet.Data.TrailTime;
            sizeSlider.onValueChanged.AddListener(delegate (float value) {
                planet.Data.TrailTime = value;
                planet.showHidePlanetTrails();
            });
        }
    }

    private void initChangePlanetTypeButton(Planet planet)
    {
        planetTypeImage = Utils.findImage(PLANET_SKIN_IMAGE_PATH);
        planetTypeButton = Utils.findButton(PLANET_SKIN_BUTTON_PATH);
        if (planetTypeButton != null)
        {
            updatePlanetTypeImage(planet.Data.MaterialId);
            // Without this, one click would also run the handlers added for planets shown earlier.
            planetTypeButton.onClick.RemoveAllListeners();
            planetTypeButton.onClick.AddListener(() => {
                if (planetTypesScroll != null)
                {
                    planetTypesScroll.SetActive(true);
                }
            });
        }
    }

    private void initFollowPlanetButton(Planet planet)
    {
        Button followButton = Utils.findButton(FOLLOW_PLANETS_BUTTON_PATH);
        if (followButton != null)
        {
            followButton.onClick.RemoveAllListeners();
            followButton.onClick.AddListener(() => {
                // The object this script is on is hidden before the camera starts following the
                // planet.
                gameObject.SetActive(false);
                CameraTouchManager.followPlanet(planet);
            });
        }
    }

    public void usePlanetSkin(string skinId)
    {
        if (planetTypesScroll != null)
        {
            planetTypesScroll.SetActive(false);
        }

        // Unity's object test is false for null and also for a planet that has been destroyed.
        if (planetToUpdate)
        {
            planetToUpdate.updatePlanetUi(skinId);
        }
        updatePlanetTypeImage(skinId);
    }

    private void updatePlanetTypeImage(string planetSkin)
    {
        if (planetTypeImage != null)
        {
            planetTypeImage.sprite = PlanetsMaterials.getSkinSpriteForId(planetSkin);
        }
    }
}
