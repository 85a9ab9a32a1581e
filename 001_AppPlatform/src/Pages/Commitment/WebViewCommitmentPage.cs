/*
 * Commitment page that shows HTML text from the intent in a WebView, above the accept and decline
 * buttons. BaseCommitmentPage.SwapButtons decides which button comes first. When the intent is
 * set, Intent.Text is wrapped in a document whose viewport allows zoom from 0.01 to 10 and whose
 * body font is Helvetica.
 */
using App.Platform.Ioc;
using Xamarin.Forms;

namespace App.Platform.Pages.Commitment
{
    [Provides(typeof(WebViewCommitmentPage))]
    public class WebViewCommitmentPage : BaseCommitmentPage
    {
        protected WebView WebView { get; set; }


        protected override void SetupControls()
        {
            base.SetupControls();
            WebView = new WebView { StyleClass = new[] { "StackLayoutWebViewText" } };
        }


        protected override void SetupLayout()
        {
            Content = new StackLayout
            {
                StyleClass = new[] { "StackLayout" },
                Children = {
                    LogoImage,
                    WebView,
                    new StackLayout
                    {
                        StyleClass = new[] {"StackLayoutStackLayoutButtons"},
                        Children =
                        {
                            BaseCommitmentPage.SwapButtons ? DeclineButton : AcceptButton,
                            BaseCommitmentPage.SwapButtons ? AcceptButton : DeclineButton
                        }
                    }
                }
            };
        }


        /// <summary>
        /// Writes to WebView, so SetupControls must have created it before the intent is set.
        /// </summary>
        protected override void OnIntentSet()
        {
            base.OnIntentSet();
            var styles = @"<style type=""text/css"" rel=""stylesheet"">
body { 
font-family: ""Helvetica""
}
</style>";

            WebView.Source = new HtmlWebViewSource
            {
                Html = $@"<!DOCTYPE html>
<html>
<head>
  <meta name=""viewport"" content=""user-scalable=yes, maximum-scale=10, minimum-scale=0.01"">
{styles}</head>

<body>
{Intent.Text}
</body>

</html>"
            };
        }
    }
}
