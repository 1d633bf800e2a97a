// Stand-in for the AeroSIM-RC simulator with its plug-in: flies the state given on its command line
// straight ahead at a constant velocity, sends the plug-in's state packet over UDP at 50 Hz and
// prints what each control packet it receives carries. It runs until it is stopped.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using HILSim.AerosimRC;
using HILSim.Component.GIS;
using HILSim.Component.Share;

if (args.Length != 10)
{
    Console.Error.WriteLine("usage: AeroSIM-RC <listen port> <plug-in host> <plug-in port> <lat> <lon> <alt m> <roll deg> <pitch deg> <heading deg> <velocity m/s>");
    return 1;
}

var udp = new UdpClient(int.Parse(args[0]));
var plugIn = new IPEndPoint(Dns.GetHostAddresses(args[1]).First(a => a.AddressFamily == AddressFamily.InterNetwork), int.Parse(args[2]));
var state = args[3..].Select(a => double.Parse(a, CultureInfo.InvariantCulture)).ToArray();
var home = new AbsPos(state[1], state[0], state[2]);
var (roll, pitch, heading) = (state[3] * Math.PI / 180, state[4] * Math.PI / 180, state[5] * Math.PI / 180);
var (velNorth, velEast) = (state[6] * Math.Cos(heading), state[6] * Math.Sin(heading));

new Thread(() =>
{
    IPEndPoint from = null;
    while (true)
    {
        var data = udp.Receive(ref from);
        var ctrl = data.BytesToStruct<DataToPlugIn>(0, data.Length);
        if (ctrl.magicNum != 0x52434D44 || data.Length != Marshal.SizeOf<DataToPlugIn>()) continue;
        Console.WriteLine(FormattableString.Invariant(
            $"channels {string.Join(' ', ctrl.channels.Select(c => c.ToString("F3", CultureInfo.InvariantCulture)))} armed {ctrl.armed} mode {ctrl.mode}"));
    }
}) { IsBackground = true }.Start();

var clock = Stopwatch.StartNew();
while (true)
{
    var t = clock.Elapsed.TotalSeconds;
    var pos = GeoUtils.Offset(home, velNorth * t, velEast * t, 0);
    // The plug-in's axes: X east, Y north, Z up.
    var packet = new DataFromPlugIn
    {
        magicNum = 0x4153494D,
        simTimeStep = 0.02f,
        initPosZ = (float)home.Alt,
        wpHomeLat = (float)home.Lat,
        wpHomeLong = (float)home.Lng,
        posX = (float)(velEast * t),
        posY = (float)(velNorth * t),
        posZ = (float)home.Alt,
        velX = (float)velEast,
        velY = (float)velNorth,
        latitude = (int)Math.Round(pos.Lat * 1e7),
        longitude = (int)Math.Round(pos.Lng * 1e7),
        AGL = (float)home.Alt,
        head = (float)heading,
        pitch = (float)pitch,
        roll = (float)roll,
        channels = new float[8],
    };
    var bytes = packet.StructToBytes();
    udp.Send(bytes, bytes.Length, plugIn);
    Thread.Sleep(20);
}
