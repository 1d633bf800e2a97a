using System;

namespace HILSim.Component.Sim.VecMath;

/// <summary>
/// A three-component vector, with the Z-Y-X Euler rotations between earth and body axes.
/// </summary>
public readonly struct Vec3
{
    public Vec3(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public double X { get; }
    public double Y { get; }
    public double Z { get; }

    public static Vec3 operator +(Vec3 a, Vec3 b) => new Vec3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Vec3 operator -(Vec3 a, Vec3 b) => new Vec3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static Vec3 operator *(Vec3 a, double k) => new Vec3(a.X * k, a.Y * k, a.Z * k);

    /// <summary>
    /// Rows of the body-to-earth rotation for euler = roll, pitch, yaw in radians.
    /// </summary>
    private static double[,] Dcm(Vec3 euler)
    {
        double sr = Math.Sin(euler.X), cr = Math.Cos(euler.X);
        double sp = Math.Sin(euler.Y), cp = Math.Cos(euler.Y);
        double sy = Math.Sin(euler.Z), cy = Math.Cos(euler.Z);
        return new[,]
        {
            { cp * cy, sr * sp * cy - cr * sy, cr * sp * cy + sr * sy },
            { cp * sy, sr * sp * sy + cr * cy, cr * sp * sy - sr * cy },
            { -sp, sr * cp, cr * cp },
        };
    }

    /// <summary>
    /// This earth-frame vector expressed in the body axes of the attitude euler.
    /// </summary>
    public Vec3 ToBody(Vec3 euler)
    {
        var r = Dcm(euler);
        return new Vec3(r[0, 0] * X + r[1, 0] * Y + r[2, 0] * Z,
            r[0, 1] * X + r[1, 1] * Y + r[2, 1] * Z,
            r[0, 2] * X + r[1, 2] * Y + r[2, 2] * Z);
    }

    /// <summary>
    /// This body-frame vector expressed in earth axes.
    /// </summary>
    public Vec3 ToEarth(Vec3 euler)
    {
        var r = Dcm(euler);
        return new Vec3(r[0, 0] * X + r[0, 1] * Y + r[0, 2] * Z,
            r[1, 0] * X + r[1, 1] * Y + r[1, 2] * Z,
            r[2, 0] * X + r[2, 1] * Y + r[2, 2] * Z);
    }
}
