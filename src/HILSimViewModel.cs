/*
 * Runs a hardware-in-the-loop session by bridging a flight simulator and a UAV link. StartSimulate
 * builds the simulator chosen in SettingViewModel, puts the aircraft in HIL mode and starts a
 * timer. Each tick sends simulator state to the aircraft as one packet from a fixed schedule. In
 * the other direction, HIL telemetry carries actuator outputs back into the simulator, and each
 * simulator packet refreshes the child panels at a limited rate. All three callbacks share
 * _simData and test _isClosing. StopSimulate, called by the stop command and by OnClose, detaches
 * the handlers and disposes the simulator.
 */
using System.Text;
using StyletIoC;
using Stylet;
using System;
using Component.UAV;
using HostShare;
using HostShare.UAV;
using HILSim.Component.Share;
using HILSim.Component.GIS;
using Component.TPLink;
using HILSim.Component.Sim;
using HILSim.AerosimRC;
using HILSim.TSimX;

namespace HILSim
{
    /// <summary>
    /// Receives plug-in events through Stylet's event aggregator; the subscription is made in the
    /// constructor and removed in OnClose.
    /// </summary>
    public class HILSimViewModel : Screen, IHandle<IPlugInEvent>
    {
        private readonly IContainer _container;
        private readonly IWindowManager _winManager;
        /// <summary>
        /// Set at the start of teardown and cleared just before the timer starts; the timer tick
        /// and telemetry handler test it so late callbacks do nothing.
        /// </summary>
        private bool _isClosing = false;
        /// <summary>
        /// Null while no simulation runs; the callbacks test for this before using it.
        /// </summary>
        private SimBase _simulator;
        /// <summary>
        /// The UAV whose link received the telemetry handler, kept so StopSimulate detaches from
        /// that link even if the current UAV has changed since.
        /// </summary>
        private UAVItem _simUAV;
        private MicroTimer _tmrSndZPack;
        /// <summary>
        /// Zero means not yet synchronised; set from HIL telemetry and reset to zero by
        /// StopSimulate.
        /// </summary>
        private uint _syncTimeStamp;
        /// <summary>
        /// Milliseconds measured between the last two timer ticks, shown in the status line.
        /// </summary>
        private double _zPackDt;

        /// <summary>
        /// Shared buffer: the timer and the simulator packet handler read simulator state into it,
        /// and the telemetry handler writes actuator outputs into it before passing it to the
        /// simulator.
        /// </summary>
        SimData _simData = new SimData();
        DateTime _mUiDateTime = DateTime.MinValue;
        DateTime _zPackTimeStamp = DateTime.MinValue;

        int _zTypeIndex = 0;
        /// <summary>
        /// One entry per tick: 0 sensor, 1 attitude/position/velocity, 2 GNSS; each nine-tick cycle
        /// sends four sensor packets, four APV packets and one GNSS packet.
        /// </summary>
        readonly int[] _zPackTypeTab = new int[] { 0, 1, 0, 1, 0, 1, 0, 1, 2 };
        int _reSyncCnt = 0;

        private AttiViewModel _attiVM;

        public AttiViewModel AttiVM
        {
            get => _attiVM;
            set
            {
                if (Equals(_attiVM, value))
                    return;
                _attiVM = value;

                NotifyOfPropertyChange(() => AttiVM);
            }
        }

        private SensorViewModel _sensorVM;

        public SensorViewModel SensorVM
        {
            get => _sensorVM;
            set
            {
                if (Equals(_sensorVM, value))
                    return;
                _sensorVM = value;

                NotifyOfPropertyChange(() => SensorVM);
            }
        }

        private PosViewModel _posVM;

        public PosViewModel PosVM
        {
            get => _posVM;
            set
            {
                if (Equals(_posVM, value))
                    return;
                _posVM = value;

                NotifyOfPropertyChange(() => PosVM);
            }
        }

        private VelocityViewModel _velVM;

        public VelocityViewModel VelVM
        {
            get => _velVM;
            set
            {
                if (Equals(_velVM, value))
                    return;
                _velVM = value;

                NotifyOfPropertyChange(() => VelVM);
            }
        }

        private ChannelViewModel _channelVM;

        public ChannelViewModel ChannelVM
        {
            get => _channelVM;
            set
            {
                if (Equals(_channelVM, value))
                    return;
                _channelVM = value;

                NotifyOfPropertyChange(() => ChannelVM);
            }
        }


        string _strStatus1;

