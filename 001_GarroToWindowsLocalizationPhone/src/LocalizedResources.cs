/*
 * Looks up localized strings by key from the AppResources resource set, loading it through one
 * ResourceManager created on first use.
 */
using System.Resources;

namespace GarroTo.Windows.Localization.Phone
{
    public class LocalizedResources
    {
        private static ResourceManager _resourceManager;

        public ResourceManager Manager
        {
            get
            {
                // The static field is filled on first access, so every instance then shares one
                // manager.
                return _resourceManager ??
                       (_resourceManager = new ResourceManager("GarroTo.Windows.Localization.Phone.Resources.AppResources", typeof(LocalizedResources).Assembly));
            }
        }

        public string this[string resource]
        {
            // Uses the current UI culture and returns null when the key is not found.
            get { return Manager.GetString(resource); }
        }
    }
}
