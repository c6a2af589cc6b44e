namespace ElnoNix.Push
{
    /// <summary>
    /// The toast part of a PushNotification. Nothing reads a member of it yet, so it has none.
    /// </summary>
    public sealed class ToastNotificationData
    {
    }
}
