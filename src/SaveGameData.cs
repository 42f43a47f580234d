/*
 * Holds a serializable snapshot of a saved scene: the planet data, the camera pose, the save name
 * and the skybox skin. The constructor fills it from live values and the equipped skin, and uses
 * the default skin id when the equipped skin is null. When deserialization starts, every field is
 * reset to a default, so a field that is missing from the stream keeps a usable value instead of
 * null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class SaveGameData
{
    public List<PlanetData> PlanetsData;
    public SerializableVector3 CameraLocation;
    public SerializableQuaternion CameraRotation;
    public string SaveName;
    public string SkyboxName;

    public SaveGameData(List<PlanetData> planetsData,
        Vector3 cameraLocation,
        Quaternion cameraRotation,
        string saveName)
    {
        this.PlanetsData = planetsData;
        // This only compiles because there are conversions from Vector3 and Quaternion to the
        // serializable wrapper types.
        this.CameraLocation = cameraLocation;
        this.CameraRotation = cameraRotation;
        this.SaveName = saveName;
        this.SkyboxName = UserDataUtils.getEquippedSkin();
        if (this.SkyboxName == null)
        {
            this.SkyboxName = GameConfigConstants.SkinsDefaultSkinId;
        }
    }

    [OnDeserializing]
    void setDefaultValues(StreamingContext sc)
    {
        initDefaultValues();
    }
    /* this function will be called by OnDeserializing function */
    private void initDefaultValues()
    {
        PlanetsData = new List<PlanetData>();
        CameraLocation = Vector3.zero;
        CameraRotation = Quaternion.identity;
        SaveName = string.Empty;
        SkyboxName = GameConfigConstants.SkinsDefaultSkinId;
    }
}
