/*
 * Holds a received push's notification type and its toast and tile payloads, which are settable
 * only within the assembly.
 */
using System;

namespace ElnoNix.Push
{
    public sealed class PushNotification
    {
        public NotificationType Type { get; internal set; }
        public ToastNotificationData ToastData { get; internal set; }
        public TileNotificationData TileData { get; internal set; }
    }
}
