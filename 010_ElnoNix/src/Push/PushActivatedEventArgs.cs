using System;

namespace ElnoNix.Push
{
    /// <summary>
    /// A push whose notification the user tapped to open the app.
    /// </summary>
    public sealed class PushActivatedEventArgs : EventArgs
    {
        public PushActivatedEventArgs(PushNotification notification)
        {
            this.Notification = notification;
        }

        public PushNotification Notification { get; private set; }
    }
}
