/*
 * Wraps an in-process Simulator as a SimBase source. The constructor registers one Simulator with
 * a Scheduler running at the configured rate and enables it. Each simulator step reports its dt
 * through NotifyRcvSimPacket. Read samples the sensors, state and wind of the first registered
 * simulator into SimData. Write turns the SimData outputs into motor commands through the vehicle
 * mixer.
 */
using HILSim.Component.Sim;
using HILSim.Component.Sim.Model;
using HILSim.Component.Sim.Model.Vehicle;
using HILSim.Component.Sim.Schedule;
using HILSim.Component.Sim.VecMath;
using HILSim.Component.Share;

namespace HILSim.TSimX;

internal class TSimXProxy:SimBase
{
    private readonly Scheduler          _scheduler;
    
    public TSimXProxy(SimSetting setting)
    {
        _scheduler = new Scheduler(setting.PeriodHz);
        Simulator sim=new Simulator(setting);
        sim.StepEvent += OnStepEvent;
        _scheduler.AddSimulator(sim);
        _scheduler.Enabled = true;
        // Readiness is set directly here, since no external process or link is involved.
        IsReady             = true;
    }

    public override void Dispose()
    {
        _scheduler.Enabled=false;
        PerfTmr?.Stop();
    }

    private void OnStepEvent(Simulator sender, double dt)
    {
        NotifyRcvSimPacket(dt);
    }

    /// <summary>
    /// The link description is ignored because there is nothing to open.
    /// </summary>
    public sealed override bool Setup(string comDesc)
    {
        return true;
    }

    public override bool Read(ref SimData simData)
    {
        // Only the first simulator is read; with none registered, Read fails.
        if(_scheduler.Simulators.Length==0) return false;

        var simulator     = _scheduler.Simulators[0];
        var sensors       =simulator.Vehicle.Sensors;

        var bodyAcc=sensors.GetAcc();
        simData.AccelX       = (float) bodyAcc.X;
        simData.AccelY       = (float) bodyAcc.Y;
        simData.AccelZ       = (float) bodyAcc.Z;

        var gyro = sensors.GetGyro();
        simData.GyroX = (float)DataUtils.Rad2Deg(gyro.X);
        simData.GyroY = (float)DataUtils.Rad2Deg(gyro.Y);
        simData.GyroZ = (float)DataUtils.Rad2Deg(gyro.Z);

        var mag=sensors.GetMag();
        simData.MagX           = (float) mag.X;
        simData.MagY           = (float) mag.Y;
        simData.MagZ           = (float) mag.Z;
        simData.SPress         = (float) sensors.GetPressure();

        var gnssRep = sensors.GetGNSS();
        simData.Lat            = gnssRep.position.Lat;
        simData.Lng            = gnssRep.position.Lon;
        simData.Alt            = (float) gnssRep.position.Alt;
        // Heading is the course derived from the GNSS report, not the attitude yaw.
        simData.Hdg            = (float) gnssRep.GetCourse();
        
        
        
        var position           = simulator.Vehicle.Position;
        simData.PosX           =(float)position.X;
        simData.PosY           =(float)position.Y;
        // Z of position and velocity is negated when copied, so a vehicle Z of -10 gives a PosZ of
        // 10.
        simData.PosZ           =-(float)position.Z;

        var velocity=simulator.Vehicle.Velocity;
        simData.VelX = (float)velocity.X;
        simData.VelY = (float)velocity.Y;
        simData.VelZ = -(float)velocity.Z;

        var attitude      = simulator.Vehicle.Attitude;
        simData.Roll          = (float) DataUtils.Rad2Deg(attitude.X);
        simData.Pitch         = (float) DataUtils.Rad2Deg(attitude.Y);
        simData.Yaw           = (float) DataUtils.Rad2Deg(attitude.Z);

        var wind              = simulator.World.Env.Wind;
        simData.WindVelX       = (float) wind.X;
        simData.WindVelY       = (float) wind.Y;
        simData.WindVelZ       = (float) wind.Z;
        return true;
    }

    public override void Write(SimData simData)
    {
        // Outputs are scaled by 1e-3, so 1500 becomes 1.5, and channels 2 and 3 trade places
        // before mixing.
        float[] ctrlInput={simData.OutputCh[0]*1e-3f,
            simData.OutputCh[1]*1e-3f,
            simData.OutputCh[3]*1e-3f,
            simData.OutputCh[2]*1e-3f };

        float[]? motors = new float[8];
        var simulator = _scheduler.Simulators[0];
        
        // The mixer fills the eight-element motors array, which is then applied as the simulator's
        // control input.
        simulator.Vehicle.Mixer.Domix(ctrlInput,ref motors);
        simulator.SetControl(motors);
    }
}
