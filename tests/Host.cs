using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using Component.TPLink;
using Component.UAV;
using HILSim;
using HostShare;
using HostShare.UAV;
using Stylet;
using StyletIoC;
using Xunit;

// The sessions share the app config, the console and the AeroSIM-RC process name.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HILSim.Tests;

/// <summary>
/// The host's part, as the ground control station joins the plug-in: a container with the event
/// aggregator, a window manager and a UAV whose link is open.
/// </summary>
internal static class Host
{
    public static (Container, TPLink) Create(bool openLink = true, IWindowManager windowManager = null)
    {
        var container = new Container();
        container.Register<IEventAggregator>(new EventAggregator());
        container.Register(windowManager ?? new DialogStandIn());
        var link = new TPLink();
        if (openLink) link.Open();
        var uavAdmin = new UAVAdmin();
        uavAdmin.Items.Add(uavAdmin.CurrUAV = new UAVItem { Link = link });
        container.Register(uavAdmin);
        return (container, link);
    }

    public static void ClearSettings()
    {
        File.Delete(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath);
        ConfigurationManager.RefreshSection("appSettings");
    }

    public static void Save(Container container, Action<SettingViewModel> edit)
    {
        var setting = container.Get<SettingViewModel>();
        edit(setting);
        setting.DoCmdConfirm();
    }

    public static T Last<T>(TPLink link) where T : class => link.Sent.Select(s => s.Arg).OfType<T>().LastOrDefault();

    /// <summary>
    /// Plays the autopilot's HIL telemetry every 20 ms until done holds, for at most 5 s.
    /// </summary>
    public static bool Fly(TPLink link, TlmHil hil, Func<bool> done)
    {
        link.TlmHil = hil;
        return Until(() =>
        {
            link.RaiseTlm(TlmType.HilPacket);
            return done();
        });
    }

    public static bool Until(Func<bool> done)
    {
        for (var waited = 0; waited < 5000; waited += 20)
        {
            if (done()) return true;
            Thread.Sleep(20);
        }
        return done();
    }
}

/// <summary>
/// The host's comm dialog, answered with CommDesc and Result.
/// </summary>
internal class DialogStandIn : IWindowManager
{
    public string CommDesc;
    public bool? Result;

    public void ShowWindow(object viewModel, object ownerViewModel)
    {
    }

    public bool? ShowDialog(object viewModel)
    {
        ((CommViewModel)viewModel).CommDesc = CommDesc;
        return Result;
    }
}
