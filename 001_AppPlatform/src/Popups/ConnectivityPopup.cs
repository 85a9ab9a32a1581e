/*
 * Shows a connectivity error popup that the overlay cannot dismiss, with a title, a description
 * and one button. Callers fill it with UpdateErrorContent or UpdateButtons. Neither path closes
 * the popup from this class.
 */
using System;
using App.Platform.Commands;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Popups
{
    public class ConnectivityPopup : BasePopup
    {
        private Label _errorLabel;
        private Label _descriptionLabel;
        private Button _tryAgainButton;
        private IAsyncCommand _tryAgainCommand;

        public ConnectivityPopup() : base(false)
        {
            var spaceBar = new BoxView();
            NavigableElementHelper.SetStyleClass(spaceBar, "TopSeparator");
            _errorLabel = new Label();
            NavigableElementHelper.SetStyleClass(_errorLabel, "ErrorLabel");

            _descriptionLabel = new Label();
            NavigableElementHelper.SetStyleClass(_descriptionLabel, "DescriptionLabel");

            _tryAgainButton = new Button();
            NavigableElementHelper.SetStyleClass(_tryAgainButton, "TryAgainButton");

            // Application is resolved when the command runs, not when the popup is built.
            _tryAgainCommand = new AsyncCommand(() => Resolver.Resolve<Application>().ActivateOfflinePage());

            ContentLayout.Add(spaceBar);
            ContentLayout.Add(_errorLabel);
            ContentLayout.Add(_descriptionLabel);
            ContentLayout.Add(_tryAgainButton);
        }

        public void UpdateErrorContent(AlertLocalization alert)
        {
            _errorLabel.Text = alert.Title;
            _descriptionLabel.Text = alert.Text;
            // A null ConfirmButton throws here, because ToUpper is called without a null check.
            _tryAgainButton.Text = alert.ConfirmButton.ToUpper();
        }

        public void UpdateButtons(AlertLocalization alert, bool offlineAllowed = false)
        {
            _errorLabel.Text = alert.Title;
            _descriptionLabel.Text = alert.Text;

            // When offline use is allowed, the button shows the cancel text and activates the
            // offline page. Otherwise it shows the confirm text and has no command, so tapping
            // does nothing here.
            if (offlineAllowed)
            {
                _tryAgainButton.Text = alert.CancelButton.ToUpper();
                _tryAgainButton.Command = _tryAgainCommand;
                return;
            }

            _tryAgainButton.Text = alert.ConfirmButton.ToUpper();
            _tryAgainButton.Command = null;
        }
    }
}
