/*
 * Holds four operator-set channel values and an override switch for the channel view, and copies
 * them into simulator output on request. Render is the only path into SimData: it always stamps
 * the override flag, and only when override is on does it overwrite the first four output
 * channels. Each property setter raises change notification only on a real change, so assigning an
 * equal value sends nothing to bound controls.
 */
using HostShare;
using Stylet;
using StyletIoC;
using System.Windows;
using System.Windows.Threading;

namespace HILSim {
    public class ChannelViewModel : Screen {
        private readonly IContainer _container;
        private readonly IWindowManager _winManager;

        /// <summary>
        /// Kept for binding; Render works on the SimData passed to it, not on this property.
        /// </summary>
        private SimData _Sim;

        public SimData Sim {
			get { return _Sim; }
			set {
				if (object.Equals(_Sim, value)) return;
				_Sim = value;
				this.OnPropertyChanged();
			}
		}

        private double _CH1Val = 0;
        public double Ch1Val {
            get { return _CH1Val; }
            set {
                if (_CH1Val == value) return;
                _CH1Val = value;
                this.OnPropertyChanged();
            }
        }

        private double _CH2Val = 0;
        public double Ch2Val {
            get { return _CH2Val; }
            set {
                if (_CH2Val == value) return;
                _CH2Val = value;
                this.OnPropertyChanged();
            }
        }


        private double _CH3Val = 0;
        public double Ch3Val {
            get { return _CH3Val; }
            set {
                if (_CH3Val == value) return;
                _CH3Val = value;
                this.OnPropertyChanged();
            }
        }


        private double _CH4Val = 0;
        public double Ch4Val {
            get { return _CH4Val; }
            set {
                if (_CH4Val == value) return;
                _CH4Val = value;
                this.OnPropertyChanged();
            }
        }

        private bool _isOverride = false;
        public bool IsOverride {
            get { return _isOverride; }
            set {
                if (_isOverride == value) return;
                _isOverride = value;
                this.OnPropertyChanged();
            }
        }
        public ChannelViewModel(IContainer container, IWindowManager winManager) {
            _winManager = winManager;
            _container = container;
        }


        /// <summary>
        /// Expects simData and its OutputCh array to be non-null with at least four entries, which
        /// the SimData default of eight satisfies. When override is off, the channels keep whatever
        /// values they already had.
        /// </summary>
        internal void Render(SimData simData)
        {
            simData.OutputOverride = IsOverride;
            if (IsOverride)
            {
                //因为仅模拟了一个舵机 CW,CCE,单对，所以只有一个通道
                simData.OutputCh[0] = (int)Ch1Val;
                // Channel 1 mirrors channel 0 with the opposite sign, so Ch2Val is not written
                // here; truncation happens before negation, e.g. Ch1Val 12.7 gives 12 and -12.
                simData.OutputCh[1] = -(int)Ch1Val;
                simData.OutputCh[2] = (int)Ch3Val;
                simData.OutputCh[3] = (int)Ch4Val;
            }
        }

        /// <summary>
        /// Sets the fixed pattern -1000, -1000, -1000, +1000; it reaches the output only once
        /// IsOverride is true and Render runs.
        /// </summary>
        public void DoCmdSetUnlock() {
            Ch1Val = Ch2Val = Ch3Val = -1000;
            Ch4Val = 1000;
        }
    }
}
