/*
 * Makes the member replace a temporary password before going on. Three password cells bind by name
 * to the CurrentPassword, NewPassword and PasswordConfirmation properties of a Password model.
 * SetupControls creates that model and SetupLayout sets it as the binding context, so
 * SetupControls must run first. Accepting sends the model in a change-password request: success
 * reports true, and a failed response shows the first server error, localized, in a popup. The
 * layout holds only the accept button, relabelled for changing, so no decline path is offered.
 */
#region

using System.Collections.Generic;
using App.Platform.Api.Controllers;
using App.Platform.CollectionItems;
using App.Platform.Ioc;
using App.Platform.Providers;
using ChangePasswordRequest = Brasalia.Core.Api.Models.Sessions.ChangePassword.Request;
using Xamarin.Forms;
using App.Platform.Extensions;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize.User;

#endregion

namespace App.Platform.Pages.Commitment
{
    [Provides(typeof(ChangeTemporaryPasswordCommitmentPage))]
    public class ChangeTemporaryPasswordCommitmentPage : BaseCommitmentPage
    {
        #region Properties

        public CollectionEntryItem CurrentPasswordCell { get; set; }

        public CollectionEntryItem NewPasswordCell { get; set; }

        public CollectionEntryItem ConfirmNewPasswordCell { get; set; }

        protected StackLayout SelectionList { get; set; }

        protected Password Model { get; set; }

        #endregion

        #region Methods

        protected override void SetupControls()
        {
            base.SetupControls();

            Model = new Password();
            SelectionList = new StackLayout();
            SelectionList.SetStyleClass(nameof(SelectionList));

            CurrentPasswordCell = new CollectionEntryItem()
            {
                Label        = Localization.SettingsChangePasswordPage.CurrentPasswordLabel,
                Placeholder  = Localization.SettingsChangePasswordPage.CurrentPasswordPlaceholder,
                IsPassword   = true
            };

            // Bindings name only the property. They resolve against the binding context that
            // reaches the entries, and SetupLayout assigns Model to SelectionList, the cells'
            // parent.
            CurrentPasswordCell.PasswordEntry.Entry
                .SetBinding(Entry.TextProperty, nameof(Model.CurrentPassword));

            NewPasswordCell = new CollectionEntryItem()
            {
                Label        = Localization.SettingsChangePasswordPage.NewPasswordLabel,
                Placeholder  = Localization.SettingsChangePasswordPage.NewPasswordPlaceholder,
                IsPassword   = true
            };

            NewPasswordCell.PasswordEntry.Entry
                .SetBinding(Entry.TextProperty, nameof(Model.NewPassword));

            ConfirmNewPasswordCell = new CollectionEntryItem()
            {
                Label        = Localization.SettingsChangePasswordPage.ConfirmNewPasswordLabel,
                Placeholder  = Localization.SettingsChangePasswordPage.ConfirmNewPasswordPlaceholder,
                IsPassword   = true
            };

            ConfirmNewPasswordCell.PasswordEntry.Entry
                .SetBinding(Entry.TextProperty, nameof(Model.PasswordConfirmation));

            // The type check relabels only while AcceptButton is still a Button; any other View
            // keeps its own content.
            if (AcceptButton is Button button)
            {
                button.Text = Localization.CommitmentPage.Change;
            }
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();


            SelectionList.Children.Add(CurrentPasswordCell);
            SelectionList.Children.Add(NewPasswordCell);
            SelectionList.Children.Add(ConfirmNewPasswordCell);

            // The context is set after the cells are added, so it covers all three cells and their
            // bound entries.
            SelectionList.BindingContext = Model;

            Content = new StackLayout
            {
                Children =
                {
                    new ScrollView
                    {
                        Content = new StackLayout
                        {
                            StyleClass = new List<string> {"StackLayoutScrollViewStackLayout"},

                            Children =
                            {
                                LogoImage,
                                new StackLayout
                                {
                                    StyleClass = new List<string>
                                    {
                                        "StackLayoutScrollViewStackLayoutStackLayoutHint"
                                    },
                                    Children =
                                    {
                                        new Label
                                        {
                                            StyleClass= new List<string>
                                            {
                                                "StackLayoutScrollViewStackLayoutStackLayoutHintLabel"
                                            },
                                            Text           = Localization.CommitmentPage.PleaseChangePasswrod
                                        }
                                    }
                                },

                                SelectionList,
                                new StackLayout
                                {
                                    StyleClass= new List<string>
                                    {
                                        "StackLayoutScrollViewStackLayoutStackLayoutButtons"
                                    },
                                    Children =
                                    {
                                        AcceptButton
                                    }
                                }
                            }
                        }
                    },
                }
            };
        }

        /// <summary>
        /// This is async void because it overrides a void method that a Command invokes, so
        /// exceptions cannot reach a caller; the catch below logs them and shows nothing to the
        /// member. Unlike the base, it makes no confirm call with Intent: the successful password
        /// change is the acceptance.
        /// </summary>
        protected override async void AcceptEula()
        {
            try
            {
                var request = new ChangePasswordRequest
                {
                    User = Model
                };

                var response = await new SessionsController().ChangePasswordAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    // A false isPopBack matches what the SetForResult override would force anyway.
                    SetForResult(true, false);
                    return;
                }

                // The lifted comparison gives null for a null Errors array, and == true turns that
                // into false, as it does for an empty array. A failed response that carries no
                // errors therefore shows no popup.
                if (response.Data.User?.Errors?.Length > 0 == true)
                {
                    var error   = response.Data.User.Errors[0];
                    var message = string.Empty;

                    // The lookup has two levels: the error's On value selects a table, and its
                    // Type selects the text within that table. The message starts empty, and the
                    // fallback below replaces it only if the lookups leave it null.
                    Localization.SettingsChangePasswordPage.Errors.TryGetValue(error.On,
                                                                               out var errorLocalization);

                    errorLocalization?.TryGetValue(error.Type, out message);

                    message ??= Localization.CommitmentPage.UnknownError;

                    await DialogService.PushConfirmationPopup(
                        Localization.CommitmentPage.Error,
                        GlobalConfig.ToUpperPopUpIfConfigured(message),
                        Localization.CommitmentPage.Ok);
                }
            }
            catch (System.Exception exception)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(exception);
            }
        }

        #endregion
    }
}
