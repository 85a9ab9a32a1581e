/*
 * Shows a popup holding a running activity indicator on a transparent content area over the dimmed
 * overlay. The overlay tap is off, so it stays until Close is called.
 */
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Popups
{
    public class LoadingPopup : BasePopup
    {
        public LoadingPopup() : base(false)
        {
            Content.BackgroundColor = Color.Transparent;

            var indicator = new ActivityIndicator()
            {
                StyleClass = new[] { "LoadingPageActivityIndicator" },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                IsRunning = true
            };

            ContentLayout.Add(indicator);
        }
    }
}
