/*
 * A SocialPage that renders the club's Twitter timeline through an HTML embed instead of loading
 * the URL. The embed takes the account name from the end of TwitterUrl and a viewport sized to the
 * web view's current width.
 */
using App.Platform.Commands;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Services.Navigation;
using App.Platform.ViewModels.Base;
using Xamarin.Forms;
namespace App.Platform.Pages.Social
{
    [Ioc.Provides(typeof(TwitterPage))]
    public class TwitterPage : SocialPage
    {
        protected override void SetupBottomBar()
        {
            SocialName = Ioc.Resolver.Resolve<ILocalization>().TwitterTitle;
            base.SetupBottomBar();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Read on each appearance and truncated to whole units. It becomes the HTML viewport
            // width, so the embed lays out at the view's size.
            int width = (int)WebView.Width;

            try
            {
                string twitterName = BasePreferences.CurrentClubSettings.TwitterUrl.Substring("http://twitter.com/".Length);
                WebView.Source = new HtmlWebViewSource()
                {
                    Html = "<html><head>" +
                        "<style type=\"text/css\">body, iframe { padding: 0; margin: 0; }</style>" +
                        "<meta name=\"viewport\" content=\"width=" + width + "\"/>" +
                        "</head><body>" +
                        "<a class=\"twitter-timeline\" data-chrome=\"nofooter\" href=\"https://twitter.com/" + twitterName + "\" data-widget-id=\"YOUR_TWITTER_WIDGET_ID\" data-screen-name=\"" + twitterName + "\"></a>" +
                        "<script>!function(d,s,id){var js,fjs=d.getElementsByTagName(s)[0],p=/^http:/.test(d.location)?'http':'https';if(!d.getElementById(id)){js=d.createElement(s);js.id=id;js.src=p+\"://platform.twitter.com/widgets.js\";fjs.parentNode.insertBefore(js,fjs);}}(document,\"script\",\"twitter-wjs\");</script>" +
                        "</body></html>"
                };
            }
            catch
            {
            }
        }
    }
}
