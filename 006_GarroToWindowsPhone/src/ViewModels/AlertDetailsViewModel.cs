/*
 * View model holding an observable list of alerts for binding. Its own command and messenger setup
 * methods are empty, so its behaviour comes from the base class.
 */
using System.Collections.ObjectModel;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GalaSoft.MvvmLight.Messaging;

namespace GarroTo.Windows.Phone.ViewModels
{
    public class AlertDetailsViewModel : CaltetoViewModelBase, IAlertDetailsViewModel
    {
        #region Properties
        /// <summary>
        /// Auto-property used as the backing store for Alerts.
        /// </summary>
        private ObservableCollection<AlertModel> _alerts { get; set; }
        public ObservableCollection<AlertModel> Alerts
        {
            get { return _alerts; }
            // Raises a change notification on every set, even when the same collection is assigned
            // again.
            set
            {
                _alerts = value;
                RaisePropertyChanged("Alerts");
            }
        }
        #endregion
        #region ctor
        /// <summary>
        /// By this point the base constructor has already resolved services and registered
        /// messages. These calls reach only the empty methods declared here.
        /// </summary>
        public AlertDetailsViewModel()
        {
            InitializeCommands();
            InitializeMessenger();
        }
        #endregion

        #region Setup
        public override void Initialize()
        {
            base.Initialize();
        }

        public new void InitializeCommands()
        {
        }

        public new void InitializeMessenger()
        {
        }
        #endregion
    }
}
