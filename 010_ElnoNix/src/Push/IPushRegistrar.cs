using System;
using System.Threading.Tasks;

namespace ElnoNix.Push
{
    interface IPushRegistrar
    {
        // Mechanism for Push object to specify how to handle channel URI.
        Action<PushChannel> ChannelAction { get; set; }

        /// <summary>
        /// Called when a push notification arrives.
        /// </summary>
        Action<PushNotification> PushReceivedAction { get; set; }

        /// <summary>
        /// Called when the user opens the app from a notification.
        /// </summary>
        Action<PushNotification> PushActivatedAction { get; set; }

        bool InterceptNotifications { get; set; }

        /// <summary>
        /// Returns the channel once registration finishes.
        /// </summary>
        Task<PushChannel> RegisterAsync(AirshipConfig config);

        /// <summary>
        ///  Unregister from the Microsoft Push Notification service.
        /// </summary>
        void Unregister();
    }
}
