/*
 * Shows a downloaded document, using QuickLookView on iOS and PdfJsWebView on other platforms.
 * OnIntentSet takes the title, looks for a cached copy of the file and adds a share button when
 * sharing is allowed. OnFirstAppearing downloads the file if no cached path was found, showing
 * progress, then marks it opened and adds the viewer to the page grid.
 */
using App.Platform.Ioc;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using App.Platform.Utils;
using App.Platform.Views;

#pragma warning disable CS4014

namespace App.Platform.Pages.Documents
{
    public class QuickLookPreviewPage : PreviewPage
    {
        public string LocalFilePath { get; set; }

        protected QuickLookView QuickLookView { get; set; }
        protected PdfJsWebView PdfJsWebView { get; set; }
        protected Label TextLabel { get; set; }
        protected ProgressBar ProgressBar { get; set; }
        protected StackLayout LoadingLayout { get; set; }
        protected Grid PageLayout { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            TextLabel = new Label { Text = Localization.PreviewPage?.Downloading ?? "Downloading...", HorizontalTextAlignment = TextAlignment.Center };
            ProgressBar = new ProgressBar { Progress = 0 };

            QuickLookView = new QuickLookView();
            PdfJsWebView = new PdfJsWebView();
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            LoadingLayout = new StackLayout
            {
                IsVisible = false,
                Padding = new Thickness(10, 10, 10, 10),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = { TextLabel, ProgressBar }
            };

            PageLayout = new Grid { Children = { LoadingLayout } };

            Content = PageLayout;
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();

            Title = Intent.Title;

            // A null result means no cached copy, which OnFirstAppearing takes as the cue to
            // download.
            LocalFilePath = Resolver.Resolve<FileDownloader>().CheckCachedVersionOfFile(Intent.Url);
            if(Intent.AllowPdfSharing)
            {
                // Stored in ToolbarOpenedButton, so MarkAsOpened later restyles this share button
                // if the property still refers to it.
                ToolbarOpenedButton = new Button { Command = new Command(OnShareAction) };
                ToolbarOpenedButton.SetStyleClass("ToolbarOpenedButton");
                ToolbarElements.Add(ToolbarOpenedButton);
            }
        }

        protected override async void OnFirstAppearing()
        {
            // Progress arrives in a callback; each report is marshalled to the main thread before
            // touching the loading controls, and the first one makes the loading layout visible.
            if (LocalFilePath == null)
                LocalFilePath = await Resolver.Resolve<FileDownloader>().DownloadFile(Intent.Url, d =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        LoadingLayout.IsVisible = true;
                        ProgressBar.Progress = d;
                    });
                });
            // Runs only once LocalFilePath has been found in the cache or the awaited download has
            // returned.
            MarkAsOpened();
            if (Device.RuntimePlatform == Device.iOS)
            {
                QuickLookView.FilePath = LocalFilePath;
                // The viewer goes into the same single-cell grid as LoadingLayout, after it, so it
                // is drawn over it.
                PageLayout.Children.Add(QuickLookView);
            }
            else
            {
                PdfJsWebView.Uri = LocalFilePath;
                PageLayout.Children.Add(PdfJsWebView);
            }
        }

        private async void OnShareAction()
        {
            // Before a file path is known, the share button does nothing.
            if (LocalFilePath == null)
                return;
            await Share.RequestAsync(new ShareMultipleFilesRequest
            {
                Files = new List<ShareFile> { new ShareFile(LocalFilePath) }
            });
        }


    }
}
