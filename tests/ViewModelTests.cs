using System.Collections.Generic;
using Stylet;
using Xunit;
using static HILSim.Tests.Host;

namespace HILSim.Tests;

public class ViewModelTests
{
    [Fact]
    public void Live_displays_copy_the_simulators_values_and_notify_each()
    {
        var (container, _) = Create();
        var vm = container.Get<HILSimViewModel>();
        var notified = new List<string>();
        foreach (var sim in new[] { vm.AttiVM.Sim, vm.SensorVM.Sim, vm.PosVM.Sim, vm.VelVM.Sim })
            sim.PropertyChanged += (_, e) => notified.Add(e.PropertyName);
        var data = new SimData
        {
            Roll = 1, Pitch = 2, Yaw = 3, AccelX = 4, AccelY = 5, AccelZ = 6, GyroX = 7, GyroY = 8, GyroZ = 9,
            SPress = 10, DPress = 11, PosX = 12, PosY = 13, PosZ = 14, VelX = 15, VelY = 16, VelZ = 17,
        };

        vm.AttiVM.Render(data);
        vm.SensorVM.Render(data);
        vm.PosVM.Render(data);
        vm.VelVM.Render(data);

        Assert.Equal((1f, 2f, 3f), (vm.AttiVM.Sim.Roll, vm.AttiVM.Sim.Pitch, vm.AttiVM.Sim.Yaw));
        var s = vm.SensorVM.Sim;
        Assert.Equal((4f, 5f, 6f, 7f, 8f, 9f, 10f, 11f), (s.AccelX, s.AccelY, s.AccelZ, s.GyroX, s.GyroY, s.GyroZ, s.SPress, s.DPress));
        Assert.Equal((12f, 13f, 14f), (vm.PosVM.Sim.PosX, vm.PosVM.Sim.PosY, vm.PosVM.Sim.PosZ));
        Assert.Equal((15f, 16f, 17f), (vm.VelVM.Sim.VelX, vm.VelVM.Sim.VelY, vm.VelVM.Sim.VelZ));
        Assert.Equal(new[]
        {
            "Roll", "Pitch", "Yaw", "AccelX", "AccelY", "AccelZ", "GyroX", "GyroY", "GyroZ", "DPress", "SPress",
            "PosX", "PosY", "PosZ", "VelX", "VelY", "VelZ",
        }, notified);
    }

    [Fact]
    public void Find_target_sends_notice_0_on_the_open_link_only()
    {
        var (container, link) = Create();
        container.Get<HILSimViewModel>();
        container.Get<IEventAggregator>().Publish(new SimTargetFindEvent());
        Assert.Equal((nameof(link.SendZPackNotice), (object)(byte)0), Assert.Single(link.Sent));

        var (closedContainer, closedLink) = Create(openLink: false);
        closedContainer.Get<HILSimViewModel>();
        closedContainer.Get<IEventAggregator>().Publish(new SimTargetFindEvent());
        Assert.Empty(closedLink.Sent);
    }
}
