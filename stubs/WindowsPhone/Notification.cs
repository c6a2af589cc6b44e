// Stands in for Windows Phone 8's push channel, Microsoft.Phone.Notification's
// HttpNotificationChannel, with the members that ElnoNix's registrar calls. Opening a channel
// gives it a URI of its own, as the Microsoft Push Notification Service would; open channels are
// kept by name, so Find (and a test) reads them back. No push is delivered on this machine.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Phone.Notification
{
    public class HttpNotificationChannel
    {
        private static readonly Dictionary<string, HttpNotificationChannel> openChannels =
            new Dictionary<string, HttpNotificationChannel>();

        private readonly string channelName;

        public HttpNotificationChannel(string channelName)
        {
            this.channelName = channelName;
        }

        public event EventHandler<NotificationChannelUriEventArgs> ChannelUriUpdated;

        public Uri ChannelUri { get; private set; }

        public bool IsShellToastBound { get; private set; }

        public bool IsShellTileBound { get; private set; }

        /// <summary>The open channel of that name, or null.</summary>
        public static HttpNotificationChannel Find(string channelName)
        {
            lock (openChannels)
            {
                HttpNotificationChannel channel;
                return openChannels.TryGetValue(channelName, out channel) ? channel : null;
            }
        }

        /// <summary>Opens the channel and raises ChannelUriUpdated with its new URI; a name already open throws.</summary>
        public void Open()
        {
            lock (openChannels)
            {
                if (openChannels.ContainsKey(channelName))
                {
                    throw new InvalidOperationException("A channel named " + channelName + " is already open.");
                }
                openChannels.Add(channelName, this);
            }
            ChannelUri = new Uri("http://push.notify.example/channel/" + Guid.NewGuid().ToString("N"));
            var handler = ChannelUriUpdated;
            if (handler != null)
            {
                handler(this, new NotificationChannelUriEventArgs(ChannelUri));
            }
        }

        public void Close()
        {
            lock (openChannels)
            {
                openChannels.Remove(channelName);
            }
            ChannelUri = null;
            IsShellToastBound = false;
            IsShellTileBound = false;
        }

        public void BindToShellToast()
        {
            IsShellToastBound = true;
        }

        public void BindToShellTile(Collection<Uri> baseUri)
        {
            IsShellTileBound = true;
        }
    }

    public class NotificationChannelUriEventArgs : EventArgs
    {
        public NotificationChannelUriEventArgs(Uri channelUri)
        {
            ChannelUri = channelUri;
        }

        public Uri ChannelUri { get; private set; }
    }
}
