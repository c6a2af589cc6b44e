/*
 * Turns active-alert broadcasts into groups of alerts, one group per source, and lets a tapped
 * alert open its details page. The constructor resolves the alert service, creates the group
 * collection and registers both the message handler and the tap command. Initialize must run later
 * to supply the navigation service; until then, taps only record the selection. Each
 * ActiveAlertChangedMessage replaces the whole grouping: the collection is cleared, and only an
 * active message is rebuilt into groups, with a thumbnail path and end-time text filled into each
 * alert along the way.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
namespace GarroTo.Windows.Phone.ViewModels
{
    public class AlertsViewModel : CaltetoViewModelBase, IAlertsViewModel
    {
        /// <summary>
        /// Holds the flag from the last ActiveAlertChangedMessage; it is only read right after the
        /// handler sets it.
        /// </summary>
        private bool IsAlertActive;
        public RelayCommand<AlertModel> AlertItemTapped { get; set; }
        private AlertModel _selectedAlert;
        private LocationModel _activeLocation;
        /// <summary>
        /// One long-lived collection that is cleared and refilled in place on each message rather
        /// than replaced, so anything bound to this instance keeps seeing the changes.
        /// </summary>
        private ObservableCollection<AlertsGroup> _alertGroups;
        protected IAlertDataService AlertService;
        /// <summary>
        /// Null until Initialize runs; the tap command checks for this before navigating.
        /// </summary>
        private INavigationService _navigationService;
        public AlertModel SelectedAlert
        {
            set
            {
                _selectedAlert = value;
                RaisePropertyChanged("ActiveAlert");
            }
            get { return _selectedAlert; }
        }
        public LocationModel ActiveLocation
        {
            set
            {
                _activeLocation = value;
                RaisePropertyChanged("ActiveLocation");
            }
            get { return _activeLocation; }
        }
        public ObservableCollection<AlertsGroup> AlertsGroups
        {
            set
            {
                _alertGroups = value;
                RaisePropertyChanged("AlertsSet");
            }
            get { return _alertGroups; }
        }

        public AlertsViewModel()
        {
            AlertService = SimpleIoc.Default.GetInstance<IAlertDataService>();
            _alertGroups = new ObservableCollection<AlertsGroup>();
            InitializeMessenger();
            InitializeCommands();
        }
        public override void Initialize()
        {
            base.Initialize();
            _navigationService = SimpleIoc.Default.GetInstance<INavigationService>();
        }
        public void InitializeCommands()
        {

        }
        public void InitializeMessenger()
        {
            Messenger.Default.Register<ActiveAlertChangedMessage>(this, OnActiveAlertChangedMessageReceived);
            AlertItemTapped =
                new RelayCommand<AlertModel>(
                    alertItem =>
                    {
                        SelectedAlert = alertItem;
                        // Before Initialize has run, a tap still sets SelectedAlert but does not
                        // navigate.
                        if (_navigationService != null)
                        {
                            _navigationService.Navigate("AlertDetails");
                        }
                    });

        }
        private void OnActiveAlertChangedMessageReceived(ActiveAlertChangedMessage activeAlertChangedMessage)
        {

            // The list is cleared before the flag is checked, so an inactive message leaves it
            // completely empty, without the "No Active Alerts." placeholder that ProcessAlerts
            // adds.
            _alertGroups.Clear();
            IsAlertActive = activeAlertChangedMessage.IsAlertActive;
            if (IsAlertActive)
            {
                // Alert must be non-null when the flag is true, because a foreach over a null
                // sequence throws NullReferenceException.
                ProcessAlerts(activeAlertChangedMessage.Alert);
            }


        }
        private void ProcessAlerts(IEnumerable<AlertModel> activeAlerts)
        {
           
            foreach (var alert in activeAlerts)
            {
                var added = false;

                // The icon path comes from the type's string form; for example, a Type that
                // renders as 3 gives "/Assets/AlertIcons/3.jpg".
                alert.ThumbnailUrl = "/Assets/AlertIcons/" + alert.Type + ".jpg";
                foreach (var area in alert.Areas)
                {
                    try
                    {
                        // Each area gets its own end time; a failed format leaves that area's
                        // description unchanged.
                        area.EndTimeDescription = "until " + area.EndTime.ToString("dddd, MMM d, h:mm tt");
                    }
                    catch (Exception)
                    {
                    }

                }
                
                // Groups are matched by Description, which the groups created below set to the
                // source, so this method gives each source at most one group. A new group is added
                // only after this query finishes, so _alertGroups is never modified while it is
                // being enumerated.
                foreach (var @group in _alertGroups.Where(source => source.Description == alert.Source))
                {
                    @group.AlertsGroupItems.Add(alert);
                    added = true;
                }
                if (!added)
                {
                    // A group for this source did not exist, we create it now and add it.
                    var alertGroup = new AlertsGroup {Description = alert.Source, Title = alert.Source};
                    alertGroup.AlertsGroupItems.Add(alert);
                    _alertGroups.Add(alertGroup);
                    
                }
            }
            // The list can only have zero groups here if the incoming sequence was empty, and then
            // it gets a single placeholder group instead of nothing.
            if (_alertGroups.Count == 0)
            {
                var alertGroup = new AlertsGroup {Title = "No Active Alerts.", Description = "No Active Alerts."};
                _alertGroups.Add(alertGroup);
            }
            
        }
    }
}
