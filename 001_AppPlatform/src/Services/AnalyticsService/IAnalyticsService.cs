/*
 * Declares a single event-tracking call that takes a name and optional string key-value data,
 * which defaults to null.
 */
using System.Collections.Generic;

namespace App.Platform.Services.AnalyticsService
{
    public interface IAnalyticsService
    {
        void TrackEvent(string name, IDictionary<string, string> data = null);
    }
}
