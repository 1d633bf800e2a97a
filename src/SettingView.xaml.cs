using System.Windows;
using MahApps.Metro.Controls;

namespace HILSim
{
    /// <summary>
    /// 定制信息
    /// </summary>
    public partial class SettingView : MetroWindow
    {
        /// <summary>
        /// Code-behind for the settings window.
        /// </summary>
        public SettingView()
        {
            InitializeComponent();
        }
    }
}
