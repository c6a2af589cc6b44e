/*
 * RegisterAsync opens the named channel or finds it again, then awaits a TaskCompletionSource that
 * either the URI already known or the ChannelUriUpdated handler completes. Later URI updates find
 * that source done and go to ChannelAction instead. The channel and the pending source are state
 * shared by RegisterAsync, Unregister and the handler. TileWhitelist must be set before a
 * RegisterAsync that binds the tile, because the bound Collection is built from it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.Phone.Notification;

namespace ElnoNix.Push.Utilities
{
    /// <summary>
    /// Registers through the phone's push channel (HttpNotificationChannel), found again by its
    /// name while it stays open. The first URI the channel gets answers RegisterAsync; a later one
    /// (the service renewing it) goes to ChannelAction.
    /// </summary>
    internal class WP8PushRegistrar : IPushRegistrar
    {
        private static readonly string CHANNEL_NAME = "ElnoNixPushChannel";

        private HttpNotificationChannel channel;
        /// <summary>
        /// Completed by at most one URI; once TrySetResult succeeds, further URIs fall through to
        /// ChannelAction.
        /// </summary>
        private TaskCompletionSource<PushChannel> pendingChannel;

        public Action<PushChannel> ChannelAction { get; set; }

        public Action<PushNotification> PushReceivedAction { get; set; }

        public Action<PushNotification> PushActivatedAction { get; set; }

        public bool InterceptNotifications { get; set; }

        /// <summary>
        /// The hosts that tile pushes may take remote images from, bound with the shell tile.
        /// </summary>
        internal IList<Uri> TileWhitelist { get; set; }

        public async Task<PushChannel> RegisterAsync(AirshipConfig config)
        {
            TaskCompletionSource<PushChannel> channelSource = new TaskCompletionSource<PushChannel>();
            // Stored before the channel is found or opened, so the handler has a source to
            // complete.
            this.pendingChannel = channelSource;

            if (this.channel == null)
            {
                // A channel left open by an earlier run is found by name; null means none exists
                // yet.
                this.channel = HttpNotificationChannel.Find(CHANNEL_NAME);
                if (this.channel == null)
                {
                    this.channel = new HttpNotificationChannel(CHANNEL_NAME);
                    // Attached before Open so the channel's first URI is not missed.
                    this.channel.ChannelUriUpdated += this.ChannelUriUpdated;
                    try
                    {
                        this.channel.Open();
                    }
                    catch (InvalidOperationException e)
                    {
                        // Cleared so a later RegisterAsync tries again instead of reusing a
                        // channel that never opened.
                        this.channel = null;
                        throw new ChannelRegistrationException("Push channel could not be opened: " + e.Message);
                    }
                }
                else
                {
                    this.channel.ChannelUriUpdated += this.ChannelUriUpdated;
                }
            }

            // A found channel may already hold its URI, completing the task at once; otherwise the
            // await waits for ChannelUriUpdated.
            if (this.channel.ChannelUri != null)
            {
                channelSource.TrySetResult(NewPushChannel(this.channel.ChannelUri));
            }

            // Bound so the phone shows toasts and updates tiles while the app is not running.
            if (!this.channel.IsShellToastBound)
            {
                this.channel.BindToShellToast();
            }
            if (!this.channel.IsShellTileBound)
            {
                // The Collection is built from TileWhitelist's items.
                this.channel.BindToShellTile(new Collection<Uri>(this.TileWhitelist));
            }

            // Returns only once a URI has arrived; no timeout is applied here.
            return await channelSource.Task;
        }

        public void Unregister()
        {
            if (this.channel != null)
            {
                // Detached before Close so this registrar hears no further URIs from the old
                // channel.
                this.channel.ChannelUriUpdated -= this.ChannelUriUpdated;
                this.channel.Close();
                this.channel = null;
            }
        }

        private void ChannelUriUpdated(object sender, NotificationChannelUriEventArgs e)
        {
            PushChannel pushChannel = NewPushChannel(e.ChannelUri);
            // Example: the first URI completes the pending task and returns; a renewal later makes
            // TrySetResult return false, so it reaches ChannelAction.
            if (this.pendingChannel != null && this.pendingChannel.TrySetResult(pushChannel))
            {
                return;
            }

            if (this.ChannelAction != null)
            {
                this.ChannelAction(pushChannel);
            }
        }

        private static PushChannel NewPushChannel(Uri channelUri)
        {
            PushChannel pushChannel = new PushChannel();
            // ExpirationUtc stays null, as the phone's channel gives no expiration.
            pushChannel.Uri = channelUri.ToString();
            return pushChannel;
        }
    }
}
