namespace ElnoNix.Push
{
    /// <summary>
    /// The tile part of a PushNotification. Nothing reads a member of it yet, so it has none.
    /// </summary>
    public sealed class TileNotificationData
    {
    }
}
