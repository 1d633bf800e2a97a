namespace HILSim.Component.Sim.Model;

/// <summary>
/// Latitude and longitude in degrees, altitude in metres.
/// </summary>
public class LatLonAlt
{
    public LatLonAlt(double lat, double lon, double alt)
    {
        Lat = lat;
        Lon = lon;
        Alt = alt;
    }

    public double Lat { get; }
    public double Lon { get; }
    public double Alt { get; }
}
