/*
 * Code-behind for the main simulation window, a MahApps Metro window whose constructor only loads
 * its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;


namespace HILSim
{
    /// <summary>
    /// HILSimView.xaml 的交互逻辑
    /// </summary>
    public partial class HILSimView : MetroWindow
    {
        public HILSimView()
        {
            InitializeComponent();
        }
    }
}
