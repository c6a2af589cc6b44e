using System;
using System.Collections.Generic;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using FlurryWP8SDK;
using FlurryWP8SDK.Models;
using GalaSoft.MvvmLight.Messaging;


namespace GarroTo.Windows.Services
{
    // Here GarroTo.Windows.Api, the weather API's namespace, would hide Flurry's Api.
    using Api = FlurryWP8SDK.Api;

    public class FlurryTrackingService : ITrackingService
    {
        //Flurry API Key
        public static string FlurryApiKey = "YOUR_FLURRY_API_KEY";

        // Local vars.
        private SettingsModel Settings { get; set; }
        public LocationModel ActiveLocation { get; set; }

        public FlurryTrackingService()
        {
            // register to receive app Message when the settings are loaded.
            Messenger.Default.Register<SettingsLoadedMessage>(this, OnSettingsLoadedMessageReceived);
            // Registering in the constructor means messages sent before this service is created
            // are not received.
            Messenger.Default.Register<ActiveLocationMessage>(this, OnActiveLocationMessageReceived);
        }

        // When the app Settings are loaded, log some of the events.
        private void OnSettingsLoadedMessageReceived(SettingsLoadedMessage settingsLoadedMessage)
        {
            Settings = settingsLoadedMessage.Settings;
            // Each setting goes out as its own "Settings" event with a single parameter, so the
            // partner, language and unit values are counted separately rather than as one combined
            // record.
            Api.LogEvent("Settings", new List<Parameter> { new Parameter("Partner", Settings.PartnerCode) });
            Api.LogEvent("Settings", new List<Parameter> { new Parameter("Language", Settings.Language.IsoCode) });
            Api.LogEvent("Settings", new List<Parameter> { new Parameter("Units Type", Settings.UnitType.ToString()) });
        }

        // When the Active Location is received, save it locally.
        private void OnActiveLocationMessageReceived(ActiveLocationMessage activeLocationMessage)
        {
            ActiveLocation = activeLocationMessage.ActiveLocation;
        }

        public void SetupAsync()
        {
            Api.StartSession(FlurryApiKey);
        }

        // Track a specific event.
        public void TrackPageEvent(string category, TrackingEventType pageEvent, string eventValue)
        {
            // The event name is the category joined directly to the event type's name with no
            // separator; eventValue is not sent.
            Api.LogEvent(category + pageEvent);
        }

        // Track any navigation throughout the app.
        public void TrackPageNavigation(string pageType, string pageName)
        {
            Api.LogPageView();
            // The page type becomes part of the event name, so each page type is counted as its
            // own event; pageName is not sent.
            Api.LogEvent("PageView_" + pageType);
        }
    }
}
