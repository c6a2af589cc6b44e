/*
 * Keeps a rolling in-memory log of at most 500 lines, each formatted as "timestamp: level:
 * message", and broadcasts the buffer through the MVVM Light messenger after every entry.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GalaSoft.MvvmLight.Messaging;

namespace GarroTo.Windows.Services
{
    public class LoggingService : ILoggingService
    {
        /// <summary>
        /// When the count goes past this limit, the oldest lines are dropped from the front.
        /// </summary>
        private const int MaxLogLines = 500;
        private readonly bool _isEnabled;
        private ObservableCollection<string> _buffer;

        public LoggingService()
        {
            _isEnabled = true;
        }

        public void Initialize()
        {
        }

        public void LogMessage(string message, LoggingLevel level)
        {
            // Any exception is caught and discarded, so a logging failure never reaches the
            // caller.
            try
            {
                var sb = new StringBuilder();
                sb.Append(DateTime.Now.ToString("yyyy-M-d HH:mm:ss", CultureInfo.InvariantCulture) + ": ");
                sb.Append(level + ": ");
                sb.Append(message);
                
                if (_isEnabled)
                {
                    // The buffer is created on the first message.
                    if (_buffer == null)
                    {
                        _buffer = new ObservableCollection<string>();
                    }
                    _buffer.Add(sb.ToString());
                    while (_buffer.Count > MaxLogLines)
                    {
                        _buffer.RemoveAt(0);
                    }
                }

                // The same collection instance is sent each time, so receivers also see later
                // additions.
                Messenger.Default.Send(new LogBufferChangedMessage { LogBuffer = _buffer });
            }
            catch (Exception)
            {
            }
        }
    }
}
