using HILSim.Component.Sim.VecMath;

namespace HILSim.Component.Sim.Model;

/// <summary>
/// What surrounds the vehicles.
/// </summary>
public class World
{
    public WorldEnv Env { get; } = new WorldEnv();
}

public class WorldEnv
{
    /// <summary>
    /// Wind velocity in m/s, north-east-down.
    /// </summary>
    public Vec3 Wind { get; set; }
}
