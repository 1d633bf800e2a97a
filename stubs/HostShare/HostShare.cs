// Stand-in for the host's shared assembly: translation, plug-in interface, info box and comm
// dialog. The host's translation table and its dialogs are not rebuilt.
using System;
using System.Windows.Media.Imaging;

namespace HostShare
{
    public static class Tr
    {
        /// <summary>Returns the key itself: the host's translation table is not here.</summary>
        public static string Get(string key) => key;
    }

    /// <summary>Marker of the events that plug-ins publish on the event aggregator.</summary>
    public interface IPlugInEvent
    {
    }

    /// <summary>The host's message box; here it writes "title: message" to the console.</summary>
    public class InfoBoxViewModel
    {
        public void Info(string message, string? title) => Console.WriteLine($"{title}: {message}");

        public void Error(string message, string? title) => Console.WriteLine($"{title}: {message}");
    }

    /// <summary>The host's communication settings dialog; it edits one description string.</summary>
    public class CommViewModel
    {
        public string? CommDesc { get; set; }
    }
}

namespace HostShare.Service
{
    public interface IPlugIn
    {
        string Title { get; }
        BitmapImage Logo { get; }
        object Tag { get; set; }
        Type ViewMode { get; }
    }
}
