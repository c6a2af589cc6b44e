/*
 * Builds a weather lock-screen image and registers the background task that refreshes it. The
 * constructor subscribes to messenger broadcasts that fill the shared settings and location
 * fields, and HasLockScreenAccess and Update read those fields. Update fetches current conditions,
 * picks a background (a downloaded photo on OS 8.1 or later, otherwise a bundled JPEG), and draws
 * a header and the conditions onto it. It then saves the result to isolated storage under
 * alternating names and sets it as the lock screen. The icon maps turn a weather icon index into
 * the number used to pick a bundled background.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Scheduler;
using Windows.Phone.System.UserProfile;
using Image = System.Windows.Controls.Image;
using Matrix = System.Windows.Media.Matrix;
using Point = System.Windows.Point;
using WriteableBitmap = System.Windows.Media.Imaging.WriteableBitmap;
using System.Threading.Tasks;
using TextBlock = System.Windows.Controls.TextBlock;
using TranslateTransform = System.Windows.Media.TranslateTransform;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace GarroTo.Windows.Services.Phone
{
    /// <summary>
    /// Holds one TextBlock and one TranslateTransform that are reused across render calls, so each
    /// render keeps any property an earlier render set and did not reset.
    /// </summary>
    public class LockScreenService : ILockScreenService
    {
        private const int LockScreenWidth = 480;
        private const int LockScreenHeight = 800;
        private const string LockScreenBaseUrl = "http://lockscreen.example/w8api/phone8livetile";
        private const string LockScreenPeriodicTaskName = "task_lockscreen_alerts";
        private static string PeriodicTaskDescription { get { return "Receive Alert Notifications and update Live Tiles."; } }
        /// <summary>
        /// Each map has 45 entries, so valid indexes run from 0 to 44. An index outside that range
        /// throws IndexOutOfRangeException.
        /// </summary>
        private readonly int[] _uxIconCodeMapAllDay = new[]
        { 0, 1, 3, 5, 3, 1, 5, 7, 7, 0, 0, 9, 11, 11, 11, 13, 13, 13, 15, 19, 19, 21, 22, 22, 24, 24, 24, 0, 0, 17, 3, 3, 3, 2, 4, 4, 4, 2, 6, 12, 12, 14, 14, 20, 23 };
        private readonly int[] _uxIconCodeMapAllNight = new[]
        { 0, 0, 0, 0, 0, 0, 0, 8, 8, 0, 0, 10, 12, 0, 0, 14, 0, 0, 16, 20, 0, 0, 23, 0, 25, 25, 25, 0, 0, 18, 4, 4, 4, 2, 4, 4, 4, 2, 6, 12, 12, 14, 14, 20, 23 };
        private readonly int[] _uxIconCodeMap =
        { 0, 1, 3, 5, 3, 1, 5, 8, 8, 0, 0, 9, 12, 11, 11, 14, 13, 13, 15, 19, 19, 21, 22, 22, 24, 24, 24, 0, 0, 17, 3, 3, 3, 2, 4, 4, 4, 2, 6, 12, 12, 14, 14, 20, 23 };

        /// <summary>
        /// Null until a SettingsLoadedMessage arrives or SetSettings is called. HasLockScreenAccess
        /// and RenderCurrentConditionsToBitmap dereference it.
        /// </summary>
        private SettingsModel _settings;
        /// <summary>
        /// Set only by the ActiveLocationMessage handler. Update and RenderHeaderToBitmap read it,
        /// so a location must have been broadcast before Update runs.
        /// </summary>
        private LocationModel _homeLocation;
        private SolidColorBrush _foregroundBrush;
        private System.Windows.Media.FontFamily _foregroundFontFamilyBlack;
        private TextBlock _textBlock;
        private TranslateTransform _translateTransform;

        public LockScreenService()
        {
            // Both registrations fill fields that later calls depend on, so they are made once
            // when the service is created.
            Messenger.Default.Register<SettingsLoadedMessage>(this, OnSettingsLoadedMessageReceived);
            Messenger.Default.Register<ActiveLocationMessage>(this, OnActiveLocationMessageReceived);
        }

        private void OnSettingsLoadedMessageReceived(SettingsLoadedMessage settingsLoadedMessage)
        {
            _settings = settingsLoadedMessage.Settings;
        }

        private void OnActiveLocationMessageReceived(ActiveLocationMessage activeLocationMessage)
        {
            this._homeLocation = activeLocationMessage.ActiveLocation;
        }

        public void SetSettings(SettingsModel settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// The checks run in order: an existing grant from the OS wins, then the stored enabled
        /// flag. The system prompt is shown only on the first-prompt flag, and all other cases
        /// return false.
        /// </summary>
        public async Task<bool> HasLockScreenAccess()
        {
            try
            {
                if (LockScreenManager.IsProvidedByCurrentApplication)
                {
                    return true;
                }
                else if (_settings.IsLockScreenEnabled)
                {
                    return true;
                }
                else if (_settings.IsFirstLockScreenPrompt)
                {
                    // Broadcasts that the prompt is being shown before the system dialog is
                    // awaited.
                    Messenger.Default.Send(new LockScreenPromptMessage()
                    {
                        PromptShown = true
                    });

                    LockScreenRequestResult result = await LockScreenManager.RequestAccessAsync();

                    return result == LockScreenRequestResult.Granted;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Any failure returns false, including a NullReferenceException when no settings
                // have been received.
                return false;
            }
        }

        /// <summary>
        /// Conditions are requested for the location held in _homeLocation. Each step awaits in
        /// turn, and the finished JPEG replaces the lock screen only at the end.
        /// </summary>
        public async void Update(LocationModel location)
        {
            WeatherDataService weatherDataService = new WeatherDataService();
            var weatherData = await weatherDataService.GetCurrentConditionsAsync(_homeLocation.LocationId, false, true, WeatherUnitTypes.Inches);

            // Creates a new background image
            WriteableBitmap bitmap;
            Uri file;

            // Version 8.10 corresponds to OS 8.1. On 8.1 and later the current-conditions photo is
            // downloaded and decoded straight to 480x800.
            if (Environment.OSVersion.Version >= new Version(8, 10))
            {
                HttpClient httpClient = new HttpClient();
                Uri uri = new Uri(weatherData.PhotoUrl);
                byte[] fileBytes = await httpClient.GetByteArrayAsync(uri);
                MemoryStream ms = new MemoryStream(fileBytes);

                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.DecodePixelHeight = LockScreenHeight;
                bitmapImage.DecodePixelWidth = LockScreenWidth;
                bitmapImage.SetSource(ms);

                bitmap = new WriteableBitmap(bitmapImage);
                bitmap.Invalidate();
            }
            else
            {
                // Uses icon index 1 as daytime. The day map gives 1, which is nonzero, so the file
                // name formats as "01.jpg" through the D2 specifier.
                var icon = ToUxIconCode(1, true);

                file = new Uri(String.Format("Assets/Lock/Backgrounds/WVGA/{0:D2}.jpg", icon), UriKind.RelativeOrAbsolute);
                bitmap = new WriteableBitmap(LockScreenWidth, LockScreenHeight);
                bitmap.LoadJpeg(Application.GetResourceStream(file).Stream);

                bitmap.Invalidate();
            }

            // Setup drawing resources
            _foregroundBrush = new SolidColorBrush(Colors.White);
            // Stored in fields so that RenderHeaderToBitmap and RenderCurrentConditionsToBitmap
            // draw with the same brush and font.
            _foregroundFontFamilyBlack = new System.Windows.Media.FontFamily("Segoe WP Light");

            // Render all controls to the new background image
            _textBlock = new TextBlock();

            // _textBlock must be created before this call, because both render methods write into
            // it.
            RenderControlsToBitmap(weatherData, bitmap);

            bitmap.Invalidate();

            // Save image to IsolatedStorage and Update Lock Screen
            string imageName = GetCurrentImageFileName();

            using (var isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = isolatedStorageFile.CreateFile(imageName))
            {
                // Orientation 0 and JPEG quality 80 at the full lock-screen size.
                bitmap.SaveJpeg(stream, LockScreenWidth, LockScreenHeight, 0, 80);
                stream.Close();
            }

            file = new System.Uri(string.Format("ms-appdata:///local/{0}", imageName), UriKind.Absolute);

            try
            {
                // Failures setting the image are swallowed, so the saved file stays in storage
                // even when the lock screen is not changed.
                LockScreen.SetImageUri(file);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes any scheduled task first, so StartPeriodicAgent sees no old task and always goes
        /// on to add a new one.
        /// </summary>
        public void ResetPeriodicAgent()
        {
            StopPeriodicAgent();
            StartPeriodicAgent();
        }

        /// <summary>
        /// Remove throws when no task with this name exists, and that case is ignored here.
        /// </summary>
        public void StopPeriodicAgent()
        {
            try
            {
                ScheduledActionService.Remove(LockScreenPeriodicTaskName);
            }
            catch (Exception e)
            {
            }
        }

        public void StartPeriodicAgent()
        {
            // An enabled task is removed and then re-added. A task that exists but is disabled
            // makes the method return without adding one.
            PeriodicTask oldTask = ScheduledActionService.Find(LockScreenPeriodicTaskName) as PeriodicTask;

            if (oldTask != null)
            {
                if (oldTask.IsEnabled)
                {
                    StopPeriodicAgent();
                }
                else
                {
                    return;
                }
            }

            PeriodicTask task = new PeriodicTask(LockScreenPeriodicTaskName)
            {
                Description = PeriodicTaskDescription
            };

            try
            {
                // Add failures, such as the OS refusing background agents, are swallowed, so the
                // caller learns nothing of them.
                ScheduledActionService.Add(task);
            }
            catch (InvalidOperationException ee)
            {
            }
            catch (Exception e)
            {
            }
        }

        public int ToUxIconCode(int weatherIconCode, bool isDaylight)
        {
            // Picks the day or night map. A zero result means that map has no entry, so the
            // general map is used instead. For example, index 1 at night gives 0 from the night
            // map, then 1 from the general map.
            int code = isDaylight ? ToDaytimeUxIconCode(weatherIconCode) : ToOvernightUxIconCode(weatherIconCode);

            return code == 0 ? ToUxIconCode(weatherIconCode) : code;
        }

        public int ToUxIconCode(int weatherIconCode)
        {
            return _uxIconCodeMap[weatherIconCode];
        }

        public int ToDaytimeUxIconCode(int weatherIconCode)
        {
            return _uxIconCodeMapAllDay[weatherIconCode];
        }

        public int ToOvernightUxIconCode(int weatherIconCode)
        {
            return _uxIconCodeMapAllNight[weatherIconCode];
        }

        /// <summary>
        /// Returns B only when the current lock-screen URI ends in "_A.jpg", and A otherwise,
        /// including when there is no current image or reading it fails. The name returned
        /// therefore never matches the image now set, so Update does not overwrite the file on
        /// display.
        /// </summary>
        private static string GetCurrentImageFileName()
        {
            Uri currentUri = null;

            try
            {
                currentUri = LockScreen.GetImageUri();
            }
            catch (Exception)
            {
            }

            // Use B if the current image is A, otherwise use A.
            string imageName = (currentUri == null || !currentUri.ToString().EndsWith("_A.jpg")) ? "LiveLockBackground_A.jpg" : "LiveLockBackground_B.jpg";

            return imageName;
        }

        /// <summary>
        /// The defaults apply to every scale factor except 150 and 160, which get their own gutter
        /// and vertical offsets. The header must render first, because it creates the
        /// _translateTransform that the conditions renderer reuses.
        /// </summary>
        private void RenderControlsToBitmap(CurrentConditionsModel weatherData, WriteableBitmap bitmap)
        {
            int horizontalGutter = 24;
            int headerVerticalOffset = 52;
            int currentConditionsVerticalOffset = 108;

            switch (Application.Current.Host.Content.ScaleFactor)
            {
                case 150:
                    horizontalGutter = 37;
                    headerVerticalOffset = 52;
                    currentConditionsVerticalOffset = 93;
                    break;
                case 160:
                    horizontalGutter = 25;
                    headerVerticalOffset = 62;
                    currentConditionsVerticalOffset = 106;
                    break;
            }

            RenderHeaderToBitmap(bitmap, headerVerticalOffset, horizontalGutter);
            RenderCurrentConditionsToBitmap(weatherData, bitmap, currentConditionsVerticalOffset, horizontalGutter);
        }

        private void RenderHeaderToBitmap(WriteableBitmap bitmap, int verticalOffset, int horizontalGutter = 25)
        {
            // With the default gutter of 25 this gives 430 pixels of text width.
            int contentWidth = LockScreenWidth - (horizontalGutter * 2);
            int offset = verticalOffset;

            _translateTransform = new TranslateTransform { X = 0, Y = 0 };

            //draw a rectangle for the accent color, draw it only if the OS is 8.1 or higher, on a 7.8 phone the PhoneAccentColor will cause a crash.
            if (Environment.OSVersion.Version >= new Version(8, 10))
            { 
                var accentColor = (Color)System.Windows.Application.Current.Resources["PhoneAccentColor"];
                // Alpha 128 draws the accent band at about half opacity over the top 250 pixels of
                // the background.
                accentColor.A = 128;

                var rectangle = new Rectangle { Fill = new SolidColorBrush(accentColor), Width = 480, Height = 250 };

                bitmap.Render(rectangle, _translateTransform);
            }

            // Logo
            Image image = new Image() { Source = new BitmapImage(new Uri("/Assets/Lock/CALVENEX_logo_lockscreen.png", UriKind.RelativeOrAbsolute)), Width = 235, Height = 26 };

            // The logo is drawn at the header offset, and the location name 25 pixels below it.
            _translateTransform.X = horizontalGutter;
            _translateTransform.Y = offset;
            bitmap.Render(image, _translateTransform);

            
            // Location name
            _textBlock.Text = _homeLocation.DisplayName;
            _textBlock.Width = contentWidth;
            // TextTrimming and FontFamily are set only here and stay on the shared TextBlock for
            // the conditions text.
            _textBlock.TextTrimming = TextTrimming.WordEllipsis;
            _textBlock.FontSize = 24;
            _textBlock.Foreground = _foregroundBrush;
            _textBlock.FontFamily = _foregroundFontFamilyBlack;

            offset += 25;

            _translateTransform.X = horizontalGutter;
            _translateTransform.Y = offset;
            bitmap.Render(_textBlock, _translateTransform);
        }

        private void RenderCurrentConditionsToBitmap(CurrentConditionsModel weatherData, WriteableBitmap bitmap, int verticalOffset, int horizontalGutter = 25)
        {
            // With no conditions the image keeps only its header.
            if (weatherData == null)
            {
                return;
            }

            int contentWidth = LockScreenWidth - (horizontalGutter * 2);
            int xOffset1 = 115;
            int xOffset2 = 215;
            int offset = verticalOffset;

            // Metric moves both right-hand columns 15 pixels, from 115 and 215 to 130 and 230.
            if (_settings.UnitType == UnitsType.Metric)
            {
                xOffset1 += 15;
                xOffset2 += 15;
            }

            // Current Temperature
            _textBlock.Text = weatherData.Temperature + "°";
            _textBlock.Width = contentWidth;
            _textBlock.FontSize = 68;
            _textBlock.Foreground = _foregroundBrush;

            offset += 16;

            _translateTransform.X = horizontalGutter;
            // With the default offset of 108, offset becomes 124. The large temperature is drawn
            // at Y 102, the RealFeel row at 124, and the short phrase at 153.
            _translateTransform.Y = offset - 22;
            bitmap.Render(_textBlock, _translateTransform);

            // A temperature string longer than four characters, such as "-12.5", pushes both
            // columns another 20 pixels right to clear the wider number.
            if (weatherData.Temperature.Length > 4)
            {
                xOffset1 += 20;
                xOffset2 += 20;
            }

            // RealFeel™ Label
            _textBlock.Text = "RealFeel®:";
            _textBlock.FontSize = 21;

            _translateTransform.X = horizontalGutter + xOffset1;
            _translateTransform.Y = offset;
            bitmap.Render(_textBlock, _translateTransform);

            // RealFeel Temperature
            _textBlock.Text = weatherData.RealFeelTemperature + "°";
            _textBlock.FontSize = 21;
            // Bold remains set on the shared TextBlock, so the short phrase below is also drawn
            // bold.
            _textBlock.FontWeight = FontWeights.Bold;

            _translateTransform.X = horizontalGutter + xOffset2;
            _translateTransform.Y = offset;
            bitmap.Render(_textBlock, _translateTransform);

            offset += 32;

            // Short Phrase
            _textBlock.Text = weatherData.ShortPhrase;
            _textBlock.FontSize = 21;

            _translateTransform.X = horizontalGutter + xOffset1;
            _translateTransform.Y = offset - 3;
            bitmap.Render(_textBlock, _translateTransform);
        }
    }
}
