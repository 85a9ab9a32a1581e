/*
 * Shows a password prompt and asks the server's profile endpoint to delete the account. The
 * constructor replaces the base popup's children with a scroll view holding the overlay and a
 * bottom-anchored panel. Typing in the password entry enables the confirm button and hides any
 * earlier status text. Confirm runs the delete call inside a loading layout. Depending on the
 * response, the popup either closes with one of two results or stays open and shows an error
 * message.
 */
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Ioc;
using App.Platform.Popups;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize.Error;
using Xamarin.Forms;

namespace Member.Base.Popups
{
    [Provides(typeof(DeleteAccountPopup))]
    public class DeleteAccountPopup : BasePopup
    {
        private Label _titleLabel;
        private Label _subTitleLabel;
        private PasswordEntry _passwordItem;
        private Label _statusLabel;
        private Button _confirmButton;
        private LoadingStackLayout _applyLoadingLayout;
        private Label _warningLabel;

        /// <summary>
        /// Hides the base member with `new` and resolves the localization from the container on
        /// every access.
        /// </summary>
        protected new Localization Localization => Resolver.Resolve<Localization>();

        /// <summary>
        /// The results the popup closes with: the account is gone, or the server refused.
        /// </summary>
        public static class AccountDeletionResponse
        {
            /// <summary>
            /// Both results reuse standard PopupResult values, so callers compare against Ok for
            /// deleted and Cancel for a refused request.
            /// </summary>
            public const PopupResult Deleted = PopupResult.Ok;
            public const PopupResult RenvatecError = PopupResult.Cancel;
        }

        public DeleteAccountPopup() : base(true)
        {
            // Clearing the base grid's definitions leaves one cell, which the scroll view added at
            // the end of the constructor fills.
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();

            Grid loginPageLayout = new Grid();
            loginPageLayout.SetStyleClass("DetailLayout");

            BoxView topLine = new BoxView();
            topLine.SetStyleClass("TopLine");

            _titleLabel = new Label();
            _titleLabel.SetStyleClass("TitleLabel");
            _titleLabel.Text = Localization.DeleteAccountPopup.Title;

            _warningLabel = new Label();
            _warningLabel.SetStyleClass("WarningLabel");
            _warningLabel.Text = Localization.DeleteAccountPopup.Warning;

            _subTitleLabel = new Label();
            _subTitleLabel.SetStyleClass("SubTitleLabel");
            _subTitleLabel.Text = Localization.DeleteAccountPopup.Description;

            _passwordItem = new PasswordEntry();
            _passwordItem.Entry.SetStyleClass("PasswordEntry");
            _passwordItem.Entry.Placeholder = Localization.DeleteAccountPopup.Placeholder;
            _passwordItem.Entry.TextChanged += CodeEntryOnTextChanged;

            _statusLabel = new Label();
            _statusLabel.SetStyleClass("StatusLabel");

            _applyLoadingLayout = new LoadingStackLayout();

            // WaitFor wraps the delete task, so the loading layout around the button covers the
            // whole request.
            _confirmButton = new Button
            {
                Command = new AsyncCommand(() => _applyLoadingLayout.WaitFor(OnDeleteAccount()))
            };
            _confirmButton.SetStyleClass("ConfirmButton");
            _confirmButton.Text = Localization.DeleteAccountPopup.Confirm;
            // Starts disabled; CodeEntryOnTextChanged enables it once the password has at least
            // one character.
            _confirmButton.IsEnabled = false;

            _applyLoadingLayout.Children.Add(_confirmButton);

            loginPageLayout.Children.Add(_titleLabel);
            // Rows from top: title 0, password 1, status 2, description 3, warning 4.
            loginPageLayout.Children.Add(_passwordItem, 0, 1);
            loginPageLayout.Children.Add(_statusLabel, 0, 2);
            loginPageLayout.Children.Add(_subTitleLabel, 0, 3);
            loginPageLayout.Children.Add(_warningLabel, 0, 4);

            StackLayout bottomButtonStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.White,
            };

            bottomButtonStackLayout.Children.Add(topLine);
            bottomButtonStackLayout.Children.Add(loginPageLayout);
            bottomButtonStackLayout.Children.Add(_applyLoadingLayout);

            // The overlay is taken out here and added again to the new grid below, behind the
            // panel.
            Children.Remove(OverlayView);
            Children.Remove(Content);

            Grid grid = new Grid
            {
                Children = { OverlayView, bottomButtonStackLayout }
            };

            // The ScrollView lets the panel scroll when it is taller than the space available.
            Children.Add(new ScrollView {Content = grid});
        }

        protected override void OnSizeAllocated(double width, double height) 
        {
	        base.OnSizeAllocated(width, height);

            // Layout can report non-positive sizes before a real size is known, so the overlay
            // height is only copied once both are positive.
            if (width > 0 && height > 0)
            {
                OverlayView.HeightRequest = Content.Height;
            }
        }

        private async Task OnDeleteAccount()
        {
            // Clears the previous error before each attempt so a stale message is not left
            // showing.
            _statusLabel.IsVisible = false;
            var result = await new App.Platform.Api.Controllers.Users.ProfileController().DeleteAsync(_passwordItem.Entry.Text);
            // Only 204 No Content counts as success; any other status, 200 included, goes to the
            // error branch.
            if (result.HttpStatusCode is System.Net.HttpStatusCode.NoContent)
            {
	            await Close(AccountDeletionResponse.Deleted);
            }
            else
            {
	            // Looks for the first error whose Type equals Index.TypeEnum.Type; Errors being
	            // null gives null here.
	            var errorMessage = result.Errors?.FirstOrDefault(x => x.Type == Index.TypeEnum.Type);
	            if (errorMessage is not null)
	            {
		            // Shows the response's overall ErrorMessage, not a field of the matched error,
		            // and keeps the popup open for another try.
		            _statusLabel.Text = result.ErrorMessage;
		            _statusLabel.IsVisible = true;
	            }
	            else
	            {
		            // Any other failure, including a response with no errors list, closes the
		            // popup with the Cancel-mapped result.
		            await Close(AccountDeletionResponse.RenvatecError);
	            }
            }
        }

        private void CodeEntryOnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the entry to empty disables confirm again.
            _confirmButton.IsEnabled = e.NewTextValue.Length > 0;
            // Editing the password hides an error from the last attempt.
            _statusLabel.IsVisible = false;
        }
    }
}
