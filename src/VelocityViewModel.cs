/*
 * Velocity panel for the simulation window. It holds one SimData instance, and HILSimViewModel
 * pushes VelX/Y/Z into it through Render.
 */
using Stylet;
using StyletIoC;

namespace HILSim
{
    public class VelocityViewModel : Screen
    {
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

        /// <summary>
        /// Takes the same parameters as the other panels but stores neither.
        /// </summary>
        public VelocityViewModel(IContainer container, IWindowManager winManager)
        {
        }

        /// <summary>
        /// Copies only the velocity fields into the existing Sim object.
        /// </summary>
        internal void Render(SimData simData)
        {
            Sim.VelX = simData.VelX;
            Sim.VelY = simData.VelY;
            Sim.VelZ = simData.VelZ;
        }
    }
}
