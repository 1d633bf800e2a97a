using System;

namespace HILSim.Component.GIS;

/// <summary>
/// Local flat-earth approximation on the earth's radius.
/// </summary>
public static class GeoUtils
{
    private const double EarthRadius = 6378137.0;
    private const double Deg2Rad = Math.PI / 180.0;

    /// <summary>
    /// Metres from one position to another: X north, Y east.
    /// </summary>
    public static (double X, double Y) LocDiff(AbsPos from, AbsPos to)
    {
        return ((to.Lat - from.Lat) * Deg2Rad * EarthRadius,
            (to.Lng - from.Lng) * Deg2Rad * EarthRadius * Math.Cos(from.Lat * Deg2Rad));
    }

    /// <summary>
    /// Degrees clockwise from north, in [0, 360).
    /// </summary>
    public static double Bearing(AbsPos from, AbsPos to)
    {
        var diff = LocDiff(from, to);
        var deg = Math.Atan2(diff.Y, diff.X) / Deg2Rad;
        return deg < 0 ? deg + 360 : deg;
    }

    /// <summary>
    /// The position x metres north, y metres east and z metres up of origin.
    /// </summary>
    public static AbsPos Offset(AbsPos origin, double x, double y, double z)
    {
        return new AbsPos(origin.Lng + y / (EarthRadius * Math.Cos(origin.Lat * Deg2Rad)) / Deg2Rad,
            origin.Lat + x / EarthRadius / Deg2Rad,
            origin.Alt + z);
    }
}
