// Stands in for the Flurry analytics SDK for Windows Phone 8 (FlurryWP8SDK), which is not served.
// It has only the members GarroTo calls: Api.StartSession, Api.LogEvent (with and without
// parameters), Api.LogPageView and Models.Parameter. Instead of sending to the analytics
// service it records each session, event and page view, so a test or the host can read them back.
using System.Collections.Generic;
using FlurryWP8SDK.Models;

namespace FlurryWP8SDK
{
    public static class Api
    {
        private static readonly object Sync = new object();
        private static readonly List<string> _sessions = new List<string>();
        private static readonly List<KeyValuePair<string, List<Parameter>>> _events = new List<KeyValuePair<string, List<Parameter>>>();
        private static int _pageViews;

        /// <summary>API keys of the sessions started, in order.</summary>
        public static IList<string> Sessions
        {
            get { lock (Sync) { return _sessions.ToArray(); } }
        }

        /// <summary>Events logged, in order: the name and the parameters (empty when none).</summary>
        public static IList<KeyValuePair<string, List<Parameter>>> Events
        {
            get { lock (Sync) { return _events.ToArray(); } }
        }

        public static int PageViews
        {
            get { lock (Sync) { return _pageViews; } }
        }

        public static void StartSession(string apiKey)
        {
            lock (Sync) { _sessions.Add(apiKey); }
        }

        public static void LogEvent(string eventName)
        {
            LogEvent(eventName, new List<Parameter>());
        }

        public static void LogEvent(string eventName, List<Parameter> parameters)
        {
            lock (Sync) { _events.Add(new KeyValuePair<string, List<Parameter>>(eventName, parameters)); }
        }

        public static void LogPageView()
        {
            lock (Sync) { _pageViews++; }
        }
    }
}
