namespace ElnoNix.Push
{
    /// <summary>
    /// A channel the registrar opened: the URI the push service sends to, and its expiration when
    /// the platform gives one (the phone's channels have none, so it stays null).
    /// </summary>
    internal sealed class PushChannel
    {
        internal string Uri { get; set; }
        internal string ExpirationUtc { get; set; }
    }
}
