/*
 * A weather-icon user control that collapses all its indicator elements once it loads, then lets
 * callers switch effects on or off by starting or stopping storyboards looked up by key in its own
 * Resources. Only the sun and moon pair have their visibility set in code; the Clear, Hot, Cold
 * and Windy methods just begin or stop a storyboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace GarroTo.Windows.Phone.WeatherControls {
    public partial class SunandMoon : UserControl {
        
        public SunandMoon() {
            InitializeComponent();
            // Hiding is deferred to the Loaded event, so each indicator starts collapsed once the
            // control is in the visual tree.
            this.Loaded += SunandMoon_Loaded;
        }

        void SunandMoon_Loaded(object sender, RoutedEventArgs e) {
            TurnOffDayNight();
        }

        public void TurnOffDayNight(){
            Windy1.Visibility = Visibility.Collapsed;
            ColdThermometer.Visibility = Visibility.Collapsed;
            Sun.Visibility = Visibility.Collapsed;
            HotThermometer.Visibility = Visibility.Collapsed;
            Clear1.Visibility = Visibility.Collapsed;
            Moon.Visibility = Visibility.Collapsed;
        }

        public void SunnyOn() {
            Storyboard Sunny = this.Resources["Sunny"] as Storyboard;
            // The null check lets the sun and moon still toggle even if no "Sunny" storyboard
            // exists.
            if (Sunny != null) { Sunny.Begin(); }
            this.Sun.Visibility = System.Windows.Visibility.Visible;
            this.Moon.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void SunnyOff() {
            Storyboard Sunny = this.Resources["Sunny"] as Storyboard;
            if (Sunny != null) { Sunny.Stop(); }
            this.Sun.Visibility = System.Windows.Visibility.Collapsed;
            // Turning sunny off shows the moon instead of leaving both hidden.
            this.Moon.Visibility = System.Windows.Visibility.Visible;
        }

        public void ClearOn() {
            Storyboard Clear = this.Resources["Clear"] as Storyboard;
            // Without a null check, a missing or non-Storyboard "Clear" entry throws
            // NullReferenceException here, as in the Hot, Cold and Windy methods.
            Clear.Begin();
        }

        public void ClearOff() {
            Storyboard Clear = this.Resources["Clear"] as Storyboard;
            Clear.Stop();
        }

        public void HotOn() {
            Storyboard Hot = this.Resources["Hot"] as Storyboard;
            Hot.Begin();
        }

        public void HotOff() {
            Storyboard Hot = this.Resources["Hot"] as Storyboard;
            Hot.Stop();
        }

        public void ColdOn() {
            Storyboard Cold = this.Resources["Cold"] as Storyboard;
            Cold.Begin();
        }

        public void ColdOff() {
            Storyboard Cold = this.Resources["Cold"] as Storyboard;
            Cold.Stop();
        }

        public void WindyOn() {
            Storyboard Windy = this.Resources["Windy"] as Storyboard;
            Windy.Begin();
        }

        public void WindyOff() {
            Storyboard Windy = this.Resources["Windy"] as Storyboard;
            Windy.Stop();
        }
    }
}
