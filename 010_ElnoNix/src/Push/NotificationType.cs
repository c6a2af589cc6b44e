namespace ElnoNix.Push
{
    /// <summary>
    /// Enum of possible notificationTypes.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// None means no notification type applies.
        /// </summary>
        None,
        Tile,
        Toast,
        /// <summary>
        /// Push itself, a bit of its own beside the types it carries.
        /// </summary>
        Push = 4,
    }
}
