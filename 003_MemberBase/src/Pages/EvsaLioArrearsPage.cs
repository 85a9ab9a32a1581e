/*
 * Shows the member's arrears in a web view. SetupControls creates the WebView, SetupLayout puts it
 * in a grid with the activity indicator, and LoadPageAsync asks the arrears controller for a URL
 * and loads it. SetupLayout reads WebView, so SetupControls must run first.
 */
using System;
using System.Threading.Tasks;
using App.Platform.Exceptions;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Utils;
using Member.Base.Api.Controllers;
using Member.Base.Api.Models.EvsaLioArrears;
using Xamarin.Forms;

namespace Member.Base.Pages {
    [Provides(typeof(EvsaLioArrearsPage))]
    public class EvsaLioArrearsPage : AsyncContentPageWithIntent<EmptyIntent> {
        public WebView WebView { get; set; }


        protected override void SetupControls() {
            base.SetupControls();

            Title = Localization.EvsaLioArrearsPage.Title;
            PageLoadFailedView.Label.Text = Localization.EvsaLioArrearsPage.FailedToLoadText;

            WebView = new WebView();
        }

        protected override void SetupLayout() {
            base.SetupLayout();

            var layout = new Grid();
            layout.SetStyleClass("PageLayout");
            layout.Children.Add(WebView);
            // The indicator is added after the web view, so it draws above it in the same grid
            // cell.
            layout.Children.Add(ActivityIndicator);

            Content = layout;
        }

        protected override async Task LoadPageAsync() {
            var request = new Request() {ActionName = "paybookings"};
            var response = await new EvsaLioArrearsController().ArrearsAsync(request, null);

            // Only an absolute, well-formed URL is loaded. Anything else, such as a relative path,
            // becomes a PageException that carries the response.
            if(Uri.IsWellFormedUriString(response.Data.Url, UriKind.Absolute)) {
                WebView.Source = response.Data.Url;
            } else {
                throw new PageException(response);
            }
        }
    }
}
