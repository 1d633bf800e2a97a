/*
 * Registers the simulator with the host: a translated title, a logo loaded from the assembly's
 * resources, and the view-model type to create. Also declares an event with no data that signals
 * target finding.
 */
using HostShare;
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace HILSim {
    public class PlugIn : HostShare.Service.IPlugIn {
        public string Title { get { return Tr.Get("Simulator.Text"); } }
        public BitmapImage Logo { get { return new BitmapImage(new Uri("pack://application:,,,/HILSim;Component/logo.ico", UriKind.RelativeOrAbsolute)); } }
        public object Tag { get; set; }
        public Type ViewMode { get { return typeof(HILSimViewModel); } }

        public PlugIn() {
        }

    }

    public class SimTargetFindEvent : IPlugInEvent {
    }
}
