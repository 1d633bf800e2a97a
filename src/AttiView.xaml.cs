/*
 * Code-behind for the attitude view; the constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace HILSim
{
    /// <summary>
    /// AttiView.xaml 的交互逻辑
    /// </summary>
    public partial class AttiView : UserControl
    {
        public AttiView()
        {
            InitializeComponent();
        }
    }
}
