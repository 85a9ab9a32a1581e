/*
 * A SocialPage that shows the club's Instagram URL in the web view and marks Instagram as its
 * toolbar entry. Nothing here catches exceptions from loading the URL.
 */
using App.Platform.Commands;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Services.Navigation;
using App.Platform.ViewModels.Base;
using Xamarin.Forms;
namespace App.Platform.Pages.Social
{
    [Ioc.Provides(typeof(InstagramPage))]
    public class InstagramPage : SocialPage
    {
        protected override void SetupBottomBar()
        {
            SocialName = Ioc.Resolver.Resolve<ILocalization>().InstagramTitle;
            base.SetupBottomBar();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            WebView.Source = BasePreferences.CurrentClubSettings.InstagramUrl;
        }
    }
}
