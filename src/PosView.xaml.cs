using System.Windows;
using System.Windows.Controls;

namespace HILSim
{
    /// <summary>
    /// PosView.xaml 的交互逻辑
    /// </summary>
    public partial class PosView : UserControl
    {
        /// <summary>
        /// Code-behind for the position view.
        /// </summary>
        public PosView()
        {
            InitializeComponent();
        }
    }
}
