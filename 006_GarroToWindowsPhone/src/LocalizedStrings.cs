/*
 * Exposes a single static AppResources instance through an instance property, so every
 * LocalizedStrings object reads the same string resources.
 */
using GarroTo.Windows.Phone.Resources;

namespace GarroTo.Windows.Phone
{
    /// <summary>
        /// Provides access to string resources.
        /// </summary>
    public class LocalizedStrings
    {
        private static GarroTo.Windows.Phone.Resources.AppResources _localizedResources = new GarroTo.Windows.Phone.Resources.AppResources();

        public GarroTo.Windows.Phone.Resources.AppResources LocalizedResources
        {
              get {return _localizedResources;} 
        }
    }
}
