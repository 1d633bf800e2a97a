using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace HILSim.Component.Comm;

public static class CommFactory
{
    /// <summary>
    /// "UDP:&lt;remote host&gt;:&lt;remote port&gt;:&lt;local port&gt;" gives an adapter that sends to the
    /// remote end and listens on the local port; anything else gives null.
    /// </summary>
    public static CommAdapter Create(string desc)
    {
        var parts = desc?.Split(':');
        if (parts is not { Length: 4 } || parts[0] != "UDP"
            || !int.TryParse(parts[2], out var remotePort) || !int.TryParse(parts[3], out var localPort))
        {
            return null;
        }

        return new CommAdapter(parts[1], remotePort, localPort);
    }
}

/// <summary>
/// A UDP link; ReceivedEvent is raised on a background thread for every datagram that arrives.
/// </summary>
public class CommAdapter
{
    public delegate void ReceivedHandler(CommAdapter sender, byte[]? data, int count);

    public event ReceivedHandler ReceivedEvent;

    private readonly string _remoteHost;
    private readonly int _remotePort;
    private readonly int _localPort;
    private UdpClient _udp;
    private IPEndPoint _remote;

    public CommAdapter(string remoteHost, int remotePort, int localPort)
    {
        _remoteHost = remoteHost;
        _remotePort = remotePort;
        _localPort = localPort;
    }

    public bool IsOpened { get; private set; }

    public bool Open()
    {
        try
        {
            var address = Dns.GetHostAddresses(_remoteHost).First(a => a.AddressFamily == AddressFamily.InterNetwork);
            _remote = new IPEndPoint(address, _remotePort);
            _udp = new UdpClient(_localPort);
        }
        catch (SocketException)
        {
            return false;
        }

        IsOpened = true;
        new Thread(Receive) { IsBackground = true }.Start(_udp);
        return true;
    }

    private void Receive(object udp)
    {
        IPEndPoint from = null;
        while (IsOpened)
        {
            try
            {
                var data = ((UdpClient)udp).Receive(ref from);
                ReceivedEvent?.Invoke(this, data, data.Length);
            }
            catch (SocketException)
            {
                // Closing ends the wait; a reset reported by the remote end is skipped.
            }
            catch (System.ObjectDisposedException)
            {
                return;
            }
        }
    }

    public void Write(byte[] data)
    {
        _udp.Send(data, data.Length, _remote);
    }

    public void Close()
    {
        IsOpened = false;
        _udp?.Close();
    }
}
