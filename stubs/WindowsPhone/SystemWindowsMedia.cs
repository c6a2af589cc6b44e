// Stands in for the Silverlight drawing types that tile and lock-screen images are rendered with:
// System.Windows.Media(.Imaging), the TextBlock and Image of System.Windows.Controls, and
// System.Windows.Shapes.Rectangle. Nothing is drawn here: a bitmap keeps only its size, and
// SaveJpeg writes a blank placeholder image of the asked size.
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarroTo.Stubs;

namespace System.Windows
{
    public struct FontWeight
    {
    }

    public static class FontWeights
    {
        public static FontWeight Bold
        {
            get { return new FontWeight(); }
        }
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
    }

    public static class Colors
    {
        public static Color White
        {
            get { return new Color { A = 255 }; }
        }
    }

    public class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
        }
    }

    public class FontFamily
    {
        public FontFamily(string familyName)
        {
        }
    }

    public class Transform
    {
    }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }

        public double Y { get; set; }
    }

    public struct Matrix
    {
    }

    public class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public enum BitmapCreateOptions
    {
        None
    }

    public class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }

        public int PixelHeight { get; protected set; }
    }

    public class BitmapImage : BitmapSource
    {
        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
        }

        public BitmapCreateOptions CreateOptions { get; set; }

        public Uri UriSource { get; set; }

        public int DecodePixelWidth { get; set; }

        public int DecodePixelHeight { get; set; }

        /// <summary>Reads the image; it takes the decode size asked for.</summary>
        public void SetSource(Stream streamSource)
        {
            streamSource.CopyTo(Stream.Null);
            PixelWidth = DecodePixelWidth;
            PixelHeight = DecodePixelHeight;
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source)
        {
            PixelWidth = source.PixelWidth;
            PixelHeight = source.PixelHeight;
        }

        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
        }

        public void Invalidate()
        {
        }

        /// <summary>
        /// This draws nothing, unlike Silverlight's Render, which paints the element into the
        /// bitmap.
        /// </summary>
        public void Render(UIElement element, Transform transform)
        {
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// The stream is read to its end and nothing is kept, so the bitmap's pixels and size stay
        /// as they were; the real LoadJpeg decodes the image into the bitmap.
        /// </summary>
        public static void LoadJpeg(this WriteableBitmap bitmap, Stream source)
        {
            source.CopyTo(Stream.Null);
        }

        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            var jpeg = BlankJpeg.Create(targetWidth, targetHeight);
            targetStream.Write(jpeg, 0, jpeg.Length);
        }
    }
}

namespace System.Windows.Controls
{
    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }

        public TextTrimming TextTrimming { get; set; }

        public double FontSize { get; set; }

        public Brush Foreground { get; set; }

        public FontFamily FontFamily { get; set; }

        public FontWeight FontWeight { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
}
