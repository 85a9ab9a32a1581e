/*
 * Sends a named analytics event with optional string properties.
 */
using System.Collections.Generic;

namespace App.Platform.Providers
{
    public interface IAnalyticsServiceProvider
    {
        void TrackEvent(string name, IDictionary<string, string> data = null);
    }
}
