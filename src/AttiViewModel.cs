/*
 * Holds attitude data for display: a SimData object whose roll, pitch and yaw Render overwrites in
 * place, and three rate strings whose setters raise a change notice only when the text differs by
 * ordinal comparison.
 */
using Component;
using HILSim.Component.GIS;
using HostShare;
using Stylet;
using HostShare.UAV;
using StyletIoC;
using System;
using System.Windows;

namespace HILSim {
    public class AttiViewModel : Screen {
        private readonly IContainer _container;
        private readonly IWindowManager _winManager;

		/// <summary>
		/// Replacing the object raises a notice unless object.Equals holds for old and new; Render
		/// never replaces it, it only writes into it.
		/// </summary>
		public SimData Sim {
			get { return _Sim; }
			set {
				if (object.Equals(_Sim, value)) return;
				_Sim = value;
				this.OnPropertyChanged();
			}
		}


        private string _rollRate;
        public string RollRate {
            get { return _rollRate; }
            set {
                // Ordinal comparison: "1.0" and "1.00" differ, so each counts as a change.
                if (string.Equals(_rollRate, value, StringComparison.Ordinal)) return;
                _rollRate = value;
                this.OnPropertyChanged();
            }
        }

        private string _pitchRate;
        public string PitchRate {
            get { return _pitchRate; }
            set {
                if (string.Equals(_pitchRate, value, StringComparison.Ordinal)) return;
                _pitchRate = value;
                this.OnPropertyChanged();
            }
        }

        private string _yawRate;
        public string YawRate {
            get { return _yawRate; }
            set {
                if (string.Equals(_yawRate, value, StringComparison.Ordinal)) return;
                _yawRate = value;
                this.OnPropertyChanged();
            }
        }

        private SimData _Sim = new SimData();
        public AttiViewModel(IContainer container, IWindowManager winManager) {
            _winManager = winManager;
            _container = container;
        }

        /// <summary>
        /// Copies only the three angles; other members of Sim keep their values.
        /// </summary>
        internal void Render(SimData simData) {
			Sim.Roll = simData.Roll;
			Sim.Pitch = simData.Pitch;
			Sim.Yaw = simData.Yaw;
		}


    }
}
