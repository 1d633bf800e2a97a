using HILSim.Component.GIS;

namespace HILSim.Component.Sim.Model;

/// <summary>
/// A geographic position given latitude first; Lon is its longitude.
/// </summary>
public class LatLonAlt : AbsPos
{
    public LatLonAlt(double lat, double lon, double alt) : base(lon, lat, alt)
    {
    }

    public double Lon => Lng;
}
