/*
 * Renders tile background images for a location and saves them as JPEG files. Each Create method
 * queues work on the UI dispatcher. That work loads a packaged JPEG into a WriteableBitmap of one
 * tile size, draws the location's upper-cased title in white near the bottom, and writes the
 * bitmap to isolated storage under /Shared/ShellContent. The file name is keyed by LocationId and
 * size. The title comes from GetTileTitleShortened, which takes a name from ConvertLocationName
 * and caps it with TruncateString. The three Create methods differ only in bitmap size, text
 * width, font size and text offset.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Phone.Helpers
{
    public class LiveTile
    {
        /// <summary>
        /// Returns as soon as the work is queued, so /Shared/ShellContent/{LocationId}_small.jpg
        /// exists only after the dispatcher has run the lambda; anything that points a tile at that
        /// file has to run after it.
        /// </summary>
        public static void CreateSmallLiveTileImage(Uri backgroundImageUri, LocationModel location)
        {
            var dispatcher = Deployment.Current.Dispatcher;
            // WriteableBitmap and TextBlock are UI objects, so all drawing and saving happens
            // inside this dispatcher callback.
            dispatcher.BeginInvoke(() =>
                {
                    // 159 pixels square is the Windows Phone small tile size.
                    var wbmp = new WriteableBitmap(159, 159);
                    using (var background = Application.GetResourceStream(backgroundImageUri).Stream)
                    {
                        wbmp.LoadJpeg(background);
                    }
                    wbmp.Invalidate();

                    // One file per location and size, so generating again for the same location
                    // replaces the earlier image rather than adding another file.
                    var stringFilePath = "/Shared/ShellContent/" + location.LocationId + "_small.jpg";
                    TextBlock cityName = new TextBlock()
                    {
                        Text = LiveTile.GetTileTitleShortened(location),
                        Width = 135,
                        TextTrimming = TextTrimming.WordEllipsis,
                        FontSize = 26,
                        Foreground = new SolidColorBrush(Colors.White),
                        FontFamily = new System.Windows.Media.FontFamily("Segoe UI")
                    };
                    // Left offset 12 with width 135 leaves 12 pixels on each side (12 + 135 + 12 =
                    // 159); WordEllipsis trims any title wider than 135 pixels.
                    wbmp.Render(cityName, new TranslateTransform { X = 12, Y = 120 });
                    wbmp.Invalidate();

                    using (var storageFile = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        if (storageFile.FileExists(stringFilePath))
                        {
                            storageFile.DeleteFile(stringFilePath);    
                        }
                                              
                        var fileStream = storageFile.CreateFile(stringFilePath);
                        // Orientation 0 and quality 90 out of 100; the stream is closed right
                        // after, so the file is complete once the callback ends.
                        wbmp.SaveJpeg(fileStream, 159, 159, 0, 90);
                        fileStream.Close();
                    }
                });            
        }
        /// <summary>
        /// Same steps as the small tile at 336 by 336 with 36-point text: left 19 and width 298
        /// leave 19 pixels on each side (19 + 298 + 19 = 336), and the title sits at Y 235.
        /// </summary>
        public static void CreateMediumLiveTileImage(Uri backgroundImageUri, LocationModel location)
        {
            var dispatcher = Deployment.Current.Dispatcher;
            dispatcher.BeginInvoke(() =>
            {
                var wbmp = new WriteableBitmap(336, 336);
                using (var background = Application.GetResourceStream(backgroundImageUri).Stream)
                {
                    wbmp.LoadJpeg(background);
                }
                wbmp.Invalidate();
                var stringFilePath = "/Shared/ShellContent/" + location.LocationId + "_medium.jpg";
                TextBlock cityName = new TextBlock()
                {
                    Text = LiveTile.GetTileTitleShortened(location),
                    Width = 298,
                    TextTrimming = TextTrimming.WordEllipsis,
                    FontSize = 36,
                    Foreground = new SolidColorBrush(Colors.White),
                    FontFamily = new System.Windows.Media.FontFamily("Segoe UI")
                };
                wbmp.Render(cityName, new TranslateTransform { X = 19, Y = 235 });
                wbmp.Invalidate();

                using (var storageFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (storageFile.FileExists(stringFilePath))
                    {
                        storageFile.DeleteFile(stringFilePath);
                    }

                    var fileStream = storageFile.CreateFile(stringFilePath);
                    wbmp.SaveJpeg(fileStream, 336, 336, 0, 90);
                    fileStream.Close();
                }
            });
        }
        /// <summary>
        /// Same steps at 691 by 336, the wide tile size: width 653 plus 19 on each side fills 691,
        /// and the font size and offset match the medium image, so the title lines up on both.
        /// </summary>
        public static void CreateLargeLiveTileImage(Uri backgroundImageUri, LocationModel location)
        {
            
            var dispatcher = Deployment.Current.Dispatcher;
            dispatcher.BeginInvoke(() =>
            {
                var wbmp = new WriteableBitmap(691, 336);
                using (var background = Application.GetResourceStream(backgroundImageUri).Stream)
                {
                    wbmp.LoadJpeg(background);
                }
                wbmp.Invalidate();
                var stringFilePath = "/Shared/ShellContent/" + location.LocationId + "_large.jpg";
                TextBlock cityName = new TextBlock()
                {
                    Text = LiveTile.GetTileTitleShortened(location),
                    Width = 653,
                    TextTrimming = TextTrimming.WordEllipsis,
                    FontSize = 36,
                    Foreground = new SolidColorBrush(Colors.White),
                    FontFamily = new System.Windows.Media.FontFamily("Segoe UI")
                };
                wbmp.Render(cityName, new TranslateTransform { X = 19, Y = 235 });
                wbmp.Invalidate();

                using (var storageFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (storageFile.FileExists(stringFilePath))
                    {
                        storageFile.DeleteFile(stringFilePath);
                    }

                    var fileStream = storageFile.CreateFile(stringFilePath);
                    wbmp.SaveJpeg(fileStream, 691, 336, 0, 90);
                    fileStream.Close();
                }
            });
        }        

        /// <summary>
        /// A null location gives an empty string. Otherwise the chosen name is upper-cased with the
        /// current culture and capped at 12 characters, so every tile size starts from the same
        /// string and each TextBlock may trim it further.
        /// </summary>
        public static string GetTileTitleShortened(LocationModel location)
        {
            if (location == null)
            {
                return string.Empty;
            }
            var tileTitle = ConvertLocationName(location);
            var str = TruncateString(tileTitle.ToUpper(), 12);
            return str;
        }

        /// <summary>
        /// Text no longer than length is returned unchanged. Longer text keeps length - 1
        /// characters and gains "...". With 12, "SAN FRANCISCO" (13 characters) becomes "SAN
        /// FRANCIS..." (14). Null text throws, and a length of 0 with non-empty text makes
        /// Substring throw.
        /// </summary>
        public static string TruncateString(string text, int length)
        {
            if (text.Length <= length)
            {
                return text;
            }
            return text.Substring(0, length - 1) + "...";
        }


        /// <summary>
        /// Yields the location's Nickname when it is non-empty, otherwise its DisplayName; a null
        /// location yields an empty string.
        /// </summary>
        private static string ConvertLocationName(LocationModel location)
        {
            LocationModel l = location as LocationModel;
            if (l == null)
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty("aliasName"))
            {
                return string.Format("{0}, {1}", l.DisplayName, l.AdminDisplay);
            }
            else if (string.IsNullOrEmpty(l.Nickname))
            {
                return l.DisplayName;
            }
            else
            {
                return l.Nickname;
            }
        }
    }
}
