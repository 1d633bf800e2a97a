using System.Windows;
using System.Windows.Controls;

namespace HILSim
{
    /// <summary>
    /// SensorView.xaml 的交互逻辑
    /// </summary>
    public partial class SensorView : UserControl
    {

        /// <summary>
        /// Code-behind for the sensor view.
        /// </summary>
        public SensorView()
        {
            InitializeComponent();
        }
    }
}
