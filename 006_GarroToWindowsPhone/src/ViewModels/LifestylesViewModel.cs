/*
 * Holds the lifestyle index list for the current location and fetches it from the weather data
 * service on request. Initialize runs once from the constructor: it registers for location and
 * language messages and resolves the service. The language handler and the settings-loaded
 * override keep the service's language code in step with the app. GetLifestyles does nothing when
 * offline, chooses how many indices to request from attribution and a Chinese language setting,
 * and stores the awaited result, logging any failure instead of throwing.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Contracts.ViewModels;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

namespace GarroTo.Windows.Phone.ViewModels
{

    public class LifestylesViewModel : CaltetoViewModelBase, ILifestylesViewModel
    {
        private ObservableCollection<LifestyleIndexModel> _lifestyles;

        /// <summary>
        /// A plain property with no change notification; it is updated from ActiveLocationMessage.
        /// </summary>
        public LocationModel ActiveLocation { get; set; }
        public ObservableCollection<LifestyleIndexModel> Lifestyles
        {
            set
            {
                _lifestyles = value;
                RaisePropertyChanged("Lifestyles");
            }

            get { return _lifestyles; }
        }
        /// <summary>
        /// Reset to false at the start of each GetLifestyles call and set to true only in the
        /// attributed Chinese-language case.
        /// </summary>
        private bool _isHuafengIndicesVisible;

        public bool IsHuafengIndicesVisible
        {
            get { return _isHuafengIndicesVisible; }
            set
            {
                _isHuafengIndicesVisible = value;
                RaisePropertyChanged("IsHuafengIndicesVisible");
            }
        }

        public LifestylesViewModel()
        {
            // Skips a second initialization when IsInitialized is already true.
            if (IsInitialized)
                return;
            Initialize();
        }

        public sealed override void Initialize()
        {
            base.Initialize();
            InitializeCommands();
            InitializeMessenger();
            WeatherDataService = SimpleIoc.Default
               .GetInstance<IWeatherDataService>();

            // Set last, after the service has been resolved.
            IsInitialized = true;
        }
        private void InitializeCommands()
        {


        }
        private void InitializeMessenger()
        {
            Messenger.Default.Register<ActiveLocationMessage>(this, this.OnActiveLocationMessageReceived);
            Messenger.Default.Register<LanguageChangedMessage>(this, OnLanguageChangedMessage);
        }
        protected override void OnActiveLocationMessageReceived(ActiveLocationMessage activeLocationMessage)
        {
            base.OnActiveLocationMessageReceived(activeLocationMessage);

            ActiveLocation = activeLocationMessage.ActiveLocation;

        }
        private void OnLanguageChangedMessage(LanguageChangedMessage languageChangedMessage)
        {
            var languageCode = languageChangedMessage.Language.IsoCode;
            // Forwards the new ISO code so later service requests use it.
            WeatherDataService.SetLanguageCode(languageCode);

        }
        protected override void OnSettingsLoadedMessageRecieved(SettingsLoadedMessage settingsLoadedMessage)
        {
            base.OnSettingsLoadedMessageRecieved(settingsLoadedMessage);

            // Applies the stored language when settings load, so requests made before any
            // LanguageChangedMessage already carry it.
            WeatherDataService.SetLanguageCode(Settings.Language.IsoCode);
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or observe its exceptions; the catch
        /// below is the only place a failure shows up.
        /// </summary>
        public async void GetLifestyles(string locationId)
        {
            // When offline, the method returns without logging anything or changing Lifestyles.
            if (!IsNetworkAvailable())
                return;
            LoggingService.LogMessage("Getting Lifestyles.", LoggingLevel.Normal);
            try
            {
                var length = 11; // maximum number of indices in english
                IsHuafengIndicesVisible = false;
                // Lower-casing lets codes such as "zh-CN" or "ZH" match, and any code containing
                // "zh" counts; IsAttributed must also be true for the longer list.
                if (IsAttributed && Settings.Language.IsoCode.ToLower().Contains("zh"))
                {
                    length = 100;
                    IsHuafengIndicesVisible = true;
                    // Overwrites the service language with the bare "zh", replacing a longer code
                    // like "zh-CN" for later requests until another language or settings message
                    // sets it again.
                    WeatherDataService.SetLanguageCode("zh");
                }

                Task<ObservableCollection<LifestyleIndexModel>> lifestyles;
                lifestyles = WeatherDataService.GetLifestylesAsync(locationId, length);
                // Setting the property raises the Lifestyles change notification; if an exception
                // is thrown, the previous list is kept.
                Lifestyles = await lifestyles;
            }
            catch (System.Exception ex)
            {
                LoggingService.LogMessage("Error getting lifestyles: " + ex.Message, LoggingLevel.Error);
            }

        }
    }
}
