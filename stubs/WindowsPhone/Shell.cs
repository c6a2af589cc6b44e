// Stands in for Microsoft.Phone.Shell: the Start screen's tiles (ShellTile and its tile data) and
// PhoneApplicationService (the app's lifetime events and its State). The tiles are kept here, the
// app's primary tile ("/") first, each with the data it was last given, so that a test or the
// host can read them back; the host raises the lifetime events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Phone.Shell
{
    public class ShellTile
    {
        private static readonly List<ShellTile> Tiles = new List<ShellTile> { new ShellTile(new Uri("/", UriKind.Relative), null) };

        private ShellTile(Uri navigationUri, ShellTileData data)
        {
            NavigationUri = navigationUri;
            Data = data;
        }

        public static IEnumerable<ShellTile> ActiveTiles
        {
            get
            {
                lock (Tiles)
                {
                    return Tiles.ToList();
                }
            }
        }

        public Uri NavigationUri { get; private set; }

        /// <summary>Stand-in: the data the tile was last created or updated with.</summary>
        public ShellTileData Data { get; private set; }

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            lock (Tiles)
            {
                if (Tiles.Any(tile => tile.NavigationUri.ToString() == navigationUri.ToString()))
                {
                    throw new InvalidOperationException("Tiles can only be created once for the same navigation URI.");
                }
                Tiles.Add(new ShellTile(navigationUri, initialData));
            }
        }

        public void Update(ShellTileData data)
        {
            Data = data;
        }

        public void Delete()
        {
            lock (Tiles)
            {
                Tiles.Remove(this);
            }
        }
    }

    public abstract class ShellTileData
    {
        public string Title { get; set; }
    }

    public class StandardTileData : ShellTileData
    {
        public string BackTitle { get; set; }

        public Uri BackgroundImage { get; set; }

        public Uri BackBackgroundImage { get; set; }
    }

    public class FlipTileData : ShellTileData
    {
        public FlipTileData()
        {
        }

        /// <summary>A tile template; the one the code passes clears every field, so all stay empty.</summary>
        public FlipTileData(string xmlString)
        {
        }

        public string BackTitle { get; set; }

        public int? Count { get; set; }

        public string BackContent { get; set; }

        public string WideBackContent { get; set; }

        public Uri SmallBackgroundImage { get; set; }

        public Uri BackgroundImage { get; set; }

        public Uri BackBackgroundImage { get; set; }

        public Uri WideBackgroundImage { get; set; }

        public Uri WideBackBackgroundImage { get; set; }
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
            State = new Dictionary<string, object>();
        }

        public static PhoneApplicationService Current { get; private set; }

        public IDictionary<string, object> State { get; private set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        /// <summary>Stand-in, the phone's side: the app was started afresh.</summary>
        public void RaiseLaunching()
        {
            if (Launching != null) Launching(this, new LaunchingEventArgs());
        }

        /// <summary>Stand-in, the phone's side: the app came back to the foreground.</summary>
        public void RaiseActivated()
        {
            if (Activated != null) Activated(this, new ActivatedEventArgs());
        }

        /// <summary>Stand-in, the phone's side: the app went to the background.</summary>
        public void RaiseDeactivated()
        {
            if (Deactivated != null) Deactivated(this, new DeactivatedEventArgs());
        }

        /// <summary>Stand-in, the phone's side: the user backed out of the app.</summary>
        public void RaiseClosing()
        {
            if (Closing != null) Closing(this, new ClosingEventArgs());
        }
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }
}
