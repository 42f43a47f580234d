/*
 * Stores a Quaternion's four components in a plain serializable class, with implicit conversions
 * both ways so either type can be assigned where the other is expected.
 */
using UnityEngine;

[System.Serializable]
public class SerializableQuaternion {
    private float x;
    private float y;
    private float z;
    private float w;
    public SerializableQuaternion() { }
    public SerializableQuaternion(Quaternion quat) {
        x = quat.x;
        y = quat.y;
        z = quat.z;
        w = quat.w;
    }
    public static implicit operator SerializableQuaternion(Quaternion quat) {
        return new SerializableQuaternion(quat);
    }
    /// <summary>
    /// The argument must not be null, because reading its fields would throw a
    /// NullReferenceException.
    /// </summary>
    public static implicit operator Quaternion(SerializableQuaternion serQuat) {
        return new Quaternion(serQuat.x, serQuat.y, serQuat.z, serQuat.w);
    }
}
