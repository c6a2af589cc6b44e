/*
 * Carries an observable collection of strings, null until a sender assigns it.
 */
using System.Collections.ObjectModel;

namespace GarroTo.Windows.Messages
{
    public class LogBufferChangedMessage
    {
        public ObservableCollection<string> LogBuffer { get; set; }
    }
}
