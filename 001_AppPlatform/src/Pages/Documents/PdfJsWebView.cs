/*
 * Extends WebView with a bindable string Uri property, null by default; nothing in this class
 * reads it.
 */
using System;
using Xamarin.Forms;

namespace App.Platform.Pages.Documents
{
    public class PdfJsWebView : WebView
    {
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(nameof(Uri), typeof(string), typeof(PdfJsWebView), null);

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }
    }
}
