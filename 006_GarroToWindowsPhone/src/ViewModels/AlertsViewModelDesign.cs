/*
 * Supplies fixed sample alert data for a design surface, with the same properties as the live
 * alerts view model but no services, messages or navigation. The constructor creates the group
 * collection, adds one source group and then fills that group with generated alerts, so the
 * grouped list shows content without a running app. The property setters raise the same change
 * names as the live model.
 */
using System;
using System.Collections.ObjectModel;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Phone.ViewModels
{

    #region Additional ViewModels

    public class AlertsViewModelDesign : CaltetoViewModelBase, IAlertsViewModel
    {
        private AlertModel _selectedAlert;
        private LocationModel _activeLocation;
        private ObservableCollection<AlertsGroup> _alertGroups;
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
            get { return this._alertGroups; }
        }
        public AlertsViewModelDesign()
        {
            // Assigned through the property so a change notification is raised. The group must be
            // added before GetAlerts runs, because GetAlerts writes into index 0 and would throw
            // ArgumentOutOfRangeException on an empty collection.
            AlertsGroups = new ObservableCollection<AlertsGroup>();
            var group = new AlertsGroup() {Title = "U.S. National Weather Service", Description = "National Weather Service Watches and Warnings."};
            this.AlertsGroups.Add(group);
            this.GetAlerts();
        }
        #region IAlertsViewModel
        /// <summary>
        /// Only the base initialization runs; nothing here resolves services or registers for
        /// messages.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }
        public void InitializeCommands()
        {

        }
        public void InitializeMessenger()
        {
        }
        private void GetAlerts()
        {

            // The alerts are built in a separate collection first and then copied into the group
            // at the end.
            var alertModels = new ObservableCollection<AlertModel>();

            // Creates six alerts with AlertId 0 through 5 that are identical apart from the id.
            for (int i = 0; i < 6; i++)
            {
                var alert = new AlertModel()
                {
                    Source = "National Weather Service",
                    AlertId = i,
                    Title = "His utroque intellegam at. Id pri purto error volutpat.",
                    ThumbnailUrl = "/Assets/AlertIcons/1.jpg",
                    TitleLocal = "Flood Warning",
                    Areas = new ObservableCollection<AlertAreaModel >()
                   
                };
                // Each alert gets one area whose start and end are both the current time. Its
                // EndTimeDescription is precomputed with the same "until" prefix and format
                // pattern that AlertsViewModel applies: full weekday, short month, day and 12-hour
                // time with AM/PM.
                var subarea = new AlertAreaModel() {
                    StartTime = DateTime.Now,
                    EndTime = DateTime.Now,
                    EndTimeDescription = "until " + DateTime.Now.ToString("dddd, MMM d, h:mm tt"),
                   
                    AlertText =
                        "...WIND ADVISORY REMAINS IN EFFECT FROM 9 AM THIS MORNING TO 8 PM MST THIS EVENING... * TIMING...WINDS WILL INCREASE THROUGH THE MORNING HOURS AND CONTINUE TO EXCEED ADVISORY THRESHOLDS THROUGH MID EVENING. WIND SPEEDS WILL DECREASE BELOW ADVISORY LEVELS OVERNIGHT...THOUGH REMAINING GUSTY ACROSS THE HIGHER TERRAIN. * WINDS...EXPECT SUSTAINED SOUTHWEST WINDS 20 TO 35 MPH WITH GUSTS FROM 40 TO 55 MPH. * IMPACTS...STRONG WIND GUSTS MAY PRODUCE PATCHY BLOWING DUST ACROSS NORTHEASTERN ARIZONA TEMPORARILY LIMITING VISIBILITIES ON AREA ROADWAYS. WINDS THIS STRONG CAN ALSO MAKE DRIVING DIFFICULT... ESPECIALLY FOR FAST MOVING HIGH PROFILE VEHICLES.  CONSIDER SECURING LOOSE BELONGINGS ON YOUR PROPERTY. PRECAUTIONARY/PREPAREDNESS ACTIONS... A WIND ADVISORY MEANS THAT SUSTAINED WINDS OF 30 TO 39 MPH...OR GUSTS FROM 40 TO 57 MPH...ARE EXPECTED. ADDITIONAL WEATHER INFORMATION IS ON THE WEB AT WWW.WEATHER.GOV/FLAGSTAFF.&&",
                    Name = "Chinle Valley",
                    Source = "National Weather Service",
                    
                };
                alert.Areas.Add(subarea);
                alertModels.Add(alert);
            }
            foreach (var alert in alertModels)
            {
                // Every sample alert goes into the single group created in the constructor.
                this.AlertsGroups[0].AlertsGroupItems.Add(alert);
            }
        }

        #endregion
    } 
    #endregion
}
