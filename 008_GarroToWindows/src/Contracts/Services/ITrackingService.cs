using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Contracts.Services
{
    /// <summary>
    /// Analytics: the session, page views and page events.
    /// </summary>
    public interface ITrackingService
    {
        void SetupAsync();
        void TrackPageEvent(string category, TrackingEventType pageEvent, string eventValue);
        void TrackPageNavigation(string pageType, string pageName);
    }
}