        public string StrStatus1
        {
            get => _strStatus1;
            set
            {
                if (string.Equals(_strStatus1, value, StringComparison.Ordinal))
                    return;
                _strStatus1 = value;

                NotifyOfPropertyChange(() => StrStatus1);
            }
        }

        string _strStatus2;

        public string StrStatus2
        {
            get => _strStatus2;
            set
            {
                if (string.Equals(_strStatus2, value, StringComparison.Ordinal))
                    return;
                _strStatus2 = value;

                NotifyOfPropertyChange(() => StrStatus2);
            }
        }

        string _strStatus3;

        public string StrStatus3
        {
            get => _strStatus3;
            set
            {
                if (string.Equals(_strStatus3, value, StringComparison.Ordinal))
                    return;
                _strStatus3 = value;

                NotifyOfPropertyChange(() => StrStatus3);
            }
        }

        public HILSimViewModel(IContainer container, IWindowManager winManager)
        {
            _winManager = winManager;
            _container = container;
            DisplayName = Tr.Get("Simulator.Text");

            AttiVM = new AttiViewModel(container, winManager);
            SensorVM = new SensorViewModel(container, winManager);
            PosVM = new PosViewModel(container, winManager);
            ChannelVM = new ChannelViewModel(container, winManager);
            VelVM = new VelocityViewModel(container, winManager);

            // Routes IPlugInEvent messages to Handle.
            container.Get<IEventAggregator>().Subscribe(this);
        }

        protected override void OnClose()
        {
            _container.Get<IEventAggregator>().Unsubscribe(this);
            // Called after unsubscribing, so closing the window also stops the timer and disposes
            // the simulator.
            StopSimulate();
        }

        private void InitTimers()
        {
            // Stops any timer left from an earlier start before it is replaced.
            _tmrSndZPack?.Stop();
            _tmrSndZPack = new MicroTimer { Interval = 10000 };
            _tmrSndZPack.TimerElapsed += OnSndZPackTmrElapsed;
        }

        private void StartSimulate()
        {
            SettingViewModel setting = _container.Get<SettingViewModel>();
            InfoBoxViewModel infobox = _container.Get<InfoBoxViewModel>();

            // Only two selections are handled; any other value shows an error and returns without
            // touching the current simulator.
            if (setting.SelSimulator == "AeroSim")
            {
                // This branch returns early unless the external simulator process is already
                // running, and builds the simulator from the SIMComm setting.
                if (!AeroSimRC.AeroSimIsRun())
                {
                    infobox.Info("请先运行AeroSimRC!", Tr.Get("Tip"));
                    return;
                }

                // The previous simulator is disposed before a new one replaces it.
                _simulator?.Dispose();
                _simulator = new AeroSimRC(setting.SIMComm);
            }
            else if(setting.SelSimulator == "TSimX")
            {
                SimSetting simSetting = new SimSetting
                {
                    PeriodHz = 100,
                };
                // The home origin is used only when longitude, latitude and altitude are all
                // nonzero; e.g. HomeAlt 0 keeps the SimSetting default origin even with valid
                // coordinates.
                if (Math.Abs(setting.HomeLng) > 0 && Math.Abs(setting.HomeLat) > 0 && Math.Abs(setting.HomeAlt) > 0) 
                {
                    simSetting.Origin = new Component.Sim.Model.LatLonAlt(setting.HomeLat, setting.HomeLng, setting.HomeAlt);
                }
                // The X/Y/Z offsets are passed after the origin is chosen, so they go with
                // whichever origin is in effect.
                simSetting.UpdateOrigin(setting.PosX, setting.PosY, setting.PosZ);

                _simulator?.Dispose();
                _simulator = new TSimXProxy(simSetting);
            }
            else
            {
                infobox.Error("尚未支持该仿真器！", null);
                return;
            }

            // Falls back to the first UAV when none is current; Items must then hold at least one
            // entry.
            UAVItem uav = _container.Get<UAVAdmin>().CurrUAV;
            if (uav == null)
                uav = _container.Get<UAVAdmin>().Items[0];

            TPLink lnk = uav.Link;

            if (lnk == null || !lnk.IsOpened)
            {
                infobox.Info("通信接口打开失败", Tr.Get("Tip"));
                _simulator?.Dispose();
                return;
            }

            // Checked after the link, so a closed link also disposes the newly created simulator.
            if (_simulator == null || !_simulator.IsReady)
            {
                infobox.Info("模拟器启动失败", Tr.Get("Tip"));
                _simulator?.Dispose();
                return;
            }

            // Handlers are attached only after the link and simulator checks pass, so a failed
            // start leaves nothing subscribed, and only once on the link that StopSimulate detaches.
            uav.Link.TlmRcvEvent -= OnTlmReceived;
            uav.Link.TlmRcvEvent += OnTlmReceived;
            _simUAV = uav;
            _simulator.RcvSimPacketEvent += OnRcvSimPacket;

            // A fresh timer is created on every successful start.
            InitTimers();

            StrStatus1 = "模拟器初始化成功";
            StrStatus2 = "HIL Mode";

            // The HIL mode action carries the current UTC time from TimeUtils, cast to uint, as
            // its payload.
            uint tmstamp = (uint)TimeUtils.GetUTC(DateTime.Now);
            uav.Link.SendCmdDoAction(ActionSubCmd.HILMode, DataUtils.GetBytes(tmstamp));
            // Cleared before Start so the first tick does not stop the timer at once.
            _isClosing = false;
            _tmrSndZPack.Start();
        }

