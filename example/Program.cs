// Does the host's part of a HIL session: the container, the event aggregator, the UAV with its
// open link; then saves the simulator setting, starts the session, plays the autopilot's HIL
// telemetry and prints the status and the packets that the link received.
// Usage: example [TSimX|AeroSim] [seconds] [throttle 0..1000] [SIMComm]
using System;
using System.Linq;
using System.Threading;
using Component.TPLink;
using Component.UAV;
using HILSim;
using HostShare.UAV;
using Stylet;
using StyletIoC;

var simulator = args.Length > 0 ? args[0] : "TSimX";
var seconds = args.Length > 1 ? int.Parse(args[1]) : 5;
var throttle = args.Length > 2 ? ushort.Parse(args[2]) : (ushort)800;

var container = new Container();
container.Register<IEventAggregator>(new EventAggregator());
container.Register<IWindowManager>(new WindowManager());
var link = new TPLink();
link.Open();
var uavAdmin = new UAVAdmin();
uavAdmin.Items.Add(uavAdmin.CurrUAV = new UAVItem { Link = link });
container.Register(uavAdmin);

var setting = container.Get<SettingViewModel>();
setting.SelSimulator = simulator;
if (args.Length > 3) setting.SIMComm = args[3];
setting.DoCmdConfirm();

var hilSim = container.Get<HILSimViewModel>();
hilSim.DoCmdStart();
for (var tick = 1; tick <= seconds * 50; tick++)
{
    Thread.Sleep(20);
    link.TlmHil = new TlmHil { Timestamp = (uint)Environment.TickCount, Throttle = throttle };
    link.RaiseTlm(TlmType.HilPacket);
    if (tick % 50 != 0) continue;

    var apv = link.Sent.LastOrDefault(s => s.Arg is ZPackAPV).Arg as ZPackAPV;
    var gnss = link.Sent.LastOrDefault(s => s.Arg is ZPackGNSS).Arg as ZPackGNSS;
    Console.WriteLine($"{hilSim.StrStatus1} | {hilSim.StrStatus3}");
    if (apv != null)
        Console.WriteLine($"  APV  roll {apv.Roll:F1} pitch {apv.Pitch:F1} yaw {apv.Yaw:F1} pos {apv.PosX:F2},{apv.PosY:F2},{apv.PosZ:F2} vel {apv.VelX:F2},{apv.VelY:F2},{apv.VelZ:F2}");
    if (gnss != null)
        Console.WriteLine($"  GNSS lat {gnss.Lat / 1e7:F7} lng {gnss.Lng / 1e7:F7} alt {gnss.Alt / 100.0:F2} hdg {gnss.Hdg / 100.0:F1}");
}
hilSim.DoCmdStop();
