using HILSim.Component.Sim.Model;
using HILSim.Component.Sim.Model.Vehicle;

namespace HILSim.Component.Sim;

/// <summary>
/// One vehicle in its world, moved one step at a time by the scheduler.
/// </summary>
public class Simulator
{
    public delegate void StepHandler(Simulator sender, double dt);

    /// <summary>
    /// Raised after each step with that step's dt in seconds.
    /// </summary>
    public event StepHandler StepEvent;

    public Simulator(SimSetting setting)
    {
        World = new World();
        Vehicle = new Multirotor(setting.Origin);
    }

    public Multirotor Vehicle { get; }
    public World World { get; }

    /// <summary>
    /// Motor commands, 0..1 each.
    /// </summary>
    public void SetControl(float[] motors)
    {
        Vehicle.SetMotors(motors);
    }

    public void Step(double dt)
    {
        Vehicle.Step(dt, World.Env.Wind);
        StepEvent?.Invoke(this, dt);
    }
}
