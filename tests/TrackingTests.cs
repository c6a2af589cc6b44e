/*
 * Checks that FlurryTrackingService passes sessions, page views and events to the FlurryWP8SDK
 * Api, and that it logs the settings it receives through MVVM Light's Messenger. Api's lists and
 * counter persist across tests, so each test records them first and inspects only what was added
 * afterwards. Each test unregisters its service from Messenger.Default at the end so it ignores
 * messages from later tests.
 */
using System.Linq;
using FlurryWP8SDK;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GarroTo.Windows.Services;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace GarroTo.Tests
{
    public class TrackingTests
    {
        [Fact]
        public void SessionPageViewAndEventReachTheAnalytics()
        {
            var tracking = new FlurryTrackingService();
            int sessions = Api.Sessions.Count, events = Api.Events.Count, pageViews = Api.PageViews;

            tracking.SetupAsync();
            tracking.TrackPageNavigation("Settings", "");
            tracking.TrackPageEvent("Maps", TrackingEventType.AnimateMaps, "on");

            // Skip(sessions) keeps only the sessions started here; exactly one must start, with
            // the service's API key.
            Assert.Equal(new[] { FlurryTrackingService.FlurryApiKey }, Api.Sessions.Skip(sessions));
            Assert.Equal(pageViews + 1, Api.PageViews);
            // A page navigation is logged as "PageView_" plus the page name, and a page event as
            // the page name joined to the event type, e.g. "Maps" + "AnimateMaps".
            Assert.Equal(new[] { "PageView_Settings", "MapsAnimateMaps" }, Api.Events.Skip(events).Select(e => e.Key));
            Messenger.Default.Unregister(tracking);
        }

        [Fact]
        public void LoadedSettingsAreLoggedAsThreeEvents()
        {
            var tracking = new FlurryTrackingService();
            int events = Api.Events.Count;

            var settings = new SettingsModel { PartnerCode = "P1", UnitType = UnitsType.Metric };
            // No tracking call is made; the test expects the service created above to log on
            // receiving this message.
            Messenger.Default.Send(new SettingsLoadedMessage { Settings = settings });

            // The last three: a service left registered by another test would log them too.
            var logged = Api.Events.Skip(events).TakeLast(3).ToList();
            Assert.All(logged, e => Assert.Equal("Settings", e.Key));
            // Each event carries a single parameter, and Language is expected as "en-us" although
            // the settings set only the partner code and units.
            Assert.Equal(new[] { "Partner=P1", "Language=en-us", "Units Type=Metric" },
                logged.Select(e => e.Value.Single().Name + "=" + e.Value.Single().Value));
            Messenger.Default.Unregister(tracking);
        }
    }
}
