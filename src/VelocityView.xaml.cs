using System.Windows;
using System.Windows.Controls;

namespace HILSim
{
    /// <summary>
    /// VelocityView.xaml 的交互逻辑
    /// </summary>
    public partial class VelocityView : UserControl
    {

        /// <summary>
        /// Code-behind for the velocity view.
        /// </summary>
        public VelocityView()
        {
            InitializeComponent();
        }
    }
}
