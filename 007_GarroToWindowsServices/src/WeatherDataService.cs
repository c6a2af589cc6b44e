/*
 * Fetches weather data through a WeatherServiceProvider and maps it into the app's display models:
 * current conditions, daily forecasts split into day and night entries, hourly forecasts,
 * lifestyle indices and minute-by-minute precipitation. Current conditions and the daily summary
 * are kept in two fields and reused until location, age or request settings stop matching; other
 * data is fetched on every call. A WeatherUnitTypes argument of System defers to the provider's
 * metric flag, while any other value picks units directly. GetHalfDayForecastsAsync awaits
 * GetForecastSummaryAsync, which fills the shared summary field it then reads, and threshold
 * checks attach weather alarms to the earliest entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GarroTo.Windows.Api.Models.Weather.CurrentConditions;
using GarroTo.Windows.Api.Models.Weather.Forecasts;
using GarroTo.Windows.Api.Models.Weather.Indices;
using GarroTo.Windows.Api.Services.Weather;
using GarroTo.Windows.Contracts.Services;
using GarroTo.Windows.Messages;
using GarroTo.Windows.Models;
using GarroTo.Windows.Models.Types;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;

namespace GarroTo.Windows.Services
{
    public class WeatherDataService : IWeatherDataService
    {
        #region Private-Fields

        private const string ApiVersion = "v1"; //++ Current version of the GarroTo Api SDK
        /// <summary>
        /// Base address handed to the provider constructor together with the version and key; every
        /// request in this class goes through that one provider, never to this address directly.
        /// </summary>
        private const string ApiUrl = "http://api.garroto.com/";
        private const string ApiKey = "YOUR_API_KEY"; //++ Developer API key.
        /// <summary>
        /// Zero-based position read from each day's AirAndPollen list to get the UV category text,
        /// so it picks the sixth entry of that list.
        /// </summary>
        private const int UVIndex = 5;
        /// <summary>
        /// Alarm thresholds shared by both GetWeatherAlarms overloads.
        /// GetWeatherAlarmThresholdValues overwrites all six before every check, so they hold
        /// whichever unit set the most recent check asked for and mean nothing outside a check.
        /// </summary>
        private double _weatherAlarmThresholdIce;
        private double _weatherAlarmThresholdSnow;
        private double _weatherAlarmThresholdRain;
        private double _weatherAlarmThresholdWindSpeed;
        private double _weatherAlarmThresholdWindGusts;
        /// <summary>
        /// Integer threshold compared with thunderstorm probabilities, which are integers on
        /// half-day models and nullable values on hourly forecasts.
        /// </summary>
        private int _weatherAlarmThresholdThunderstorm;
        /// <summary>
        /// Being public, the provider and its flags can be reached and changed from outside. Its
        /// metric flag is the setting that WeatherUnitTypes.System resolves to and that IsMetric
        /// reports.
        /// </summary>
        public WeatherServiceProvider WxServiceProvider;
        /// <summary>
        /// Cached daily summary. GetForecastSummaryAsync replaces it or sets it to null, and
        /// GetHalfDayForecastsAsync reads it after awaiting that method. The LocationId, Query,
        /// IsMetric and UpDateTime stamped on it after a fetch act as its cache key.
        /// </summary>
        private ForecastSummary _forecastSummary;
        /// <summary>
        /// Cached current conditions, stamped with the UTC fetch time and the location. They are
        /// reused for up to 15 minutes for the same location unless a caller forces an update.
        /// </summary>
        private CurrentConditions _currentConditions;

        #endregion

        #region Methods

        /// <summary>
        /// Builds one provider for the life of the service from the constant address, version and
        /// key with an en-us language. Both caches start empty, so the first call of each kind
        /// always fetches.
        /// </summary>
        public WeatherDataService()
        {
            WxServiceProvider = new WeatherServiceProvider(ApiKey, ApiUrl, ApiVersion, "en-us");
            WxServiceProvider.SetLanguageCode("en-us");
            _forecastSummary = null;
            _currentConditions = null;
        }

        public void SetLanguageCode(string languageCode)
        {
            // Passes straight through to the provider. Neither cache check compares language, so
            // text that is already cached, such as phrases and wind direction names, stays in the
            // old language until that cache expires or a caller forces an update.
            WxServiceProvider.SetLanguageCode(languageCode);
        }

        /// <summary>
        /// With no argument this selects imperial. A unit change does not clear the forecast cache;
        /// the cache check compares units, so the next forecast request fetches in the new units.
        /// </summary>
        public void SetUnitsFlag(bool isMetric = false)
        {
            // Only the provider flag changes here. Calls that pass an explicit Metric or other
            // non-System value are unaffected by it.
            WxServiceProvider.SetMetricFlag(isMetric);
        }

        /// <summary>
        /// Reports the provider flag, which is what WeatherUnitTypes.System resolves to. An
        /// explicit metric argument passed to a fetch method does not change what this returns.
        /// </summary>
        public bool IsMetric()
        {
            return WxServiceProvider.IsMetric;
        }

        public CurrentConditionsModel GetCurrentConditions(string locationId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a model of the current conditions for locationId, reusing the cached response
        /// when allowed. With getDetails false it fills only the phrase, icon code and the two
        /// temperatures; with true it adds wind, pressure, visibility, humidity, cloud cover and a
        /// photo. The metric argument is read only inside the detail block. Mapping errors are
        /// reported through the messenger and the partly filled model is returned; errors from the
        /// fetch itself propagate to the caller.
        /// </summary>
        public async Task<CurrentConditionsModel> GetCurrentConditionsAsync(string locationId, bool forceUpdate = false, bool getDetails = true,
            WeatherUnitTypes metric = WeatherUnitTypes.System)
        {
            var currentConditionsModel = new CurrentConditionsModel();
            try
            {
                // Expiry test, skipped when forceUpdate is true because that path refetches
                // anyway. Example: fetched at 10:00 UTC, a call at 10:14 for the same location
                // reuses it; a call at 10:16, or at 10:05 for another location, clears the field
                // so the block below refetches. At exactly 10:15 the strict comparison still keeps
                // it.
                if ((_currentConditions != null) && (forceUpdate == false))
                {
                    var timerNow = _currentConditions.UpDateTime;
                    if ((timerNow.AddMinutes(15) < DateTime.UtcNow) || (_currentConditions.LocationId != locationId))
                    {
                        _currentConditions = null;
                    }
                }
                // Reached when the cache was empty, was just cleared, or the caller forced a
                // refresh.
                if ((_currentConditions == null) || (forceUpdate))
                {
                    _currentConditions = await WxServiceProvider.GetCurrentConditions(locationId);

                    // Stamping the UTC time and location right after the fetch is what the expiry
                    // test above compares on the next call; without these stamps the cache could
                    // not tell age or location.
                    _currentConditions.UpDateTime = DateTime.UtcNow;
                    _currentConditions.LocationId = locationId;
                }

                currentConditionsModel = new CurrentConditionsModel();
                if (_currentConditions != null)
                {
                    try
                    {
                        // Phrase and icon code are copied whatever getDetails is. A null icon
                        // leaves WeatherCode at the model's default instead of failing the cast.
                        currentConditionsModel.ShortPhrase = _currentConditions.WeatherText;
                        if (_currentConditions.WeatherIcon != null) currentConditionsModel.WeatherCode = (int)_currentConditions.WeatherIcon;
                        // The basic temperatures follow the provider flag only, not the metric
                        // argument. Metric values go through MathRound, so 21.5 becomes 22 and a
                        // null value comes out as 0.
                        var isMetric = WxServiceProvider.IsMetric;
                        if (isMetric)
                        {
                            currentConditionsModel.Temperature = MathRound(_currentConditions.Temperature.Metric.NumericValue).ToString();
                            currentConditionsModel.TemperatureUnit = _currentConditions.Temperature.Metric.Unit;
                            currentConditionsModel.RealFeelTemperature = MathRound(_currentConditions.RealFeelTemperature.Metric.NumericValue).ToString();
                            currentConditionsModel.RealFeelTemperatureUnit = _currentConditions.RealFeelTemperature.Metric.Unit;
                        }
                        else
                        {
                            currentConditionsModel.Temperature = _currentConditions.Temperature.Imperial.NumericValue.ToString();
                            currentConditionsModel.TemperatureUnit = _currentConditions.Temperature.Imperial.Unit;
                            currentConditionsModel.RealFeelTemperature = MathRound(_currentConditions.RealFeelTemperature.Imperial.NumericValue).ToString();
                            currentConditionsModel.RealFeelTemperatureUnit = _currentConditions.RealFeelTemperature.Imperial.Unit;
                        }

                        // Detail fields start here. Everything in this block depends on nested
                        // objects such as Wind, Pressure and Photos being present; any missing one
                        // throws into the catch below and leaves the remaining fields unset.
                        if (getDetails)
                        {
                            // Cloud cover and humidity get a percent sign only when present.
                            // Without the check a null would concatenate to a lone "%", since
                            // adding null to a string yields just the other operand.
                            if (_currentConditions.CloudCover != null) currentConditionsModel.CloudCover = _currentConditions.CloudCover + "%";
                            currentConditionsModel.PressureTendency = _currentConditions.PressureTendency.Code;
                            if (_currentConditions.RelativeHumidity != null) currentConditionsModel.Humidity = _currentConditions.RelativeHumidity + "%";
                            // UV is copied as the provider's text and wind direction as its
                            // localized name, so both appear in the provider's language.
                            currentConditionsModel.UV = _currentConditions.UVIndexText;
                            currentConditionsModel.WindDirection = _currentConditions.Wind.Direction.Localized;
                            // IsDayTime is copied as received and is not computed from the local
                            // clock.
                            currentConditionsModel.IsDayTime = _currentConditions.IsDayTime;

                            // Here the caller's metric argument can override the provider flag.
                            // With the flag set to imperial and Metric passed, this block writes
                            // metric wind, pressure, visibility and temperature, replacing the
                            // imperial temperature set above.
                            if (metric != WeatherUnitTypes.System)
                                isMetric = metric == WeatherUnitTypes.Metric;

                            if (isMetric)
                            {
                                // Metric detail values are rounded half away from zero before
                                // being turned into strings, so a gust of 35.5 shows as "36".
                                currentConditionsModel.GustSpeed = MathRound(_currentConditions.WindGust.Speed.Metric.NumericValue).ToString();
                                currentConditionsModel.GustSpeedUnit = _currentConditions.WindGust.Speed.Metric.Unit;
                                // A missing pressure value shows as "N/A" and leaves PressureUnit
                                // unset, so no unit appears beside the placeholder.
                                if (_currentConditions.Pressure.Metric.Value != null)
                                {
                                    currentConditionsModel.Pressure = _currentConditions.Pressure.Metric.Value.ToString();
                                    currentConditionsModel.PressureUnit = _currentConditions.Pressure.Metric.Unit;
                                }
                                else
                                {
                                    currentConditionsModel.Pressure = "N/A";
                                }
                                // Visibility and wind speed are rounded the same way as the gust,
                                // and a missing value shows as "0".
                                currentConditionsModel.Visibility = MathRound(_currentConditions.Visibility.Metric.NumericValue).ToString();
                                currentConditionsModel.VisibilityUnit = _currentConditions.Visibility.Metric.Unit;
                                currentConditionsModel.Temperature = MathRound(_currentConditions.Temperature.Metric.NumericValue).ToString();
                                currentConditionsModel.TemperatureUnit = _currentConditions.Temperature.Metric.Unit;
                                currentConditionsModel.WindSpeed = MathRound(_currentConditions.Wind.Speed.Metric.NumericValue).ToString();
                                currentConditionsModel.WindSpeedUnit = _currentConditions.Wind.Speed.Metric.Unit;
                            }
                            else
                            {
                                // Imperial detail values in this branch are converted to strings
                                // as received, without MathRound.
                                currentConditionsModel.GustSpeed = _currentConditions.WindGust.Speed.Imperial.NumericValue.ToString();
                                currentConditionsModel.GustSpeedUnit = _currentConditions.WindGust.Speed.Imperial.Unit;
                                // Same "N/A" rule as the metric branch, applied to the imperial
                                // pressure value.
                                if (_currentConditions.Pressure.Imperial.Value != null)
                                {
                                    currentConditionsModel.Pressure = _currentConditions.Pressure.Imperial.Value.ToString();
                                    currentConditionsModel.PressureUnit = _currentConditions.Pressure.Imperial.Unit;
                                }
                                else
                                {
                                    currentConditionsModel.Pressure = "N/A";
                                }
                                currentConditionsModel.RealFeelTemperature = _currentConditions.RealFeelTemperature.Imperial.NumericValue.ToString();
                                currentConditionsModel.RealFeelTemperatureUnit = _currentConditions.RealFeelTemperature.Imperial.Unit;
                                currentConditionsModel.Visibility = _currentConditions.Visibility.Imperial.NumericValue.ToString();
                                currentConditionsModel.VisibilityUnit = _currentConditions.Visibility.Imperial.Unit;
                                currentConditionsModel.Temperature = _currentConditions.Temperature.Imperial.NumericValue.ToString();
                                currentConditionsModel.TemperatureUnit = _currentConditions.Temperature.Imperial.Unit;
                                currentConditionsModel.WindSpeed = _currentConditions.Wind.Speed.Imperial.NumericValue.ToString();
                                currentConditionsModel.WindSpeedUnit = _currentConditions.Wind.Speed.Imperial.Unit;
                            }
                            // Wind degrees are cast to float only when present; otherwise the
                            // model keeps its default.
                            if (_currentConditions.Wind.Direction.Degrees != null) currentConditionsModel.WindDirectionDegrees = (float)_currentConditions.Wind.Direction.Degrees;

                            // Picks one photo at random on every call, cache hits included, so
                            // repeated calls can show different pictures. Next(count) returns 0 to
                            // count minus 1: with three photos it yields 0, 1 or 2. With no photos
                            // it returns 0, the index throws, and the catch below turns that into
                            // an error message.
                            var ran = new Random();
                            int picture = ran.Next(_currentConditions.Photos.Count());
                            currentConditionsModel.PhotoUrl = _currentConditions.Photos[picture].PortraitLink;

                            // UpdatedDateTime carries the UTC fetch time, not the time of this
                            // call, so a result served from the cache shows when it was actually
                            // fetched.
                            currentConditionsModel.UpdatedDateTime = _currentConditions.UpDateTime;
                        }
                    }
                    catch (Exception)
                    {
                        // Any mapping failure, such as a missing nested object, is sent on the
                        // default MVVM Light messenger as a weather data error. The method then
                        // still returns the model with whatever fields were set before the
                        // failure.
                        Messenger.Default.Send(new ErrorMessageTypeMessage { ErrorCode = ErrorCodeType.WeatherDataError });
                    }
                }
            }
            catch (Exception ex)
            {
                // A bare throw rethrows the original exception with its stack trace, so a fetch
                // failure reaches the caller as the provider raised it.
                throw;
            }

            // Returned both after a complete mapping and after a mapping failure caught above, so
            // callers cannot tell the two apart from the return value alone.
            return currentConditionsModel;
        }

        public ObservableCollection<ForecastModel> GetForecasts(string locationId)
        {
            throw new NotImplementedException();
        }

        public Task<ObservableCollection<ForecastModel>> GetForecastsAsync(string locationId,
            WeatherUnitTypes metric = WeatherUnitTypes.System)
        {
            throw new NotImplementedException();
        }

        public ObservableCollection<HalfDayForecastModel> GetHalfDayForecasts(string locationId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds a flat list with two entries per forecast day, daytime first then nighttime, so
        /// entry 2n is day n's daytime and entry 2n+1 its nighttime. With getDetails false each
        /// entry holds only phrase and icon code. Units come from the summary fetch, and the
        /// forecast headline is attached to the first entry only.
        /// </summary>
        public async Task<ObservableCollection<HalfDayForecastModel>> GetHalfDayForecastsAsync(string locationId,
            ForecastQueryDays forecastQuery = ForecastQueryDays.SevenDay, bool forceUpdate = false, bool getDetails = true,
            WeatherUnitTypes metric = WeatherUnitTypes.System)
        {
            // Returned empty when the summary cannot be obtained, so callers get an empty
            // collection rather than null in that case.
            var halfDayModel = new ObservableCollection<HalfDayForecastModel>();
            try
            {
                // OneDay and FifteenDay ask for their own length. Any other request, including
                // the SevenDay default, asks for the five-day query.
                var forecastType = DailyForecastQuery.FiveDay;
                switch (forecastQuery)
                {
                    case ForecastQueryDays.OneDay:
                        forecastType = DailyForecastQuery.OneDay;
                        break;
                    case ForecastQueryDays.FifteenDay:
                        forecastType = DailyForecastQuery.FifteenDay;
                        break;
                    default:
                        forecastType = DailyForecastQuery.FiveDay;
                        break;
                }

                // Fills _forecastSummary rather than returning it, so the result is read from the
                // field below and the await must finish before that read. A null fetch result
                // leaves the field null and this method returns the empty list.
                await GetForecastSummaryAsync(locationId, forecastType, forceUpdate, metric);

                if (_forecastSummary != null)
                {
                    _forecastSummary.LocationId = locationId;
                    _forecastSummary.UpDateTime = DateTime.UtcNow;

                    // Counts days, not entries, so the day and night entries of one day share a
                    // value; it decides which days get alarm checks.
                    var loopCount = 0;

                    // Days are visited in the order the provider returned them, and that order
                    // becomes the order of the list.
                    foreach (var d in _forecastSummary.DailyForecasts)
                    {
                        var halfdayModelDay = new HalfDayForecastModel();
                        // Phrase and icon are always copied; every other field of the entry needs
                        // getDetails.
                        halfdayModelDay.ShortPhrase = d.Day.ShortPhrase;
                        if (d.Day.Icon != null) halfdayModelDay.WeatherCode = (int)d.Day.Icon;
                        if (getDetails)
                        {
                            // ForecastType is set only with details, so without them day and night
                            // entries differ only by their phrase and icon and by their position
                            // in the list.
                            halfdayModelDay.ForecastType = HalfDayForecastType.Daytime;

                            // Only the date part is kept and the time of day dropped, so day and
                            // night entries of one day carry the same Date.
                            halfdayModelDay.Date = d.Date.Date;

                            // The four try blocks below are independent: a missing nested object,
                            // such as a null Wind, stops only its own group at the failing line
                            // and keeps the fields that group already set. The empty catches make
                            // such gaps silent while the other groups still fill.
                            try
                            {
                                // Both day and night entries carry the whole day's high and low.
                                // Values are rounded half away from zero before the int
                                // conversion, so 29.5 gives 30 and a missing value gives 0.
                                halfdayModelDay.PredictedHi = Convert.ToInt32(MathRound(d.Temperature.Maximum.NumericValue));
                                halfdayModelDay.PredictedHiUnit = d.Temperature.Maximum.Unit;
                                halfdayModelDay.PredictedLow = Convert.ToInt32(MathRound(d.Temperature.Minimum.NumericValue));
                                halfdayModelDay.PredictedLowUnit = d.Temperature.Minimum.Unit;
                                // Real-feel low and high are rounded in the same way, giving whole
                                // numbers in the units the summary was fetched in.
                                halfdayModelDay.PredictedRealFeelLow = Convert.ToInt32(MathRound(d.RealFeelTemperature.Minimum.NumericValue));
                                halfdayModelDay.PredictedRealFeelLowUnit = d.RealFeelTemperature.Minimum.Unit;
                                halfdayModelDay.PredictedRealFeelHi = Convert.ToInt32(MathRound(d.RealFeelTemperature.Maximum.NumericValue));
                                halfdayModelDay.PredictedRealFeelHiUnit = d.RealFeelTemperature.Maximum.Unit;
                            }
                            catch (Exception)
                            {
                            }

                            try
                            {
                                // Wind and gust come from the daytime half here and from the night
                                // half for the night entry, so the two entries of one day can
                                // differ.
                                halfdayModelDay.WindDirection = d.Day.Wind.Direction.Localized;
                                // Speeds are rounded to whole numbers, and the alarm checks later
                                // compare these rounded values. A gust of 39.6 becomes 40 and does
                                // not exceed the imperial limit of 40, while 40.5 becomes 41 and
                                // does.
                                halfdayModelDay.WindSpeed = Convert.ToInt32(MathRound(d.Day.Wind.Speed.NumericValue));
                                halfdayModelDay.WindSpeedUnit = d.Day.Wind.Speed.Unit;
                                halfdayModelDay.GustSpeed = Convert.ToInt32(MathRound(d.Day.WindGust.Speed.NumericValue));
                                halfdayModelDay.GustSpeedUnit = d.Day.WindGust.Speed.Unit;
                            }
                            catch (Exception)
                            {
                            }

                            try
                            {
                                if (d.Day.PrecipitationProbability != null) halfdayModelDay.ProbabilityOfPrecipitation = d.Day.PrecipitationProbability + "%";
                                halfdayModelDay.PrecipationAmountIce = Convert.ToDouble(d.Day.Ice.NumericValue);
                                halfdayModelDay.PrecipationAmountIceUnits = d.Day.Ice.Unit;
                                halfdayModelDay.PrecipationAmountRain = Convert.ToDouble(d.Day.Rain.NumericValue);
                                halfdayModelDay.PrecipationAmountRainUnits = d.Day.Rain.Unit;
                                halfdayModelDay.PrecipationAmountSnow = Convert.ToDouble(d.Day.Snow.NumericValue);
                                halfdayModelDay.PrecipationAmountSnowUnits = d.Day.Snow.Unit;
                                // The thunderstorm value is stored as an integer and compared with
                                // the integer thunderstorm threshold in GetWeatherAlarms.
                                halfdayModelDay.PrecipationAmountThunderstorms = Convert.ToInt32(d.Day.ThunderstormProbability.Value);
                            }
                            catch (Exception)
                            {
                            }

                            try
                            {
                                // A present AirAndPollen list gives the category text of the entry
                                // at UVIndex; an absent list sets UV to an empty string. A list
                                // too short for that index throws into the empty catch and leaves
                                // UV unset.
                                if (d.AirAndPollen != null)
                                    halfdayModelDay.UV = d.AirAndPollen[UVIndex].Category;
                                else
                                    halfdayModelDay.UV = "";
                            }
                            catch (Exception)
                            {
                            }

                            if (d.Sun != null)
                            {
                                // Times are formatted with the current culture's short time
                                // pattern, for example "h:mm tt" in en-US giving "6:42 AM". Each
                                // time is formatted only when present, and the block runs only on
                                // daytime entries.
                                var timeFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
                                if (d.Sun.Rise != null) halfdayModelDay.Sunrise = ((DateTime)d.Sun.Rise).ToString(timeFormat);
                                if (d.Sun.Set != null) halfdayModelDay.Sunset = ((DateTime)d.Sun.Set).ToString(timeFormat);
                            }

                            // True when any source name equals the single name in the code after
                            // upper-casing, so any letter case matches. A null Sources list gives
                            // false without Any being called.
                            halfdayModelDay.IsAttributed = d.Sources != null && d.Sources.Any(x => x.ToUpper() == "HUAFENG");

                            // Only the first four daily forecasts, eight half-day entries, are
                            // checked. Later days get an empty list rather than null, so the Any
                            // and Contains calls below never meet a null. Of the fifteen daily
                            // forecasts, days 0 to 3 can alarm and days 4 to 14 never do.
                            halfdayModelDay.Alarms = loopCount < 4 ? GetWeatherAlarms(halfdayModelDay, _forecastSummary.IsMetric) : (new List<WeatherAlarmType>());
                            // The flags below are all read from the same Alarms list. NonWind
                            // groups ice, rain, snow and thunderstorm, Wind groups speed and
                            // gusts, so one alarm sets its own flag, one group flag and
                            // HasWeatherAlarm.
                            halfdayModelDay.HasWeatherAlarm = halfdayModelDay.Alarms.Any();
                            halfdayModelDay.HasWeatherAlarmRain = halfdayModelDay.Alarms.Contains(WeatherAlarmType.Rain);
                            halfdayModelDay.HasWeatherAlarmSnow = halfdayModelDay.Alarms.Contains(WeatherAlarmType.Snow);
                            halfdayModelDay.HasWeatherAlarmIce = halfdayModelDay.Alarms.Contains(WeatherAlarmType.Ice);
                            halfdayModelDay.HasWeatherAlarmWindGusts = halfdayModelDay.Alarms.Contains(WeatherAlarmType.WindGusts);
                            halfdayModelDay.HasWeatherAlarmWindSpeed = halfdayModelDay.Alarms.Contains(WeatherAlarmType.WindSpeed);
                            halfdayModelDay.HasWeatherAlarmThunderstorm = halfdayModelDay.Alarms.Contains(WeatherAlarmType.Thunderstorm);
                            halfdayModelDay.HasWeatherAlarmNonWind = (halfdayModelDay.Alarms.Contains(WeatherAlarmType.Ice) ||
                                                                      halfdayModelDay.Alarms.Contains(WeatherAlarmType.Rain) ||
                                                                      halfdayModelDay.Alarms.Contains(WeatherAlarmType.Snow) ||
                                                                      halfdayModelDay.Alarms.Contains(WeatherAlarmType.Thunderstorm));
                            halfdayModelDay.HasWeatherAlarmWind = (halfdayModelDay.Alarms.Contains(WeatherAlarmType.WindSpeed) || halfdayModelDay.Alarms.Contains(WeatherAlarmType.WindGusts));
                            // Local time, unlike the UTC stamps the caches use.
                            halfdayModelDay.UpdatedDateTime = DateTime.Now;
                        }

                        // The daytime entry is added before the nighttime one; the headline code
                        // after the loop relies on index 0 being the first day's daytime entry.
                        halfDayModel.Add(halfdayModelDay);

                        var halfdayModelNight = new HalfDayForecastModel();
                        // The night entry repeats the daytime mapping with the Night half of the
                        // day, so the same field groups and the same empty catches apply.
                        halfdayModelNight.ShortPhrase = d.Night.ShortPhrase;
                        if (d.Night.Icon != null) halfdayModelNight.WeatherCode = (int)d.Night.Icon;
                        if (getDetails)
                        {
                            halfdayModelNight.ForecastType = HalfDayForecastType.Nighttime;

                            // Same date as the daytime entry of this day, taken from the day
                            // rather than from the night's own times.
                            halfdayModelNight.Date = d.Date.Date;

                            try
                            {
                                // Temperatures are the day's overall maximum and minimum, so they
                                // are identical to the daytime entry of the same day.
                                halfdayModelNight.PredictedHi = Convert.ToInt32(MathRound(d.Temperature.Maximum.NumericValue));
                                halfdayModelNight.PredictedHiUnit = d.Temperature.Maximum.Unit;
                                halfdayModelNight.PredictedLow = Convert.ToInt32(MathRound(d.Temperature.Minimum.NumericValue));
                                halfdayModelNight.PredictedLowUnit = d.Temperature.Minimum.Unit;
                                halfdayModelNight.PredictedRealFeelLow = Convert.ToInt32(MathRound(d.RealFeelTemperature.Minimum.NumericValue));
                                halfdayModelNight.PredictedRealFeelLowUnit = d.RealFeelTemperature.Minimum.Unit;
                                halfdayModelNight.PredictedRealFeelHi = Convert.ToInt32(MathRound(d.RealFeelTemperature.Maximum.NumericValue));
                                halfdayModelNight.PredictedRealFeelHiUnit = d.RealFeelTemperature.Maximum.Unit;
                            }
                            catch (Exception)
                            {
                            }

                            try
                            {
                                // Night wind and gust come from the night half, and like the
                                // daytime entry they are rounded before the alarm checks read
                                // them.
                                halfdayModelNight.WindDirection = d.Night.Wind.Direction.Localized;
                                halfdayModelNight.WindSpeed = Convert.ToInt32(MathRound(d.Night.Wind.Speed.NumericValue));
                                halfdayModelNight.WindSpeedUnit = d.Night.Wind.Speed.Unit;
                                halfdayModelNight.GustSpeed = Convert.ToInt32(MathRound(d.Night.WindGust.Speed.NumericValue));
                                halfdayModelNight.GustSpeedUnit = d.Night.WindGust.Speed.Unit;
                            }
                            catch (Exception)
                            {
                            }

                            try
                            {
                                // Night precipitation values come from the night half; an entry
                                // can alarm by night but not by day, or the reverse.
                                if (d.Night.PrecipitationProbability != null) halfdayModelNight.ProbabilityOfPrecipitation = d.Night.PrecipitationProbability + "%";
                                halfdayModelNight.PrecipationAmountIce = Convert.ToDouble(d.Night.Ice.NumericValue);
                                halfdayModelNight.PrecipationAmountIceUnits = d.Night.Ice.Unit;
                                halfdayModelNight.PrecipationAmountRain = Convert.ToDouble(d.Night.Rain.NumericValue);
                                halfdayModelNight.PrecipationAmountRainUnits = d.Night.Rain.Unit;
                                halfdayModelNight.PrecipationAmountSnow = Convert.ToDouble(d.Night.Snow.NumericValue);
                                halfdayModelNight.PrecipationAmountSnowUnits = d.Night.Snow.Unit;
                                halfdayModelNight.PrecipationAmountThunderstorms = Convert.ToInt32(d.Night.ThunderstormProbability.Value);
                            }
                            catch (Exception)
                            {
                            }

                            // Moon data is mapped only on night entries, just as sun times are
                            // mapped only on daytime entries.
                            if (d.Moon != null)
                            {
                                // MoonPhaseEnglish is read before the comparison below and
                                // MoonPhase after it. The assignment changes the Moon object held
                                // in the summary itself, not a copy.
                                halfdayModelNight.MoonPhaseEnglish = d.Moon.Phase;

                                if (d.Moon.Phase.Equals("WaningCrescent"))
                                {
                                    d.Moon.Phase = "WaningCrecent";
                                }

                                halfdayModelNight.MoonPhase = d.Moon.Phase;
                                // Moon times use the same culture short time pattern as the
                                // sunrise and sunset on the daytime entry, each only when present.
                                var timeFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
                                if (d.Moon.Rise != null) halfdayModelNight.Moonrise = ((DateTime)d.Moon.Rise).ToString(timeFormat);
                                if (d.Moon.Set != null) halfdayModelNight.Moonset = ((DateTime)d.Moon.Set).ToString(timeFormat);
                            }

                            // Same source test as the daytime entry, so both entries of one day
                            // always agree.
                            halfdayModelNight.IsAttributed = d.Sources != null && d.Sources.Any(x => x.ToUpper() == "HUAFENG");

                            // Night alarms use the night half's amounts and winds, under the same
                            // day-based limit as the daytime entry.
                            halfdayModelNight.Alarms = loopCount < 4 ? GetWeatherAlarms(halfdayModelNight, _forecastSummary.IsMetric) : (new List<WeatherAlarmType>());
                            halfdayModelNight.HasWeatherAlarm = halfdayModelNight.Alarms.Any();
                            halfdayModelNight.HasWeatherAlarmRain = halfdayModelNight.Alarms.Contains(WeatherAlarmType.Rain);
                            halfdayModelNight.HasWeatherAlarmSnow = halfdayModelNight.Alarms.Contains(WeatherAlarmType.Snow);
                            halfdayModelNight.HasWeatherAlarmIce = halfdayModelNight.Alarms.Contains(WeatherAlarmType.Ice);
                            halfdayModelNight.HasWeatherAlarmWindGusts = halfdayModelNight.Alarms.Contains(WeatherAlarmType.WindGusts);
                            halfdayModelNight.HasWeatherAlarmWindSpeed = halfdayModelNight.Alarms.Contains(WeatherAlarmType.WindSpeed);
                            halfdayModelNight.HasWeatherAlarmThunderstorm = halfdayModelNight.Alarms.Contains(WeatherAlarmType.Thunderstorm);
                            halfdayModelNight.HasWeatherAlarmNonWind = (halfdayModelNight.Alarms.Contains(WeatherAlarmType.Ice) ||
                                                                      halfdayModelNight.Alarms.Contains(WeatherAlarmType.Rain) ||
                                                                      halfdayModelNight.Alarms.Contains(WeatherAlarmType.Snow) ||
                                                                      halfdayModelNight.Alarms.Contains(WeatherAlarmType.Thunderstorm));
                            halfdayModelNight.HasWeatherAlarmWind = (halfdayModelNight.Alarms.Contains(WeatherAlarmType.WindSpeed) || halfdayModelNight.Alarms.Contains(WeatherAlarmType.WindGusts));
                            // Local time of mapping, as on the daytime entry.
                            halfdayModelNight.UpdatedDateTime = DateTime.Now;
                        }

                        halfDayModel.Add(halfdayModelNight);

                        // Incremented once per day after both entries, which keeps day and night
                        // under the same alarm limit.
                        loopCount++;
                    }

                    // Only the first entry carries the headline text, severity and effective date.
                    // The count check avoids indexing an empty list when the summary had no daily
                    // forecasts.
                    if (halfDayModel.Count > 0)
                    {
                        halfDayModel[0].LocalForecastSummary = _forecastSummary.Headline.Text;
                        halfDayModel[0].LocalForecastSummarySeverity = _forecastSummary.Headline.Severity;
                        halfDayModel[0].LocalForecastSummaryEffectiveDate = _forecastSummary.Headline.EffectiveDate;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures outside the per-field catches, such as a failed fetch or a missing
                // headline, reach the caller unchanged.
                throw;
            }

            return halfDayModel;
        }

        /// <summary>
        /// Makes sure _forecastSummary holds a summary for this location, forecast length and unit
        /// choice, fetching when the cache is missing, stale or forceUpdate is true. It returns
        /// nothing; callers read the field. When the provider returns null the field stays null and
        /// no stamps are written.
        /// </summary>
        public async Task GetForecastSummaryAsync(string locationID, DailyForecastQuery forecastQuery = DailyForecastQuery.FiveDay,
            bool forceUpdate = false, WeatherUnitTypes metric = WeatherUnitTypes.System)
        {
            try
            { 
                // Unlike current conditions, forecasts arrive in one unit system chosen at
                // request time. That choice must be settled before the cache check and the request.
                var isMetric = WxServiceProvider.IsMetric;
                // Example: with the provider flag on imperial and Metric passed, isMetric becomes
                // true, a cached imperial summary fails the unit test below, and a metric one is
                // fetched. Imperial gives false, and System keeps the flag.
                if (metric != WeatherUnitTypes.System)
                    isMetric = metric == WeatherUnitTypes.Metric;

                if ((_forecastSummary != null) && (forceUpdate == false))
                {
                    // The summary is dropped when the location, the length or the units differ,
                    // when it is more than 15 minutes old, or when the UTC weekday has changed.
                    // One fetched at 23:55 UTC is refetched at 00:05 even though only 10 minutes
                    // passed.
                    if ((_forecastSummary.LocationId != locationID) ||
                        (_forecastSummary.Query != forecastQuery) || (_forecastSummary.IsMetric != isMetric) ||
                        (_forecastSummary.UpDateTime.AddMinutes(15) < DateTime.UtcNow) ||
                        (_forecastSummary.UpDateTime.DayOfWeek != DateTime.UtcNow.DayOfWeek))
                    {
                        _forecastSummary = null;
                    }
                }
                // Reached when the cache was empty, was just cleared, or a refresh was forced;
                // forceUpdate skips the test above entirely.
                if ((_forecastSummary == null) || (forceUpdate))
                {
                    // The resolved unit choice is passed with the request, so the summary's units
                    // can differ from the provider flag.
                    _forecastSummary = await WxServiceProvider.GetForecastSummary(locationID, forecastQuery, isMetric);

                    if (_forecastSummary != null)
                    {
                        // These stamps record this request's parameters for the next call's cache
                        // test; without them a later call could not tell whether the summary still
                        // matches.
                        _forecastSummary.UpDateTime = DateTime.UtcNow;
                        _forecastSummary.LocationId = locationID;
                        _forecastSummary.Query = forecastQuery;
                        _forecastSummary.IsMetric = isMetric;
                    }
                }
            }
            catch (Exception ex)
            {
                // Provider failures are rethrown unchanged, and the field keeps whatever it held
                // before the failed request.
                throw;
            }
        }

        public ObservableCollection<HourlyModel> GetHourly(string locationId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Maps every returned hourly forecast into an HourlyModel in the order received. Unlike
        /// the half-day models, values here are strings: temperature, real-feel, dew point and
        /// speeds are rounded, while humidity and amounts are shown as received, and probabilities
        /// get a percent sign.
        /// </summary>
        public async Task<ObservableCollection<HourlyModel>> GetHourlyAsync(string locationId, bool forceUpdate = false,
            WeatherUnitTypes metric = WeatherUnitTypes.System)
        {
            var hourlyModel = new ObservableCollection<HourlyModel>();

            try
            {
                var isMetric = WxServiceProvider.IsMetric;
                // Same unit resolution as the forecast summary: System keeps the provider flag,
                // Metric gives true and any other value false.
                if (metric != WeatherUnitTypes.System)
                    isMetric = metric == WeatherUnitTypes.Metric;

                // Hourly data is not cached, so every call makes a fresh 72-hour request in the
                // resolved units.
                var hourlyForecasts = await WxServiceProvider.GetHourlyForecasts(locationId, HourlyForecastQuery.SeventyTwoHour, isMetric);

                // A null result gives an empty collection rather than an exception.
                if (hourlyForecasts != null)
                {
                    var loopCount = 0;
                    foreach (var h in hourlyForecasts)
                    {
                        var hourlyModelHour = new HourlyModel();
                        // Date takes the DateTime part of the forecast time.
                        hourlyModelHour.Date = h.DateTime.DateTime;
                        // Dew point and gust are rounded only when a value exists; otherwise they
                        // stay unset rather than showing 0.
                        if (h.DewPoint.Value != null) hourlyModelHour.DewPoint = MathRound(h.DewPoint.Value).ToString();
                        if (h.WindGust.Speed.Value != null) hourlyModelHour.GustSpeed = MathRound(h.WindGust.Speed.Value).ToString();
                        hourlyModelHour.GustSpeedUnit = h.WindGust.Speed.Unit;
                        // Humidity is shown without a percent sign here, unlike current
                        // conditions.
                        if (h.RelativeHumidity != null) hourlyModelHour.Humidity = h.RelativeHumidity.Value.ToString();
                        if (h.Ice.NumericValue != null) hourlyModelHour.PrecipationAmountIce = h.Ice.NumericValue.ToString();
                        hourlyModelHour.PrecipationAmountRain = h.Rain.NumericValue.ToString();
                        hourlyModelHour.PrecipationAmountRainUnits = h.Rain.Unit;
                        hourlyModelHour.PrecipationAmountSnow = h.Snow.NumericValue.ToString();
                        hourlyModelHour.PrecipationAmountSnowUnits = h.Snow.Unit;
                        hourlyModelHour.PrecipationAmountIce = h.Ice.NumericValue.ToString();
                        hourlyModelHour.PrecipationAmountIceUnits = h.Ice.Unit;
                        // A missing thunderstorm probability shows as "0%"; a value of 40 becomes
                        // "40%".
                        hourlyModelHour.PrecipationAmountThunderstorms = h.ThunderstormProbability != null ? ((int)h.ThunderstormProbability) + "%" : "0%";
                        // Real-feel and temperature go through MathRound, so a missing value shows
                        // as "0".
                        hourlyModelHour.PredictedRealFeel = MathRound(h.RealFeelTemperature.NumericValue).ToString();
                        hourlyModelHour.PredictedRealFeelUnit = h.RealFeelTemperature.Unit;
                        hourlyModelHour.PredictedTemperature = MathRound(h.Temperature.NumericValue).ToString();
                        hourlyModelHour.PredictedTemperatureUnit = h.Temperature.Unit;
                        // A missing precipitation probability leaves the field unset, while the
                        // thunderstorm probability above falls back to "0%".
                        if (h.PrecipitationProbability != null) hourlyModelHour.ProbabilityOfPrecipation = h.PrecipitationProbability + "%";
                        hourlyModelHour.ShortPhrase = h.IconPhrase;
                        // The "h tt" format gives the 12-hour hour and the AM/PM designator, such
                        // as "2 PM" for 14:00 in en-US.
                        hourlyModelHour.ShortTime = h.DateTime.ToString("h tt");
                        hourlyModelHour.UvText = h.UVIndexText;
                        hourlyModelHour.WeatherCode = (int)h.WeatherIcon;
                        hourlyModelHour.WindDirection = h.Wind.Direction.Localized;
                        // Wind speed is rounded like the temperatures, and its unit is taken from
                        // the same forecast field.
                        hourlyModelHour.WindSpeed = MathRound(h.Wind.Speed.NumericValue).ToString();
                        hourlyModelHour.WindSpeedUnit = h.Wind.Speed.Unit;
                        // Only the first four hours, as received, are checked for alarms, and
                        // later hours get an empty list. The check reads the raw forecast values
                        // in the resolved units, not the rounded strings on the model.
                        hourlyModelHour.Alarms = loopCount < 4 ? GetWeatherAlarms(h, isMetric) : (new List<WeatherAlarmType>());
                        // Only the general flag is derived here, unlike the per-type flags set on
                        // half-day entries.
                        hourlyModelHour.HasWeatherAlarm = hourlyModelHour.Alarms.Count > 0 ? true : false;
                        hourlyModelHour.UpdatedDateTime = DateTime.Now;
                        hourlyModel.Add(hourlyModelHour);
                        // Counts hours in received order, so the alarm limit follows the
                        // provider's ordering.
                        loopCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }

            // Empty when the provider returned nothing, otherwise one model per hourly forecast.
            return hourlyModel;
        }

        public ObservableCollection<LifestyleIndexModel> GetLifestyles(string locationId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fetches one day of indices for the given group and keeps those with a non-negative ID,
        /// in the order received. A null indices result makes the foreach throw, and the catch
        /// passes that on.
        /// </summary>
        public async Task<ObservableCollection<LifestyleIndexModel>> GetLifestylesAsync(string locationId, int groupId)
        {
            try
            {
                var indices = await WxServiceProvider.GetIndices(locationId, groupId, DailyForecastQuery.OneDay);
                var lifestyleIndexModel = new ObservableCollection<LifestyleIndexModel>();
                foreach (var i in indices)
                {
                    // Entries with a negative ID are dropped, while an ID of 0 is kept. Example:
                    // IDs 3, -1 and 0 give models for 3 and 0.
                    if (!(i.ID < 0))
                    {
                        // Each kept index is copied field by field with no conversion, so names
                        // and texts stay in the language of the request.
                        var lifestyleIndexModelDay = new LifestyleIndexModel
                        {
                            ID = i.ID,
                            Category = i.Category,
                            CategoryValue = i.CategoryValue,
                            Name = i.Name,
                            Text = i.Text,
                            Value = i.Value
                        };
                        lifestyleIndexModel.Add(lifestyleIndexModelDay);
                    }
                }
                return lifestyleIndexModel;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a MinuteCastModel from the JSON literal below without any request to the
        /// provider. Json.NET parses the literal into the same MinuteCast type the provider
        /// returns, and the mapping after parsing is the same as in GetMinuteCastAsync.
        /// </summary>
        public MinuteCastModel GetMinuteCast()
        {
            var cast = @"{
 Summary: {
    Phrase: ""Rain for 120 minutes"",
  Phrase_60: ""Rain for 60 minutes""
  },
  Summaries: [
	{
	  StartMinute: 0,
	  EndMinute: 119,
	  CountMinute: 120,
	  MinuteText: ""Rain for %MINUTE_VALUE minute"",
	  MinutesText: ""Rain for %MINUTE_VALUE minutes""
	}
  ],
  Intervals: [
	{
	  StartDateTime: ""2014-06-21T14:02:00-04:00"",
	  StartEpochDateTime: 1403373720000,
	  Minute: 0,
	  Dbz: 19,
	  ShortPhrase: ""Light Rain"",
	  Threshold: ""LIGHT"",
	  Color: {
		Red: 26,
		Green: 124,
		Blue: 8,
		Hex: ""#1a7c08""
	  },
	  SimplifiedColor: {
		Red: 35,
		Green: 190,
		Blue: 39,
		Hex: ""#23BE27""
	  },
	  PrecipitationType: ""rain""
	  },
	{
	  StartDateTime: ""2014-06-21T14:03:00-04:00"",
	  StartEpochDateTime: 1403373780000,
	  Minute: 1,
	  Dbz: 19,
	  ShortPhrase: ""Light Rain"",
	  Threshold: ""LIGHT"",
	  Color: {
		Red: 26,
		Green: 124,
		Blue: 8,
		Hex: ""#1a7c08""
	  },
	  SimplifiedColor: {
		Red: 35,
		Green: 190,
		Blue: 39,
		Hex: ""#23BE27""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:04:00-04:00"",
	  StartEpochDateTime: 1403373840000,
	  Minute: 2,
	  Dbz: 24,
	  ShortPhrase: ""Light Rain"",
	  Threshold: ""LIGHT"",
	  Color: {
		Red: 7,
		Green: 94,
		Blue: 2,
		Hex: ""#075e02""
	  },
	  SimplifiedColor: {
		Red: 35,
		Green: 190,
		Blue: 39,
		Hex: ""#23BE27""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:05:00-04:00"",
	  StartEpochDateTime: 1403373900000,
	  Minute: 3,
	  Dbz: 29,
	  ShortPhrase: ""Light Rain"",
	  Threshold: ""LIGHT"",
	  Color: {
		Red: 8,
		Green: 77,
		Blue: 5,
		Hex: ""#084d05""
	  },
	  SimplifiedColor: {
		Red: 35,
		Green: 190,
		Blue: 39,
		Hex: ""#23BE27""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:06:00-04:00"",
	  StartEpochDateTime: 1403373960000,
	  Minute: 4,
	  Dbz: 29.5,
	  ShortPhrase: ""Light Rain"",
	  Threshold: ""LIGHT"",
	  Color: {
		Red: 8,
		Green: 75,
		Blue: 6,
		Hex: ""#084b06""
	  },
	  SimplifiedColor: {
		Red: 35,
		Green: 190,
		Blue: 39,
		Hex: ""#23BE27""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:07:00-04:00"",
	  StartEpochDateTime: 1403374020000,
	  Minute: 5,
	  Dbz: 29.5,
	  ShortPhrase: ""Light Rain"",
	  Threshold: ""LIGHT"",
	  Color: {
		Red: 8,
		Green: 75,
		Blue: 6,
		Hex: ""#084b06""
	  },
	  SimplifiedColor: {
		Red: 35,
		Green: 190,
		Blue: 39,
		Hex: ""#23BE27""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:08:00-04:00"",
	  StartEpochDateTime: 1403374080000,
	  Minute: 6,
	  Dbz: 27.5,
	  ShortPhrase: ""Light Rain"",
	  Threshold: ""LIGHT"",
	  Color: {
		Red: 6,
		Green: 83,
		Blue: 2,
		Hex: ""#065302""
	  },
	  SimplifiedColor: {
		Red: 35,
		Green: 190,
		Blue: 39,
		Hex: ""#23BE27""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:09:00-04:00"",
	  StartEpochDateTime: 1403374140000,
	  Minute: 7,
	  Dbz: 32.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""LIGHT-MODERATE"",
	  Color: {
		Red: 65,
		Green: 101,
		Blue: 10,
		Hex: ""#41650a""
	  },
	  SimplifiedColor: {
		Red: 238,
		Green: 212,
		Blue: 7,
		Hex: ""#EED407""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:10:00-04:00"",
	  StartEpochDateTime: 1403374200000,
	  Minute: 8,
	  Dbz: 32,
	  ShortPhrase: ""Rain"",
	  Threshold: ""LIGHT-MODERATE"",
	  Color: {
		Red: 42,
		Green: 87,
		Blue: 10,
		Hex: ""#2a570a""
	  },
	  SimplifiedColor: {
		Red: 238,
		Green: 212,
		Blue: 7,
		Hex: ""#EED407""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:11:00-04:00"",
	  StartEpochDateTime: 1403374260000,
	  Minute: 9,
	  Dbz: 26,
	  ShortPhrase: ""Light Rain"",
	  Threshold: ""LIGHT"",
	  Color: {
		Red: 5,
		Green: 88,
		Blue: 0,
		Hex: ""#055800""
	  },
	  SimplifiedColor: {
		Red: 35,
		Green: 190,
		Blue: 39,
		Hex: ""#23BE27""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:12:00-04:00"",
	  StartEpochDateTime: 1403374320000,
	  Minute: 10,
	  Dbz: 25.5,
	  ShortPhrase: ""Light Rain"",
	  Threshold: ""LIGHT"",
	  Color: {
		Red: 5,
		Green: 89,
		Blue: 0,
		Hex: ""#055900""
	  },
	  SimplifiedColor: {
		Red: 35,
		Green: 190,
		Blue: 39,
		Hex: ""#23BE27""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:13:00-04:00"",
	  StartEpochDateTime: 1403374380000,
	  Minute: 11,
	  Dbz: 25.5,
	  ShortPhrase: ""Light Rain"",
	  Threshold: ""LIGHT"",
	  Color: {
		Red: 5,
		Green: 89,
		Blue: 0,
		Hex: ""#055900""
	  },
	  SimplifiedColor: {
		Red: 35,
		Green: 190,
		Blue: 39,
		Hex: ""#23BE27""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:14:00-04:00"",
	  StartEpochDateTime: 1403374440000,
	  Minute: 12,
	  Dbz: 25.5,
	  ShortPhrase: ""Light Rain"",
	  Threshold: ""LIGHT"",
	  Color: {
		Red: 5,
		Green: 89,
		Blue: 0,
		Hex: ""#055900""
	  },
	  SimplifiedColor: {
		Red: 35,
		Green: 190,
		Blue: 39,
		Hex: ""#23BE27""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:15:00-04:00"",
	  StartEpochDateTime: 1403374500000,
	  Minute: 13,
	  Dbz: 18.5,
	  ShortPhrase: ""Light Rain"",
	  Threshold: ""LIGHT"",
	  Color: {
		Red: 29,
		Green: 128,
		Blue: 8,
		Hex: ""#1d8008""
	  },
	  SimplifiedColor: {
		Red: 35,
		Green: 190,
		Blue: 39,
		Hex: ""#23BE27""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:16:00-04:00"",
	  StartEpochDateTime: 1403374560000,
	  Minute: 14,
	  Dbz: 27,
	  ShortPhrase: ""Light Rain"",
	  Threshold: ""LIGHT"",
	  Color: {
		Red: 5,
		Green: 84,
		Blue: 1,
		Hex: ""#055401""
	  },
	  SimplifiedColor: {
		Red: 35,
		Green: 190,
		Blue: 39,
		Hex: ""#23BE27""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:17:00-04:00"",
	  StartEpochDateTime: 1403374620000,
	  Minute: 15,
	  Dbz: 32,
	  ShortPhrase: ""Rain"",
	  Threshold: ""LIGHT-MODERATE"",
	  Color: {
		Red: 42,
		Green: 87,
		Blue: 10,
		Hex: ""#2a570a""
	  },
	  SimplifiedColor: {
		Red: 238,
		Green: 212,
		Blue: 7,
		Hex: ""#EED407""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:18:00-04:00"",
	  StartEpochDateTime: 1403374680000,
	  Minute: 16,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:19:00-04:00"",
	  StartEpochDateTime: 1403374740000,
	  Minute: 17,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:20:00-04:00"",
	  StartEpochDateTime: 1403374800000,
	  Minute: 18,
	  Dbz: 49,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 203,
		Green: 0,
		Blue: 0,
		Hex: ""#cb0000""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:21:00-04:00"",
	  StartEpochDateTime: 1403374860000,
	  Minute: 19,
	  Dbz: 49,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 203,
		Green: 0,
		Blue: 0,
		Hex: ""#cb0000""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:22:00-04:00"",
	  StartEpochDateTime: 1403374920000,
	  Minute: 20,
	  Dbz: 49.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 197,
		Green: 0,
		Blue: 0,
		Hex: ""#c50000""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:23:00-04:00"",
	  StartEpochDateTime: 1403374980000,
	  Minute: 21,
	  Dbz: 50,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 192,
		Green: 0,
		Blue: 0,
		Hex: ""#c00000""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:24:00-04:00"",
	  StartEpochDateTime: 1403375040000,
	  Minute: 22,
	  Dbz: 52.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 153,
		Green: 0,
		Blue: 0,
		Hex: ""#990000""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:25:00-04:00"",
	  StartEpochDateTime: 1403375100000,
	  Minute: 23,
	  Dbz: 52,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 163,
		Green: 0,
		Blue: 0,
		Hex: ""#a30000""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:26:00-04:00"",
	  StartEpochDateTime: 1403375160000,
	  Minute: 24,
	  Dbz: 52,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 163,
		Green: 0,
		Blue: 0,
		Hex: ""#a30000""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:27:00-04:00"",
	  StartEpochDateTime: 1403375220000,
	  Minute: 25,
	  Dbz: 52.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 153,
		Green: 0,
		Blue: 0,
		Hex: ""#990000""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:28:00-04:00"",
	  StartEpochDateTime: 1403375280000,
	  Minute: 26,
	  Dbz: 52.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 153,
		Green: 0,
		Blue: 0,
		Hex: ""#990000""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:29:00-04:00"",
	  StartEpochDateTime: 1403375340000,
	  Minute: 27,
	  Dbz: 53.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 134,
		Green: 1,
		Blue: 1,
		Hex: ""#860101""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:30:00-04:00"",
	  StartEpochDateTime: 1403375400000,
	  Minute: 28,
	  Dbz: 55,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 105,
		Green: 2,
		Blue: 2,
		Hex: ""#690202""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:31:00-04:00"",
	  StartEpochDateTime: 1403375460000,
	  Minute: 29,
	  Dbz: 59.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 193,
		Green: 0,
		Blue: 96,
		Hex: ""#c10060""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:32:00-04:00"",
	  StartEpochDateTime: 1403375520000,
	  Minute: 30,
	  Dbz: 60,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 210,
		Green: 0,
		Blue: 110,
		Hex: ""#d2006e""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:33:00-04:00"",
	  StartEpochDateTime: 1403375580000,
	  Minute: 31,
	  Dbz: 58.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 159,
		Green: 1,
		Blue: 67,
		Hex: ""#9f0143""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:34:00-04:00"",
	  StartEpochDateTime: 1403375640000,
	  Minute: 32,
	  Dbz: 58.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 159,
		Green: 1,
		Blue: 67,
		Hex: ""#9f0143""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:35:00-04:00"",
	  StartEpochDateTime: 1403375700000,
	  Minute: 33,
	  Dbz: 58,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 141,
		Green: 1,
		Blue: 53,
		Hex: ""#8d0135""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:36:00-04:00"",
	  StartEpochDateTime: 1403375760000,
	  Minute: 34,
	  Dbz: 57.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 124,
		Green: 2,
		Blue: 39,
		Hex: ""#7c0227""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:37:00-04:00"",
	  StartEpochDateTime: 1403375820000,
	  Minute: 35,
	  Dbz: 57,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 111,
		Green: 3,
		Blue: 27,
		Hex: ""#6f031b""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:38:00-04:00"",
	  StartEpochDateTime: 1403375880000,
	  Minute: 36,
	  Dbz: 57.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 124,
		Green: 2,
		Blue: 39,
		Hex: ""#7c0227""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:39:00-04:00"",
	  StartEpochDateTime: 1403375940000,
	  Minute: 37,
	  Dbz: 57.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 124,
		Green: 2,
		Blue: 39,
		Hex: ""#7c0227""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:40:00-04:00"",
	  StartEpochDateTime: 1403376000000,
	  Minute: 38,
	  Dbz: 55.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 96,
		Green: 2,
		Blue: 2,
		Hex: ""#600202""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:41:00-04:00"",
	  StartEpochDateTime: 1403376060000,
	  Minute: 39,
	  Dbz: 54,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 125,
		Green: 1,
		Blue: 1,
		Hex: ""#7d0101""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:42:00-04:00"",
	  StartEpochDateTime: 1403376120000,
	  Minute: 40,
	  Dbz: 50.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 186,
		Green: 0,
		Blue: 0,
		Hex: ""#ba0000""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:43:00-04:00"",
	  StartEpochDateTime: 1403376180000,
	  Minute: 41,
	  Dbz: 50.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 186,
		Green: 0,
		Blue: 0,
		Hex: ""#ba0000""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:44:00-04:00"",
	  StartEpochDateTime: 1403376240000,
	  Minute: 42,
	  Dbz: 51,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 181,
		Green: 0,
		Blue: 0,
		Hex: ""#b50000""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:45:00-04:00"",
	  StartEpochDateTime: 1403376300000,
	  Minute: 43,
	  Dbz: 51,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""HEAVY"",
	  Color: {
		Red: 181,
		Green: 0,
		Blue: 0,
		Hex: ""#b50000""
	  },
	  SimplifiedColor: {
		Red: 235,
		Green: 0,
		Blue: 0,
		Hex: ""#EB0000""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:46:00-04:00"",
	  StartEpochDateTime: 1403376360000,
	  Minute: 44,
	  Dbz: 50.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 186,
		Green: 0,
		Blue: 0,
		Hex: ""#ba0000""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:47:00-04:00"",
	  StartEpochDateTime: 1403376420000,
	  Minute: 45,
	  Dbz: 50.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 186,
		Green: 0,
		Blue: 0,
		Hex: ""#ba0000""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:48:00-04:00"",
	  StartEpochDateTime: 1403376480000,
	  Minute: 46,
	  Dbz: 50.5,
	  ShortPhrase: ""Heavy Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 186,
		Green: 0,
		Blue: 0,
		Hex: ""#ba0000""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:49:00-04:00"",
	  StartEpochDateTime: 1403376540000,
	  Minute: 47,
	  Dbz: 46,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 231,
		Green: 15,
		Blue: 0,
		Hex: ""#e70f00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:50:00-04:00"",
	  StartEpochDateTime: 1403376600000,
	  Minute: 48,
	  Dbz: 46,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 231,
		Green: 15,
		Blue: 0,
		Hex: ""#e70f00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:51:00-04:00"",
	  StartEpochDateTime: 1403376660000,
	  Minute: 49,
	  Dbz: 39,
	  ShortPhrase: ""Rain"",
	  Threshold: ""LIGHT-MODERATE"",
	  Color: {
		Red: 238,
		Green: 184,
		Blue: 2,
		Hex: ""#eeb802""
	  },
	  SimplifiedColor: {
		Red: 238,
		Green: 212,
		Blue: 7,
		Hex: ""#EED407""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:52:00-04:00"",
	  StartEpochDateTime: 1403376720000,
	  Minute: 50,
	  Dbz: 39.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""LIGHT-MODERATE"",
	  Color: {
		Red: 238,
		Green: 179,
		Blue: 1,
		Hex: ""#eeb301""
	  },
	  SimplifiedColor: {
		Red: 238,
		Green: 212,
		Blue: 7,
		Hex: ""#EED407""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:53:00-04:00"",
	  StartEpochDateTime: 1403376780000,
	  Minute: 51,
	  Dbz: 39.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""LIGHT-MODERATE"",
	  Color: {
		Red: 238,
		Green: 179,
		Blue: 1,
		Hex: ""#eeb301""
	  },
	  SimplifiedColor: {
		Red: 238,
		Green: 212,
		Blue: 7,
		Hex: ""#EED407""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:54:00-04:00"",
	  StartEpochDateTime: 1403376840000,
	  Minute: 52,
	  Dbz: 41,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 238,
		Green: 161,
		Blue: 0,
		Hex: ""#eea100""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:55:00-04:00"",
	  StartEpochDateTime: 1403376900000,
	  Minute: 53,
	  Dbz: 42,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 238,
		Green: 136,
		Blue: 0,
		Hex: ""#ee8800""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:56:00-04:00"",
	  StartEpochDateTime: 1403376960000,
	  Minute: 54,
	  Dbz: 42,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 238,
		Green: 136,
		Blue: 0,
		Hex: ""#ee8800""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:57:00-04:00"",
	  StartEpochDateTime: 1403377020000,
	  Minute: 55,
	  Dbz: 42,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 238,
		Green: 136,
		Blue: 0,
		Hex: ""#ee8800""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:58:00-04:00"",
	  StartEpochDateTime: 1403377080000,
	  Minute: 56,
	  Dbz: 42.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 237,
		Green: 122,
		Blue: 0,
		Hex: ""#ed7a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T14:59:00-04:00"",
	  StartEpochDateTime: 1403377140000,
	  Minute: 57,
	  Dbz: 41,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 238,
		Green: 161,
		Blue: 0,
		Hex: ""#eea100""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:00:00-04:00"",
	  StartEpochDateTime: 1403377200000,
	  Minute: 58,
	  Dbz: 42.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 237,
		Green: 122,
		Blue: 0,
		Hex: ""#ed7a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:01:00-04:00"",
	  StartEpochDateTime: 1403377260000,
	  Minute: 59,
	  Dbz: 43,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 237,
		Green: 106,
		Blue: 0,
		Hex: ""#ed6a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:02:00-04:00"",
	  StartEpochDateTime: 1403377320000,
	  Minute: 60,
	  Dbz: 43,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 237,
		Green: 106,
		Blue: 0,
		Hex: ""#ed6a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:03:00-04:00"",
	  StartEpochDateTime: 1403377380000,
	  Minute: 61,
	  Dbz: 42.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 237,
		Green: 122,
		Blue: 0,
		Hex: ""#ed7a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:04:00-04:00"",
	  StartEpochDateTime: 1403377440000,
	  Minute: 62,
	  Dbz: 42.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 237,
		Green: 122,
		Blue: 0,
		Hex: ""#ed7a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:05:00-04:00"",
	  StartEpochDateTime: 1403377500000,
	  Minute: 63,
	  Dbz: 42.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 237,
		Green: 122,
		Blue: 0,
		Hex: ""#ed7a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:06:00-04:00"",
	  StartEpochDateTime: 1403377560000,
	  Minute: 64,
	  Dbz: 43,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 237,
		Green: 106,
		Blue: 0,
		Hex: ""#ed6a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:07:00-04:00"",
	  StartEpochDateTime: 1403377620000,
	  Minute: 65,
	  Dbz: 43,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 237,
		Green: 106,
		Blue: 0,
		Hex: ""#ed6a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:08:00-04:00"",
	  StartEpochDateTime: 1403377680000,
	  Minute: 66,
	  Dbz: 42.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 237,
		Green: 122,
		Blue: 0,
		Hex: ""#ed7a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:09:00-04:00"",
	  StartEpochDateTime: 1403377740000,
	  Minute: 67,
	  Dbz: 42.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 237,
		Green: 122,
		Blue: 0,
		Hex: ""#ed7a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:10:00-04:00"",
	  StartEpochDateTime: 1403377800000,
	  Minute: 68,
	  Dbz: 43,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 237,
		Green: 106,
		Blue: 0,
		Hex: ""#ed6a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:11:00-04:00"",
	  StartEpochDateTime: 1403377860000,
	  Minute: 69,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:12:00-04:00"",
	  StartEpochDateTime: 1403377920000,
	  Minute: 70,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:13:00-04:00"",
	  StartEpochDateTime: 1403377980000,
	  Minute: 71,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:14:00-04:00"",
	  StartEpochDateTime: 1403378040000,
	  Minute: 72,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:15:00-04:00"",
	  StartEpochDateTime: 1403378100000,
	  Minute: 73,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:16:00-04:00"",
	  StartEpochDateTime: 1403378160000,
	  Minute: 74,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:17:00-04:00"",
	  StartEpochDateTime: 1403378220000,
	  Minute: 75,
	  Dbz: 44,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 75,
		Blue: 0,
		Hex: ""#eb4b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:18:00-04:00"",
	  StartEpochDateTime: 1403378280000,
	  Minute: 76,
	  Dbz: 44,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 75,
		Blue: 0,
		Hex: ""#eb4b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:19:00-04:00"",
	  StartEpochDateTime: 1403378340000,
	  Minute: 77,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:20:00-04:00"",
	  StartEpochDateTime: 1403378400000,
	  Minute: 78,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:21:00-04:00"",
	  StartEpochDateTime: 1403378460000,
	  Minute: 79,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:22:00-04:00"",
	  StartEpochDateTime: 1403378520000,
	  Minute: 80,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:23:00-04:00"",
	  StartEpochDateTime: 1403378580000,
	  Minute: 81,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:24:00-04:00"",
	  StartEpochDateTime: 1403378640000,
	  Minute: 82,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:25:00-04:00"",
	  StartEpochDateTime: 1403378700000,
	  Minute: 83,
	  Dbz: 44,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 75,
		Blue: 0,
		Hex: ""#eb4b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:26:00-04:00"",
	  StartEpochDateTime: 1403378760000,
	  Minute: 84,
	  Dbz: 44,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 75,
		Blue: 0,
		Hex: ""#eb4b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:27:00-04:00"",
	  StartEpochDateTime: 1403378820000,
	  Minute: 85,
	  Dbz: 44,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 75,
		Blue: 0,
		Hex: ""#eb4b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:28:00-04:00"",
	  StartEpochDateTime: 1403378880000,
	  Minute: 86,
	  Dbz: 44,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 75,
		Blue: 0,
		Hex: ""#eb4b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:29:00-04:00"",
	  StartEpochDateTime: 1403378940000,
	  Minute: 87,
	  Dbz: 43.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 236,
		Green: 91,
		Blue: 0,
		Hex: ""#ec5b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:30:00-04:00"",
	  StartEpochDateTime: 1403379000000,
	  Minute: 88,
	  Dbz: 44,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 75,
		Blue: 0,
		Hex: ""#eb4b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:31:00-04:00"",
	  StartEpochDateTime: 1403379060000,
	  Minute: 89,
	  Dbz: 44,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 75,
		Blue: 0,
		Hex: ""#eb4b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:32:00-04:00"",
	  StartEpochDateTime: 1403379120000,
	  Minute: 90,
	  Dbz: 44.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 58,
		Blue: 0,
		Hex: ""#eb3a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:33:00-04:00"",
	  StartEpochDateTime: 1403379180000,
	  Minute: 91,
	  Dbz: 46,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 231,
		Green: 15,
		Blue: 0,
		Hex: ""#e70f00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:34:00-04:00"",
	  StartEpochDateTime: 1403379240000,
	  Minute: 92,
	  Dbz: 46,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 231,
		Green: 15,
		Blue: 0,
		Hex: ""#e70f00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:35:00-04:00"",
	  StartEpochDateTime: 1403379300000,
	  Minute: 93,
	  Dbz: 44.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 58,
		Blue: 0,
		Hex: ""#eb3a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:36:00-04:00"",
	  StartEpochDateTime: 1403379360000,
	  Minute: 94,
	  Dbz: 44.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 58,
		Blue: 0,
		Hex: ""#eb3a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:37:00-04:00"",
	  StartEpochDateTime: 1403379420000,
	  Minute: 95,
	  Dbz: 45,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 38,
		Blue: 0,
		Hex: ""#eb2600""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:38:00-04:00"",
	  StartEpochDateTime: 1403379480000,
	  Minute: 96,
	  Dbz: 44.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 58,
		Blue: 0,
		Hex: ""#eb3a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:39:00-04:00"",
	  StartEpochDateTime: 1403379540000,
	  Minute: 97,
	  Dbz: 44.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 58,
		Blue: 0,
		Hex: ""#eb3a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:40:00-04:00"",
	  StartEpochDateTime: 1403379600000,
	  Minute: 98,
	  Dbz: 44.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 58,
		Blue: 0,
		Hex: ""#eb3a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:41:00-04:00"",
	  StartEpochDateTime: 1403379660000,
	  Minute: 99,
	  Dbz: 44,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 75,
		Blue: 0,
		Hex: ""#eb4b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:42:00-04:00"",
	  StartEpochDateTime: 1403379720000,
	  Minute: 100,
	  Dbz: 44,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 75,
		Blue: 0,
		Hex: ""#eb4b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:43:00-04:00"",
	  StartEpochDateTime: 1403379780000,
	  Minute: 101,
	  Dbz: 44.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 58,
		Blue: 0,
		Hex: ""#eb3a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:44:00-04:00"",
	  StartEpochDateTime: 1403379840000,
	  Minute: 102,
	  Dbz: 44,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 75,
		Blue: 0,
		Hex: ""#eb4b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:45:00-04:00"",
	  StartEpochDateTime: 1403379900000,
	  Minute: 103,
	  Dbz: 44,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 75,
		Blue: 0,
		Hex: ""#eb4b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:46:00-04:00"",
	  StartEpochDateTime: 1403379960000,
	  Minute: 104,
	  Dbz: 44,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 75,
		Blue: 0,
		Hex: ""#eb4b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:47:00-04:00"",
	  StartEpochDateTime: 1403380020000,
	  Minute: 105,
	  Dbz: 44,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 75,
		Blue: 0,
		Hex: ""#eb4b00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:48:00-04:00"",
	  StartEpochDateTime: 1403380080000,
	  Minute: 106,
	  Dbz: 44.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 58,
		Blue: 0,
		Hex: ""#eb3a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:49:00-04:00"",
	  StartEpochDateTime: 1403380140000,
	  Minute: 107,
	  Dbz: 44.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 235,
		Green: 58,
		Blue: 0,
		Hex: ""#eb3a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:50:00-04:00"",
	  StartEpochDateTime: 1403380200000,
	  Minute: 108,
	  Dbz: 43,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 237,
		Green: 106,
		Blue: 0,
		Hex: ""#ed6a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:51:00-04:00"",
	  StartEpochDateTime: 1403380260000,
	  Minute: 109,
	  Dbz: 43,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 237,
		Green: 106,
		Blue: 0,
		Hex: ""#ed6a00""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:52:00-04:00"",
	  StartEpochDateTime: 1403380320000,
	  Minute: 110,
	  Dbz: 41.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 238,
		Green: 149,
		Blue: 0,
		Hex: ""#ee9500""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:53:00-04:00"",
	  StartEpochDateTime: 1403380380000,
	  Minute: 111,
	  Dbz: 40.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 238,
		Green: 169,
		Blue: 0,
		Hex: ""#eea900""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:54:00-04:00"",
	  StartEpochDateTime: 1403380440000,
	  Minute: 112,
	  Dbz: 41,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 238,
		Green: 161,
		Blue: 0,
		Hex: ""#eea100""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:55:00-04:00"",
	  StartEpochDateTime: 1403380500000,
	  Minute: 113,
	  Dbz: 41,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 238,
		Green: 161,
		Blue: 0,
		Hex: ""#eea100""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:56:00-04:00"",
	  StartEpochDateTime: 1403380560000,
	  Minute: 114,
	  Dbz: 41,
	  ShortPhrase: ""Rain"",
	  Threshold: ""MODERATE"",
	  Color: {
		Red: 238,
		Green: 161,
		Blue: 0,
		Hex: ""#eea100""
	  },
	  SimplifiedColor: {
		Red: 251,
		Green: 94,
		Blue: 19,
		Hex: ""#FB5E13""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:57:00-04:00"",
	  StartEpochDateTime: 1403380620000,
	  Minute: 115,
	  Dbz: 39,
	  ShortPhrase: ""Rain"",
	  Threshold: ""LIGHT-MODERATE"",
	  Color: {
		Red: 238,
		Green: 184,
		Blue: 2,
		Hex: ""#eeb802""
	  },
	  SimplifiedColor: {
		Red: 238,
		Green: 212,
		Blue: 7,
		Hex: ""#EED407""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:58:00-04:00"",
	  StartEpochDateTime: 1403380680000,
	  Minute: 116,
	  Dbz: 39,
	  ShortPhrase: ""Rain"",
	  Threshold: ""LIGHT-MODERATE"",
	  Color: {
		Red: 238,
		Green: 184,
		Blue: 2,
		Hex: ""#eeb802""
	  },
	  SimplifiedColor: {
		Red: 238,
		Green: 212,
		Blue: 7,
		Hex: ""#EED407""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T15:59:00-04:00"",
	  StartEpochDateTime: 1403380740000,
	  Minute: 117,
	  Dbz: 38,
	  ShortPhrase: ""Rain"",
	  Threshold: ""LIGHT-MODERATE"",
	  Color: {
		Red: 238,
		Green: 194,
		Blue: 3,
		Hex: ""#eec203""
	  },
	  SimplifiedColor: {
		Red: 238,
		Green: 212,
		Blue: 7,
		Hex: ""#EED407""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T16:00:00-04:00"",
	  StartEpochDateTime: 1403380800000,
	  Minute: 118,
	  Dbz: 38,
	  ShortPhrase: ""Rain"",
	  Threshold: ""LIGHT-MODERATE"",
	  Color: {
		Red: 238,
		Green: 194,
		Blue: 3,
		Hex: ""#eec203""
	  },
	  SimplifiedColor: {
		Red: 238,
		Green: 212,
		Blue: 7,
		Hex: ""#EED407""
	  },
	  PrecipitationType: ""rain""
	},
	{
	  StartDateTime: ""2014-06-21T16:01:00-04:00"",
	  StartEpochDateTime: 1403380860000,
	  Minute: 119,
	  Dbz: 34.5,
	  ShortPhrase: ""Rain"",
	  Threshold: ""LIGHT-MODERATE"",
	  Color: {
		Red: 160,
		Green: 161,
		Blue: 8,
		Hex: ""#a0a108""
	  },
	  SimplifiedColor: {
		Red: 238,
		Green: 212,
		Blue: 7,
		Hex: ""#EED407""
	  },
	  PrecipitationType: ""rain""
	}
  ],
  MobileLink: ""http://m.garroto.com/en/us/knoxville-tn/37902/minute-weather-forecast/331087?lang=en-us"",
  Link: ""http://www.garroto.com/en/us/knoxville-tn/37902/minute-weather-forecast/331087?lang=en-us""
}";
            // Json.NET's default reader accepts the unquoted property names in the literal. A
            // parse failure would throw straight out of this method, which has no catch.
            var minutecast = JsonConvert.DeserializeObject<MinuteCast>(cast);

            var minutecastModel = new MinuteCastModel();
            minutecastModel.Phrases = new MinuteCastPhraseModel();
            // Summary must be present, or this member access throws before any model is filled.
            minutecastModel.Phrases.Phrase = minutecast.Summary.Phrase;
            minutecastModel.Phrases.Phrase60 = minutecast.Summary.Phrase_60;
            // Summaries gets a fresh collection here before the loop adds to it.
            minutecastModel.Summaries = new ObservableCollection<MinuteCastSummaryModel>();
            // One summary model per span, copying start, end and count minutes and both texts. The
            // %MINUTE_VALUE marker in those texts is copied as is, not substituted here.
            foreach (var summary in minutecast.Summaries)
            {
                var minutecastSummaryModel = new MinuteCastSummaryModel();
                minutecastSummaryModel.StartMinute = summary.StartMinute;
                minutecastSummaryModel.EndMinute = summary.EndMinute;
                minutecastSummaryModel.CountMinute = summary.CountMinute;
                minutecastSummaryModel.MinuteText = summary.MinuteText;
                minutecastSummaryModel.MinutesText = summary.MinutesText;
                minutecastModel.Summaries.Add(minutecastSummaryModel);
            }
            // One interval model per minute entry, in the order they appear.
            foreach (var interval in minutecast.Intervals)
            {
                var minutecastIntevalModel = new MinuteCastIntervalModel();
                minutecastIntevalModel.Dbz = interval.Dbz;
                minutecastIntevalModel.Minute = interval.Minute;
                minutecastIntevalModel.ShortPhrase = interval.ShortPhrase;
                minutecastIntevalModel.StartDateTime = interval.StartDateTime;
                minutecastIntevalModel.StartEpochDateTime = interval.StartEpochDateTime;
                // A missing Color falls back to grey: hex "#CCCCCC" and 128 for each channel, so a
                // colour is always present for every interval.
                minutecastIntevalModel.Color = interval.Color == null ? "#CCCCCC" : interval.Color.Hex;
                minutecastIntevalModel.Red = interval.Color == null ? 128 : interval.Color.Red;
                minutecastIntevalModel.Green = interval.Color == null ? 128 : interval.Color.Green;
                minutecastIntevalModel.Blue = interval.Color == null ? 128 : interval.Color.Blue;
                minutecastIntevalModel.PrecipitationType = interval.PrecipitationType;
                minutecastIntevalModel.Threshold = interval.Threshold;
                minutecastModel.Intervals.Add(minutecastIntevalModel);
            };
            // Returns a fully built model; nothing in this method touches the caches or the
            // provider.
            return minutecastModel;
        }

        /// <summary>
        /// Requests minute-by-minute data for a latitude and longitude pair and maps it as
        /// GetMinuteCast does. There is no cache and no catch, so every call reaches the provider
        /// and any failure, including a null result meeting the first member access, goes to the
        /// caller.
        /// </summary>
        public async Task<MinuteCastModel> GetMinuteCastAsync(string latLonPair)
        {
            var minutecast = await WxServiceProvider.GetMinuteCast(latLonPair);

            var minutecastModel = new MinuteCastModel();
            minutecastModel.Phrases = new MinuteCastPhraseModel();
            // Phrase and Phrase_60 are copied without change into the phrase model.
            minutecastModel.Phrases.Phrase = minutecast.Summary.Phrase;
            minutecastModel.Phrases.Phrase60 = minutecast.Summary.Phrase_60;
            minutecastModel.Summaries = new ObservableCollection<MinuteCastSummaryModel>();
            // Summary spans are copied one to one, keeping their start, end and count minutes.
            foreach (var summary in minutecast.Summaries)
            {
                var minutecastSummaryModel = new MinuteCastSummaryModel();
                minutecastSummaryModel.StartMinute = summary.StartMinute;
                minutecastSummaryModel.EndMinute = summary.EndMinute;
                minutecastSummaryModel.CountMinute = summary.CountMinute;
                minutecastSummaryModel.MinuteText = summary.MinuteText;
                minutecastSummaryModel.MinutesText = summary.MinutesText;
                minutecastModel.Summaries.Add(minutecastSummaryModel);
            }
            // Intervals are mapped in received order, one model per entry.
            foreach (var interval in minutecast.Intervals)
            {
                var minutecastIntevalModel = new MinuteCastIntervalModel();
                minutecastIntevalModel.Dbz = interval.Dbz;
                minutecastIntevalModel.Minute = interval.Minute;
                minutecastIntevalModel.ShortPhrase = interval.ShortPhrase;
                minutecastIntevalModel.StartDateTime = interval.StartDateTime;
                minutecastIntevalModel.StartEpochDateTime = interval.StartEpochDateTime;
                // Same grey fallback as the literal-based mapping, applied per interval.
                minutecastIntevalModel.Color = interval.Color == null ? "#CCCCCC" : interval.Color.Hex;
                minutecastIntevalModel.Red = interval.Color == null ? 128 : interval.Color.Red;
                minutecastIntevalModel.Green = interval.Color == null ? 128 : interval.Color.Green;
                minutecastIntevalModel.Blue = interval.Color == null ? 128 : interval.Color.Blue;
                minutecastIntevalModel.PrecipitationType = interval.PrecipitationType;
                minutecastIntevalModel.Threshold = interval.Threshold;
                minutecastModel.Intervals.Add(minutecastIntevalModel);
            };
            return minutecastModel;
        }

        /// <summary>
        /// Checks one half-day entry against the thresholds. Each type is tested on its own, so
        /// several alarms can come back together and an empty list means none. Comparisons are
        /// strict, so a value equal to its threshold does not alarm.
        /// </summary>
        private List<WeatherAlarmType> GetWeatherAlarms(HalfDayForecastModel halfDayForecastModel, bool isMetric)
        {
            // Refilling the thresholds on every check keeps them in the units of the values
            // checked.
            GetWeatherAlarmThresholdValues(isMetric);

            var weatherAlarms = new List<WeatherAlarmType>();
            // Example, imperial: rain 0.6 exceeds 0.5 and alarms while rain 0.5 does not;
            // thunderstorm 76 alarms while 75 does not.
            if (halfDayForecastModel.PrecipationAmountIce > _weatherAlarmThresholdIce)
                weatherAlarms.Add(WeatherAlarmType.Ice);
            if (halfDayForecastModel.PrecipationAmountRain > _weatherAlarmThresholdRain)
                weatherAlarms.Add(WeatherAlarmType.Rain);
            if (halfDayForecastModel.PrecipationAmountSnow > _weatherAlarmThresholdSnow)
                weatherAlarms.Add(WeatherAlarmType.Snow);
            if (halfDayForecastModel.PrecipationAmountThunderstorms > _weatherAlarmThresholdThunderstorm)
                weatherAlarms.Add(WeatherAlarmType.Thunderstorm);
            // Wind speed and gust are compared as the rounded whole numbers the half-day mapping
            // stored.
            if (halfDayForecastModel.WindSpeed > _weatherAlarmThresholdWindSpeed)
                weatherAlarms.Add(WeatherAlarmType.WindSpeed);
            if (halfDayForecastModel.GustSpeed > _weatherAlarmThresholdWindGusts)
                weatherAlarms.Add(WeatherAlarmType.WindGusts);

            return weatherAlarms;
        }

        /// <summary>
        /// Hourly variant reading the raw forecast values instead of a model. A nullable value
        /// holding null makes the &gt; comparison false, so a missing amount, speed or probability
        /// never alarms.
        /// </summary>
        private List<WeatherAlarmType> GetWeatherAlarms(HourlyForecast hourlyForecast, bool isMetric)
        {
            // Thresholds are refilled for the unit choice passed in, which GetHourlyAsync resolved
            // from its metric argument.
            GetWeatherAlarmThresholdValues(isMetric);

            var weatherAlarms = new List<WeatherAlarmType>();
            if (hourlyForecast.Ice.NumericValue > _weatherAlarmThresholdIce)
                weatherAlarms.Add(WeatherAlarmType.Ice);
            if (hourlyForecast.Rain.NumericValue > _weatherAlarmThresholdRain)
                weatherAlarms.Add(WeatherAlarmType.Rain);
            if (hourlyForecast.Snow.NumericValue > _weatherAlarmThresholdSnow)
                weatherAlarms.Add(WeatherAlarmType.Snow);
            // Thunderstorm probability is compared as received; with the limit of 75, a
            // probability of 80 alarms.
            if (hourlyForecast.ThunderstormProbability > _weatherAlarmThresholdThunderstorm)
                weatherAlarms.Add(WeatherAlarmType.Thunderstorm);
            if (hourlyForecast.Wind.Speed.NumericValue > _weatherAlarmThresholdWindSpeed)
                weatherAlarms.Add(WeatherAlarmType.WindSpeed);
            if (hourlyForecast.WindGust.Speed.NumericValue > _weatherAlarmThresholdWindGusts)
                weatherAlarms.Add(WeatherAlarmType.WindGusts);

            // The caller stores this list on the hourly model and sets its general alarm flag from
            // the count.
            return weatherAlarms;
        }

        /// <summary>
        /// Sets all six threshold fields at once for one unit system. Each metric value is the
        /// imperial one scaled: 0.1 × 2.54 = 0.254, 0.5 × 25.4 = 12.7, 1.0 × 2.54 = 2.54, and the
        /// wind limits 30 and 40 times about 1.6 give 48 and 64. The thunderstorm limit is 75 in
        /// both.
        /// </summary>
        private void GetWeatherAlarmThresholdValues(bool isMetric)
        {
            // Thresholds follow the units the values were fetched in, which a metric argument
            // passed to a fetch method may have chosen over the provider's unit flag.
            if (isMetric)
            {
                _weatherAlarmThresholdIce = 0.254;
                _weatherAlarmThresholdRain = 12.7;
                _weatherAlarmThresholdSnow = 2.54;
                _weatherAlarmThresholdWindSpeed = 48.0;
                _weatherAlarmThresholdWindGusts = 64.0;
                _weatherAlarmThresholdThunderstorm = 75;
            }
            else
            {
                _weatherAlarmThresholdIce = 0.1;
                _weatherAlarmThresholdRain = 0.5;
                _weatherAlarmThresholdSnow = 1.0;
                _weatherAlarmThresholdWindSpeed = 30.0;
                _weatherAlarmThresholdWindGusts = 40.0;
                _weatherAlarmThresholdThunderstorm = 75;
            }
        }

        /// <summary>
        /// Rounds halves away from zero, so 2.5 gives 3 and -2.5 gives -3, where Math.Round's
        /// default would give 2 and -2. A null input returns 0, so a missing value shows as 0
        /// rather than failing.
        /// </summary>
        private static double MathRound(double? value)
        {
            if (value == null)
                return 0;
            return Math.Round((double)value, MidpointRounding.AwayFromZero);
        }

        #endregion
    }
}
