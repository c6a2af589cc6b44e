/*
 * Fetches a ready-made lock screen image from a remote tile service and installs it as the phone's
 * lock screen background. SetSettings and SetHomeLocation must be called before Update, because
 * Update builds the request from both fields and would fail on null. Update downloads the bytes
 * and decodes them at 480 by 800. It then saves a JPEG into isolated storage under one of two
 * alternating names from GetCurrentImageFileName and points the lock screen at that local file.
 */
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using Microsoft.Phone.Shell;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Windows.Phone.System.UserProfile;

namespace GarroTo.Windows.BackgroundTasks.Phone.Services
{
    public class BackgroundLockScreenAzureService
    {
        private const int LockScreenWidth = 480;
        private const int LockScreenHeight = 800;
        private const string LockScreenBaseUrl = "http://tilegen.example/w8api/phone8livetile";

        private SettingsModel _settings;
        private LocationModel _homeLocation;

        public async Task<bool> Update()
        {
            var countryCode = _homeLocation.CountryCode;
            var regionCode = _homeLocation.AdminCode;
            // Only the Metric unit type counts as metric; any other unit value sends False.
            var isMetric = _settings.UnitType == UnitsType.Metric;

            using var http = new HttpClient();
            // The display name is escaped, so a slash, '?' or '#' in it stays inside its segment;
            // the codes are joined as they are. The last segment is the bool rendered as "True" or
            // "False".
            var uri = new Uri(LockScreenBaseUrl + "/" + _settings.Language.IsoCode + "/photolockscreen/" + _homeLocation.LocationId + "/" + countryCode + "/" + regionCode + "/" + Uri.EscapeDataString(_homeLocation.DisplayName) + "/" + isMetric);
            // A download failure propagates to the caller before any file is written or the lock
            // screen is touched.
            var bytes = await http.GetByteArrayAsync(uri);
            var stream = new MemoryStream(bytes);
            var bitmap = new BitmapImage();
            // The decode size is set before SetSource so the image is decoded directly at lock
            // screen dimensions.
            bitmap.DecodePixelHeight = LockScreenHeight;
            bitmap.DecodePixelWidth = LockScreenWidth;
            bitmap.SetSource(stream);

            var wbBmp = new WriteableBitmap(bitmap);
            wbBmp.Invalidate();

            var filename = GetCurrentImageFileName();

            using (var storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var fileStream = storage.CreateFile(filename))
                {
#pragma warning disable 618
                    // Writes at 480 by 800 with orientation 0 and JPEG quality 80; CreateFile
                    // replaces an existing file of the same name.
                    wbBmp.SaveJpeg(fileStream, LockScreenWidth, LockScreenHeight, 0, 80);
#pragma warning restore 618
                    fileStream.Close();
                }
            }

            var localUri = new Uri(string.Format("ms-appdata:///local/{0}", filename), UriKind.Absolute);

            // A failure to set the image is ignored, so Update returns true once the file is
            // saved, whether or not the lock screen changed.
            try
            {
                LockScreen.SetImageUri(localUri);
            }
            catch
            {
            }

            return true;
        }

        public void SetSettings(SettingsModel settings)
        {
            _settings = settings;
        }

        public void SetHomeLocation(LocationModel homeLocation)
        {
            _homeLocation = homeLocation;
        }

        private static string GetCurrentImageFileName()
        {
            Uri imageUri = null;

            try
            {
                imageUri = LockScreen.GetImageUri();
            }
            catch (Exception)
            {
                // This occurs when application doesn't have lock screen permissions.
            }

            // If the current lock image URI ends in _A.jpg the new file is _B. In every other
            // case, including a null URI after a caught failure, it is _A. So when the current
            // image is one of the two files, the other one is written.
            return imageUri != null && imageUri.ToString().EndsWith("_A.jpg") ? "LiveLockBackground_B.jpg" : "LiveLockBackground_A.jpg";
        }
    }
}
