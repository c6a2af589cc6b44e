using System;

namespace ElnoNix.Push.Utilities
{
    /// <summary>
    /// Thrown when the phone's push channel cannot be opened.
    /// </summary>
    internal class ChannelRegistrationException : Exception
    {
        internal ChannelRegistrationException(String message) : base(message)
        {
        }
    }
}
