/*
 * Sends app analytics events to Firebase Analytics, and does nothing while the global Firebase
 * switch is off. Each optional data pair becomes a string parameter in a bundle, and the event
 * name is rewritten with underscores before it is logged.
 */
using App.Platform.Services.AnalyticsService;
using Android.Runtime;
using Firebase.Analytics;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Application = Android.App.Application;

namespace App.Platform.Droid.Services.Analytics
{
    public class FirebaseAnalyticsService : IAnalyticsService
    {
        public void TrackEvent(string name, IDictionary<string, string> data = null)
        {
            if (!GlobalConfig.IsFirebaseEnabled)
            {
                return;
            }

            var analytics = FirebaseAnalytics.GetInstance(Application.Context);
            var parameters = new Bundle();
            if (data != null)
            {
                foreach (var item in data)
                {
                    parameters.PutString(item.Key, item.Value);
                }
            }

            // The " - " pass must run first: "Login - Home Page" becomes "Login_Home Page", then
            // "Login_Home_Page", whereas the other order would leave "Login_-_Home_Page".
            analytics.LogEvent(name.Replace(" - ", "_").Replace(" ", "_"), parameters);
        }
    }
}
