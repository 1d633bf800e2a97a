using HILSim.Component.GIS;
using Xunit;

namespace HILSim.Tests;

public class GeoUtilsTests
{
    [Fact]
    public void Offsets_and_bearings()
    {
        var origin = new AbsPos(120.3, 31.5, 10);
        var moved = GeoUtils.Offset(origin, 300, -400, 20);
        var diff = GeoUtils.LocDiff(origin, moved);
        Assert.Equal(300, diff.X, 3);
        Assert.Equal(-400, diff.Y, 3);
        Assert.Equal(30, moved.Alt, 6);

        Assert.Equal(90, GeoUtils.Bearing(origin, GeoUtils.Offset(origin, 0, 100, 0)), 6);
        Assert.Equal(270, GeoUtils.Bearing(origin, GeoUtils.Offset(origin, 0, -100, 0)), 6);
    }
}
