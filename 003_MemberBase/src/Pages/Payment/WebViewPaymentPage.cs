/*
 * Shows an external payment form in a WebView, loading the redirect URL from the page's Intent
 * with the service client's cookies attached. A spinner sits over the WebView until a Navigated
 * event hides it. Navigating events go to WebViewOnNavigating, which is empty here and virtual so
 * a subclass can react to each navigation. HidePaymentForm hides the WebView.
 */
using System;
using System.Threading.Tasks;
using App.Platform.Api.Network;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;

namespace Member.Base.Pages.Payment
{
    [Provides(typeof(WebViewPaymentPage))]
    public class WebViewPaymentPage : PaymentPage
    {
        public WebView WebView { get; set; }

        public ActivityIndicator Spinner { get; set; }
        /// <summary>
        /// These two URLs are public and static, and nothing in this class reads them.
        /// </summary>
        public static string SuccessUrl = "http://fkl_web_view_payment_success/";
        public static string FailureUrl = "http://fkl_web_view_payment_failure/";

        protected override void SetupControls()
        {
            base.SetupControls();

            Spinner = new ActivityIndicator
            {
                IsRunning = true,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            WebView = new WebView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            
            WebView.Navigating += WebViewOnNavigating;
            // Nothing shows the spinner again after this, so it stays hidden after the first
            // completed navigation.
            WebView.Navigated += (s, e) =>
            {
                Spinner.IsRunning = false;
                Spinner.IsVisible = false;
            };
        }

        /// <summary>
        /// The empty body means navigations proceed with no handling unless a subclass overrides
        /// this.
        /// </summary>
        protected virtual async void WebViewOnNavigating(object sender, WebNavigatingEventArgs args)
        {
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            // Both children go into the same cell, so the spinner is drawn over the WebView.
            var loadingStack = new Grid();
            loadingStack.Children.Add(WebView);
            loadingStack.Children.Add(Spinner);

            Content = loadingStack;
        }

        protected override async Task LoadPageAsync()
        {

            var client = Resolver.Resolve<IServiceClient>();
            var container = client.Cookies.ToCookieContainer();

            // On Android, cookies go to the WebView through ICookieManager once WaitRenderer on it
            // has been awaited; other platforms assign the container to WebView.Cookies directly.
            if (Device.RuntimePlatform == Device.Android)
            {
                await Resolver.Resolve<App.Platform.PRIBEVIO.BackgroundImageProperty>().WaitRenderer(WebView);
                Resolver.Resolve<ICookieManager>().UpdateCookies(WebView, client.BaseUri, container);
            }
            else
                WebView.Cookies = container;


            // The source is set last so that the cookies are in place before the first request.
            WebView.Source = Intent.PaymentLayout.RedirectUrl;
        }

        protected void HidePaymentForm()
        {
            WebView.IsVisible = false;
        }
    }
}
