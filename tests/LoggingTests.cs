/*
 * Checks LoggingService through the messages it sends: each logged line arrives in a
 * LogBufferChangedMessage carrying the whole buffer, caught by a throwaway receiver on the default
 * messenger and unregistered before asserting.
 */
using System.Collections.ObjectModel;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Services;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace GarroTo.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void LoggedMessageIsBroadcastWithItsTimeAndLevel()
        {
            ILoggingService logging = new LoggingService();
            ObservableCollection<string> buffer = null;
            var receiver = new object();
            Messenger.Default.Register<LogBufferChangedMessage>(receiver, m => buffer = m.LogBuffer, true);

            logging.LogMessage("Loading settings.");
            Messenger.Default.Unregister(receiver);

            // Each line reads date, time, a colon, the level Information, a colon and the text.
            Assert.Matches(@"^\d{4}-\d{1,2}-\d{1,2} \d{2}:\d{2}:\d{2}: Information: Loading settings\.$", Assert.Single(buffer));
        }

        [Fact]
        public void BufferKeepsTheNewest500Lines()
        {
            ILoggingService logging = new LoggingService();
            ObservableCollection<string> buffer = null;
            var receiver = new object();
            Messenger.Default.Register<LogBufferChangedMessage>(receiver, m => buffer = m.LogBuffer, true);

            for (int i = 0; i < 501; i++)
            {
                logging.LogMessage("line " + i);
            }
            Messenger.Default.Unregister(receiver);

            Assert.Equal(500, buffer.Count);
            Assert.EndsWith(": line 1", buffer[0]);
            Assert.EndsWith(": line 500", buffer[499]);
        }
    }
}