        private void StopSimulate()
        {
            // Set first so a tick or telemetry packet arriving during teardown returns early.
            _isClosing = true;

            if (_tmrSndZPack != null)
            {
                _tmrSndZPack?.Stop();
                _tmrSndZPack.TimerElapsed -= OnSndZPackTmrElapsed;
            }

            UAVItem uav = _simUAV;
            // Detaches from the UAV recorded at start, not the current one.
            if (uav?.Link != null)
            {
                uav.Link.TlmRcvEvent -= OnTlmReceived;
            }

            // The next run then resyncs on its first HIL packet.
            _syncTimeStamp = 0;
            _simulator?.Dispose();
            _simulator = null;

            StrStatus1 = string.Empty;
            StrStatus2 = string.Empty;
            StrStatus3 = string.Empty;
        }

        private void OnSndZPackTmrElapsed(object sender, MicroTimerEventArgs arg)
        {
            if (_isClosing || _simulator == null)
            {
                _tmrSndZPack.Stop();
                return;
            }

            // On the first tick there is no earlier tick, so only the time is recorded; later
            // ticks store the gap in milliseconds.
            if (DateTime.MinValue != _zPackTimeStamp)
            {
                TimeSpan ts = DateTime.Now - _zPackTimeStamp;
                _zPackDt = ts.TotalMilliseconds;
            }
            _zPackTimeStamp = DateTime.Now;

            // Sends on the current UAV, which may differ from _simUAV if the selection changed.
            UAVItem uav = _container.Get<UAVAdmin>().CurrUAV;
            if (uav?.Link == null)
                return;

            if (!uav.Link.IsOpened)
                return;

            // The schedule index advances only on ticks where an open link exists.
            int zPackType = _zPackTypeTab[_zTypeIndex];
            _zTypeIndex = (_zTypeIndex + 1) % _zPackTypeTab.Length;

            _simulator.Read(ref _simData);

            if (0 == zPackType)
            {
                // Airspeed and AGL are sent in hundredths as ushort: 12.34 becomes 1234.
                ZPackSen zpack = new ZPackSen
                {
                    AccelX = _simData.AccelX,
                    AccelY = _simData.AccelY,
                    AccelZ = _simData.AccelZ,
                    GyroX = _simData.GyroX,
                    GyroY = _simData.GyroY,
                    GyroZ = _simData.GyroZ,
                    Airspd = (ushort)(_simData.AirSpeed * 100),
                    AGL = (ushort)(_simData.AGL * 100),
                };
                uav.Link.SendZPackSen(zpack);
            }
            else if(1 == zPackType)
            {
                ZPackAPV zpack = new ZPackAPV
                {
                    Roll = _simData.Roll,
                    Pitch = _simData.Pitch,
                    Yaw = _simData.Yaw,
                    PosX = _simData.PosX,
                    PosY = _simData.PosY,
                    PosZ = _simData.PosZ,
                    VelX = _simData.VelX,
                    VelY = _simData.VelY,
                    VelZ = _simData.VelZ
                };
                uav.Link.SendZPackAPV(zpack);
            }
            else if(2 == zPackType)
            {
                // Satellite count and DOP are random values from 15 to 24 and 78 to 122, since
                // Next excludes its upper bound.
                Random rd = new Random();

                // Lng/Lat are scaled by 1e7 into int, e.g. 113.1234567 gives 1131234567; altitude,
                // heading and velocities are scaled by 100, with VelZ negated into VelD, so VelZ
                // 1.5 gives -150.
                ZPackGNSS zpack = new ZPackGNSS 
                {
                    Lng = (int)(_simData.Lng * 1e7),
                    Lat = (int)(_simData.Lat * 1e7),
                    Alt = (int)(_simData.Alt * 100),
                    Hdg = (ushort)(_simData.Hdg * 100),
                    VelN = (short)(_simData.VelX * 100),
                    VelE = (short)(_simData.VelY * 100),
                    VelD = (short)(_simData.VelZ * -100),
                    SatCnt = (byte)rd.Next(15, 25),
                    DOP = (byte)rd.Next(78, 123),
                };
                uav.Link.SendZPackGNSS(zpack);
            }
        }
        private void OnTlmReceived(TPLink lnk, TlmType tlmType)
        {
            // Only HIL packets are used, and none while stopping.
            if (tlmType != TlmType.HilPacket || _isClosing)
                return;

            // While _syncTimeStamp is 0 the || short-circuits and the counter does not advance;
            // after that, a resync happens whenever the counter's value before incrementing is a
            // multiple of 10, so the first, second, twelfth and twenty-second packets resync.
            if (_syncTimeStamp == 0 || (_reSyncCnt++) % 10 == 0)
            {
                _syncTimeStamp = lnk.TlmHil.Timestamp;
            }

            _simData.TimeStamp = lnk.TlmHil.Timestamp;
            _simData.ActLocked = lnk.TlmHil.ActLock;
            _simData.FlightMode = lnk.TlmHil.FlightMode;

            // With OutputOverride set, the channels keep the values already in them and only
            // timestamp, lock state and flight mode are refreshed.
            if (!_simData.OutputOverride)
            {
                _simData.OutputCh[0] = lnk.TlmHil.Aileron;
                _simData.OutputCh[1] = lnk.TlmHil.Elevator;
                // Throttle is mapped as x*2-1000: 1000 stays 1000, 1500 becomes 2000.
                _simData.OutputCh[2] = lnk.TlmHil.Throttle * 2 - 1000;
                _simData.OutputCh[3] = lnk.TlmHil.Rudder;
            }

            _simulator?.Write(_simData);
        }

