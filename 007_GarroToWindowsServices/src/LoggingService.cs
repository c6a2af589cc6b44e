using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using GarroTo.Windows.Contracts.Repositories;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GalaSoft.MvvmLight.Messaging;

namespace GarroTo.Windows.Services
{
    /// <summary>
    /// Keeps at most MaxLogLines timestamped lines and broadcasts the buffer after each message.
    /// </summary>
    public class LoggingService : ILoggingService
    {
        private const int MaxLogLines = 500;
        private readonly bool _isEnabled;
        private ObservableCollection<string> _buffer;

        public LoggingService()
        {
            // Logging starts disabled and nothing in this class enables it, so the buffer stays
            // null.
            _isEnabled = false;
        }

        public void Initialize()
        {
        }

        public void LogMessage(string message, LoggingLevel level)
        {
            try
            {
                var sb = new StringBuilder();
                // The format prints the day of month twice and uses a 12-hour clock without AM/PM.
                sb.Append(DateTime.Now.ToString("yyyy-M-d dd hh:mm:ss", CultureInfo.InvariantCulture) + ": ");
                sb.Append(level + ": ");
                sb.Append(message);
                
                if (_isEnabled)
                {
                    if (_buffer == null)
                    {
                        _buffer = new ObservableCollection<string>();
                    }
                    _buffer.Add(sb.ToString());
                    // Drops the oldest lines first; one add means at most one removal, keeping 500
                    // lines.
                    while (_buffer.Count > MaxLogLines)
                    {
                        _buffer.RemoveAt(0);
                    }
                }

                // Sent even when logging is disabled, in which case the buffer is null.
                Messenger.Default.Send(new LogBufferChangedMessage { LogBuffer = _buffer });
            }
            catch (Exception)
            {
            }
        }
    }
}
