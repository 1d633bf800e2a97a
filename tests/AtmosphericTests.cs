using Xunit;

namespace HILSim.Tests;

public class AtmosphericTests
{
    [Fact]
    public void Standard_atmosphere_calculations()
    {
        var atm = new Atmospheric();
        var p1000 = atm.air_pressure_from_alt(1000);
        Assert.InRange(p1000, 89865, 89885);
        Assert.InRange(atm.air_alti_from_pressure(p1000), 999, 1001);
        Assert.True(atm.air_density_from_alti(0) > atm.air_density_from_alti(1000));
        Assert.True(atm.air_density_from_alti(1000) > atm.air_density_from_alti(5000));
        Assert.True(atm.air_get_eas2tas(1000, p1000) > 1);

        // A lower sea level pressure lowers every later pressure and density and the altitude read.
        var density = atm.air_density_from_alti(1000);
        atm.air_cali_msl_pressure(0, 100000);
        Assert.Equal(100000, atm.air_pressure_from_alt(0), 0);
        Assert.True(atm.air_pressure_from_alt(1000) < p1000);
        Assert.True(atm.air_alti_from_pressure(p1000) < 999);
        Assert.True(atm.air_density_from_alti(1000) < density);
    }
}
