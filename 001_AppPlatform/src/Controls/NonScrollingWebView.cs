/*
 * WebView subclass; its empty constructor adds no behaviour.
 */
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class NonScrollingWebView : WebView
    {
        public NonScrollingWebView()
        {
        }
    }
}
