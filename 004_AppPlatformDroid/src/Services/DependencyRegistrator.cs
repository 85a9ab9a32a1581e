/*
 * Registers the Android implementations of the platform services with the dependency container.
 * Analytics and logging go through RegisterCollection, and the push, browser and secure services
 * go through RegisterSingle.
 */
using App.Platform.Droid.Services.Analytics;
using App.Platform.Droid.Services.Crashlytics;
using App.Platform.Droid.Services.PushNotificationService;
using App.Platform.Droid.Utils;
using App.Platform.Ioc;
using App.Platform.Services;
using App.Platform.Services.AnalyticsService;
using App.Platform.Services.LoggingService;
using App.Platform.Services.PushNotificationService;
using App.Platform.Utils;

namespace App.Platform.Droid.Services
{
    public class DependencyRegistrator : IDependencyRegistrator
    {
        public void RegisterTypes(IDependencyContainer container)
        {
            container.RegisterCollection<IAnalyticsService, FirebaseAnalyticsService>();
            container.RegisterCollection<ILoggingService, FirebaseCrashlyticsService>();
            container.RegisterSingle<IPushNotificationService, PushNotificationService.PushNotificationService>();
            container.RegisterSingle<IBrowserService, BrowserService>();
            container.RegisterSingle<ISecureService, SecureService>();
            // The cookie manager is registered as one instance, which is built here at
            // registration time rather than resolved later.
            container.Register<ICookieManager>(new AndroidCookieManager());
        }
    }
}
