using System;

namespace ElnoNix.Push
{
    /// <summary>
    /// The outcome of a registration with the Device API: the APID and whether the service took it.
    /// </summary>
    public sealed class RegistrationEventArgs : EventArgs
    {
        public RegistrationEventArgs(string apid, bool isValid)
        {
            this.Apid = apid;
            this.IsValid = isValid;
        }

        public string Apid { get; private set; }
        public bool IsValid { get; private set; }
    }
}
