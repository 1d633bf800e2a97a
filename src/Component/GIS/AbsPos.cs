namespace HILSim.Component.GIS;

/// <summary>
/// A geographic position: longitude and latitude in degrees, altitude in metres.
/// </summary>
public class AbsPos
{
    public static readonly AbsPos Zero = new AbsPos(0, 0);

    public AbsPos(double lng, double lat) : this(lng, lat, 0)
    {
    }

    public AbsPos(double lng, double lat, double alt)
    {
        Lng = lng;
        Lat = lat;
        Alt = alt;
    }

    public double Lng { get; }
    public double Lat { get; }
    public double Alt { get; }
}