        /// <summary>
        /// Raised by the simulator with its step dt in seconds.
        /// </summary>
        private void OnRcvSimPacket(double dt)
        {
            TimeSpan ts = DateTime.Now - _mUiDateTime;

            // State is read on every packet; only the redraw is throttled.
            _simulator?.Read(ref _simData);

            // The panels redraw at most about once every 300 ms; _mUiDateTime starts at MinValue,
            // so the first packet always renders.
            if (ts.TotalMilliseconds > 300)
            {
                _mUiDateTime = DateTime.Now;
                AttiVM.Render(_simData);
                PosVM.Render(_simData);
                VelVM.Render(_simData);
                SensorVM.Render(_simData);
                ChannelVM.Render(_simData);
                // A dt of 0.01 shows as SimDT:10.000ms.
                StrStatus1 = $"SimDT:{( dt * 1000).ToString("F3")}ms | ZPackDT:{_zPackDt.ToString("F3")}ms";
                StrStatus3 = $"Locked:{_simData.ActLocked}, FM:{_simData.FlightMode}";

            }
        }

        /// <summary>
        /// 云台仿真
        /// </summary>
        public void DoCmdGimbalSim()
        {
            // Opens the gimbal window as a non-modal window owned by this view model.
            GimbalViewModel vm = _container.Get<GimbalViewModel>();
            _winManager.ShowWindow(vm, this);
        }

        /// <summary>
        /// 开始仿真
        /// </summary>
        public void DoCmdStart()
        {
            StartSimulate();
        }

        /// <summary>
        /// 停止仿真
        /// </summary>
        public void DoCmdStop()
        {
            StopSimulate();
        }

        /// <summary>
        /// 故障仿真
        /// </summary>
        public void DoCmdFaultSim()
        {

        }

        /// <summary>
        /// 仿真设置
        /// </summary>
        public void DoCmdSetting()
        {
            SettingViewModel setting = _container.Get<SettingViewModel>();
            // StartSimulate reads the settings on each start, so changes take effect on the next
            // start.
            _winManager.ShowDialog(setting);
        }

        /// <summary>
        /// 处理事件
        /// </summary>
        public void Handle(IPlugInEvent evt)
        {
            // Only SimTargetFindEvent is handled, by sending notice 0 on the current UAV's link if
            // it is open; other events are ignored.
            if(evt is SimTargetFindEvent)
            {
                UAVItem uav = _container.Get<UAVAdmin>().CurrUAV;
                if (uav?.Link == null)
                    return;

                if (!uav.Link.IsOpened)
                    return;

                uav.Link.SendZPackNotice(0);
            }
        }
    }
}
