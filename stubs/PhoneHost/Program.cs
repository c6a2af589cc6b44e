// Stands in for the phone that runs GarroTo, and does the phone's part and no more: it starts the
// server replacement, reads the app's manifest (WMAppManifest.xml), creates App on the UI thread,
// raises Launching and navigates the root frame to the start page. A word then asks for more:
//   deactivate | close       raise Deactivated, or Closing, after the start
//   activate                 raise Deactivated, then Activated, as when the user comes back
//   tile LOCATIONID          launch from a secondary tile's URI (?locationId=) instead
//   agent                    run the background agent's OnInvoke as the phone's scheduler would
// It prints what the app did.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using GalaSoft.MvvmLight.Ioc;
using GarroTo.Stubs.Servers;
using GarroTo.Windows.Phone;
using GarroTo.Windows.Phone.ViewModels;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;

namespace GarroTo.Stubs.PhoneHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var word = args.Length > 0 ? args[0] : "";
            Console.WriteLine("Servers: " + StubServer.StartAsProxy());

            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "WMAppManifest.xml"));
            var startPage = manifest.Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
            var agent = manifest.Descendants("BackgroundServiceAgent").First();

            if (word == "agent")
            {
                var agentType = Assembly.Load(agent.Attribute("Source").Value).GetType(agent.Attribute("Type").Value);
                var scheduledAgent = (ScheduledTaskAgent)Activator.CreateInstance(agentType);
                // The phone's scheduler runs an agent in its own process on its own timing; here
                // it runs once, in this process, on demand, with a newly made PeriodicTask.
                Console.WriteLine("Agent " + agentType.Name + " completed: " + scheduledAgent.Invoke(new PeriodicTask("task_lockscreen_alerts")));
                PrintTiles();
                return 0;
            }

            OnUiThread(() => new App());
            OnUiThread(() => PhoneApplicationService.Current.RaiseLaunching());
            var uri = "/" + startPage + (word == "tile" ? "?locationId=" + args[1] : "");
            OnUiThread(() => App.RootFrame.Navigate(new Uri(uri, UriKind.Relative)));
            // A fixed wait, which the phone does not have, gives the app's startup work time
            // before its state is printed.
            Thread.Sleep(TimeSpan.FromSeconds(3));
            PrintApp();

            if (word == "deactivate" || word == "close")
            {
                OnUiThread(() =>
                {
                    if (word == "deactivate") PhoneApplicationService.Current.RaiseDeactivated();
                    else PhoneApplicationService.Current.RaiseClosing();
                });
                Thread.Sleep(TimeSpan.FromSeconds(2));
                Console.WriteLine("After " + word + ": app terminated " + Application.Current.IsTerminated);
                PrintTiles();
            }
            if (word == "activate")
            {
                OnUiThread(() => PhoneApplicationService.Current.RaiseDeactivated());
                // Activated follows at once in the same process, so the app object always
                // survives, whereas the phone may tombstone a deactivated app.
                OnUiThread(() => PhoneApplicationService.Current.RaiseActivated());
                Console.WriteLine("After deactivate and activate: tracking sessions " + FlurryWP8SDK.Api.Sessions.Count);
            }
            return 0;
        }

        private static void OnUiThread(Action action)
        {
            var done = new ManualResetEventSlim();
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                try { action(); }
                finally { done.Set(); }
            });
            // Each step blocks here until the UI thread has run it, so the events keep their
            // order.
            done.Wait();
        }

        private static void PrintApp()
        {
            Console.WriteLine("Registered:");
            foreach (var contract in typeof(GarroTo.Windows.Contracts.Services.ILockScreenService).Assembly.GetTypes()
                .Where(t => t.IsInterface && t.Namespace.StartsWith("GarroTo.Windows.Contracts")))
            {
                object instance = null;
                try { instance = SimpleIoc.Default.GetInstance(contract); }
                catch (Exception) { }
                Console.WriteLine("  " + contract.Name + " -> " + (instance == null ? "(not registered)" : instance.GetType().Name));
            }

            var locator = (ViewModelLocator)Application.Current.Resources["Locator"];
            var settings = locator.SettingsViewModel.GetSettings();
            Console.WriteLine("Settings: EULA agreed " + settings.IsEulaAgreed + ", units " + settings.UnitType + ", language " + settings.Language.IsoCode
                + ", GPS " + settings.IsGpsEnabled + ", follow me " + settings.IsFollowMeEnabled + ", live tile " + settings.IsLiveTileEnabled
                + ", toast " + settings.IsToastEnabled + ", lock screen " + settings.IsLockScreenEnabled);
            var locations = locator.LocationViewModel.SavedLocations;
            Console.WriteLine("Locations: " + (locations == null ? 0 : locations.Count));
            if (locations != null)
            {
                foreach (var location in locations)
                    Console.WriteLine("  " + location.LocationId + " " + location.DisplayName + " (" + location.LocationType + ")");
            }
            var active = locator.LocationViewModel.ActiveLocation;
            Console.WriteLine("Active location: " + (active == null ? "none" : active.LocationId + " " + active.DisplayName));
            Console.WriteLine("Tracking sessions: " + FlurryWP8SDK.Api.Sessions.Count + ", events: " + string.Join(", ", FlurryWP8SDK.Api.Events.Select(e => e.Key)));
            Console.WriteLine("Push: toast " + ElnoNix.Push.PushManager.Shared.ToastEnabled + ", registrations held by the push service: "
                + string.Join("; ", StubServer.PushRegistrations.Select(r => r.Key + " " + string.Join(",", r.Value.Tags ?? new System.Collections.Generic.List<string>()))));
            Console.WriteLine("Frame: " + App.RootFrame.CurrentSource);
            PrintTiles();
        }

        private static void PrintTiles()
        {
            Console.WriteLine("Tiles:");
            foreach (var tile in ShellTile.ActiveTiles)
                Console.WriteLine("  " + tile.NavigationUri + (tile.Data == null ? "" : " " + tile.Data.Title));
        }
    }
}
