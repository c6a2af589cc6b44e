/*
 * Code-behind for a precipitation layer, with effects such as rain, snow, lightning and icicles
 * held as storyboards in the control's XAML resources. On load, the Lightning and Icicles1
 * elements are collapsed. Each of the seven On and Off pairs starts or stops one storyboard,
 * looked up by its resource key. The pairs are independent, so several effects can run together,
 * and stopping one leaves the others untouched.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace GarroTo.Windows.Phone.WeatherControls
{
    public partial class Precipitation
    {
        public Precipitation()
        {
            InitializeComponent();
            Loaded += Precipitation_Loaded;
        }

        void Precipitation_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Loaded can fire more than once, each time the control joins the visual tree, and
            // each time it hides these elements again.
            TurnOffPrecipitation();
        }

        public void TurnOffPrecipitation()
        {
            // Only these two elements are collapsed; every other precipitation element keeps its
            // XAML visibility.
            Lightning.Visibility = Icicles1.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void ShowersOn()
        {
            // The key must name a Storyboard in Resources; otherwise the as cast yields null and
            // Begin or Stop throws NullReferenceException.
            var storyboard = Resources["Showers"] as Storyboard;
            storyboard.Begin();
        }

        public void ShowersOff()
        {
            var storyboard = Resources["Showers"] as Storyboard;
            // Stop halts the storyboard and returns the properties it animates to their values
            // from before the animation.
            storyboard.Stop();
        }

        public void TStormLightOn()
        {
            var storyboard = Resources["TStormLight"] as Storyboard;
            storyboard.Begin();
        }

        public void TStormLightOff()
        {
            var storyboard = Resources["TStormLight"] as Storyboard;
            storyboard.Stop();
        }

        public void RainOn()
        {
            // The key here is "Rain1", not "Rain"; renaming the resource in XAML means changing
            // both of these lookups.
            var storyboard = Resources["Rain1"] as Storyboard;
            storyboard.Begin();
        }

        public void RainOff()
        {
            var storyboard = Resources["Rain1"] as Storyboard;
            storyboard.Stop();
        }

        public void FlurriesOn()
        {
            var storyboard = Resources["Flurries"] as Storyboard;
            storyboard.Begin();
        }

        public void FlurriesOff()
        {
            var storyboard = Resources["Flurries"] as Storyboard;
            storyboard.Stop();
        }

        public void SnowingOn()
        {
            var storyboard = Resources["Snowing"] as Storyboard;
            storyboard.Begin();
        }

        public void SnowingOff()
        {
            var storyboard = Resources["Snowing"] as Storyboard;
            storyboard.Stop();
        }

        public void IciclesOn()
        {
            var storyboard = Resources["Icicles"] as Storyboard;
            storyboard.Begin();
        }

        public void IciclesOff()
        {
            var storyboard = Resources["Icicles"] as Storyboard;
            storyboard.Stop();
        }

        public void TshowersOn()
        {
            // The "Tshowers" key is case-sensitive and differs from the "TStormLight" spelling, so
            // it must match the XAML key exactly.
            var storyboard = Resources["Tshowers"] as Storyboard;
            storyboard.Begin();
        }

        public void TshowersOff()
        {
            var storyboard = Resources["Tshowers"] as Storyboard;
            storyboard.Stop();
        }
    }
}
