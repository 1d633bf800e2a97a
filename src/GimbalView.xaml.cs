/*
 * Code-behind for the gimbal simulation window, a MahApps Metro window whose constructor only
 * loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace HILSim
{
	/// <summary>
	/// GimbalView.xaml 的交互逻辑
	/// </summary>
	public partial class GimbalView : MetroWindow
    {
        public GimbalView()
        {
            InitializeComponent();
        }
    }
}
