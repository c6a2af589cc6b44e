/*
 * Names the tracking events. No values are set, so they run from AllowPushNotification (0) to
 * ImpOneTouchNoRain (16).
 */
namespace GarroTo.Windows.Models.Types
{
	public enum TrackingEventType
	{
		AllowPushNotification,
		ActivateLocalForecastSummary,
		SnapMainView,
		SnapMapsView,
		SnapNewsAndVideosView,
		SnapLocationsView,
		TimelineNextArrowClicked,
		AnimateMaps,
		HideMapsKey,
		PinMainTile,
		PinMapsTile,
		MapsPushpinClicked,
		WatchVideo,
        MinuteCastNoPrecipitationIconClicked,
        MinuteCastPrecipitationIconClicked,
        ImpOneTouch,
        /// <summary>
        /// Adding a member anywhere but the end renumbers every member after it.
        /// </summary>
        ImpOneTouchNoRain,
    }
}
