/*
 * Builds the sign-in screen and runs the login flow. SetupControls creates the entries, buttons
 * and images and wires their events. SetupLayout then places them in a grid. The Login button, and
 * Enter in the password field, call LogIn. LogIn builds a request, clears the stored account,
 * calls the auth endpoint, and passes the user chosen by SelectOneUser to the user config service.
 * Virtual flags let subclasses hide the branding image or show a join button.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Platform.Api.Controllers;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Exceptions;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Pages;
using App.Platform.Services.SettingsService;
using App.Platform.Utils;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Sessions.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace App.Platform.Pages.Auth
{
    [Provides(typeof(LoginPage))]
    public class LoginPage : BaseLoginPage
    {
        protected virtual string TestUserAccount { get { return "member@fitservice.example"; } }
        /// <summary>
        /// Read only in SetupLayout. When false, the branding image is never added to the grid.
        /// </summary>
        protected virtual bool ShowPoweredByBrasaliaLogo { get { return true; } }
        /// <summary>
        /// Read only in SetupLayout. When true, JoinButton is appended after the forgot-password
        /// button.
        /// </summary>
        protected virtual bool ShowJoinNowButton { get { return false; } }

        public StackLayout InnerStackLayout { get; set; }
        public Image BackgroundImageControl { get; set; }
        public Image BlurredBackgroundImageControl { get; set; }
        public Image LogoImage { get; set; }

        public ExtendedEntry LoginEntry { get; set; }
        public PasswordEntry PasswordEntry { get; set; }

        public Button LoginButton { get; set; }
        public LoadingStackLayout LoginButtonLoadingStackLayout { get; set; }
        public Button ForgotPasswordButton { get; set; }
        public Button JoinButton { get; set; }
        public Image PoweredByBrasaliaImage { get; set; }

        protected StackLayout ButtonsStackLayout { get; set; }
        protected Grid PageLayout { get; set; }


        protected override void SetupControls()
        {
            LoginEntry = new ExtendedEntry()
            {
                AutomationId = "LoginEntryId",
                StyleClass = new[] { "LoginPageEntry" },
                Placeholder = Localization.LoginPage.UsernamePlaceholder,
                Keyboard = Keyboard.Email,
                IOSReturnKey = ExtendedEntry.IOSReturnKeyEnum.Next
            };
            // The lambda reads PasswordEntry when the event fires, so assigning it further down
            // still works.
            LoginEntry.Completed += (sender, e) =>
            {
                PasswordEntry.Entry.Focus();
            };

            PasswordEntry = new PasswordEntry()
            {
                AutomationId = "PassEntryId",
                Entry =
                {
                Placeholder = Localization.LoginPage.PasswordPlaceholder,
                StyleClass = new[] { "LoginPageEntry", "PasswordEntry" }
                }
            };

            // Enter in the password field runs the same command as tapping Login.
            PasswordEntry.Entry.Completed += (sender, e) =>
            {
                LoginButton.Command.Execute(null);
            };

            LoginButton = new Button
            {
                AutomationId = "LoginButtonId",
                StyleClass = new[] { "LoginButton" },
                Text = Localization.LoginPage.LoginButtonText,
                Command = new AsyncCommand(() => LogIn())
            };

            // The button sits inside a loading layout, so LockScreen and UnlockScreen can switch
            // the loading state around it.
            LoginButtonLoadingStackLayout = new LoadingStackLayout()
            {
                Children = { LoginButton }
            };

            ForgotPasswordButton = new Button()
            {
                StyleClass = new[] { "ForgotButton" },
                Text = Localization.LoginPage.ForgotPasswordButtonText,
                Command = new AsyncCommand(ForgotPassword)
            };

            // JoinButton gets no command here. It only appears when ShowJoinNowButton is true.
            JoinButton = new Button()
            {
                StyleClass = new[] { "JoinButton" },
                Text = Localization.LoginPage.JoinButtonText
            };

            BackgroundImageControl = new Image();
            BackgroundImageControl.SetStyleClass("BackgroundImageControl");

            BlurredBackgroundImageControl = new Image();
            BlurredBackgroundImageControl.SetStyleClass("BlurredBackgroundImage");

            LogoImage = new Image();
            LogoImage.SetStyleClass("ClubLogo");

            PoweredByBrasaliaImage = new Image();
            PoweredByBrasaliaImage.SetStyleClass("ImagePoweredByBrasalia");

            // Focus and unfocus of both entries share one handler, which uses args.IsFocused to
            // tell them apart.
            LoginEntry.Focused += OnEntryFocusChanged;
            PasswordEntry.Entry.Focused += OnEntryFocusChanged;

            LoginEntry.Unfocused += OnEntryFocusChanged;
            PasswordEntry.Entry.Unfocused += OnEntryFocusChanged;
        }

        protected override void SetupLayout()
        {
            HideNavigationBar();

            ButtonsStackLayout = new StackLayout
            {
                Children = {
                    ForgotPasswordButton
                }
            };
            ButtonsStackLayout.SetStyleClass("ButtonsStackLayout");

            if (ShowJoinNowButton)
            {
                ButtonsStackLayout.Children.Add(JoinButton);
            }

            InnerStackLayout = new StackLayout
            {
                StyleClass = new List<string>()
                {
                    "RelativeLayoutStackLayoutStackLayout",
                },
                Children = {
                    LoginEntry,
                    PasswordEntry,
                    LoginButtonLoadingStackLayout,
                    ButtonsStackLayout
                }
            };

            // Without row or column settings, all children share cell 0,0, and later children draw
            // above earlier ones. So InnerStackLayout, added last, lies on top of the images.
            PageLayout = new Grid();
            PageLayout.SetStyleClass("PageLayout");
            PageLayout.Children.Add(BackgroundImageControl);
            PageLayout.Children.Add(LogoImage);
            if (ShowPoweredByBrasaliaLogo)
            {
                PageLayout.Children.Add(PoweredByBrasaliaImage);
            }
            PageLayout.Children.Add(InnerStackLayout);

            Content = PageLayout;
        }

        protected override void OnFirstAppearing()
        {
            // The callback value runs from 0 to 1, so the image's Opacity fades in over 1500 ms in
            // 16 ms steps.
            BlurredBackgroundImageControl.Animate("StartAnimation", t => { BlurredBackgroundImageControl.Opacity = t; }, 16, 1500);
        }

        protected override Request PrepareRequest()
        {
            var systemConfig = Resolver.Resolve<Services.IConfiguration>();

            string login = LoginEntry.Text;
            string password = PasswordEntry.Entry.Text;
            if (!string.IsNullOrEmpty(LoginEntry.Text))
            {
                string environment = null;
                if (login.StartsWith("@"))
                {
                    environment = "staging";
                }
                else if (login.StartsWith("*"))
                {
                    environment = "partner";
                }
                if (environment != null)
                {
                    systemConfig.BaseUrl = String.Format("https://{0}.fitservice.example", environment);
                    // Keeps everything after the first character, so the prefix is never sent in
                    // the request.
                    login = login.Substring(1, login.Length - 1);
                }
            }

            // The request always carries the single role "client", whichever environment is
            // chosen.
            return new Request()
            {
                Email = login,
                Password = password,
                Roles = new List<string>
                {
                    "client"
                }
            };
        }

        protected virtual Request PrepareBackdoorRequest(string identifier)
        {
            return new Request()
            {
                Roles = new List<string>()
                {
                    "client"
                }
            };
        }

        /// <summary>
        /// A null or empty backdoorIdentifier builds the normal request from the entries. Any other
        /// value takes the overridable backdoor path.
        /// </summary>
        protected async Task LogIn(string backdoorIdentifier = null)
        {
            try
            {
                // The request is built inside the try, so if building it throws, the finally still
                // unlocks the screen.
                var request = string.IsNullOrEmpty(backdoorIdentifier) ? PrepareRequest() : PrepareBackdoorRequest(backdoorIdentifier);
                LockScreen();

                var userConfig = Resolver.Resolve<IUserConfigService>();
                // CleanAccountAsync runs before the auth call, so it takes effect even when the
                // login then fails.
                await userConfig.CleanAccountAsync();

                var apiResult = await new SessionsController().AuthAsync(request);

                if (!apiResult.IsSuccessStatusCode)
                {
                    // A non-success response is turned into a LoginException carrying apiResult.
                    // The catch below hands it to OnLoginFailed.
                    throw new LoginException(apiResult);
                }

                // SelectOneUser receives the auth data. Its result, not the raw response, goes to
                // OnLoginSucceeded.
                var selectedResponse = await SelectOneUser(apiResult.Data);
                await userConfig.OnLoginSucceeded(selectedResponse);
            }
            catch (LoginException loginException)
            {
                OnLoginFailed(loginException);
            }
            catch (SyncSettingsException syncEx)
            {
                OnLoginFailed(syncEx);
            }
            finally
            {
                // This runs on success, on handled failures and on exceptions that propagate, so
                // the loading state is always cleared.
                UnlockScreen();
            }
        }

        protected virtual async Task ForgotPassword()
        {
            // With a blank login, only an alert is shown and no reset request is sent.
            if (string.IsNullOrWhiteSpace(LoginEntry.Text))
            {
                await DialogService.PushConfirmationPopup(Localization.LoginPage.NoEmailForPasswordResetAlert);
                return;
            }

            var model = new Brasalia.Core.Api.Models.Sessions.ForgotPassword.Request()
            {
                User = new Brasalia.Core.Api.Models.Sessions.ForgotPassword.Request.UserHash()
                {
                    Email = LoginEntry.Text
                }
            };

            // The raw entry text is sent as the email. Any success status shows the success popup,
            // and everything else shows the failure popup.
            var apiResult = await new SessionsController().ForgotPasswordAsync(model);
            if(apiResult.IsSuccessStatusCode)
            {
                await DialogService.PushConfirmationPopup(Localization.LoginPage.SuccessfullPasswordResetAlert);
                return;
            }
            await DialogService.PushConfirmationPopup(Localization.LoginPage.FailedForPasswordResetAlert);
        }

        /// <summary>
        /// Fades the logo out over 100 ms while either entry has focus and back in when focus
        /// leaves. The fade is marshalled to the main thread.
        /// </summary>
        private void OnEntryFocusChanged(object sender, FocusEventArgs args)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                LogoImage?.FadeTo(args.IsFocused ? 0 : 1, 100);
            });
        }

        public override void LockScreen()
        {
            LoginButtonLoadingStackLayout.IsLoading = true;
        }

        public override void UnlockScreen()
        {
            LoginButtonLoadingStackLayout.IsLoading = false;
        }
    }
}
