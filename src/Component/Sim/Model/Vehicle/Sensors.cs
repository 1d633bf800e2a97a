using System;
using HILSim.Component.GIS;
using HILSim.Component.Sim.VecMath;

namespace HILSim.Component.Sim.Model.Vehicle;

/// <summary>
/// What the vehicle's sensors read from its state.
/// </summary>
public class Sensors
{
    private static readonly Vec3 Gravity = new Vec3(0, 0, 9.80665);
    /// <summary>
    /// The earth's magnetic field in gauss, north-east-down.
    /// </summary>
    private static readonly Vec3 EarthField = new Vec3(0.25, 0, 0.43);

    private readonly Multirotor _vehicle;
    private readonly LatLonAlt _origin;
    private readonly Atmospheric _atmospheric = new Atmospheric();

    public Sensors(Multirotor vehicle, LatLonAlt origin)
    {
        _vehicle = vehicle;
        _origin = origin;
    }

    /// <summary>
    /// Specific force in body axes, m/s².
    /// </summary>
    public Vec3 GetAcc()
    {
        return (_vehicle.Acceleration - Gravity).ToBody(_vehicle.Attitude);
    }

    /// <summary>
    /// Body rates in rad/s.
    /// </summary>
    public Vec3 GetGyro()
    {
        return _vehicle.Rates;
    }

    public Vec3 GetMag()
    {
        return EarthField.ToBody(_vehicle.Attitude);
    }

    /// <summary>
    /// Static pressure in Pa at the vehicle's altitude.
    /// </summary>
    public double GetPressure()
    {
        return _atmospheric.air_pressure_from_alt((float)(_origin.Alt - _vehicle.Position.Z));
    }

    public GNSSReport GetGNSS()
    {
        var pos = _vehicle.Position;
        var abs = GeoUtils.Offset(_origin, pos.X, pos.Y, -pos.Z);
        return new GNSSReport(new LatLonAlt(abs.Lat, abs.Lng, abs.Alt), _vehicle.Velocity);
    }
}

public class GNSSReport
{
    public readonly LatLonAlt position;
    private readonly Vec3 _velocity;

    public GNSSReport(LatLonAlt position, Vec3 velocity)
    {
        this.position = position;
        _velocity = velocity;
    }

    /// <summary>
    /// Course over ground in degrees from north, 0..360.
    /// </summary>
    public double GetCourse()
    {
        var deg = Math.Atan2(_velocity.Y, _velocity.X) * 180 / Math.PI;
        return deg < 0 ? deg + 360 : deg;
    }
}
