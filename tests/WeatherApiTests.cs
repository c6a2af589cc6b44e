/*
 * Drives WeatherDataService, AlertDataService and LocationDataService against the server started
 * by ServerFixture, checking parsed models against the server's own data. Weather reads that data
 * directly, so expectations such as rounded highs are derived from the served numbers rather than
 * copied. SetUnitsFlag sets the app's unit setting on a service: true gives metric (C, km/h, mb),
 * and false gives imperial (F). A WeatherUnitTypes argument other than All overrides that setting
 * for one call. Dates are checked against a fixed UTC+1 offset for Lyon. Unknown location keys
 * give empty lists, except current conditions, which throws.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GarroTo.Stubs.Servers;
using GarroTo.Windows.Models.Types;
using GarroTo.Windows.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GarroTo.Tests
{
    /// <summary>
    /// 007's weather, alert and location services through the API SDK, against the server
    /// replacement and its data.json (New York 349727, Denver 347810, Lyon 623, Beijing 101924).
    /// </summary>
    [Collection("server")]
    public class WeatherApiTests
    {
        /// <summary>
        /// First throws if no location has the key, so a typo fails loudly instead of comparing
        /// against null.
        /// </summary>
        private static JToken Weather(string key)
        {
            return StubServer.Data["locations"].First(l => (string)l["key"] == key)["weather"];
        }

        [Fact]
        public async Task CurrentConditionsInMetric()
        {
            var service = new WeatherDataService();
            service.SetUnitsFlag(true);

            // MainViewModel's call: All means the app's setting.
            var conditions = await service.GetCurrentConditionsAsync("349727", false, true, WeatherUnitTypes.All);

            Assert.Equal("Snow", conditions.ShortPhrase);
            Assert.Equal(22, conditions.WeatherCode);
            // Values come back as strings with units apart, e.g. "-1" and "C" here against "30"
            // and "F" for the same place in imperial.
            Assert.Equal("-1", conditions.Temperature);
            Assert.Equal("C", conditions.TemperatureUnit);
            Assert.Equal("-7", conditions.RealFeelTemperature);
            Assert.Equal("24", conditions.WindSpeed);
            Assert.Equal("km/h", conditions.WindSpeedUnit);
            Assert.Equal("NE", conditions.WindDirection);
            // The direction is checked both as the compass text "NE" and as the number 45.
            Assert.Equal(45f, conditions.WindDirectionDegrees);
            Assert.Equal("1004.1", conditions.Pressure);
            Assert.Equal("mb", conditions.PressureUnit);
            Assert.Equal("88%", conditions.Humidity);
            // Any photo from the location's list is accepted.
            Assert.Contains(conditions.PhotoUrl, Weather("349727")["photos"].Select(p => (string)p));
            // UpdatedDateTime is compared with UTC and must fall within the last minute, so it
            // must reflect this fetch.
            Assert.True(conditions.UpdatedDateTime > DateTime.UtcNow.AddMinutes(-1));
        }

        [Fact]
        public async Task CurrentConditionsInImperialAndForAnotherLocation()
        {
            var service = new WeatherDataService();

            // The lock screen's call: Inches asks for imperial whatever the app's setting.
            service.SetUnitsFlag(true);
            // Inches overrides the metric setting from the line above, giving F, mi/h and inHg.
            var newYork = await service.GetCurrentConditionsAsync("349727", false, true, WeatherUnitTypes.Inches);
            Assert.Equal("30", newYork.Temperature);
            Assert.Equal("F", newYork.TemperatureUnit);
            Assert.Equal("15", newYork.WindSpeed);
            Assert.Equal("mi/h", newYork.WindSpeedUnit);
            Assert.Equal("29.65", newYork.Pressure);
            Assert.Equal("inHg", newYork.PressureUnit);
            Assert.Equal("2", newYork.Visibility);

            // The cached conditions are New York's; another location is fetched anew.
            service.SetUnitsFlag(false);
            // With the flag now false and no units argument, Lyon comes back in imperial, e.g. 44
            // F.
            var lyon = await service.GetCurrentConditionsAsync("623");
            Assert.Equal("Rain", lyon.ShortPhrase);
            Assert.Equal("44", lyon.Temperature);
        }

        [Fact]
        public async Task HalfDayForecastsForFifteenDays()
        {
            var service = new WeatherDataService();
            service.SetUnitsFlag(true);

            var forecasts = await service.GetHalfDayForecastsAsync("623", ForecastQueryDays.Fifteen, false, true, WeatherUnitTypes.All);

            // MainViewModel reads thirty half-days, day then night.
            Assert.Equal(30, forecasts.Count);
            Assert.Equal(HalfDayForecastType.Day, forecasts[0].ForecastType);
            Assert.Equal(HalfDayForecastType.Night, forecasts[1].ForecastType);
            // The first half-day is today's date at Lyon's UTC+1 offset, not today's date in UTC.
            Assert.Equal(DateTimeOffset.UtcNow.ToOffset(TimeSpan.FromHours(1)).Date, forecasts[0].Date);
            // Thirty half-days are fifteen days, so the last falls 14 days after the first.
            Assert.Equal(forecasts[0].Date.AddDays(14), forecasts[29].Date);
            var day = Weather("623")["daily"][0];
            // Highs round half away from zero, e.g. 4.5 gives 5 and -4.5 gives -5.
            Assert.Equal((int)Math.Round((double)day["hi"], MidpointRounding.AwayFromZero), forecasts[0].PredictedHi);
            Assert.Equal("C", forecasts[0].PredictedHiUnit);
            Assert.Equal((double)day["day"]["rain"], forecasts[0].PrecipationAmountRain);
            Assert.Equal((string)Weather("623")["headline"]["text"], forecasts[0].LocalForecastSummary);
            // Lyon's forecasts carry no attribution, whereas Beijing's must.
            Assert.False(forecasts[0].IsAttributed);

            // Beijing's forecasts come from Huafeng.
            var beijing = await service.GetHalfDayForecastsAsync("101924", ForecastQueryDays.Fifteen, false, true, WeatherUnitTypes.All);
            Assert.True(beijing[0].IsAttributed);
        }

        [Fact]
        public async Task ForecastAlarmsAreTheSameInMetricAndImperialForTheFirstFourDays()
        {
            var metricService = new WeatherDataService();
            metricService.SetUnitsFlag(true);
            var metric = await metricService.GetHalfDayForecastsAsync("349727", ForecastQueryDays.Fifteen, false, true, WeatherUnitTypes.All);
            // This second service never calls SetUnitsFlag, so it keeps its default units.
            var imperial = await new WeatherDataService().GetHalfDayForecastsAsync("349727", ForecastQueryDays.Fifteen, false, true, WeatherUnitTypes.All);

            // Alarms must match half-day by half-day, so they must not depend on the units in
            // which the forecast is shown.
            Assert.Equal(imperial.Select(f => string.Join(",", f.Alarms)), metric.Select(f => string.Join(",", f.Alarms)));
            Assert.True(metric[0].HasWeatherAlarmSnow);
            Assert.True(metric[0].HasWeatherAlarmNonWind);
            // Day 7 snows as much as day 1, but only the first four days are checked.
            Assert.Equal(metric[0].PrecipationAmountSnow, metric[12].PrecipationAmountSnow, 0.2);
            Assert.Empty(metric[12].Alarms);
        }

        /// <summary>Within the cache's 15 minutes, another length or other units are fetched anew.</summary>
        [Fact]
        public async Task HalfDayForecastsOfAnotherLengthOrUnitsSoonAfter()
        {
            var service = new WeatherDataService();
            service.SetUnitsFlag(true);

            // OneDay gives two half-days; the Fifteen call after it must not get those two back
            // from the cache.
            Assert.Equal(2, (await service.GetHalfDayForecastsAsync("623", ForecastQueryDays.OneDay, false, true, WeatherUnitTypes.All)).Count);
            Assert.Equal(30, (await service.GetHalfDayForecastsAsync("623", ForecastQueryDays.Fifteen, false, true, WeatherUnitTypes.All)).Count);
            service.SetUnitsFlag(false);
            // A change of units within the cache period must also bring a new fetch, here in F.
            Assert.Equal("F", (await service.GetHalfDayForecastsAsync("623", ForecastQueryDays.Fifteen, false, true, WeatherUnitTypes.All))[0].PredictedHiUnit);
        }

        /// <summary>Units asked for other than the app's setting: the alarms are those of the units asked for.</summary>
        [Fact]
        public async Task AlarmsInTheUnitsAskedForOverTheAppsSetting()
        {
            var metricService = new WeatherDataService();
            metricService.SetUnitsFlag(true);
            var imperialService = new WeatherDataService();
            imperialService.SetUnitsFlag(false);

            // The imperial service asks for Metric explicitly for both half-days and hours.
            var halfDays = await imperialService.GetHalfDayForecastsAsync("623", ForecastQueryDays.Fifteen, false, true, WeatherUnitTypes.Metric);
            var hours = await imperialService.GetHourlyAsync("623", false, WeatherUnitTypes.Metric);

            // "mm" confirms that the Metric argument overrode the imperial setting.
            Assert.Equal("mm", hours[0].PrecipationAmountRainUnits);
            Assert.Equal((await metricService.GetHalfDayForecastsAsync("623", ForecastQueryDays.Fifteen, false, true, WeatherUnitTypes.All)).Select(f => string.Join(",", f.Alarms)),
                halfDays.Select(f => string.Join(",", f.Alarms)));
            Assert.Equal((await metricService.GetHourlyAsync("623", false, WeatherUnitTypes.All)).Select(h => string.Join(",", h.Alarms)),
                hours.Select(h => string.Join(",", h.Alarms)));
        }

        [Fact]
        public async Task HourlyForSeventyTwoHours()
        {
            var service = new WeatherDataService();
            service.SetUnitsFlag(true);

            var hourly = await service.GetHourlyAsync("623", false, WeatherUnitTypes.All);

            // MainViewModel pages through 72 hours.
            Assert.Equal(72, hourly.Count);
            var now = DateTimeOffset.UtcNow.ToOffset(TimeSpan.FromHours(1)).DateTime;
            // The first hour is the next full hour at UTC+1, e.g. 14:20 there gives 15:00.
            Assert.Equal(now.Date.AddHours(now.Hour + 1), hourly[0].Date);
            Assert.Equal(hourly[0].Date.AddHours(71), hourly[71].Date);
            var hours = Weather("623")["hourly"];
            // The temperature is rounded half away from zero and formatted with the current
            // culture's ToString.
            Assert.Equal(Math.Round((double)hours["temp"][0], MidpointRounding.AwayFromZero).ToString(), hourly[0].PredictedTemperature);
            Assert.Equal("C", hourly[0].PredictedTemperatureUnit);
            Assert.Equal("mm", hourly[0].PrecipationAmountRainUnits);
            // Hour 4 is expected to raise no alarm.
            Assert.Empty(hourly[4].Alarms);
        }

        [Fact]
        public async Task LifestyleIndices()
        {
            var indices = await new WeatherDataService().GetLifestylesAsync("623", 11);

            // LifestylesViewModel asks for at most 11 indices in English.
            Assert.Equal(11, indices.Count);
            var first = Weather("623")["indices"][0];
            Assert.Equal((string)first["name"], indices[0].Name);
            Assert.Equal((double)first["value"], indices[0].Value);
        }

        [Fact]
        public async Task MinuteCastOfAPoint()
        {
            // A point in Manhattan: New York's snow for 45 minutes, then nothing.
            var cast = await new WeatherDataService().GetMinuteCastAsync("40.75,-73.99");

            // There are 120 one-minute intervals, and each index equals its Minute string, e.g.
            // 119 gives "119".
            Assert.Equal(120, cast.Intervals.Count);
            // An interval with no precipitation has no color, so the service's grey stands in.
            Assert.Equal("#CCCCCC", cast.Intervals[45].Color);
            Assert.Equal(128, cast.Intervals[45].Red);
            Assert.Equal("119", cast.Intervals[119].Minute);
        }

        [Fact]
        public async Task AlertsOfALocation()
        {
            var service = new AlertDataService();

            var alerts = await service.GetLocationAlerts("349727");

            // New York has two alerts, and Lyon has none (last line).
            Assert.Equal(2, alerts.Count);
            Assert.Equal(4170, alerts[0].AlertId);
            Assert.Equal("Winter Storm Warning", alerts[0].Title);
            Assert.Equal("Winter Storm Warning", alerts[0].TitleLocal);
            Assert.Equal("WSW", alerts[0].Type);
            Assert.Equal(new[] { "New York (Manhattan)", "Kings (Brooklyn)" }, alerts[0].Areas.Select(a => a.Name));
            Assert.Equal("New", alerts[0].Areas[0].LastAction);
            // The first area's alert lasts 33 hours from start to end.
            Assert.Equal(TimeSpan.FromHours(33), alerts[0].Areas[0].EndTime - alerts[0].Areas[0].StartTime);
            Assert.Empty(await service.GetLocationAlerts("623"));
        }

        [Fact]
        public async Task LocationsByText()
        {
            var service = new LocationDataService();

            // Assert.Single returns the one match and fails on zero or several.
            var lyon = Assert.Single(await service.GetLocationsByText("lyon, france"));
            Assert.Equal("623", lyon.LocationId);
            Assert.Equal("Lyon, France (Auvergne-Rhône-Alpes)", lyon.FullName);
            Assert.Equal("EUR", lyon.MapCode);
            // Lyon has an empty DmaId, whereas New York's is "501".
            Assert.Equal("", lyon.DmaId);
            // GmtOffSet is in hours, e.g. 1.0 for Lyon.
            Assert.Equal(1.0, lyon.GmtOffSet);

            var newYork = Assert.Single(await service.GetLocationsByText("New York"));
            Assert.Equal("New York, NY", newYork.FullName);
            Assert.Equal("ny", newYork.MapCode);
            Assert.Equal("501", newYork.DmaId);
            Assert.Equal("NEWYORK", newYork.VideoCode);

            // A postal code finds its city, kept under the city's key.
            Assert.Equal("349727", Assert.Single(await service.GetLocationsByText("10007")).LocationId);
        }

        [Fact]
        public async Task LocationsByAutoComplete()
        {
            // "De" may match several places, so Denver is picked by its key.
            var denver = (await new LocationDataService().GetLocationsByAutoCompleteText("De")).First(l => l.LocationId == "347810");

            Assert.Equal("Denver, CO", denver.FullName);
            // The autocomplete result carries no coordinates, so Latitude is an empty string.
            Assert.Equal("", denver.Latitude);
        }

        [Fact]
        public async Task LocationsByLatitudeAndLongitude()
        {
            // A phone set to French still stores the coordinates with a point, as they are read back.
            var culture = CultureInfo.CurrentCulture;
            // fr-FR uses a comma as its decimal separator, so this checks that Latitude is still
            // stored as "39.7392".
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                var nearest = Assert.Single(await new LocationDataService().GetLocationsByLatLon(40.0, -105.3));

                Assert.Equal("347810", nearest.LocationId);
                Assert.Equal("39.7392", nearest.Latitude);
                // Denver's offset is -7 hours.
                Assert.Equal(-7.0, nearest.GmtOffSet);
            }
            finally
            {
                // The culture is restored in finally so later tests keep their own number
                // formatting.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public async Task LocationByKey()
        {
            var beijing = Assert.Single(await new LocationDataService().GetLocationsByLocationKey("101924"));

            Assert.Equal("Beijing", beijing.DisplayName);
            Assert.Equal("BJ, CN", beijing.AdminDisplay);
            Assert.Equal("AS", beijing.MapCode);
        }

        [Fact]
        public async Task UnknownKeysAndEmptySearches()
        {
            var locations = new LocationDataService();
            // An unknown key gives an empty list here and from both forecast calls below.
            Assert.Empty(await locations.GetLocationsByLocationKey("999999"));

            var weather = new WeatherDataService();
            Assert.Empty(await weather.GetHalfDayForecastsAsync("999999", ForecastQueryDays.Fifteen, false, true, WeatherUnitTypes.All));
            Assert.Empty(await weather.GetHourlyAsync("999999", false, WeatherUnitTypes.All));
            // Current conditions for the unknown key are expected to throw instead of returning
            // empty.
            await Assert.ThrowsAnyAsync<Exception>(() => weather.GetCurrentConditionsAsync("999999"));
        }
    }
}
