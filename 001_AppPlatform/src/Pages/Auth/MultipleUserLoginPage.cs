/*
 * Shows one tappable row per user account from a login response and returns the chosen user's id
 * as the page result. SetupControls hides the navigation bar and the activity indicator, and
 * SetupLayout stacks the blurred background, a scrolling account list and the indicator in one
 * grid. SetLogin fills AccountsLayout, so it needs SetupControls to have run first.
 */
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Effects;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Services.Navigation;
using App.Platform.Services.SettingsService;
using App.Platform.Utils;
using App.Platform.ViewModels.Base;
using Brasalia.Core.Api.Models.Serialize.User;
using Brasalia.Core.Api.Models.Sessions.Auth;
using Xamarin.Forms;

namespace App.Platform.Pages.Auth
{
    [Provides(typeof(MultipleUserLoginPage))]
    public class MultipleUserLoginPage : BaseAsyncContentPageWithIntent<EmptyIntent>
    {
        protected override bool IsBottomTabBarEnabled => false;
        protected override bool UseSafeAreaOnPage => false;

        protected StackLayout AccountsLayout { get; set; }

        protected Image BlurredBackgroundImage { get; set; }

        protected override void SetupControls()
        {
            // ActivityIndicator is inherited, so the base setup runs before this method uses it.
            base.SetupControls();

            AccountsLayout = new StackLayout()
            {
                StyleClass = new[] { "StackLayoutAccountsLayout" },
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            BlurredBackgroundImage = new Image();
            BlurredBackgroundImage.SetStyleClass("BlurredBackgroundImage");

            ActivityIndicator.IsVisible = false;
            HideNavigationBar();
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            var grid = new Grid();
            grid.SetStyleClass("PageLayout");
            grid.Children.Add(BlurredBackgroundImage);
            var scroll = new ScrollView
            {
                Content = AccountsLayout
            };
            grid.Children.Add(scroll);
            // The indicator is added last, so it draws above the account list when shown.
            grid.Children.Add(ActivityIndicator);

            Content = grid;
        }

        public virtual void SetLogin(Response login)
        {
            // Clearing first means calling SetLogin again replaces the rows instead of adding to
            // them.
            AccountsLayout.Children.Clear();

            // A null Users collection makes this foreach throw a NullReferenceException.
            foreach (var user in login.Users)
            {
                var cachedImage = new CircleImage();
                cachedImage.SetStyleClass("StackLayoutAccountsLayoutStackLayoutCachedImage");
                cachedImage.SourceFromCache(user.ImageUrl, "trainer_profile_image_placeholder", ImageResolution.R256);

                var infoStackLayout = new StackLayout()
                {
                    StyleClass = new[] { "StackLayoutAccountsLayoutStackLayout" },
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        cachedImage,
                        new StackLayout
                        {
                        Spacing = 0,
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Children =
                        {
                            new Label
                            {
                                Text = user.Name,
                                VerticalOptions = LayoutOptions.CenterAndExpand
                            },
                            new Label
                            {
                                Text = user.ClubName,
                                VerticalOptions = LayoutOptions.CenterAndExpand
                            }
                            }
                        },
                        new TintImage{ StyleClass = new[] { "StackLayoutAccountsLayoutStackLayoutTintImage" } }
                    }
                };

                // Each row gets a gray border 1 wide with corner radius 10.
                infoStackLayout.Effects.Add(new BorderEffect()
                {
                    BorderColor = Color.FromHex("#939393"),
                    BorderWidth = 1,
                    BorderRadius = 10
                });

                // Each loop pass has its own user variable, so every row's command returns the id
                // of its own account.
                infoStackLayout.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        // The spinner is shown first, then user.Id is handed back through
                        // SetForResult.
                        ActivityIndicator.IsVisible = true;
                        SetForResult(user.Id);
                    })
                })
                ;
                AccountsLayout.Children.Add(infoStackLayout);
            }
        }
    }
}
