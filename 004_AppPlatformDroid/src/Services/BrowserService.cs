/*
 * Opens links in a Custom Tab from the application context, and binds the Custom Tabs service of
 * the Chrome package so the connection can warm it up. Closing and opening a store product do
 * nothing, and each method returns an already finished task.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using AndroidX.Browser.CustomTabs;
using App.Platform.Services;
using Application = Android.App.Application;

namespace App.Platform.Droid.Services
{
    /// <summary>
    /// Service to open browser
    /// </summary>
    public class BrowserService : IBrowserService
    {
        public void CloseBrowser()
        {
        }

        public Task PlatformOpen(string uri)
        {
            var webpageUri = Uri.Parse(uri);
            var context = Application.Context;
            CustomTabsIntent customTabsIntent = new CustomTabsIntent.Builder().Build();
            // NewTask is required because the tab is started from the application context rather
            // than from an activity.
            customTabsIntent.Intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            var connection = new TabConn();
            CustomTabsClient.BindCustomTabsService(context, "com.android.chrome", connection);
            customTabsIntent.LaunchUrl(context, webpageUri);
            return Task.FromResult(false);
        }

        public Task OpenStoreProduct(string identifier)
        {
            return Task.FromResult(false);
        }
    }
}
