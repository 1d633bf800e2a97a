/*
 * Drives all added simulators from one MicroTimer: each tick steps them in order of addition, on
 * the timer's thread, with the seconds measured since the previous tick or since enabling.
 */
using System.Collections.Generic;
using System.Diagnostics;
using HILSim.Component.Share;

namespace HILSim.Component.Sim.Schedule;

/// <summary>
/// Steps every simulator on a background thread once every 1/periodHz seconds, with the measured dt.
/// </summary>
public class Scheduler
{
    private readonly List<Simulator> _simulators = new List<Simulator>();
    private readonly MicroTimer _timer;
    private readonly Stopwatch _clock = new Stopwatch();
    private bool _enabled;

    public Scheduler(int periodHz)
    {
        // Integer microseconds: 100 Hz gives 10000, 300 Hz gives 3333; a periodHz of zero throws.
        _timer = new MicroTimer { Interval = 1_000_000 / periodHz };
        _timer.TimerElapsed += OnTimerElapsed;
    }

    public Simulator[] Simulators
    {
        // Returns a copy, so a tick iterates a snapshot while AddSimulator may run on another
        // thread.
        get { lock (_simulators) return _simulators.ToArray(); }
    }

    public void AddSimulator(Simulator simulator)
    {
        lock (_simulators) _simulators.Add(simulator);
    }

    public bool Enabled
    {
        get => _enabled;
        set
        {
            if (_enabled == value) return;
            _enabled = value;
            if (value)
            {
                // The clock restarts before the timer starts, so the first dt counts from
                // enabling.
                _clock.Restart();
                _timer.Start();
            }
            else
            {
                _timer.Stop();
            }
        }
    }

    private void OnTimerElapsed(object sender, MicroTimerEventArgs e)
    {
        var dt = _clock.Elapsed.TotalSeconds;
        _clock.Restart();
        foreach (var simulator in Simulators)
        {
            simulator.Step(dt);
        }
    }
}
