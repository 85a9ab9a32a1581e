/*
 * Copies the cookies held for a URI into the Android WebView cookie store behind a Xamarin.Forms
 * WebView. Nothing happens if no renderer or cookie manager is found.
 */
using System;
using System.Net;
using Android.Webkit;
using App.Platform.PRIBEVIO;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms.Platform.Android;
using WebView = Xamarin.Forms.WebView;

namespace App.Platform.Droid.Utils;

public class AndroidCookieManager : ICookieManager
{
    public void UpdateCookies(object web, Uri uri, CookieContainer cookies)
    {
        var formsWebView = (Xamarin.Forms.VisualElement)web;
        var renderer = Resolver.Resolve<BackgroundImageProperty>().GetRenderer(formsWebView);

        if (renderer == null)
        {
            return;
        }

        // The cast assumes that the element passed in is a WebView, and any other renderer throws
        // InvalidCastException.
        var webViewRenderer = (WebViewRenderer)renderer;
        var androidWebView = webViewRenderer.Control;

        var cookieManager = CookieManager.Instance;
        if (cookieManager == null)
        {
            return;
        }

        cookieManager.SetAcceptCookie(true);
        cookieManager.SetAcceptThirdPartyCookies(androidWebView, true);

        // Every stored cookie is removed, not only the ones for this URI, so after this call the
        // store holds just the cookies from the container.
        cookieManager.RemoveAllCookie();
        cookieManager.Flush();
        foreach (Cookie cookie in cookies.GetCookies(uri))
        {
            // Only the name and the value are passed, so the path, expiry and flags of the .NET
            // cookie are not carried over.
            cookieManager.SetCookie(cookie.Domain, $"{cookie.Name}={cookie.Value}");
        }

        cookieManager.Flush();
    }
}
