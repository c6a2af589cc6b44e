/*
 * Code-behind for a cloud layer whose effects are driven by storyboards kept in the control's XAML
 * resources. When the control loads, it collapses four cloud elements. Each On and Off pair then
 * starts or stops one named storyboard, so callers switch each cloud effect independently.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace GarroTo.Windows.Phone.WeatherControls
{
    public partial class Clouds
    {
        public Clouds()
        {
            InitializeComponent();
            // Loaded can fire again each time the control re-enters the visual tree, and each time
            // it collapses the clouds again.
            Loaded += Clouds_Loaded;
        }

        void Clouds_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            TurnOffClouds();
        }

        public void TurnOffClouds()
        {
            // The chained assignment gives all four elements the same Collapsed value, from right
            // to left.
            TstormClouds.Visibility = Foggy1.Visibility = Mostly1.Visibility = Partly1.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void PartlyOn()
        {
            // The key must name a Storyboard in Resources; if it does not, the as cast gives null
            // and Begin throws NullReferenceException. The same holds for every method below.
            var storyboard = Resources["Partly"] as Storyboard;
            storyboard.Begin();
        }

        public void PartlyOff()
        {
            var storyboard = Resources["Partly"] as Storyboard;
            storyboard.Stop();
        }

        public void FoggyOn()
        {
            var storyboard = Resources["Foggy"] as Storyboard;
            storyboard.Begin();
        }

        public void FoggyOff()
        {
            var storyboard = Resources["Foggy"] as Storyboard;
            storyboard.Stop();
        }

        public void TStormCloudsOn()
        {
            var storyboard = Resources["TStormClouds"] as Storyboard;
            storyboard.Begin();
        }

        public void TStormCloudsOff()
        {
            var storyboard = Resources["TStormClouds"] as Storyboard;
            storyboard.Stop();
        }

        public void MostlyOn()
        {
            var storyboard = Resources["Mostly"] as Storyboard;
            storyboard.Begin();
        }

        public void MostlyOff()
        {
            var storyboard = Resources["Mostly"] as Storyboard;
            storyboard.Stop();
        }
    }
}
