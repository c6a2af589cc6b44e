/*
 * Keeps the app's pinned Start screen tiles for saved locations in step with the user's settings,
 * and schedules the background task that refreshes them. Saved locations and settings arrive
 * through Messenger broadcasts or the SetLocations and SetSettings calls and are held in two
 * fields that the update paths read, so both must be set before any tile is updated. Each
 * secondary tile carries its location id as the last parameter of its navigation URI, and that is
 * how a tile is matched back to a location. A live tile gets flip images from the remote tile
 * service, while a dead tile is cleared and then pointed at local images in isolated storage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Helpers;
using GarroTo.Windows.Models.Types;
using Microsoft.Phone.Scheduler;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Shell;
using System.IO;
using System.Windows.Threading;
using System.Windows;

namespace GarroTo.Windows.Services.Phone
{
    public class LiveTileService : ILiveTileService
    {
        /// <summary>
        /// Background for a freshly pinned tile, kept until UpdateTile gives the tile its live or
        /// dead content.
        /// </summary>
        private readonly Uri _defaultSecondaryTile = new Uri("/Assets/Tiles/SecondaryTile.jpg", UriKind.Relative);
        private const string LiveTileServiceBaseUrl = @"http://tilegen.example/w8api/phone8livetile";
        /// <summary>
        /// Tile notification payload in which every element has Action="Clear"; UpdateDeadTile puts
        /// the location id in place of "[Tile ID]" and applies it, so no field from an earlier live
        /// update stays on the tile.
        /// </summary>
        private const string EmptyTileXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<wp:Notification xmlns:wp=""WPNotification"" Version=""2.0"">
  <wp:Tile Id=""[Tile ID]"" Template=""FlipTile"">
    <wp:SmallBackgroundImage Action=""Clear""></wp:SmallBackgroundImage>
    <wp:WideBackgroundImage Action=""Clear""></wp:WideBackgroundImage>
    <wp:WideBackBackgroundImage Action=""Clear""></wp:WideBackBackgroundImage>
    <wp:WideBackContent Action=""Clear""></wp:WideBackContent>
    <wp:BackgroundImage Action=""Clear""></wp:BackgroundImage>
    <wp:Count Action=""Clear""></wp:Count>
    <wp:Title Action=""Clear""></wp:Title>
    <wp:BackBackgroundImage Action=""Clear""></wp:BackBackgroundImage>
    <wp:BackTitle Action=""Clear""></wp:BackTitle>
    <wp:BackContent Action=""Clear""></wp:BackContent>
  </wp:Tile>
</wp:Notification>";
        /// <summary>
        /// Lookup source for mapping tiles back to locations; each message or SetLocations call
        /// replaces the whole collection rather than merging into it.
        /// </summary>
        private ObservableCollection<LocationModel> _savedLocations;
        private SettingsModel _settings;

        /// <summary>
        /// The scheduler identifies the background task by this name, so Find, Add and Remove must
        /// all use the same value.
        /// </summary>
        private const string LiveTilePeriodicTaskName = "task_tile_alerts";
        private static string PeriodicTaskDescription
        {
            get { return "Receive Alert Notifications and update Live Tiles."; }
        }

        public LiveTileService()
        {
            InitializeMessenger();
        }

        /// <summary>
        /// Registered with this instance as recipient, so the handlers run whenever any part of the
        /// app sends these messages, overwriting whatever SetLocations or SetSettings stored
        /// earlier.
        /// </summary>
        private void InitializeMessenger()
        {
            Messenger.Default.Register<LocationsLoadedMessage>(this, OnLocationsLoadedMessageReceived);
            Messenger.Default.Register<SettingsLoadedMessage>(this, OnSettingsLoadedMessageReceived);
            Messenger.Default.Register<ActiveLocationMessage>(this, OnActiveLocationMessageReceived);
        }

        private void OnLocationsLoadedMessageReceived(LocationsLoadedMessage locationsLoadedMessage)
        {
            _savedLocations = locationsLoadedMessage.Locations;
        }

        private void OnSettingsLoadedMessageReceived(SettingsLoadedMessage settingsLoadedMessage)
        {
            _settings = settingsLoadedMessage.Settings;
        }

        private void OnActiveLocationMessageReceived(ActiveLocationMessage activeLocationMessage)
        {
        }

        public void SetLocations(ObservableCollection<LocationModel> locations)
        {
            _savedLocations = locations;
        }

        public void SetSettings(SettingsModel settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// When no tile has this id, GetPinnedTile returns null and the Delete call throws; the
        /// catch turns that, like any platform failure, into false.
        /// </summary>
        public bool DeletePinnedTile(LocationModel location)
        {
            try
            {
                var aPinnedTile = GetPinnedTile(location.LocationId);
                aPinnedTile.Delete();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public bool GetIsPinned(LocationModel location)
        {
            // A null location counts as not pinned instead of throwing on LocationId.
            if (location == null)
            {
                return false;
            }
            var aLocationId = location.LocationId;
            // The whole id after locationId= must match, so 1 does not find the tile of 12.
            var test =
                ShellTile.ActiveTiles.FirstOrDefault(
                    x => GetLocationIdFromNavigationUri(x.NavigationUri.ToString()) == aLocationId);
            return test != null;
        }

        public bool IsBusy { get { throw new NotImplementedException(); } }

        /// <summary>
        /// CreateStaticTile must run first: UpdateTile looks the tile up by id and does nothing
        /// when none is found, so the plain tile is created and then given live or dead content.
        /// </summary>
        public void PinTile(LocationModel location, bool isLiveTile)
        {
            CreateStaticTile(location);
            UpdateTile(location, isLiveTile);
        }

        /// <summary>
        /// Being async void, the method returns to its caller at the first await that yields, and
        /// the caller cannot wait for the tiles to finish.
        /// </summary>
        public async void Update(bool isLiveTileEnabled)
        {
            var aPinnedTiles = GetPinnedTiles();
            if (aPinnedTiles.Count <= 0)
            {
                return;
            }
            // A failing tile, for example on a GPS lookup error, is skipped; the others are still
            // updated.
            foreach (var pinnedTile in aPinnedTiles)
            {
                try
                {
                    var aLocation = await GetPinnedTileLocation(pinnedTile);
                    // No match, such as a removed location or an ambiguous GPS lookup, leaves that
                    // tile unchanged.
                    if (aLocation == null)
                    {
                        continue;
                    }
                    if (isLiveTileEnabled)
                    {
                        UpdateLiveTile(pinnedTile, aLocation);
                    }
                    else
                    {
                        UpdateDeadTile(pinnedTile, aLocation);
                    }
                }
                catch (Exception)
                {
                    /* No big deal, we have enough updating happening. */
                }
            }
        }

        /// <summary>
        /// Exceptions here are not caught, unlike in Update, so a failure while building or
        /// applying the tile data reaches the caller.
        /// </summary>
        public void UpdateTile(LocationModel location, bool isLiveTileEnabled)
        {
            var aPinnedTile = GetPinnedTile(location.LocationId);
            if (aPinnedTile == null)
            {
                return;
            }
            if (isLiveTileEnabled)
            {
                UpdateLiveTile(aPinnedTile, location);
            }
            else
            {
                UpdateDeadTile(aPinnedTile, location);
            }
        }

        /// <summary>
        /// Removing first means Find in StartPeriodicAgent normally returns null, so a fresh task
        /// is added instead of an existing disabled one being left in place.
        /// </summary>
        public void ResetPeriodicAgent()
        {
            StopPeriodicAgent();
            StartPeriodicAgent();
        }

        public void StartPeriodicAgent()
        {
            // Three cases follow: with no task yet, one is added; an enabled task is removed and
            // added again; a task that exists but is disabled is left alone and nothing is added.
            var unused = ScheduledActionService.Find(LiveTilePeriodicTaskName) as ResourceIntensiveTask;
            if (unused != null)
            {
                if (unused.IsEnabled)
                {
                    StopPeriodicAgent();
                }
                else
                {
                    return;
                }
            }

            unused = new ResourceIntensiveTask(LiveTilePeriodicTaskName)
            {
                Description = PeriodicTaskDescription
            };

            try
            {
                // Add can throw InvalidOperationException, for example when background agents are
                // turned off for the app; both catches return with no task scheduled and no signal
                // to the caller.
                ScheduledActionService.Add(unused);
            }
            catch (InvalidOperationException)
            {
                return;
            }
            catch (Exception)
            {

            }
        }

        public void StopPeriodicAgent()
        {
            try
            {
                // Remove throws when no task of this name exists; that case is treated as already
                // stopped.
                ScheduledActionService.Remove(LiveTilePeriodicTaskName);
            }
            catch (Exception)
            {
                return;
            }
        }

        public void UpdateLiveTile(ShellTile pinnedTile, LocationModel location)
        {
            // Reads _settings, so SetSettings or a SettingsLoadedMessage must come before any live
            // update.
            var aLanguageIsoCode = _settings.Language.IsoCode;
            var aLocationId = location.LocationId;
            var aNickname = location.Nickname;
            var aCountryCode = location.CountryCode;
            var aAdminCode = location.AdminCode;
            var aIsMetric = _settings.UnitType == UnitsType.Metric;
            // Version compares component by component: 8.0.10521 has minor 0 and keeps the plain
            // images, while 8.10.14219 has minor 10 and gets the tb variants.
            var aDeviceOsVersion = Environment.OSVersion.Version;
            // 8.10 and every later version pick the "tb" tall-font images.
            var useTallFont = aDeviceOsVersion >= new Version(8, 10);

            // Each image URL has the form base/lang/kind/id/country/admin/nickname/isMetric, with
            // the bool written as True or False. The nickname is escaped, so a slash, '?' or '#' in
            // it stays inside its segment; the back of the tile shows it as it is.
            var aEscapedNickname = Uri.EscapeDataString(aNickname);
            // With language "en", id "123", country "US", admin "CA", nickname "My Home" and
            // imperial units, the small image URL is the base followed by
            // /en/smallcurrent/123/US/CA/My%20Home/False. The empty titles and zero count keep
            // text and badge off the faces so only the images show.
            var flipTileData = new FlipTileData
            {
                Title = "",
                BackTitle = "",
                Count = 0,
                SmallBackgroundImage = new Uri(string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}/{7}", LiveTileServiceBaseUrl,
                    aLanguageIsoCode,
                    "smallcurrent",
                    aLocationId, aCountryCode, aAdminCode, aEscapedNickname,
                    aIsMetric)),
                BackContent = GetTileTitleShortened(aNickname, 12),
                BackgroundImage = new Uri(string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}/{7}", LiveTileServiceBaseUrl,
                    aLanguageIsoCode,
                    useTallFont ? "mediumCurrenttb" : "mediumCurrent",
                    aLocationId, aCountryCode, aAdminCode, aEscapedNickname,
                    aIsMetric)),
                BackBackgroundImage = new Uri(string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}/{7}", LiveTileServiceBaseUrl,
                    aLanguageIsoCode,
                    useTallFont ? "mediumForecasttb" : "mediumForecast",
                    aLocationId, aCountryCode, aAdminCode, aEscapedNickname,
                    aIsMetric)),
                WideBackContent = GetTileTitleShortened(aNickname, 21),
                WideBackgroundImage = new Uri(string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}/{7}", LiveTileServiceBaseUrl,
                    aLanguageIsoCode,
                    useTallFont ? "wideCurrenttb" : "wideCurrent",
                    aLocationId, aCountryCode, aAdminCode, aEscapedNickname,
                    aIsMetric)),
                WideBackBackgroundImage = new Uri(string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}/{7}", LiveTileServiceBaseUrl,
                    aLanguageIsoCode,
                    useTallFont ? "wideForecasttb" : "wideForecast",
                    aLocationId, aCountryCode, aAdminCode, aEscapedNickname,
                    aIsMetric))
            };

            pinnedTile.Update(flipTileData);
        }

        public void UpdateDeadTile(ShellTile pinnedTile, LocationModel location)
        {
            // The clearing payload goes first so that the second update, which sets only some
            // fields, does not keep back content, titles or counts left by a live update.
            var flipTileData = new FlipTileData(EmptyTileXml.Replace("[Tile ID]", location.LocationId));
            pinnedTile.Update(flipTileData);
            // Small, medium and wide images are read from isostore:/Shared/ShellContent, named by
            // location id with _small, _medium and _large suffixes; the back faces reuse the front
            // images.
            flipTileData = new FlipTileData
            {
                Title = "GarroTo.com",
                SmallBackgroundImage = new Uri("isostore:/Shared/ShellContent/" + location.LocationId + "_small.jpg", UriKind.Absolute),
                BackgroundImage = new Uri("isostore:/Shared/ShellContent/" + location.LocationId + "_medium.jpg", UriKind.Absolute),
                BackBackgroundImage = new Uri("isostore:/Shared/ShellContent/" + location.LocationId + "_medium.jpg", UriKind.Absolute),
                WideBackgroundImage = new Uri("isostore:/Shared/ShellContent/" + location.LocationId + "_large.jpg", UriKind.Absolute),
                WideBackBackgroundImage = new Uri("isostore:/Shared/ShellContent/" + location.LocationId + "_large.jpg", UriKind.Absolute)
            };

            pinnedTile.Update(flipTileData);
        }

        /// <summary>
        /// Includes the primary app tile, whose navigation URI is "/", as well as every pinned
        /// location tile.
        /// </summary>
        private List<ShellTile> GetPinnedTiles()
        {
            return ShellTile.ActiveTiles.ToList();
        }

        /// <summary>
        /// Returns null when no tile matches; the text after "locationId=" must equal locationId
        /// exactly.
        /// </summary>
        private ShellTile GetPinnedTile(string locationId)
        {
            return
                ShellTile.ActiveTiles.FirstOrDefault(
                    x => GetLocationIdFromNavigationUri(x.NavigationUri.ToString()) == locationId);
        }

        private async Task<LocationModel> GetPinnedTileLocation(ShellTile pinnedTile)
        {
            var aNavigationUri = pinnedTile.NavigationUri.ToString();
            LocationModel aLocation;
            // "/" is the primary app tile, which carries no location id and shows either the home
            // or the current location.
            if (aNavigationUri == "/")
            {
                // Unless both GPS and follow-me are on, the first saved location flagged Home or
                // Current is used; the result is null when none is flagged.
                if (!_settings.IsGpsEnabled || !_settings.IsFollowMeEnabled)
                {
                    var aSavedLocation = _savedLocations.FirstOrDefault(location => 
                        location.LocationType.HasFlag(LocationModelType.Home) ||
                        location.LocationType.HasFlag(LocationModelType.Current));
                    aLocation = aSavedLocation;
                }
                else
                {
                    var cancellationTokenSource = new CancellationTokenSource();
                    var cancellationToken = cancellationTokenSource.Token;
                    var geolocator = new global::Windows.Devices.Geolocation.Geolocator
                    {
                        
                    };
                    // A GPS failure throws out of this method; Update catches it and skips only
                    // this tile.
                    var position = await geolocator.GetGeopositionAsync().AsTask(cancellationToken);
                    var latitude = position.Coordinate.Latitude;
                    var longitude = position.Coordinate.Longitude;
                    var locationDataService = new LocationDataService();
                    locationDataService.SetLanguageCode(this._settings.Language.IsoCode);
                    var locations = await locationDataService.GetLocationsByLatLon(latitude, longitude);
                    // Only an unambiguous result is used; zero or several matches give null, and
                    // the tile is then skipped.
                    aLocation = locations.Count == 1 ? locations[0] : null;
                }
            }
            else
            {
                var locationId = GetLocationIdFromNavigationUri(aNavigationUri);
                aLocation = _savedLocations.FirstOrDefault(location => location.LocationId == locationId);
            }
            return aLocation;
        }

        private static string GetLocationIdFromNavigationUri(string navigationUri)
        {
            // IndexOf gives -1 when the marker is absent, so aIndex becomes 10; the primary tile's
            // "/" is shorter than that and yields "". With the marker at the very end, aIndex
            // equals the length and the result is also "".
            var aIndex = navigationUri.IndexOf("locationId=", StringComparison.Ordinal) + "locationId=".Length;
            if (aIndex > navigationUri.Length)
            {
                return "";
            }
            var aLength = navigationUri.Length - aIndex;
            var aLocationId = navigationUri.Substring(aIndex, aLength);
            return aLocationId;
        }

        private void CreateStaticTile(LocationModel location)
        {
            // The nickname is the front title only until an update replaces the tile data; live
            // updates set Title to empty.
            var aPinnedTileData = new StandardTileData
            {
                Title = location.Nickname,
                BackTitle = null,
                BackgroundImage = _defaultSecondaryTile,
                BackBackgroundImage = null
            };

            // The id follows locationId= as the last parameter, which is what
            // GetLocationIdFromNavigationUri and the tile lookups depend on.
            var aUri = new Uri("/Views/MainPage.xaml?locationId=" + location.LocationId, UriKind.Relative);

            ShellTile.Create(aUri, aPinnedTileData);
        }

        /// <summary>
        /// Returns a string that is truncated so that it doesn't overflow the tile.
        /// If it is truncated, it will add '...' to the end of the string.
        /// </summary>
        /// <param name="displayName">The string to be truncated</param>
        /// <param name="maxLength">The maximum length of the string after truncation</param>
        /// <returns>The truncated string.</returns>
        protected string GetTileTitleShortened(string displayName, int maxLength = 12)
        {
            // The default of 12 is the length used for the medium back content; the wide back
            // content passes 21.
            var aTitle = TruncateString(displayName, maxLength);
            return aTitle;
        }
        /// <summary>
        /// Removes characters from the end of a string until it fits the requested length.  If it truncates
        /// text, adds an elipsis at the end.
        /// </summary>
        /// <param name="text">The text to shorten</param>
        /// <param name="length">The maximum allowed length</param>
        /// <returns>The shortened string</returns>
        public string TruncateString(string text, int length)
        {
            // Text at or under the limit comes back unchanged, so "Home" with a limit of 12 is
            // returned as it is.
            if (text.Length <= length)
            {
                return text;
            }
            return text.Substring(0, length - 1) + "...";
        }
    }
}
