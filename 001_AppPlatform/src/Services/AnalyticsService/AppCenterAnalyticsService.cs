/*
 * Forwards each event name and its optional string properties directly to App Center Analytics.
 */
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;

namespace App.Platform.Services.AnalyticsService
{
    public class AppCenterAnalyticsService : IAnalyticsService
    {
        public void TrackEvent(string name, IDictionary<string, string> data = null)
        {
            Analytics.TrackEvent(name, data);
        }
    }
}
