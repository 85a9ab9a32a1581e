/*
 * Builds the settings menu as a vertical list of command items, adding each only when its target
 * page or feature is available and navigating to it when tapped. SetupControls creates the list
 * and SetupLayout fills it, so they must run in that order. The tutorial item swaps the app's root
 * page and restores it once the tutorial returns a result. LogOut hands off to the resolved user
 * config service.
 */
using App.Platform;
using App.Platform.CollectionItems;
using App.Platform.Commands;
using App.Platform.Ioc;
using App.Platform.Models;
using App.Platform.Pages;
using App.Platform.Pages.Commitment;
using App.Platform.Popups;
using App.Platform.Utils;
using Brasalia.Core.Api;
using System;
using System.Net.Http;
using Xamarin.Forms;

namespace Member.Base.Pages.Settings
{
    [Provides(typeof(SettingsPage))]
    public class SettingsPage : AsyncContentPageWithIntent<EmptyIntent>
    {
        /// <summary>
        /// Created in SetupControls and filled in SetupLayout, then used as the whole page content.
        /// </summary>
        protected StackLayout SelectionList { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            Title = Localization.SettingsPage.Title;

            SelectionList = new StackLayout();
            SelectionList.SetStyleClass("SelectionList");
        }

        protected override void SetupLayout()
        {
            // Items are added in code order, which is the order they appear in the menu.
            if (SettingsProfilePage.IsAvailable)
            {
                SelectionList.Children.Add(new CollectionCommandItem
                {
                    Label = Localization.SettingsPage.Profile.ToUpper(),
                    Command = new AsyncCommand(async () => await NavigationService.NavigateToAsync<SettingsProfilePage>())
                });
            }

            if (SettingsBillingPage.IsAvailable)
            {
                SelectionList.Children.Add(
                    new CollectionCommandItem
                    {
                        Label = Localization.SettingsPage.Billing.ToUpper(),
                        Command = new AsyncCommand(async () => { await NavigationService.NavigateToAsync<SettingsBillingPage>(); })
                    });
            }

            // A null club settings object or a wallet that is not enabled leaves the wallet item
            // out.
            var walletSettings = BasePreferences.CurrentClubSettings?.WalletSettings;
            if (walletSettings?.WalletEnabled == true)
            {
                SelectionList.Children.Add(
                    new CollectionCommandItem
                    {
                        Label = string.Format(Localization.SettingsWalletPage.TitleTemplate, walletSettings.WalletName).ToUpper(),
                        Command = new AsyncCommand(async () => { await NavigationService.NavigateToAsync<SettingsWalletPage>(); })
                    });
            }

            if (SettingsChangePasswordPage.IsAvalaible)
            {
                SelectionList.Children.Add(
                    new CollectionCommandItem
                    {
                        Label = Localization.SettingsPage.ChangePassword.ToUpper(),
                        Command = new AsyncCommand(async () => { await NavigationService.NavigateToAsync<SettingsChangePasswordPage>(); })
                    });
            }

            // The tutorial item appears only when tutorial assets are configured; its label is not
            // upper-cased.
            if (GlobalConfig.TutorialAssets != null)
            {
                SelectionList.Children.Add(
                    new CollectionCommandItem
                    {
                        Label = Localization.AppTutorial,
                        Command = new AsyncCommand(async () =>
                        {
                            // Cast with as, so app is null if the resolved object is not of that
                            // type.
                            var app = Resolver.Resolve<App.Platform.Application>() as Application;

                            // The tutorial replaces the navigation root instead of being pushed,
                            // so the app's root page must be rebuilt afterwards.
                            var useTutorialPage = await NavigationService.SetRootAsync<TutorialCommitmentPage>();
                            // Waits for the tutorial to finish; the bool result itself is not
                            // used.
                            await useTutorialPage.WaitForResult<bool>();

                            app.ShowRootPage();
                        })
                    });
            }

            if (SettingsPreferencesPage.IsAvailable)
            {
                SelectionList.Children.Add(
                    new CollectionCommandItem
                    {
                        Label = Localization.SettingsPage.Preferences.ToUpper(),
                        Command = new AsyncCommand(async () => { await NavigationService.NavigateToAsync<SettingsPreferencesPage>(); })
                    });
            }

            // Permissions needs both the page to be available and at least one linked client; a
            // null profile or list leaves it out.
            if (SettingsPermissionsPage.IsAvailable && BasePreferences.CurrentUserProfile?.LinkedClients?.Count > 0)
            {
                SelectionList.Children.Add(
                new CollectionCommandItem
                {
                    Label = Localization.SettingsPage.Permissions.ToUpper(),
                    Command = new AsyncCommand(async () => { await NavigationService.NavigateToAsync<SettingsPermissionsPage>(); })
                });
            }

            Content = SelectionList;
        }

        protected void LogOut()
        {
            // Delegates the whole log-out to the user config service resolved at call time.
            Resolver.Resolve<App.Platform.Services.SettingsService.IUserConfigService>().LogOut();
        }
    }
}
