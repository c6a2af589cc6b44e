using System.Runtime.Serialization;

namespace ElnoNix
{
    /// <summary>
    /// Situational severity of a log message.
    /// </summary>
    [DataContract]
    public enum LogLevel
    {
        /// Verbose, includes fine-grained information which can be used to access the program's internal state.
        [EnumMember]
        Verbose,

        /// Debug level, includes information which is useful for debugging but does not exposes the program's
        /// internal state.
        [EnumMember]
        Debug,

        /// Info level, includes information which may be useful but are not vital.
        [EnumMember]
        Info,

        /// Warning, important information that can solve issues.
        [EnumMember]
        Warn,

        /// Error situations.
        [EnumMember]
        Error,

        /// An assertion.
        [EnumMember]
        Assert,
    }
}
