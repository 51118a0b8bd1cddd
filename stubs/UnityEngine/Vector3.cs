/*
 * Stand-in for Unity's UnityEngine.Vector3 and Quaternion, with System.Numerics doing the
 * arithmetic. Euler angles are in degrees and applied Z, then X, then Y, as Unity does.
 */
using System;
using Numerics = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 one => new(1, 1, 1);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    /// <summary>
    /// Scale is internal here, so code outside this assembly cannot call it, unlike Unity's public
    /// Vector3.Scale.
    /// </summary>
    internal static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
    internal static Vector3 Divide(Vector3 a, Vector3 b) => new(a.x / b.x, a.y / b.y, a.z / b.z);

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion identity => new(0, 0, 0, 1);

    public static Quaternion Euler(Vector3 euler) =>
        From(Numerics.Quaternion.CreateFromYawPitchRoll(Radians(euler.y), Radians(euler.x), Radians(euler.z)));

    public Vector3 eulerAngles =>
        new(Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
            Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
            Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

    public static Quaternion operator *(Quaternion a, Quaternion b) => From(To(a) * To(b));

    public static Vector3 operator *(Quaternion rotation, Vector3 point)
    {
        var rotated = Numerics.Vector3.Transform(new(point.x, point.y, point.z), To(rotation));
        return new(rotated.X, rotated.Y, rotated.Z);
    }

    /// <summary>
    /// Inverse is internal here, unlike Unity's public Quaternion.Inverse.
    /// </summary>
    internal static Quaternion Inverse(Quaternion rotation) => From(Numerics.Quaternion.Inverse(To(rotation)));

    private static Numerics.Quaternion To(Quaternion q) => new(q.x, q.y, q.z, q.w);
    private static Quaternion From(Numerics.Quaternion q) => new(q.X, q.Y, q.Z, q.W);
    private static float Radians(float degrees) => degrees * MathF.PI / 180;
    private static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
}
