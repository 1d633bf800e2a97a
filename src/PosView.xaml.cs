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
        /// No InitializeComponent call here, so the XAML content is never loaded.
        /// </summary>
        public PosView()
        {
        }
    }
}
