/*
 * Shows a document in a PdfJsWebView that fills the page. LoadPageAsync downloads the file and
 * hands the returned path to the web view's Uri, and OnPageLoaded marks the document as opened.
 */
#pragma warning disable CS4014

using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Pages.Documents
{
    public class WebViewPreviewPage : PreviewPage
    {
        protected PdfJsWebView WebView { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();
            WebView = new PdfJsWebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            var layout = new StackLayout();
            layout.Children.Add(WebView);
            Content = layout;
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();
            Title = Intent.Title;
        }

        protected override async Task LoadPageAsync()
        {
            // Uri receives whatever path DownloadFile returns, with no progress callback passed.
            WebView.Uri = await Resolver.Resolve<FileDownloader>().DownloadFile(Intent.Url);
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();
            // Called after base.OnPageLoaded so any opened button it added from the intent already
            // exists to be restyled.
            MarkAsOpened();
        }
    }
}
