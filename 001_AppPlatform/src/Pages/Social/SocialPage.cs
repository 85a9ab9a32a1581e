/*
 * Base page for the social web views, with a WebView filling the top grid row and a rolling bottom
 * toolbar in the row below. The toolbar lists the localized titles of the Facebook, Instagram and
 * Twitter sites that have non-blank URLs in the club settings, in that order. Picking a title
 * navigates to that site's page. Subclasses set SocialName before the toolbar is built and set the
 * web source when they appear.
 */
using App.Platform.Commands;
using App.Platform.Controls.BottomToolbars;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Services.Navigation;
using App.Platform.ViewModels.Base;
using Brasalia.Core.Api.Models.Serialize.Club;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
namespace App.Platform.Pages.Social
{
    public class SocialPage : BaseAsyncContentPageWithIntent<EmptyIntent>
    {
        public WebView WebView { get; set; }

        protected string SocialName { get; set; }
        protected RollersBottomToolbar BottomToolbar { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            WebView = new WebView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
        }

        protected override void SetupBottomBar()
        {
            var settings = BasePreferences.CurrentClubSettings;
            var sites = new List<string>();

            // With Facebook and Twitter URLs set and Instagram blank, the list holds just the
            // Facebook and Twitter titles.
            if (!String.IsNullOrWhiteSpace(settings.FacebookUrl))
            {
                sites.Add(Localization.FacebookTitle);
            }

            if (!String.IsNullOrWhiteSpace(settings.InstagramUrl))
            {
                sites.Add(Localization.InstagramTitle);
            }

            if (!String.IsNullOrWhiteSpace(settings.TwitterUrl))
            {
                sites.Add(Localization.TwitterTitle);
            }

            // Passes getters, so the toolbar reads the site list and SocialName when it needs
            // them, and OnUpdateSocial handles a pick.
            BottomToolbar = new RollersBottomToolbar()
                .WithValues(() => sites, () => SocialName, "--", OnUpdateSocial)
                .Build();
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            var pageContent = new Grid
            {
                RowDefinitions = new RowDefinitionCollection {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = GridLength.Auto },
                    },
            };
            // Needs BottomToolbar built already and holding at least one child.
            BottomToolbar.Children[0].HorizontalOptions = LayoutOptions.CenterAndExpand;

            pageContent.Children.Add(WebView, 0, 0);
            pageContent.Children.Add(BottomToolbar, 0, 1);

            this.Content = pageContent;
        }

        /// <summary>
        /// Matches the picked value against localized titles, so the strings must equal the ones
        /// added in SetupBottomBar. An unknown value does nothing.
        /// </summary>
        private void OnUpdateSocial(string obj)
        {
            var localization = Ioc.Resolver.Resolve<ILocalization>();

            if (obj == localization.FacebookTitle)
            {
                GetNavigationCommand<FacebookPage>();
            }
            else if (obj == localization.InstagramTitle)
            {
                GetNavigationCommand<InstagramPage>();
            }
            else if (obj == localization.TwitterTitle)
            {
                GetNavigationCommand<TwitterPage>();
            }
        }

        private async void GetNavigationCommand<TPage>() where TPage : ContentPage
        {
            // In the menu layout the picked page replaces the detail page. Otherwise navigation
            // switches to it.
            if (GlobalConfig.IsSocialsOnMenuLayout)
            {
                NavigationService.SetDetailPage<TPage>();
            }
            else
            {
                await NavigationService.SwitchToAsync<TPage>();
            }
        }
    }
}
