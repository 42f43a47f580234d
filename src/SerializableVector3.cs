/*
 * Holds a float triple with implicit conversions in both directions, so Vector3 values can be
 * stored in it and read back without explicit casts.
 */
using System;
using UnityEngine;

/// <summary>
/// Serializable stand-in for Vector3, convertible to and from Vector3.
/// </summary>
[System.Serializable]
public class SerializableVector3
{
    public float x;
    public float y;
    public float z;

    public SerializableVector3()
    {

    }

    public SerializableVector3(Vector3 vec3)
    {
        x = vec3.x;
        y = vec3.y;
        z = vec3.z;
    }

    public float magnitude
    {
        get { return ((Vector3)this).magnitude; }
    }

    /// <summary>
    /// Division returns a Vector3, not this type, so (2,4,6)/2 gives Vector3(1,2,3).
    /// </summary>
    public static Vector3 operator /(SerializableVector3 vec3, float divisor)
    {
        return (Vector3)vec3 / divisor;
    }

    public static implicit operator SerializableVector3(Vector3 vec3)
    {
        return new SerializableVector3(vec3);
    }

    public static implicit operator Vector3(SerializableVector3 serVec3)
    {
        return new Vector3(serVec3.x, serVec3.y, serVec3.z);
    }
}
