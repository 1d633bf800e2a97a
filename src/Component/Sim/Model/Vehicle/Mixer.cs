using System;

namespace HILSim.Component.Sim.Model.Vehicle;

/// <summary>
/// Maps {roll, pitch, yaw, throttle}, each -1..1 (throttle -1 is idle), to the four motor commands
/// 0..1 of the X layout.
/// </summary>
public class Mixer
{
    private const float AttitudeGain = 0.25f;

    public void Domix(float[] ctrl, ref float[] motors)
    {
        var thr = (ctrl[3] + 1) / 2;
        var roll = ctrl[0] * AttitudeGain;
        var pitch = ctrl[1] * AttitudeGain;
        var yaw = ctrl[2] * AttitudeGain;

        motors[0] = Math.Clamp(thr - roll + pitch + yaw, 0f, 1f);
        motors[1] = Math.Clamp(thr + roll - pitch + yaw, 0f, 1f);
        motors[2] = Math.Clamp(thr + roll + pitch - yaw, 0f, 1f);
        motors[3] = Math.Clamp(thr - roll - pitch - yaw, 0f, 1f);
    }
}
