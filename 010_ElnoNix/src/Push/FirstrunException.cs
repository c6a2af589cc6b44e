using System;

namespace ElnoNix.Push
{
    /// <summary>
    /// Thrown when firstrun yields no APID; without one nothing can be registered.
    /// </summary>
    internal class FirstrunException : Exception
    {
        internal FirstrunException(String message) : base(message)
        {
        }
    }
}
