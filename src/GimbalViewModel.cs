/*
 * Drives a simulated gimbal by streaming pitch, yaw and a trace flag to the current UAV. The start
 * and stop commands toggle a 100 ms timer together with the IsRunning flag, and each tick builds a
 * gimbal command from the latest bound values and sends it over the UAV's link. Closing the screen
 * stops the timer. A separate command publishes a target-find event through the container's event
 * aggregator.
 */
using Component.UAV;
using Component.UObject;
using HostShare;
using HostShare.UAV;
using Stylet;
using StyletIoC;
using System;
using System.Windows.Threading;

namespace HILSim
{
    public class GimbalViewModel : Screen
    {
        private readonly IContainer _container;
        private readonly IWindowManager _winManager;
        private readonly DispatcherTimer _traceTmr;

        private double _pitchVal;
        private double _yawVal;
        private bool _traceEn;
        private bool _isRunning;

        public double PitchVal
        {
            get { return _pitchVal; }
            set
            {
                if (_pitchVal == value) return;
                _pitchVal = value;
                this.OnPropertyChanged();
            }
        }

        public double YawVal
        {
            get { return _yawVal; }
            set
            {
                if (_yawVal == value) return;
                _yawVal = value;
                this.OnPropertyChanged();
            }
        }

        public bool TraceEn
        {
            get { return _traceEn; }
            set
            {
                if (_traceEn == value) return;
                _traceEn = value;
                this.OnPropertyChanged();
            }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            set
            {
                if (_isRunning == value) return;
                _isRunning = value;
                // Both guard properties derive from IsRunning, so they are re-announced here to
                // refresh whether start and stop are available.
                this.OnPropertyChanged(nameof(CanDoCmdStart));
                this.OnPropertyChanged(nameof(CanDoCmdStop));
                this.OnPropertyChanged();
            }
        }

        public GimbalViewModel(IContainer container, IWindowManager winManager)
        {
            _winManager = winManager;
            _container = container;
            DisplayName = HostShare.Tr.Get("Gimbal");

            // A 100 ms interval gives about ten gimbal updates per second; DispatcherTimer ticks
            // run on the UI thread, so the bound properties are read on the thread that sets them.
            _traceTmr = new DispatcherTimer() { Interval = new TimeSpan(0, 0, 0, 0, 100) };
            _traceTmr.Tick += (s, e) =>
            {
                // The UAV is looked up on every tick, so switching the current UAV takes effect on
                // the next tick; a missing UAV or link skips that tick silently while the timer
                // keeps running.
                var currUAV = _container.Get<UAVAdmin>().CurrUAV;
                if (currUAV is null) return;
                if (currUAV.Link is null) return;
                var uobjGimbal = currUAV.Admin["UObjGimbal"];
                uobjGimbal["Roll"] = 0;
                // Values are truncated to whole numbers, e.g. PitchVal 45.9 sends 45 and -3.7
                // sends -3; roll is always sent as zero.
                uobjGimbal["Pitch"] = (short)PitchVal;
                uobjGimbal["Yaw"] = (short)YawVal;
                // Encoded as a byte: 1 when tracing is enabled, 0 otherwise.
                uobjGimbal["TraceEn"] = (byte)(TraceEn ? 1 : 0);
                currUAV.Link.SendCmdSetUObj(uobjGimbal, false);  //不需确认
            };
        }

        /// <summary>
        /// Halts the periodic sends when the screen closes.
        /// </summary>
        protected override void OnClose()
        {
            _traceTmr.Stop();
        }


        #region DISPLAY_PROP
        public bool CanDoCmdStart
        {
            get { return !IsRunning; }
        }

        public void DoCmdStart()
        {
            _traceTmr.Start();
            IsRunning = true;
        }


        public bool CanDoCmdStop
        {
            get { return IsRunning; }
        }

        public void DoCmdStop()
        {
            _traceTmr.Stop();
            IsRunning = false;
        }
        #endregion

        #region PUB_CMD
        public void DoCmdSimFindTarget() {
            _container.Get<IEventAggregator>().Publish(new SimTargetFindEvent());
        }
        #endregion
     
    }
}
