/*
 * Welcome page with a background image and one button that completes the page's result. A user
 * with a stored remember-me entry skips the page, because WaitForResult completes the result as
 * soon as someone waits on it.
 */
using App.Platform.Ioc;
using Xamarin.Forms;
using Button = Xamarin.Forms.Button;
using Image = Xamarin.Forms.Image;
using App.Platform.Utils;
using System.Threading.Tasks;

namespace App.Platform.Pages.Auth
{
    [Provides(typeof(GettingStartedPage))]
    public class GettingStartedPage : BaseAsyncContentPageWithIntent<EmptyIntent>
    {
        protected Image ClubLogoImage;
        protected Grid PageLayout;

        protected override bool IsBottomTabBarEnabled => false;

        protected override bool UseSafeAreaOnPage => false;

        public Image BackgroundImageControl { get; set; }

        public Button GettingStartedButton { get; set; }

        public Button JoinButton { get; set; }

        protected override void SetupControls()
        {
            PageLayout = new Grid();
            PageLayout.SetStyleClass("PageLayout");

            ClubLogoImage = new Image();
            ClubLogoImage.SetStyleClass("ClubLogoImage");

            BackgroundImageControl = new Image();
            BackgroundImageControl.SetStyleClass("ImageBackgroundImage");

            GettingStartedButton = new Button
            {
                AutomationId = "StartedId",
                Text = Localization.GettingStartedPage.GettingStartedButtonText,
                StyleClass = new[] { "ButtonGettingStarted" },
                Command = new Command(GettingStartedButtonClick),
            };
            // The page is drawn without a navigation bar.
            HideNavigationBar();
        }

        protected override void SetupLayout()
        {
            // The background image is added first so the button is drawn on top of it in the grid.
            PageLayout.Children.Add(BackgroundImageControl);
            PageLayout.Children.Add(GettingStartedButton);

            Content = PageLayout;
        }

        /// <summary>
        /// The base task is taken first and then completed at once for returning users, so the
        /// caller gets a task that has already finished.
        /// </summary>
        public override Task<PageResult<TResult>> WaitForResult<TResult>()
        {
            var result = base.WaitForResult<TResult>();
            if (BasePreferences.RememberMe != null)
            {
                GettingStartedButtonClick();
            }
            return result;
        }

        /// <summary>
        /// The button command and the auto-skip in WaitForResult both end here with the same
        /// result.
        /// </summary>
        protected void GettingStartedButtonClick()
        {
            SetForResult(true, false, false);
        }
    }
}
