/*
 * Keeps the phone lock screen image in step with the home location. Messenger callbacks cache the
 * loaded settings and the latest home location. Update builds a request URL from both, downloads
 * the image, saves it as a JPEG in isolated storage and points the lock screen at it.
 * HasLockScreenAccess decides whether to ask the user for lock screen provider rights. The start,
 * stop and reset methods manage one named periodic background task.
 */
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Scheduler;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Windows.Phone.System.UserProfile;

namespace GarroTo.Windows.Services.Phone
{
    public class LockScreenAzureService : ILockScreenService
    {
        /// <summary>
        /// Name under which the periodic task is found, added and removed; all three agent methods
        /// rely on it matching.
        /// </summary>
        private const string LockScreenPeriodicTaskName = "task_lockscreen_alerts";
        private static string PeriodicTaskDescription { get { return "Receive Alert Notifications and update Live Tiles."; } }
        /// <summary>
        /// Lock screen pixel size, used both to decode the downloaded image and to encode the saved
        /// JPEG.
        /// </summary>
        private const int LockScreenWidth = 480;
        private const int LockScreenHeight = 800;
        private const string LockScreenBaseUrl = "http://lockscreen-tiles.example/w8api/phone8livetile";

        /// <summary>
        /// Filled by the settings message or by SetSettings; until then it is null, and the methods
        /// that read it fall into their catch blocks.
        /// </summary>
        private SettingsModel _settings;
        private LocationModel _homeLocation;

        public LockScreenAzureService()
        {
            // Both subscriptions use the default messenger, so the cached fields stay null until
            // those messages are sent.
            Messenger.Default.Register<SettingsLoadedMessage>(this, OnSettingsLoadedMessageReceived);
            Messenger.Default.Register<ActiveLocationMessage>(this, OnActiveLocationMessageReceived);
        }

        void OnSettingsLoadedMessageReceived(SettingsLoadedMessage settingsLoadedMessage)
        {
            _settings = settingsLoadedMessage.Settings;
        }

        private void OnActiveLocationMessageReceived(ActiveLocationMessage activeLocationMessage)
        {
            // Non-home locations are ignored, so _homeLocation keeps the last location carrying
            // the Home flag.
            if (!activeLocationMessage.ActiveLocation.LocationType.HasFlag(Models.Types.LocationType.Home))
                return;

            _homeLocation = activeLocationMessage.ActiveLocation;
        }

        public async Task<bool> HasLockScreenAccess()
        {
            try
            {
                // Checks run in order: already the provider, then access recorded in settings,
                // then a prompt only on the first ask. Once IsFirstLockScreenPrompt is false and
                // access is not enabled, it returns false without asking.
                if (LockScreenManager.IsProvidedByCurrentApplication) return true;
                if (_settings.IsLockScreenEnabled) return true;
                else if (!_settings.IsFirstLockScreenPrompt) return false;

                // Announces the prompt before the system dialog is awaited, so listeners can
                // record that the first prompt was shown.
                Messenger.Default.Send<LockScreenPromptMessage>(new LockScreenPromptMessage { PromptShown = true });
                var result = await LockScreenManager.RequestAccessAsync();

                return result == LockScreenRequestResult.Granted;
            }
            catch(Exception)
            {

            }

            // Reached only after an exception, for example when _settings is still null and the
            // provider check failed.
            return false;
        }

