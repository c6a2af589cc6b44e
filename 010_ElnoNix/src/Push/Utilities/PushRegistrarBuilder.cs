namespace ElnoNix.Push.Utilities
{
    /// <summary>
    /// Gives the registrar of the platform the library runs on: the phone's.
    /// </summary>
    internal static class PushRegistrarBuilder
    {
        internal static IPushRegistrar NewRegistrar()
        {
            return new WP8PushRegistrar();
        }
    }
}
