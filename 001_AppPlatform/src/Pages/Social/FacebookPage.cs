/*
 * A SocialPage that shows the club's Facebook URL in the web view and names Facebook as this
 * page's entry in the shared bottom toolbar.
 */
using App.Platform.Commands;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Services.Navigation;
using App.Platform.ViewModels.Base;
using Xamarin.Forms;
namespace App.Platform.Pages.Social
{
    [Ioc.Provides(typeof(FacebookPage))]
    public class FacebookPage : SocialPage
    {
        protected override void SetupBottomBar()
        {
            // Set before the base builds the toolbar, which reads SocialName through a getter.
            SocialName = Ioc.Resolver.Resolve<ILocalization>().FacebookTitle;
            base.SetupBottomBar();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // An exception while reading the settings or setting Source is swallowed, and Source
            // keeps its previous value.
            try
            {
                WebView.Source = BasePreferences.CurrentClubSettings.FacebookUrl;
            }
            catch
            {
            }
        }
    }
}
