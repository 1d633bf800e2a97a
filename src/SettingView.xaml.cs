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
        /// No InitializeComponent call here, so the XAML window content is never loaded.
        /// </summary>
        public SettingView()
        {
        }
    }
}
