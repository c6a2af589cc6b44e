/*
 * Contract for a sink that accepts one log message per call.
 */
using System;
using System.IO.IsolatedStorage;

namespace ElnoNix
{
    public interface ILogWriter
    {
        void WriteLine(String message);
    }
}
