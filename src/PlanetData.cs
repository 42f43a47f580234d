/*
 * Serializable state of one body, with its vectors held as SerializableVector3 so it can be
 * written to save files. When the constructor gets a zero scale it derives one from the mass, and
 * when it gets a null material id it picks one from the mass. Force starts at zero.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class PlanetData
{
    public float Mass;
    public SerializableVector3 Location;
    public SerializableVector3 Speed;
    public SerializableVector3 Force;
    public float TrailTime;
    public bool IsManuallyAdded;
    public SerializableVector3 Scale = Vector3.zero;
    public string MaterialId;

    public PlanetData(float mass,
                       Vector3 locationVector,
                       Vector3 speedVector,
                       Vector3 scaleVector,
                       float trailTime,
                       bool isManuallyAdded,
                       string materialId) {
        Mass = mass;
        TrailTime = trailTime;
        IsManuallyAdded = isManuallyAdded;

        Location = locationVector;
        Speed = speedVector;
        Force = Vector3.zero;

        // The default radius is doubled into a diameter and used on all three axes, so a radius of
        // 5 gives a scale of (10, 10, 10).
        if (scaleVector == Vector3.zero) {
            float radius = PlanetsModel.getDefaultRadiusForMass(mass) * 2;
            Scale = new Vector3(radius, radius, radius);
        } else {
            Scale = scaleVector;
        }

        if (materialId == null) {
            MaterialId = PlanetsModel.getDefaultMaterialIdForMass(mass);
        } else {
            MaterialId = materialId;
        }
    }

    /// <summary>
    /// Runs before the stored fields are read back, so any field missing from the stream ends up
    /// zero, false or null.
    /// </summary>
    [OnDeserializing()]
    private void setDefaultValues(StreamingContext sc) {
        initDefaultValues();
    }

    private void initDefaultValues() {
        Mass = 0;
        TrailTime = 0;
        IsManuallyAdded = false;
        MaterialId = null;
        Location = Vector3.zero;
        Speed = Vector3.zero;
        Force = Vector3.zero;
        Scale = Vector3.zero;
    }

}
