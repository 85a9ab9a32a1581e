/*
 * Shows the intent's URL in a CookieWebView, with a centered spinner over it until the first
 * navigation finishes. When the intent arrives, the title is copied and the cookies are passed on.
 * On Android they go as a list, and elsewhere as a CookieContainer, before Source is set.
 */
using App.Platform.Controls;
using App.Platform.Ioc;
using App.Platform.Pages;
using System.Net;
using Xamarin.Forms;

namespace Member.Base.Pages.Web
{
    [Provides(typeof(CookieWebViewPage))]
    public class CookieWebViewPage : AsyncContentPageWithIntent<CookieWebViewIntent>
    {
        public CookieWebView WebView { get; set; }

        public ActivityIndicator Spinner { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();
            Spinner = new ActivityIndicator { IsRunning = true, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand };
            WebView = new CookieWebView();
            // The spinner is stopped and hidden on the first Navigated event, and nothing shown
            // here makes it visible again.
            WebView.Navigated += (sender, e) =>
           {
               Spinner.IsRunning = false;
               Spinner.IsVisible = false;
           };
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            var absLayout = new AbsoluteLayout();
            absLayout.Children.Add(WebView, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            // A size of -1,-1 lets the spinner use its own size, and PositionProportional at
            // 0.5,0.5 centers it, while the web view fills the whole layout.
            absLayout.Children.Add(Spinner, new Rectangle(0.5, 0.5, -1, -1), AbsoluteLayoutFlags.PositionProportional);
            Content = absLayout;
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();
            Title = Intent.Title;
            if (Device.RuntimePlatform == Device.Android)
            {
                WebView.CustomCookies = Intent.Cookies;
            }
            else
            {
                var cookieContainer = new CookieContainer();
                foreach (var ck in Intent.Cookies)
                    cookieContainer.Add(ck);

                WebView.Cookies = cookieContainer;
            }

            WebView.Source = Intent.SourceUrl;
        }
    }
}
