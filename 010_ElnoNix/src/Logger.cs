using System;

namespace ElnoNix
{
    /// <summary>
    /// The library's log: each line carries its LogLevel and goes to one ILogWriter, which writes
    /// to the debugger output.
    /// </summary>
    public static class Logger
    {
        private static ILogWriter writer = new DebugLogWriter();

        public static void Verbose(String message)
        {
            Log(LogLevel.Verbose, message, null);
        }

        public static void Debug(String message)
        {
            Log(LogLevel.Debug, message, null);
        }

        public static void Info(String message)
        {
            Log(LogLevel.Info, message, null);
        }

        public static void Info(String message, Exception e)
        {
            Log(LogLevel.Info, message, e);
        }

        public static void Error(String message)
        {
            Log(LogLevel.Error, message, null);
        }

        public static void Error(String message, Exception e)
        {
            Log(LogLevel.Error, message, e);
        }

        private static void Log(LogLevel level, String message, Exception e)
        {
            // An exception is written after the message, on the same line.
            writer.WriteLine("ElnoNix " + level + ": " + message + (e == null ? "" : ": " + e.Message));
        }

        private class DebugLogWriter : ILogWriter
        {
            public void WriteLine(String message)
            {
                System.Diagnostics.Debug.WriteLine(message);
            }
        }
    }
}
