/*
 * Pushes a CookieWebView's CustomCookies into Android's shared CookieManager and clears them again
 * when the element goes away or the cookie set is replaced. _cookies records what was written, so
 * DeleteCookies can blank exactly those entries before SetCookies adds new ones.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using Android.Content;
using Android.Webkit;
using App.Platform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using WebView = Xamarin.Forms.WebView;

namespace App.Platform.Droid.CustomRenderers
{
    public class CookieWebViewRenderer : WebViewRenderer
    {
        /// <summary>
        /// Cookies this renderer has written, in the order they were added.
        /// </summary>
        private readonly List<Cookie> _cookies = new List<Cookie>();

        public CookieWebViewRenderer(Context context) : base(context)
        {
        }

        private CookieWebView View => Element as CookieWebView;

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                DeleteCookies();
            }

            if (e.NewElement != null)
            {
                SetCookies();
            }
        }

        /// <summary>
        /// The base handler runs first; the Cookies property is additionally acted on here.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Reacts to the base CookiesProperty name, while SetCookies reads CustomCookies.
            if (e.PropertyName == WebView.CookiesProperty.PropertyName)
            {
                SetCookies();
            }
        }

        private void SetCookies()
        {
            // Clearing first means a new list fully replaces the previous one; if the view or
            // CustomCookies is null, only the clearing happens.
            DeleteCookies();

            if (View?.CustomCookies != null)
            {
                var cookieManager = CookieManager.Instance;
                cookieManager.SetAcceptCookie(true);
                cookieManager.SetAcceptThirdPartyCookies(Control, true);

                foreach (var cookie in View.CustomCookies)
                {
                    _cookies.Add(cookie);
                    // Written as name=value for the cookie's domain; other Cookie fields such as
                    // path or expiry are not passed on.
                    cookieManager.SetCookie(cookie.Domain, cookie.Name + "=" + cookie.Value);
                }
            }
        }

        private void DeleteCookies()
        {
            var cookieManager = CookieManager.Instance;

            // Iterates a copy because entries are removed from the list inside the loop.
            foreach (var cookie in _cookies.ToArray())
            {
                _cookies.Remove(cookie);
                // Overwrites the cookie with an empty value rather than removing it.
                cookieManager.SetCookie(cookie.Domain, cookie.Name + "=");
            }
        }
    }
}
