using System;
using HILSim.Component.Sim.VecMath;

namespace HILSim.Component.Sim.Model.Vehicle;

/// <summary>
/// A quadrotor in X layout as a rigid body in north-east-down axes (z down). Motors: 0 front right,
/// 1 rear left, 2 front left, 3 rear right; 0 and 1 turn counter-clockwise seen from above.
/// </summary>
public class Multirotor
{
    private const double Gravity = 9.80665;
    private const double Mass = 1.5;
    /// <summary>
    /// Thrust of one motor at full command: four motors at half command carry the weight.
    /// </summary>
    private const double MaxThrust = Mass * Gravity / 2;
    /// <summary>
    /// Distance of a motor from each body axis, in metres.
    /// </summary>
    private const double ArmOffset = 0.18;
    /// <summary>
    /// Yaw torque per newton of thrust.
    /// </summary>
    private const double YawTorqueCoef = 0.02;
    private const double LinearDrag = 0.3;
    private const double RotationalDrag = 0.05;
    private static readonly Vec3 Inertia = new Vec3(0.03, 0.03, 0.05);

    private readonly float[] _motors = new float[4];

    public Multirotor(LatLonAlt origin)
    {
        Mixer = new Mixer();
        Sensors = new Sensors(this, origin);
    }

    public Mixer Mixer { get; }
    public Sensors Sensors { get; }

    /// <summary>
    /// Metres from the origin.
    /// </summary>
    public Vec3 Position { get; private set; }
    /// <summary>
    /// m/s.
    /// </summary>
    public Vec3 Velocity { get; private set; }
    /// <summary>
    /// Roll, pitch, yaw in radians.
    /// </summary>
    public Vec3 Attitude { get; private set; }
    /// <summary>
    /// Body rates in rad/s.
    /// </summary>
    public Vec3 Rates { get; private set; }
    /// <summary>
    /// Acceleration of the last step in m/s², earth axes.
    /// </summary>
    public Vec3 Acceleration { get; private set; }

    public void SetMotors(float[] motors)
    {
        lock (_motors)
        {
            for (var i = 0; i < _motors.Length; i++) _motors[i] = Math.Clamp(motors[i], 0f, 1f);
        }
    }

    public void Step(double dt, Vec3 wind)
    {
        double fr, rl, fl, rr;
        lock (_motors)
        {
            fr = _motors[0] * MaxThrust;
            rl = _motors[1] * MaxThrust;
            fl = _motors[2] * MaxThrust;
            rr = _motors[3] * MaxThrust;
        }

        var torque = new Vec3(ArmOffset * (rl + fl - fr - rr),
            ArmOffset * (fr + fl - rl - rr),
            YawTorqueCoef * (fr + rl - fl - rr));
        var rates = Rates;
        var angAcc = torque - rates * RotationalDrag;
        rates += new Vec3(angAcc.X / Inertia.X, angAcc.Y / Inertia.Y, angAcc.Z / Inertia.Z) * dt;

        var att = Attitude;
        double sr = Math.Sin(att.X), cr = Math.Cos(att.X), tp = Math.Tan(att.Y), cp = Math.Cos(att.Y);
        var eulerRates = new Vec3(rates.X + (rates.Y * sr + rates.Z * cr) * tp,
            rates.Y * cr - rates.Z * sr,
            (rates.Y * sr + rates.Z * cr) / cp);
        att += eulerRates * dt;
        att = new Vec3(att.X, att.Y, Math.IEEERemainder(att.Z, 2 * Math.PI));

        var thrust = new Vec3(0, 0, -(fr + rl + fl + rr)).ToEarth(att);
        var acc = (thrust - (Velocity - wind) * LinearDrag) * (1 / Mass) + new Vec3(0, 0, Gravity);
        var vel = Velocity + acc * dt;
        var pos = Position + vel * dt;

        if (pos.Z >= 0 && vel.Z >= 0)
        {
            // Resting on the ground: it stands level and still.
            pos = new Vec3(Position.X, Position.Y, 0);
            vel = acc = rates = new Vec3();
            att = new Vec3(0, 0, att.Z);
        }

        Rates = rates;
        Attitude = att;
        Acceleration = acc;
        Velocity = vel;
        Position = pos;
    }
}
