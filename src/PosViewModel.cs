/*
 * Position panel for the simulation window. It holds one SimData instance, and HILSimViewModel
 * pushes fresh position values into it through Render.
 */
using Stylet;
using StyletIoC;

namespace HILSim
{
    public class PosViewModel : Screen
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

        public PosViewModel(IContainer container, IWindowManager winManager)
        {
            _winManager = winManager;
            _container = container;
        }

        /// <summary>
        /// Copies only PosX/Y/Z into the existing Sim object, so bindings stay on the same
        /// instance.
        /// </summary>
        internal void Render(SimData simData)
        {
            Sim.PosX = simData.PosX;
            Sim.PosY = simData.PosY;
            Sim.PosZ = simData.PosZ;
        }
    }
}
