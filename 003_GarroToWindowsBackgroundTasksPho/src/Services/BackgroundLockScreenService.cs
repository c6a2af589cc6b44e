/*
 * Composes a weather lock screen image on the phone and installs it. Update fetches current
 * conditions through BackgroundWeatherDataService and takes a background either from the
 * conditions photo URL or from a bundled asset picked by icon code. It then draws a header and the
 * current conditions over that background with one shared TextBlock and TranslateTransform. The
 * result is saved as a JPEG in isolated storage under an alternating name and set as the lock
 * screen image. SetSettings and SetHomeLocation must be called before Update, because it and the
 * render methods read those fields.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Threading.Tasks;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using Microsoft.Phone.Shell;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using GarroTo.Windows.BackgroundTasks.Phone.Models;
using Windows.Phone.System.UserProfile;

namespace GarroTo.Windows.BackgroundTasks.Phone.Services
{
    public class BackgroundLockScreenService
    {
        private const int LockScreenWidth = 480;
        private const int LockScreenHeight = 800;

        private SettingsModel _settings;
        private LocationModel _homeLocation;
        private SolidColorBrush _foregroundBrush;
        private FontFamily _foregroundFontFamilyBlack;
        /// <summary>
        /// Created in Update and reused for every line of text. Properties left on it by one draw,
        /// such as font size, weight and trimming, carry into the next draw.
        /// </summary>
        private TextBlock _textBlock;
        /// <summary>
        /// Created by RenderHeaderToBitmap and then moved for every element, so the header must be
        /// drawn before the conditions.
        /// </summary>
        private TranslateTransform _translateTransform;

        public async Task<bool> Update()
        {
            var wds = new BackgroundWeatherDataService();
            // The data comes back in the user's language and units, matching the layout below.
            wds.SetLanguageCode(_settings.Language.IsoCode);
            wds.SetUnitsFlag(_settings.UnitType == UnitsType.Metric);
            // GetWeatherData either returns a filled model or throws, so a network or parse
            // failure ends Update without touching the lock screen.
            var weatherData = await wds.GetWeatherData(_homeLocation.LocationId);

            WriteableBitmap wbWeatherBackground;

            // 8.10 and above, 9.0 and 10.0 too, takes the photo path; older versions take the
            // bundled assets.
            if (System.Environment.OSVersion.Version >= new Version(8, 10))
            {
                using var http = new HttpClient();
                // PhotoUrl comes from a randomly chosen photo, so repeated runs can show different
                // backgrounds.
                var uri = new Uri(weatherData.PhotoUrl);
                var bytes = await http.GetByteArrayAsync(uri);
                var stream = new MemoryStream(bytes);
                var bitmap = new BitmapImage();
                bitmap.DecodePixelHeight = LockScreenHeight;
                bitmap.DecodePixelWidth = LockScreenWidth;
                bitmap.SetSource(stream);
                wbWeatherBackground = new WriteableBitmap(bitmap);
                wbWeatherBackground.Invalidate();
            }
            else
            {
                // Always uses the daytime mapping. For example, weather code 12 maps to 11 and
                // loads Assets/Lock/Backgrounds/WVGA/11.jpg, and code 7 loads 07.jpg because D2
                // pads to two digits.
                var backgroundIndex = ToUxIconCode(weatherData.WeatherCode, true);
                var backgroundUri = new Uri(string.Format("Assets/Lock/Backgrounds/WVGA/{0:D2}.jpg", backgroundIndex), UriKind.RelativeOrAbsolute);
                wbWeatherBackground = new WriteableBitmap(LockScreenWidth, LockScreenHeight);
                // LoadJpeg fills the 480 by 800 bitmap from the packaged resource stream.
                wbWeatherBackground.LoadJpeg(Application.GetResourceStream(backgroundUri).Stream);
                wbWeatherBackground.Invalidate();
            }

            // Set here because the render methods read these fields for every text block.
            _foregroundBrush = new SolidColorBrush(Colors.White);
            _foregroundFontFamilyBlack = new FontFamily("Segoe WP Light");

            _textBlock = new TextBlock();
            RenderControlsToBitmap(weatherData, wbWeatherBackground);
            // Invalidate after the Render calls commits the drawn elements to the pixels before
            // SaveJpeg reads them.
            wbWeatherBackground.Invalidate();

            // Chosen before writing, so the new JPEG goes to the other of the two names when the
            // current lock image is one of them.
            var filename = GetCurrentImageFileName();

            using (var storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var fileStream = storage.CreateFile(filename))
                {
#pragma warning disable 618
                    // Quality 80 at full lock screen size, with orientation 0.
                    wbWeatherBackground.SaveJpeg(fileStream, LockScreenWidth, LockScreenHeight, 0, 80);
#pragma warning restore 618
                    fileStream.Close();
                }
            }

            var localUri = new Uri(string.Format("ms-appdata:///local/{0}", filename), UriKind.Absolute);

            // Errors are swallowed here, so Update returns true even when the lock screen image is
            // not changed.
            try
            {
                LockScreen.SetImageUri(localUri);
            }
            catch
            {
            }

            return true;
        }

        /// <summary>
        /// Chooses offsets for the display scale, then draws the header before the conditions. That
        /// order matters because the header step creates the transform and sets the font family and
        /// trimming that the conditions step reuses.
        /// </summary>
        private void RenderControlsToBitmap(BackgroundWeatherModel weatherData, WriteableBitmap bitmap)
        {
            // Set default gutter values
            int headerGutter = 24;
            int headerVerticalOffset = 52;
            int conditionsVerticalOffset = 108;

            // Change gutter values based on scale factor
            var scaleFactor = Application.Current.Host.Content.ScaleFactor;

            // Only scale factors 150 and 160 get their own offsets. Any other value, such as 100,
            // keeps 24, 52 and 108.
            switch (scaleFactor) {
                case 150:
                    headerGutter = 37;
                    headerVerticalOffset = 52;
                    conditionsVerticalOffset = 93;
                    break;
                case 160:
                    headerGutter = 25;
                    headerVerticalOffset = 62;
                    conditionsVerticalOffset = 106;
                    break;
            }

            RenderHeaderToBitmap(bitmap, headerVerticalOffset, headerGutter);
            RenderCurrentConditionsToBitmap(weatherData, bitmap, conditionsVerticalOffset, headerGutter);
        }

        /// <summary>
        /// Draws an optional translucent accent band, the logo and the home location name.
        /// horizontalGutter is the left margin and is also taken off both sides for the name's
        /// width, e.g. 480 - 2 * 24 = 432.
        /// </summary>
        private void RenderHeaderToBitmap(WriteableBitmap bitmap, int verticalOffset, int horizontalGutter = 25)
        {
            var remainingWidth = LockScreenWidth - (horizontalGutter * 2);

            var verticalPosition = verticalOffset;
            // Starts at the origin, because the accent band is drawn there before the transform is
            // moved.
            _translateTransform = new TranslateTransform
            {
                X = 0,
                Y = 0
            };

            var accentLogo = new Image
            {
                Source = new BitmapImage { CreateOptions = BitmapCreateOptions.None, UriSource = new Uri("/Assets/Lock/CALVENEX_logo_lockscreen.png", UriKind.RelativeOrAbsolute) },
                Width = 235,
                Height = 26
            };

            // Render accent header background color for Windows Phone
            if (System.Environment.OSVersion.Version >= new Version(8, 10))
            {
                // Alpha 128 of 255 makes the band about half transparent; it spans the full width
                // and the top 250 pixels.
                var accentColor = (Color) Application.Current.Resources["PhoneAccentColor"];
                accentColor.A = 128;
                var accentHeader = new Rectangle {Fill = new SolidColorBrush(accentColor), Width = 480, Height = 250};
                bitmap.Render(accentHeader, _translateTransform);
            }

            _translateTransform.X = horizontalGutter;
            _translateTransform.Y = verticalPosition;
            // The logo sits at the gutter and the vertical offset, e.g. (24, 52) with the default
            // values.
            bitmap.Render(accentLogo, _translateTransform);

            _textBlock.Text = _homeLocation.DisplayName;
            _textBlock.Width = remainingWidth;

            // Names too long for the width end in an ellipsis at a word break. This trimming stays
            // on the shared TextBlock for all later text.
            _textBlock.TextTrimming = TextTrimming.WordEllipsis;
            _textBlock.FontSize = 24;
            _textBlock.Foreground = _foregroundBrush;
            _textBlock.FontFamily = _foregroundFontFamilyBlack;

            // The name goes 25 pixels below the logo's top, e.g. y = 77 with the defaults.
            verticalPosition += 25;
            _translateTransform.X = horizontalGutter;
            _translateTransform.Y = verticalPosition;
            bitmap.Render(_textBlock, _translateTransform);
        }

        /// <summary>
        /// Draws the temperature, then a label and the feels-like value on one row to its right,
        /// then either an alert image or the short phrase below. A null model draws nothing.
        /// </summary>
        private void RenderCurrentConditionsToBitmap(BackgroundWeatherModel weatherData, WriteableBitmap bitmap, int verticalOffset, int horizontalGutter = 25)
        {
            if (weatherData == null)
            {
                return;
            }

            var remainingWidth = LockScreenWidth - horizontalGutter * 2;
            // Both values are added to horizontalGutter. rightSideGutter places the label and the
            // line below it, and leftSideGutter places the feels-like value.
            int rightSideGutter = 115;
            int leftSideGutter = 215;

            var verticalPosition = verticalOffset;
            // Metric shifts both columns 15 pixels right, e.g. 115 to 130 and 215 to 230.
            if (_settings.UnitType == UnitsType.Metric)
            {
                rightSideGutter += 15;
                leftSideGutter += 15;
            }

            _textBlock.Text = weatherData.Temperature;
            _textBlock.Width = remainingWidth;
            _textBlock.FontSize = 68;
            _textBlock.Foreground = _foregroundBrush;
            verticalPosition += 16;
            _translateTransform.X = horizontalGutter;
            // The large temperature is drawn 22 pixels above the row. With offset 108 the row is
            // at 124 and the temperature's top is at 102.
            _translateTransform.Y = verticalPosition - 22;
            bitmap.Render(_textBlock, _translateTransform);

            // This is checked after the temperature is drawn. A string longer than 4 characters,
            // such as 100.4° with 6, moves both columns 20 more pixels right, e.g. metric 130
            // becomes 150.
            if (weatherData.Temperature.Length > 4)
            {
                rightSideGutter += 20;
                leftSideGutter += 20;
            }

            _textBlock.Text = "RealFeel®:";
            _textBlock.FontSize = 21;
            _translateTransform.X = horizontalGutter + rightSideGutter;
            _translateTransform.Y = verticalPosition;
            bitmap.Render(_textBlock, _translateTransform);

            _textBlock.Text = weatherData.RealFeelTemperature;
            // Bold is never reset, so the phrase drawn below also renders bold at size 21.
            _textBlock.FontWeight = FontWeights.Bold;
            _translateTransform.X = horizontalGutter + leftSideGutter;
            _translateTransform.Y = verticalPosition;
            bitmap.Render(_textBlock, _translateTransform);

            // The second row sits 32 pixels lower, e.g. 124 + 32 = 156.
            verticalPosition += 32;

            // An active alert replaces the short phrase, so only one of the two is drawn.
            if (weatherData.IsAlertActive)
            {
                var warningImage = new Image
                {
                    Source = new BitmapImage { CreateOptions = BitmapCreateOptions.None, UriSource = new Uri("/Assets/Lock/alert_lockscreen.jpg", UriKind.RelativeOrAbsolute) },
                    Height = 20
                };

                _translateTransform.X = horizontalGutter + rightSideGutter;
                _translateTransform.Y = verticalPosition;
                bitmap.Render(warningImage, _translateTransform);
            }
            else
            {
                _textBlock.Text = weatherData.ShortPhrase;
                _translateTransform.X = horizontalGutter + rightSideGutter;
                // Lifted 3 pixels, e.g. drawn at 153 where the alert image would be at 156.
                _translateTransform.Y = verticalPosition - 3;
                bitmap.Render(_textBlock, _translateTransform);
            }
        }

        /// <summary>
        /// Looks up the daytime or overnight table and falls back to the combined table when that
        /// entry is 0. For example, overnight code 13 gives 0, so the result is the combined entry
        /// 11. All three tables have 45 entries, so codes outside 0 to 44 throw
        /// IndexOutOfRangeException.
        /// </summary>
        public int ToUxIconCode(int weatherIconCode, bool isDaylight)
        {
            var uxIconCode = isDaylight ? ToDaytimeUxIconCode(weatherIconCode) : ToOvernightUxIconCode(weatherIconCode);
            return uxIconCode == 0 ? ToUxIconCode(weatherIconCode) : uxIconCode;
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
        /// Indexed by weather code. A 0 entry means no daytime value, which sends ToUxIconCode to
        /// the combined table.
        /// </summary>
        private readonly int[] _uxIconCodeMapAllDay = new[]
        {
            0, /* 00 */
            1, /* 01 */
            3, /* 02 */
            5, /* 03 */
            3, /* 04 */
            1, /* 05 */
            5, /* 06 */
            7, /* 07 */
            7, /* 08 */
            0,  /* 09 */
            0, /* 10 */
            9, /* 11 */
            11, /* 12 */
            11, /* 13 */
            11, /* 14 */
            13, /* 15 */
            13, /* 16 */
            13, /* 17 */
            15,  /* 18 */
            19, /* 19 */
            19, /* 20 */
            21, /* 21 */
            22,  /* 22 */
            22, /* 23 */
            24,  /* 24 */
            24, /* 25 */
            24, /* 26 */
            0,  /* 27 */
            0, /* 28 */
            17,  /* 29 */
            3,  /* 30 */
            3,  /* 31 */
            3,  /* 32 */
            2,  /* 33 */
            4,  /* 34 */
            4,  /* 35 */
            4,  /* 36 */
            2,  /* 37 */
            6,  /* 38 */
            12,  /* 39 */
            12,  /* 40 */
            14,  /* 41 */
            14,  /* 42 */
            20,  /* 43 */
            23  /* 44 */
        };

        /// <summary>
        /// Zero for many codes, e.g. 1 to 6, so at night those fall back to the combined table.
        /// </summary>
        private readonly int[] _uxIconCodeMapAllNight = new[] 
        {
            0, /* 00 */
            0, /* 01 */
            0, /* 02 */
            0, /* 03 */
            0, /* 04 */
            0, /* 05 */
            0, /* 06 */
            8, /* 07 */
            8, /* 08 */
            0,  /* 09 */
            0, /* 10 */
            10, /* 11 */
            12, /* 12 */
            0, /* 13 */
            0, /* 14 */
            14, /* 15 */
            0, /* 16 */
            0,  /* 17 */
            16, /* 18 */
            20, /* 19 */
            0, /* 20 */
            0, /* 21 */
            23,  /* 22 */
            0, /* 23 */
            25,  /* 24 */
            25, /* 25 */
            25, /* 26 */
            0,  /* 27 */
            0, /* 28 */
            18,  /* 29 */
            4,  /* 30 */
            4,  /* 31 */
            4,  /* 32 */
            2,  /* 33 */
            4,  /* 34 */
            4,  /* 35 */
            4,  /* 36 */
            2,  /* 37 */
            6,  /* 38 */
            12,  /* 39 */
            12,  /* 40 */
            14,  /* 41 */
            14,  /* 42 */
            20,  /* 43 */
            23  /* 44 */
        };

        /// <summary>
        /// Fallback table. It equals the daytime table except at codes 7, 8, 12 and 15, where it
        /// holds the overnight values.
        /// </summary>
        private readonly int[] _uxIconCodeMap = new[]
        {
            0, /* 00 */
            1, /* 01 */
            3, /* 02 */
            5, /* 03 */
            3, /* 04 */
            1, /* 05 */
            5, /* 06 */
            8, /* 07 */
            8, /* 08 */
            0,  /* 09 */
            0, /* 10 */
            9, /* 11 */
            12, /* 12 */
            11, /* 13 */
            11, /* 14 */
            14, /* 15 */
            13, /* 16 */
            13,  /* 17 */
            15, /* 18 */
            19, /* 19 */
            19, /* 20 */
            21, /* 21 */
            22,  /* 22 */
            22, /* 23 */
            24,  /* 24 */
            24, /* 25 */
            24, /* 26 */
            0,  /* 27 */
            0, /* 28 */
            17,  /* 29 */
            3,  /* 30 */
            3,  /* 31 */
            3,  /* 32 */
            2,  /* 33 */
            4,  /* 34 */
            4,  /* 35 */
            4,  /* 36 */
            2,  /* 37 */
            6,  /* 38 */
            12,  /* 39 */
            12,  /* 40 */
            14,  /* 41 */
            14,  /* 42 */
            20,  /* 43 */
            23  /* 44 */
        };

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
            catch
            {
                // This occurs when application doesn't have lock screen permissions.
            }

            // If the current URI ends in _A.jpg the new file is _B. Otherwise, including a null
            // URI, it is _A.
            return imageUri != null && imageUri.ToString().EndsWith("_A.jpg") ? "LiveLockBackground_B.jpg" : "LiveLockBackground_A.jpg";
        }
    }
}
