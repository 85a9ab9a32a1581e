/*
 * Menu entries whose command asks the navigation service to show page type T as the detail page.
 * It passes the optional callback, and the second variant also passes an intent.
 */
using System;
using App.Platform.Pages;
using App.Platform.Services.Navigation;
using Xamarin.Forms;
using ContentPage = App.Platform.Pages.ContentPage;
using App.Platform.Ioc;

namespace App.Platform.Models.Menu
{
    public class PageItem<T> : Item where T : ContentPage
    {
        public PageItem(Action<T> callback = null)
        {
            Command = new Command(() =>
            {
                // The navigation service is resolved each time the command runs, not when the item
                // is built.
                var navigationService = Resolver.Resolve<INavigationService>();
                navigationService.SetDetailPage(callback);
            });
        }
    }

    public class PageItem<TIntent, T> : Item where T : ContentPage
    {
        public TIntent Intent { get; set; }

        public PageItem(Action<T> callback = null, TIntent parameters = default)
        {
            Intent = parameters;
            // The lambda reads the Intent property when the command runs, so setting Intent after
            // construction changes what gets passed.
            Command = new Command(() =>
            {
                var navigationService = Resolver.Resolve<INavigationService>();
                navigationService.SetDetailPage(callback, Intent);
            });
        }
    }
}
