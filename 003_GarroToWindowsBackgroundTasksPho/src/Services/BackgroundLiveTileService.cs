/*
 * Refreshes each pinned live tile that matches a location with flip-tile images built from a
 * remote tile generator. ScheduledAgent fills the fields through the Set methods, then calls
 * Update, which matches each tile to a location and rewrites its content. The home tile, with
 * navigation URI "/", follows the GPS location when GPS is enabled and known, and otherwise the
 * first favorite; other tiles are matched by the locationId in their URI. Tiles with no matching
 * location are left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using Microsoft.Phone.Shell;
using Newtonsoft.Json;

namespace GarroTo.Windows.BackgroundTasks.Phone.Services
{
    public class BackgroundLiveTileService
    {
        /// <summary>
        /// Image URLs take the form
        /// base/language/tileKind/locationId/country/admin/nickname/metric; for example en-us,
        /// smallcurrent, id 42, US, NY, nickname "My Home" and metric off give
        /// .../en-us/smallcurrent/42/US/NY/My%20Home/False.
        /// </summary>
        private const string LiveTileServiceBaseUrl = "http://tilegen.example/w8api/phone8livetile";

        private string _languageIsoCode;
        private bool _isMetric;
        private bool _isGpsEnabled;
        private ObservableCollection<LocationModel> _locations;
        private LocationModel _currentGpsLocation;
        private LocationDataService _locationDataService;

        /// <summary>
        /// Returns false only when no tiles are pinned, and true otherwise, even if every tile was
        /// skipped.
        /// </summary>
        public bool Update()
        {
            var pinnedTiles = GetPinnedTiles();

            if (pinnedTiles.Count == 0)
            {
                return false;
            }
            
            foreach (var pinnedTile in pinnedTiles)
            {
                var location = GetPinnedTileLocation(pinnedTile);
                if (location == null)
                {
                    continue;
                }
                
                UpdateLiveTile(pinnedTile, location);
            }

            return true;
        }

        private List<ShellTile> GetPinnedTiles()
        {
            // Copies ActiveTiles into a list, so the loop in Update works on that copy.
            return ShellTile.ActiveTiles.ToList();
        }

        private LocationModel GetPinnedTileLocation(ShellTile pinnedTile)
        {
            var pinnedTileNavigationUriAsString = pinnedTile.NavigationUri.ToString();

            //  is the home location
            if (pinnedTileNavigationUriAsString == "/")
            {
                // The GPS location is used only when the GPS setting is on and the agent resolved
                // a single match.
                if (_isGpsEnabled && _currentGpsLocation != null)
                {
                    return _currentGpsLocation;
                }

                // Returns the first location with the favorite flag set; if none has it, the loop
                // falls through to the id lookup.
                foreach (var location in _locations.Where(location => ((location.LocationType & LocationType.FavoriteLocation) != 0)))
                {
                    return location;
                }
            }

            // The home tile has no locationId, so this yields an empty id, matching only a
            // location stored with an empty id; otherwise null, and Update skips the tile.
            var locationId = GetLocationIdFromNavigationUri(pinnedTileNavigationUriAsString);

            return _locations.FirstOrDefault(location => location.LocationId == locationId);
        }

        private void UpdateLiveTile(ShellTile pinnedTile, LocationModel location)
        {
            var languageCode = _languageIsoCode;

            var locationId = location.LocationId;
            var locationNickname = location.Nickname;
            // The image URLs take the nickname escaped, so a slash, '?' or '#' in it stays inside
            // its segment; the back of the tile shows it as it is.
            var escapedNickname = Uri.EscapeDataString(locationNickname);
            var locationCountryCode = location.CountryCode;
            var locationAdminCode = location.AdminCode;

            var useMetric = _isMetric;

            // Version 8.10 or later picks the tile kinds ending in "tb"; for instance, 8.0.10501
            // is below and gets the plain kinds, while 8.10.12393 gets the "tb" kinds.
            var isIsOsSupported = Environment.OSVersion.Version >= new Version(8, 10);

            // Empty titles and a zero count clear the front text and the badge, so the generated
            // images carry the content; the back text is the raw nickname cut to 12 characters for
            // medium tiles and 21 for wide ones.
            FlipTileData data = new FlipTileData
            {
                Title = "",
                BackTitle = "",
                Count = 0,
                SmallBackgroundImage = new Uri(string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}/{7}", LiveTileServiceBaseUrl, languageCode, "smallcurrent", locationId, locationCountryCode, locationAdminCode, escapedNickname, useMetric)),
                BackContent = GetTileTitleShortened(locationNickname, 12),
                BackgroundImage = new Uri(string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}/{7}", LiveTileServiceBaseUrl, languageCode, (isIsOsSupported ? "mediumCurrenttb" : "mediumCurrent"), locationId, locationCountryCode, locationAdminCode, escapedNickname, useMetric)),
                BackBackgroundImage = new Uri(string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}/{7}", LiveTileServiceBaseUrl, languageCode, (isIsOsSupported ? "mediumForecasttb" : "mediumForecast"), locationId, locationCountryCode, locationAdminCode, escapedNickname, useMetric)),
                WideBackContent = GetTileTitleShortened(locationNickname, 21),
                WideBackgroundImage = new Uri(string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}/{7}", LiveTileServiceBaseUrl, languageCode, (isIsOsSupported ? "wideCurrenttb" : "wideCurrent"), locationId, locationCountryCode, locationAdminCode, escapedNickname, useMetric)),
                WideBackBackgroundImage = new Uri(string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}/{7}", LiveTileServiceBaseUrl, languageCode, (isIsOsSupported ? "wideForecasttb" : "wideForecast"), locationId, locationCountryCode, locationAdminCode, escapedNickname, useMetric)),
            };

            pinnedTile.Update(data);
        }

        /// <summary>
        /// Takes everything after the first "locationId=" to the end of the string, so
        /// "/MainPage.xaml?locationId=42&amp;tab=1" yields "42&amp;tab=1".
        /// </summary>
        private string GetLocationIdFromNavigationUri(string navigationUri)
        {
            var indexOfLocationIdKey = navigationUri.IndexOf("locationId=", StringComparison.Ordinal);
            // This is computed before the check; when the key is absent, IndexOf gives -1, and the
            // first test in the condition catches that.
            var indexOfLocationId = indexOfLocationIdKey + ("locationId=".Length);

            if (indexOfLocationIdKey < 0 || indexOfLocationId > navigationUri.Length)
            {
                // return empty if no location id found
                return "";
            }

            var subStartLength = navigationUri.Length - indexOfLocationId;

            return navigationUri.Substring(indexOfLocationId, subStartLength);
        }

        protected string GetTileTitleShortened(string displayName, int maxLength = 12)
        {
            var tileTitle = TruncateString(displayName, maxLength);

            return tileTitle;
        }

        /// <summary>
        /// Strings up to the given length are returned whole; longer ones keep length - 1
        /// characters plus "...", so "San Francisco Bay" with 12 becomes "San Francis...", which is
        /// 14 characters.
        /// </summary>
        public string TruncateString(string text, int length)
        {
            if (text.Length <= length) return text;
            return text.Substring(0, length - 1) + "...";
        }

        /// <summary>
        /// Update reads _locations during tile matching, so SetLocations must be called before
        /// Update; a null list throws once a tile needs matching.
        /// </summary>
        public void SetLocations(ObservableCollection<LocationModel> locations)
        {
            _locations = locations;
        }

        public void SetCurrentGpsLocation(LocationModel currentGpsLocation)
        {
            _currentGpsLocation = currentGpsLocation;
        }

        public void SetLanguageIsoCode(string isoCode)
        {
            _languageIsoCode = isoCode;
        }

        public void SetIsMetric(bool isMetric)
        {
            _isMetric = isMetric;
        }

        public void SetIsGpsEnabled(bool isGpsEnabled)
        {
            _isGpsEnabled = isGpsEnabled;
        }
    }
}
