using System.Diagnostics;
using System.Threading;

namespace HILSim.Component.Share;

public class MicroTimerEventArgs : System.EventArgs
{
}

/// <summary>
/// Raises TimerElapsed on its own background thread once every Interval microseconds.
/// </summary>
public class MicroTimer
{
    public delegate void MicroTimerElapsedEventHandler(object sender, MicroTimerEventArgs e);

    public event MicroTimerElapsedEventHandler TimerElapsed;

    /// <summary>
    /// Microseconds between two ticks.
    /// </summary>
    public long Interval { get; set; }

    private Thread _thread;
    private CancellationTokenSource _cts;

    public void Start()
    {
        if (_thread != null) return;
        var cts = _cts = new CancellationTokenSource();
        _thread = new Thread(() => Run(cts.Token)) { IsBackground = true };
        _thread.Start();
    }

    /// <summary>
    /// Waits for a running tick to end, unless called from the timer's own thread by a handler.
    /// </summary>
    public void Stop()
    {
        var thread = _thread;
        _cts?.Cancel();
        _thread = null;
        if (thread != null && thread != Thread.CurrentThread) thread.Join();
    }

    private void Run(CancellationToken token)
    {
        var clock = Stopwatch.StartNew();
        var next = Interval;
        while (!token.IsCancellationRequested)
        {
            var now = clock.Elapsed.Ticks / 10;
            if (now < next)
            {
                // Sleep while more than a scheduler slice remains, then yield to the deadline.
                if (next - now > 1500) Thread.Sleep(1);
                else Thread.Yield();
                continue;
            }

            next += Interval;
            if (next < now) next = now;
            TimerElapsed?.Invoke(this, new MicroTimerEventArgs());
        }
    }
}
