using System.Linq;
using System.Threading;
using Component.TPLink;
using HILSim.Component.Sim;
using Xunit;
using static HILSim.Tests.Host;

namespace HILSim.Tests;

public class TSimXSessionTests
{
    private static void AssertEnded(HILSimViewModel vm, TPLink link)
    {
        Assert.Equal("", vm.StrStatus1 + vm.StrStatus2 + vm.StrStatus3);
        var sent = link.Sent.Count;
        Thread.Sleep(100);
        Assert.Equal(sent, link.Sent.Count);
    }

    [Fact]
    public void Session_streams_the_model_flies_it_and_stop_or_close_ends_it()
    {
        ClearSettings();
        var (container, link) = Create();
        var vm = container.Get<HILSimViewModel>();
        vm.DoCmdStart();

        Assert.True(Until(() => link.Sent.Count >= 10));
        var (action, _) = ((ActionSubCmd, byte[]))link.Sent.First().Arg;
        Assert.Equal(ActionSubCmd.HILMode, action);
        var sen = nameof(TPLink.SendZPackSen);
        var apv = nameof(TPLink.SendZPackAPV);
        Assert.Equal(new[] { sen, apv, sen, apv, sen, apv, sen, apv, nameof(TPLink.SendZPackGNSS) },
            link.Sent.Skip(1).Take(9).Select(s => s.Call));

        // Idle throttle: it rests on the ground, feeling only gravity.
        Assert.True(Fly(link, new TlmHil { Throttle = 0, ActLock = 1, FlightMode = 3 },
            () => vm.StrStatus3 == "Locked:1, FM:3"));
        Assert.Equal(0, Last<ZPackAPV>(link).PosZ);
        Assert.InRange(Last<ZPackSen>(link).AccelZ, -9.9, -9.7);
        Assert.StartsWith("SimDT:", vm.StrStatus1);
        Assert.Equal("HIL Mode", vm.StrStatus2);

        Assert.True(Fly(link, new TlmHil { Throttle = 800 }, () => Last<ZPackAPV>(link).PosZ > 1));

        vm.DoCmdStop();
        AssertEnded(vm, link);

        vm.DoCmdStart();
        Assert.True(Until(() => vm.StrStatus1.StartsWith("SimDT:")));
        vm.Close();
        AssertEnded(vm, link);
    }

    [Fact]
    public void Channel_override_replaces_the_autopilots_outputs()
    {
        ClearSettings();
        var (container, link) = Create();
        var vm = container.Get<HILSimViewModel>();
        vm.ChannelVM.IsOverride = true;
        vm.ChannelVM.Ch3Val = 800;
        vm.DoCmdStart();

        Assert.True(Fly(link, new TlmHil { Throttle = 0 }, () => Last<ZPackAPV>(link)?.PosZ > 1));
        vm.DoCmdStop();

        vm.ChannelVM.DoCmdSetUnlock();
        Assert.Equal((-1000.0, -1000.0, -1000.0, 1000.0),
            (vm.ChannelVM.Ch1Val, vm.ChannelVM.Ch2Val, vm.ChannelVM.Ch3Val, vm.ChannelVM.Ch4Val));
    }

    [Fact]
    public void Roll_command_and_home_point_rules()
    {
        ClearSettings();
        var (container, link) = Create();
        var vm = container.Get<HILSimViewModel>();

        // A home point with one zero value is ignored: the model starts at its default origin.
        Save(container, s => (s.HomeLng, s.HomeLat, s.HomeAlt) = (120.5, 0, 50));
        vm.DoCmdStart();
        Assert.True(Fly(link, new TlmHil { Throttle = 800, Aileron = 100 }, () => Last<ZPackAPV>(link)?.Roll > 5));
        var origin = new SimSetting().Origin;
        var gnss = Last<ZPackGNSS>(link);
        Assert.Equal(origin.Lat, gnss.Lat / 1e7, 3);
        Assert.Equal(origin.Lon, gnss.Lng / 1e7, 3);
        vm.DoCmdStop();

        // A full one is the origin, moved 1000 m north, 1000 m east and 20 m up.
        Save(container, s => (s.HomeLat, s.PosX, s.PosY, s.PosZ) = (30.5, 1000, 1000, 20));
        link.Sent.Clear();
        vm.DoCmdStart();
        Assert.True(Until(() => Last<ZPackGNSS>(link) != null));
        gnss = Last<ZPackGNSS>(link);
        Assert.Equal(30.5 + 0.0089832, gnss.Lat / 1e7, 5);
        Assert.Equal(120.5 + 0.0104257, gnss.Lng / 1e7, 5);
        Assert.Equal(7000, gnss.Alt);
        vm.DoCmdStop();
    }
}
