/*
 * Sensor panel for the simulation window. It holds one SimData instance, and HILSimViewModel
 * pushes accelerometer, gyro and pressure values into it through Render.
 */
using Stylet;
using StyletIoC;

namespace HILSim
{
    public class SensorViewModel : Screen
    {
        private readonly IContainer _container;
        private readonly IWindowManager _winManager;

        private SimData _sim = new SimData();

        public SimData Sim
        {
            get => _sim;
            set
            {
                if (Equals(_sim, value))
                    return;
                _sim = value;

                NotifyOfPropertyChange(() => Sim);
            }
        }

        public SensorViewModel(IContainer container, IWindowManager winManager)
        {
            _winManager = winManager;
            _container = container;
        }


        /// <summary>
        /// Overwrites fields of the existing Sim object instead of replacing it; values not copied
        /// here keep their last value.
        /// </summary>
        internal void Render(SimData simData)
        {
            Sim.AccelX = simData.AccelX;
            Sim.AccelY = simData.AccelY;
            Sim.AccelZ = simData.AccelZ;
            Sim.GyroX = simData.GyroX;
            Sim.GyroY = simData.GyroY;
            Sim.GyroZ = simData.GyroZ;
            Sim.DPress = simData.DPress;
            Sim.SPress = simData.SPress;
        }
    }
}
