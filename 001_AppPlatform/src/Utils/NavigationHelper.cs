/*
 * Before pushing a page, records the page type's name both as an analytics event and as a debug
 * log line. It then returns the unawaited push task.
 */
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Providers;
using Xamarin.Forms;

namespace App.Platform.Utils
{
  public static class NavigationHelper
  {
    public static Task PushWithActionAsync(this INavigation navigation, Pages.ContentPage page, bool animate = true)
    {
      Resolver.Resolve<IAnalyticsServiceProvider>().TrackEvent(page.GetType().Name);
      Resolver.Resolve<ILoggingServiceProvider>().Debug(page.GetType().Name);

      return navigation.PushAsync(page, animate);
    }
  }
}
