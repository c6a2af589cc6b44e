/*
 * User settings held as one object: first-launch and prompt dates, units, forecast and index
 * preferences, feature toggles, and the last raw latitude and longitude.
 */
using System;
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Models
{
    /// <summary>
    /// The app's settings. Language is never null, and a new model is a first launch that has not
    /// yet prompted for the lock screen.
    /// </summary>
    public class SettingsModel
    {
        public DateTime FirstLaunch { get; set; }
        public bool IsFirstLaunch { get; set; }
        public DateTime LastRatingsPromptDate { get; set; }
        public string UserId { get; set; }
        public LanguageModel Language { get; set; }
        public string PartnerCode { get; set; }
        public bool IsEulaAgreed { get; set; }
        public UnitsType UnitType { get; set; }
        public ForecastType PreferredForecastType { get; set; }
        public int PreferredLifestyleIndex { get; set; }
        public bool IsToastEnabled { get; set; }
        public bool IsGpsEnabled { get; set; }
        public bool IsFollowMeEnabled { get; set; }
        public bool IsLiveTileEnabled { get; set; }
        public bool IsLockScreenEnabled { get; set; }
        public bool IsFirstLockScreenPrompt { get; set; }
        public bool HasUserBeenPromptedForPush { get; set; }
        public double LocationLatRaw { get; set; }
        public double LocationLonRaw { get; set; }

        public SettingsModel()
        {
            // Defaults to English with IsoCode en-us, so code that reads Language.IsoCode works
            // before any choice is saved.
            Language = new LanguageModel { Id = (int)LanguageType.English, IsoCode = "en-us" };
            // These two flags start true; every other bool starts false, and the dates stay at
            // DateTime.MinValue until set.
            IsFirstLaunch = true;
            IsFirstLockScreenPrompt = true;
        }
    }
}
