// Stand-in for the host's autopilot link (a device): it sends nothing; every Send call is kept in
// order in Sent, and RaiseTlm hands telemetry to the subscribers as the device would.
using System.Collections.Concurrent;

namespace Component.TPLink;

public enum TlmType
{
    Status,
    HilPacket,
}

public enum ActionSubCmd
{
    HILMode,
}

/// <summary>The autopilot's HIL outputs.</summary>
public class TlmHil
{
    public uint Timestamp { get; set; }
    public byte ActLock { get; set; }
    public byte FlightMode { get; set; }
    public short Aileron { get; set; }
    public short Elevator { get; set; }
    public short Rudder { get; set; }
    public ushort Throttle { get; set; }
}

public class ZPackSen
{
    public float AccelX, AccelY, AccelZ, GyroX, GyroY, GyroZ;
    public ushort Airspd, AGL;
}

public class ZPackAPV
{
    public float Roll, Pitch, Yaw, PosX, PosY, PosZ, VelX, VelY, VelZ;
}

public class ZPackGNSS
{
    public int Lng, Lat, Alt;
    public ushort Hdg;
    public short VelN, VelE, VelD;
    public byte SatCnt, DOP;
}

public class TPLink
{
    public delegate void TlmRcvHandler(TPLink link, TlmType type);

    public event TlmRcvHandler? TlmRcvEvent;

    public bool IsOpened { get; private set; }

    public TlmHil TlmHil { get; set; } = new();

    /// <summary>Every Send call in order: the method's name and what it was given.</summary>
    public ConcurrentQueue<(string Call, object Arg)> Sent { get; } = new();

    public void Open() => IsOpened = true;

    public void RaiseTlm(TlmType type) => TlmRcvEvent?.Invoke(this, type);

    public void SendCmdDoAction(ActionSubCmd cmd, byte[] data) => Sent.Enqueue((nameof(SendCmdDoAction), (cmd, data)));

    public void SendCmdSetUObj(UObject.UObject obj, bool needAck) => Sent.Enqueue((nameof(SendCmdSetUObj), (obj, needAck)));

    public void SendZPackSen(ZPackSen pack) => Sent.Enqueue((nameof(SendZPackSen), pack));

    public void SendZPackAPV(ZPackAPV pack) => Sent.Enqueue((nameof(SendZPackAPV), pack));

    public void SendZPackGNSS(ZPackGNSS pack) => Sent.Enqueue((nameof(SendZPackGNSS), pack));

    public void SendZPackNotice(byte notice) => Sent.Enqueue((nameof(SendZPackNotice), notice));
}
