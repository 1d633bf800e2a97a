using HILSim.Component.Sim.VecMath;

namespace HILSim.Component.Share;

public static class Vector3
{
    /// <summary>
    /// Expresses the earth-frame vector in body axes; euler is roll, pitch, yaw in radians.
    /// </summary>
    public static void EarthFrame2BodyFrame(float[] euler, float[] earth, float[] body)
    {
        var b = new Vec3(earth[0], earth[1], earth[2]).ToBody(new Vec3(euler[0], euler[1], euler[2]));
        body[0] = (float)b.X;
        body[1] = (float)b.Y;
        body[2] = (float)b.Z;
    }
}
