/*
 * Display-side alert types: an AlertModel with its areas in an ObservableCollection, and an
 * AlertsGroup that gathers alerts under one title and description. Title and LastAction each sit
 * beside a Local variant.
 */
using System;
using System.Collections.ObjectModel;

namespace GarroTo.Windows.Models
{
    public class AlertModel
    {
        public int AlertId { get; set; }
        public string CountryCode { get; set; }
        public string Source { get; set; }
        public string Title { get; set; }
        public string TitleLocal { get; set; }
        public string Type { get; set; }
        public int Priority { get; set; }
        public string ThumbnailUrl { get; set; }
        /// <summary>
        /// ObservableCollection raises change notifications, so a bound list updates when areas are
        /// added or removed.
        /// </summary>
        public ObservableCollection<AlertAreaModel> Areas { get; set; }
    }

    public class AlertAreaModel
    {
        public string Name { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string EndTimeDescription { get; set; }
        public string LastAction { get; set; }
        public string LastActionLocal { get; set; }
        public string AlertText { get; set; }
        public string Source { get; set; }
    }

    /// <summary>
    /// The alerts of one source; the item list is created empty.
    /// </summary>
    public class AlertsGroup
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public ObservableCollection<AlertModel> AlertsGroupItems { get; set; }

        public AlertsGroup()
        {
            // Add therefore works straight after construction without a null check.
            AlertsGroupItems = new ObservableCollection<AlertModel>();
        }
    }
}
