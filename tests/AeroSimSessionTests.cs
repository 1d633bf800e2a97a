using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Component.TPLink;
using HILSim.AerosimRC;
using HILSim.Component.Share;
using Xunit;
using static HILSim.Tests.Host;

namespace HILSim.Tests;

public class AeroSimSessionTests
{
    private const string PlugInEnd = "UDP:127.0.0.1:49100:49101";

    /// <summary>
    /// Starts the AeroSIM-RC stand-in that the build put beside this test's output.
    /// </summary>
    private static Process StartStandIn(string args, ConcurrentQueue<string> output)
    {
        var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/', '\\')).Parent!;
        var root = bin.Parent!.Parent!.Parent!.FullName;
        var exe = Path.Combine(root, "stubs", "AeroSIM-RC", "bin", bin.Name, "net10.0",
            OperatingSystem.IsWindows() ? "AeroSIM-RC.exe" : "AeroSIM-RC");
        var process = Process.Start(new ProcessStartInfo(exe, args) { RedirectStandardOutput = true })!;
        process.OutputDataReceived += (_, e) => output.Enqueue(e.Data);
        process.BeginOutputReadLine();
        return process;
    }

    [Fact]
    public void Session_streams_the_simulators_state_and_sends_the_controls_back()
    {
        var (container, link) = Create();
        Save(container, s => (s.SelSimulator, s.SIMComm) = ("AeroSim", PlugInEnd));
        var output = new ConcurrentQueue<string>();
        using var standIn = StartStandIn("49100 127.0.0.1 49101 31.5 120.3 100 10 5 90 12", output);
        try
        {
            Assert.True(Until(() => Process.GetProcessesByName("AeroSIM-RC").Length > 0));
            var vm = container.Get<HILSimViewModel>();
            vm.DoCmdStart();

            // Flying east at 12 m/s: the GPS heading follows once the position has moved.
            Assert.True(Until(() => Last<ZPackGNSS>(link)?.Hdg == 9000));
            var apv = Last<ZPackAPV>(link);
            Assert.Equal((-10, 5, 90), (Math.Round(apv.Roll, 3), Math.Round(apv.Pitch, 3), Math.Round(apv.Yaw, 3)));
            Assert.True(apv.PosY > 0 && Math.Abs(apv.PosX) < 0.5);
            var gnss = Last<ZPackGNSS>(link);
            Assert.Equal(31.5, gnss.Lat / 1e7, 5);
            Assert.InRange(gnss.Lng / 1e7, 120.3, 120.31);
            Assert.Equal(10000, gnss.Alt);
            Assert.NotNull(Last<ZPackSen>(link));

            Assert.True(Fly(link, new TlmHil { Aileron = 100, Elevator = 200, Throttle = 700, Rudder = -50, ActLock = 1, FlightMode = 2 },
                () => output.Contains("channels 0.100 -0.200 0.400 -0.050 0.000 0.000 0.000 0.000 armed 1 mode 3")));

            // With the stand-in gone, a packet with a wrong magic number replaces nothing.
            standIn.Kill();
            standIn.WaitForExit();
            var bad = new DataFromPlugIn { magicNum = 0x12345678, roll = 1, channels = new float[8] }.StructToBytes();
            using (var udp = new UdpClient()) udp.Send(bad, bad.Length, "127.0.0.1", 49101);
            Thread.Sleep(100);
            Assert.Equal(-10, Last<ZPackAPV>(link).Roll, 3);
            vm.DoCmdStop();
        }
        finally
        {
            if (!standIn.HasExited) standIn.Kill();
        }
    }

    [Fact]
    public void Without_the_simulator_start_shows_the_tip_and_starts_nothing()
    {
        var (container, link) = Create();
        Save(container, s => (s.SelSimulator, s.SIMComm) = ("AeroSim", PlugInEnd));
        var vm = container.Get<HILSimViewModel>();
        var console = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(console);
        try
        {
            vm.DoCmdStart();
        }
        finally
        {
            Console.SetOut(stdout);
        }

        Assert.Contains("Tip: 请先运行AeroSimRC!", console.ToString());
        Thread.Sleep(50);
        Assert.Empty(link.Sent);
        Assert.Null(vm.StrStatus1);
    }
}
