/*
 * Shows a confirmation popup that cannot be dismissed by tapping the overlay. It displays a title,
 * a description and one or two buttons taken from an AlertLocalization. Confirm closes with Ok and
 * cancel closes with Cancel, which becomes the result of the task returned by Show.
 */
using System;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Popups
{
    [Provides(typeof(ConfirmationPopUp))]
    public class ConfirmationPopUp : BasePopup
    {
        private BoxView _separator;
        private Label _titleLabel;
        private Label _descriptionLabel;
        private Button _okButton;
        private Button _cancelButton;
        private Grid _buttonsGrid;

        /// <summary>
        /// Passing false gives no overlay tap, so one of the buttons must close the popup.
        /// </summary>
        public ConfirmationPopUp() : base(false)
        {
            InitializeControls();
            ContentLayout.Add(_separator);
            ContentLayout.Add(_titleLabel);
            ContentLayout.Add(_descriptionLabel);
        }

        protected override void OnIntentSet(object parameter)
        {
            // A parameter that is not an AlertLocalization leaves the popup with no buttons.
            if (parameter is AlertLocalization alert)
            {
                if (string.IsNullOrEmpty(alert.ConfirmButton) && string.IsNullOrEmpty(alert.CancelButton))
                {
                    // This throws from Show before the popup is attached.
                    throw new Exception("PopUp must have at least one button.");
                }

                _titleLabel.Text = alert.Title;
                _descriptionLabel.Text = alert.Text;
                // The button texts are upper-cased; a null text stays null.
                _okButton.Text = alert.ConfirmButton?.ToUpper();
                _cancelButton.Text = alert.CancelButton?.ToUpper();

                if (!string.IsNullOrEmpty(alert.ConfirmButton) && !string.IsNullOrEmpty(alert.CancelButton))
                {
                    // With both texts present, the buttons sit side by side: cancel on the left
                    // and OK on the right.
                    _buttonsGrid = new Grid
                    {
                        ColumnSpacing = 2
                    };

                    _buttonsGrid.Children.Add(_cancelButton, 0, 0);
                    _buttonsGrid.Children.Add(_okButton, 1, 0);
                }

                // This adds the grid when both buttons exist, otherwise the single button that has
                // text. Example: ConfirmButton empty and CancelButton "No" adds only the cancel
                // button.
                ContentLayout.Add((View)_buttonsGrid ?? (string.IsNullOrEmpty(alert.ConfirmButton) ? _cancelButton : _okButton));
            }
        }

        private void InitializeControls()
        {
            _separator = new BoxView();
            NavigableElementHelper.SetStyleClass(_separator, "TopSeparator");

            _titleLabel = new Label();
            NavigableElementHelper.SetStyleClass(_titleLabel, "TitleLabel");

            _descriptionLabel = new Label();
            NavigableElementHelper.SetStyleClass(_descriptionLabel, "DescriptionLabel");

            _cancelButton = new Button();
            _cancelButton.Clicked += OnCancel;
            NavigableElementHelper.SetStyleClass(_cancelButton, "CancelButton");

            _okButton = new Button();
            _okButton.Clicked += OnConfirm;
            NavigableElementHelper.SetStyleClass(_okButton, "OkButton");
        }

        private async void OnConfirm(object sender, EventArgs e)
        {
            await Close(PopupResult.Ok);
        }

        private async void OnCancel(object sender, EventArgs e)
        {
            await Close(PopupResult.Cancel);
        }
    }
}