        public async void Update(LocationModel location)
        {
            // Any failure in reading settings, downloading, decoding or saving ends the update
            // silently; as an async void method it reports nothing to callers.
            try
            {
                var countryCode = _homeLocation.CountryCode;
                var adminCode = _homeLocation.AdminCode;
                var isCelsiusSelected = _settings.UnitType == Models.Types.UnitsType.Celsius;

                var client = new HttpClient();
                // The display name is escaped, so a slash or reserved character in it stays inside
                // its segment. The last segment is the text form of the boolean.
                var uri = new Uri(LockScreenBaseUrl + "/" + _settings.Language.IsoCode + "/photolockscreen/" + _homeLocation.LocationId + "/" + countryCode + "/" + adminCode + "/" + Uri.EscapeDataString(_homeLocation.DisplayName) + "/" + isCelsiusSelected);

                // Get image from the uri
                var imageData = await client.GetByteArrayAsync(uri);
                MemoryStream imageStream = new MemoryStream(imageData);
                // Decoding at 480 by 800 keeps the bitmap at lock screen size before it is copied
                // into a WriteableBitmap.
                BitmapImage bitmapImage = new BitmapImage { DecodePixelHeight = LockScreenHeight, DecodePixelWidth = LockScreenWidth };
                bitmapImage.SetSource(imageStream);
                WriteableBitmap wb = new WriteableBitmap(bitmapImage);
                wb.Invalidate();
                // The file name alternates between two names, so the image currently on the lock
                // screen is not overwritten.
                var imageFileName = GetCurrentImageFileName();
                using (var iso = IsolatedStorageFile.GetUserStoreForApplication())
                using (var fileStream = iso.CreateFile(imageFileName))
                {
                    // Orientation 0 and JPEG quality 80 out of 100.
                    wb.SaveJpeg(fileStream, LockScreenWidth, LockScreenHeight, 0, 80);
                    fileStream.Close();
                }
                Uri isostoreUri = new Uri(string.Format("ms-appdata:///local/{0}", imageFileName), UriKind.Absolute);
                try
                {
                    // A failure here is swallowed on its own, leaving the new file saved but the
                    // previous image in place.
                    LockScreen.SetImageUri(isostoreUri);
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
        }

        public void ResetPeriodicAgent()
        {
            // Removing first means StartPeriodicAgent finds no task and registers a fresh one.
            StopPeriodicAgent();
            StartPeriodicAgent();
        }

        public void StartPeriodicAgent()
        {
            //First try to find the task previously created
            PeriodicTask periodicTask = ScheduledActionService.Find(LockScreenPeriodicTaskName) as PeriodicTask;

            // An enabled task is removed and recreated; a disabled one is left alone, so a task
            // that was switched off is not re-enabled here.
            if (periodicTask != null)
            {
                //Remove the old task if it's enabled
                if (periodicTask.IsEnabled)
                {
                    StopPeriodicAgent();
                }
                else //If it's not enabled then leave it as it is
                {
                    return;
                }
            }

            //Create a new periodic task
            periodicTask = new PeriodicTask(LockScreenPeriodicTaskName);
            periodicTask.Description = PeriodicTaskDescription;

            //Register it..
            try
            {
                // InvalidOperationException and any other exception from registration are ignored,
                // so this method does not throw from Add.
                ScheduledActionService.Add(periodicTask);
            }
            catch (InvalidOperationException)
            {
                //Already added, so just ignore
            }
            catch (Exception)
            {
            }
        }

        public void StopPeriodicAgent()
        {
            // Removing a task that does not exist throws; catching it lets stopping be called
            // whether or not the task exists.
            try
            {
                //Stop the current periodic task
                ScheduledActionService.Remove(LockScreenPeriodicTaskName);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets settings directly, as an alternative to waiting for the settings message.
        /// </summary>
        public void SetSettings(SettingsModel settings)
        {
            _settings = settings;
        }

        private static string GetCurrentImageFileName()
        {
            Uri targetUriToSet = null;
            try
            {
                targetUriToSet = LockScreen.GetImageUri();
            }
            catch (Exception)
            {

            }

            // Example: a current URI ending in _A.jpg yields LiveLockBackground_B.jpg; a URI
            // ending otherwise, or none because GetImageUri failed, yields
            // LiveLockBackground_A.jpg.
            return targetUriToSet != null && targetUriToSet.ToString().EndsWith("_A.jpg") ? "LiveLockBackground_B.jpg" : "LiveLockBackground_A.jpg";
        }
    }
}
