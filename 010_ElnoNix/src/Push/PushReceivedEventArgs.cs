using System;

namespace ElnoNix.Push
{
    /// <summary>
    /// A push that arrived while the app runs.
    /// </summary>
    public sealed class PushReceivedEventArgs : EventArgs
    {
        public PushReceivedEventArgs(PushNotification notification)
        {
            this.Notification = notification;
        }

        public PushNotification Notification { get; private set; }
    }
}
