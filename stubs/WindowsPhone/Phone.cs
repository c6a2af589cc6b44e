// Stands in for the smaller Microsoft.Phone areas the built code calls:
// Microsoft.Phone.Controls (the app's PhoneApplicationFrame, and the ThemeManager that ships
// beside the SDK), Microsoft.Phone.Tasks (launchers: each one shown is printed and kept in
// ShownTasks) and Microsoft.Phone.Net.NetworkInformation (network availability from
// GARROTO_NETWORK, see README).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : Frame
    {
        public JournalEntry RemoveBackEntry()
        {
            if (BackStack.Count == 0) return null;
            BackStack.Pop();
            return new JournalEntry();
        }
    }

    public static class ThemeManager
    {
        public static void ToDarkTheme()
        {
            Application.Current.Resources["PhoneBackgroundColor"] = new Color { A = 255 };
            Application.Current.Resources["PhoneForegroundColor"] = Colors.White;
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    /// <summary>Stand-in: the launchers shown, oldest first, for a test or the host to read back.</summary>
    public static class ShownTasks
    {
        public static readonly List<object> All = new List<object>();

        internal static void Add(object task, string what)
        {
            lock (All)
            {
                All.Add(task);
            }
            Console.WriteLine("[Task] " + what);
        }
    }

    public class MarketplaceReviewTask
    {
        public void Show()
        {
            ShownTasks.Add(this, "store review page of this app");
        }
    }

    [Flags]
    public enum MediaPlaybackControls
    {
        None = 0,
        Pause = 1,
        Stop = 2,
        FastForward = 4,
        Rewind = 8,
        Skip = 16,
        All = 31
    }

    public enum MediaLocationType
    {
        None,
        Install,
        Data
    }

    public class MediaPlayerLauncher
    {
        public Uri Media { get; set; }

        public MediaPlaybackControls Controls { get; set; }

        public MediaLocationType Location { get; set; }

        public void Show()
        {
            ShownTasks.Add(this, "media player: " + Media);
        }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public static class DeviceNetworkInformation
    {
        public static bool IsNetworkAvailable
        {
            get { return Environment.GetEnvironmentVariable("GARROTO_NETWORK") != "off"; }
        }
    }
}
