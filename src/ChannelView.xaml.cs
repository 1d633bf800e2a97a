/*
 * Code-behind for the channel view; the constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace HILSim
{
    /// <summary>
    /// ChannelView.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelView : UserControl
    {
        public ChannelView()
        {
            InitializeComponent();
        }
    }
}
