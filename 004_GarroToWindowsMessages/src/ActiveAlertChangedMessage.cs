/*
 * Holds an alert-active flag and an observable alert collection; the two are set independently,
 * and the collection stays null until assigned.
 */
using System.Collections.ObjectModel;
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Messages
{
    public class ActiveAlertChangedMessage
    {
        public bool IsAlertActive { get; set; }
        public ObservableCollection<AlertModel> Alert { get; set; }
    }
}
