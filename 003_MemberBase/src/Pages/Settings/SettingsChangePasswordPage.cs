/*
 * Change-password form with three masked entries bound by property name to a Password model.
 * SetupControls creates the model and the cells, and SetupLayout makes the model their binding
 * context, so typed text reaches the same object that Save sends. Save posts the model to
 * SessionsController.ChangePasswordAsync, then shows either a localized message for the first
 * returned error or a success popup.
 */
using Xamarin.Forms;
using App.Platform.Pages;
using App.Platform.CollectionItems;
using System;
using System.Threading.Tasks;
using App.Platform.Commands;
using App.Platform;
using App.Platform.Api.Controllers;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.Error;
using App.Platform.Ioc;
using Brasalia.Core.Api.Models.Sessions.ChangePassword;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize.User;
using Index = Brasalia.Core.Api.Models.Serialize.Error.Index;

namespace Member.Base.Pages.Settings
{
    [Provides(typeof(SettingsChangePasswordPage))]
    public class SettingsChangePasswordPage : AsyncContentPageWithIntent<EmptyIntent>
    {
        public static bool IsAvalaible { get; set; } = true;
        protected StackLayout SelectionList { get; set; }
        public CollectionEntryItem CurrentPasswordCell { get; set; }
        public CollectionEntryItem NewPasswordCell { get; set; }
        public CollectionEntryItem ConfirmNewPasswordCell { get; set; }
        /// <summary>
        /// A single instance, created in SetupControls, serves as both the binding source and the
        /// request payload.
        /// </summary>
        protected Password Model { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            Title = Localization.SettingsChangePasswordPage.Title;

            Model = new Password();

            SelectionList = new StackLayout().SetStyleClass("SelectionList");

            CurrentPasswordCell = new CollectionEntryItem()
            {
                Label = Localization.SettingsChangePasswordPage.CurrentPasswordLabel,
                Placeholder = Localization.SettingsChangePasswordPage.CurrentPasswordPlaceholder,
                IsPassword = true
            };
            // The binding is by property-name path only; it resolves once SetupLayout sets the
            // StackLayout's BindingContext. Entry.Text binds two-way by default, so typing writes
            // back to Model.
            CurrentPasswordCell.PasswordEntry.Entry.SetBinding(Entry.TextProperty, nameof(Model.CurrentPassword));

            NewPasswordCell = new CollectionEntryItem()
            {
                Label = Localization.SettingsChangePasswordPage.NewPasswordLabel,
                Placeholder = Localization.SettingsChangePasswordPage.NewPasswordPlaceholder,
                IsPassword = true
            };
            NewPasswordCell.PasswordEntry.Entry.SetBinding(Entry.TextProperty, nameof(Model.NewPassword));

            ConfirmNewPasswordCell = new CollectionEntryItem()
            {
                Label = Localization.SettingsChangePasswordPage.ConfirmNewPasswordLabel,
                Placeholder = Localization.SettingsChangePasswordPage.ConfirmNewPasswordPlaceholder,
                IsPassword = true
            };
            ConfirmNewPasswordCell.PasswordEntry.Entry.SetBinding(Entry.TextProperty, nameof(Model.PasswordConfirmation));
        }

        protected override void SetupLayout()
        {
            SelectionList.Children.Add(CurrentPasswordCell);
            SelectionList.Children.Add(NewPasswordCell);
            SelectionList.Children.Add(ConfirmNewPasswordCell);
            // The cells inherit this context from their parent, so all three entry bindings
            // resolve against Model.
            SelectionList.BindingContext = Model;
            Content = SelectionList;
        }

        protected override void SetupToolbar()
        {
            this.ToolbarElements.Add(new Button()
            {
                StyleClass = new[] { "ToolbarTextButton" },
                Command = new AsyncCommand(Save),
                Text = Localization.SettingsChangePasswordPage.SaveButtonText
            });
        }

        /// <summary>
        /// Virtual so a subclass can change how the request is sent or how the result is shown. The
        /// entries are not checked locally, so matching and rules are left to the server's errors.
        /// </summary>
        protected virtual async Task Save()
        {
            var request = new Request
            {
                User = Model
            };

            var response = await new SessionsController().ChangePasswordAsync(request);

            // Only a non-empty Errors array on the returned user selects the error branch; every
            // other outcome reaches the success popup.
            if (response?.Data.User?.Errors?.Length > 0)
            {
                // Only the first error is shown, even when the server returns several.
                Index error = response.Data.User.Errors[0];
                string message = null;
                // Two-level lookup: first by the field the error is on, then by its type. A miss
                // at either level leaves message null, and it falls back to UnknownError.
                Localization.SettingsChangePasswordPage.Errors.TryGetValue(error.On, out var errorLocalization);
                errorLocalization?.TryGetValue(error.Type, out message);
                if (message == null)
                    message = Localization.SettingsEditBillingAddressPage.UnknownError;

                await DialogService.PushConfirmationPopup(Localization.SettingsEditBillingAddressPage.Error, message.ToUpperPopUpIfConfigured(), Localization.SettingsEditBillingAddressPage.Ok);
            }
            else
            {
                await DialogService.PushConfirmationPopup(Localization.SettingsEditBillingAddressPage.Success, Localization.SettingsChangePasswordPage.SuccessMessage.ToUpperPopUpIfConfigured(), Localization.SettingsEditBillingAddressPage.Ok);
            }

        }
    }
}
