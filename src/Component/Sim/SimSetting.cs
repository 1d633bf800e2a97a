using HILSim.Component.GIS;
using HILSim.Component.Sim.Model;

namespace HILSim.Component.Sim;

public class SimSetting
{
    /// <summary>
    /// Simulation steps per second.
    /// </summary>
    public int PeriodHz { get; set; } = 100;

    /// <summary>
    /// The place of the vehicle's start, where its Position is zero.
    /// </summary>
    public LatLonAlt Origin { get; set; } = new LatLonAlt(31.2, 121.5, 5);

    /// <summary>
    /// Moves Origin x metres north, y metres east and z metres up.
    /// </summary>
    public void UpdateOrigin(double x, double y, double z)
    {
        var moved = GeoUtils.Offset(Origin, x, y, z);
        Origin = new LatLonAlt(moved.Lat, moved.Lng, moved.Alt);
    }
}
