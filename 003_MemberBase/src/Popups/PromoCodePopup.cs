/*
 * Shows a product's price in a popup anchored to the bottom of the screen, lets the user apply a
 * promo code to the intent's purchases, and closes with a finish result on confirm. OnIntentSet
 * fills the title, price and subtitle from a PromoCodeIntent. EnterPromocode sends the code to the
 * promo code controller. When the reply carries a discount with an id, UpdateDiscount computes
 * MoneyOff and rewrites the price label. The intent must be set before Apply is pressed, because
 * both the request and the discount math read it.
 */
using System;
using System.Collections.Generic;
using App.Platform.Controls;
using App.Platform.Ioc;
using App.Platform.Popups;
using App.Platform.Utils;
using Brasalia.Core.Api.Fields;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Serialize.Discount;
using Member.Base.Api.Models.Serialize.TopupProduct;
using Member.Base.Api.Models.Serialize.User.Promocodes.Apply;
using Member.Base.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Member.Base.Popups
{
    [Provides(typeof(PromoCodePopup))]
    public class PromoCodePopup : BasePopup
    {
        /// <summary>
        /// Null until a discount is applied; otherwise the amount taken off the displayed price, in
        /// that price's currency.
        /// </summary>
        public Money MoneyOff { get; private set; }

        /// <summary>
        /// Reads the entry live, so it returns whatever text is in the box, whether or not that
        /// code was accepted.
        /// </summary>
        public string PromocodeText => _promocodeEntry.Text;
        /// <summary>
        /// Set only when OnIntentSet receives a PromoCodeIntent; any other parameter type leaves it
        /// unchanged.
        /// </summary>
        protected PromoCodeIntent Intent { get; set; }

        private readonly Label _titleLabel, _subTitleLabel, _statusLabel, _priceLabel;
        private readonly ExtendedEntry _promocodeEntry;
        private readonly Button _applyButton;
        private readonly LoadingStackLayout _applyLoadingLayout;

        public PromoCodePopup()
            : base(true)
        {
            // The base layout's grid definitions are cleared so that the scroll view added at the
            // end fills the popup as a single cell.
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();
            var detailLayout = new Grid();
            detailLayout.SetStyleClass("DetailLayout");
            var topLine = new BoxView();
            topLine.SetStyleClass("TopLine");
            _titleLabel = new Label();
            _titleLabel.SetStyleClass("TitleLabel");
            _priceLabel = new Label();
            _priceLabel.SetStyleClass("PriceLabel");
            _subTitleLabel = new Label { Text = "Paid by stored card" };
            _subTitleLabel.SetStyleClass("SubTitleLabel");
            _promocodeEntry = new ExtendedEntry { Placeholder = "Got a promo code?" };
            _promocodeEntry.SetStyleClass("PromocodeEntry");
            _promocodeEntry.TextChanged += CodeEntryOnTextChanged;
            _applyButton = new Button { Text = "APPLY", Command = new Command(EnterPromocode) };
            _applyButton.SetStyleClass("ApplyButton");
            _applyLoadingLayout = new LoadingStackLayout();
            _applyLoadingLayout.Children.Add(_applyButton);
            _statusLabel = new Label();
            _statusLabel.SetStyleClass("StatusLabel");
            // Confirm closes with Finish whether or not a code was applied; MoneyOff stays null
            // when none was.
            var confirmButton = new Button
            {
                Text = "CONFIRM",
                Command = new Command(() => Close(PopupResult.Finish))
            };
            confirmButton.SetStyleClass("ConfirmButton");
            detailLayout.Children.Add(_titleLabel);
            // In the detail grid, title and price share row 0 in columns 0 and 1, and the subtitle
            // takes row 1. The code entry and the Apply button share row 2, and the status message
            // takes row 3.
            detailLayout.Children.Add(_priceLabel, 1, 0);
            detailLayout.Children.Add(_subTitleLabel, 0, 1);
            detailLayout.Children.Add(_promocodeEntry, 0, 2);
            detailLayout.Children.Add(_applyLoadingLayout, 1, 2);
            detailLayout.Children.Add(_statusLabel, 0, 3);
            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.White,
                Children = { topLine, detailLayout, confirmButton }
            };
            // The base OverlayView and Content are detached, and OverlayView is re-parented into a
            // new grid beneath the white content stack. Both land in the grid's single cell, with
            // the content drawn over the overlay.
            Children.Remove(OverlayView);
            Children.Remove(Content);
            var detailContent = new Grid
            {
                Children = { OverlayView, content }
            };

            var detailsScroll = new ScrollView
            {
                Content = detailContent
            };

            Children.Add(detailsScroll);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Layout passes that report no size are skipped.
            if (width <= 0 || height <= 0) return;

            // Content here is the base popup's own Content property, not the local stack built in
            // the constructor.
            OverlayView.HeightRequest = Content.Height;
        }

        protected override void OnIntentSet(object parameter)
        {
            if (parameter is PromoCodeIntent intent)
            {
                Intent = intent;
                // CustomPrice takes precedence over Price; when both are null, the localized Free
                // text is shown instead of an amount.
                var money = Intent.Product.CustomPrice ?? Intent.Product.Price;
                var priceText = money != null ? MoneyHelper.PrettyPrice1(money) :  Resolver.Resolve<Localization>().ClientServicePackagesPage.Free;
                
                _priceLabel.Text = priceText;
                _titleLabel.Text = Intent.Product.Name;
                _subTitleLabel.Text = Intent.PaidByText;
            }
        }

        private async void EnterPromocode()
        {
            var promocode = _promocodeEntry.Text;

            // A disabled entry means a code was already accepted or a request is running, so
            // repeated taps do nothing.
            if (string.IsNullOrEmpty(_promocodeEntry.Text) || !_promocodeEntry.IsEnabled) return;

            _applyLoadingLayout.IsLoading = true;
            // Locking the entry keeps the submitted code and the text on screen in step while the
            // request runs.
            _promocodeEntry.IsEnabled = false;

            var response = await new PromocodesController().ApplyAsync(new Request
            {
                Promocode = promocode,
                Purchases = Intent.Purchases
            });

            // Success needs both a success status and a discount that carries an id; anything else
            // is reported as invalid or expired.
            if (response.IsSuccessStatusCode && response.Data.Discount.Id != null)
            {
                // The entry stays disabled on this path, so an accepted code can't be swapped for
                // another one.
                UpdateDiscount(response.Data.Discount);
                _statusLabel.Text = "Promo code applied!";
                _statusLabel.DeleteStyleClass("StatusLabelError");
            }
            else
            {
                _statusLabel.Text = "Promo code invalid or has expired";
                _statusLabel.AddStyleClass("StatusLabelError");
                // Re-enabling the entry lets the user edit the code and try again.
                _promocodeEntry.IsEnabled = true;
            }

            // The loading state ends on both paths.
            _applyLoadingLayout.IsLoading = false;
        }
        
        private void UpdateDiscount(Show discount)
        {
            // Reset first so that a discount with neither field set leaves no amount behind from
            // an earlier code.
            MoneyOff = null;

            if (Intent.Product != null && discount != null)
            {
                var basePrice = Intent.Product.CustomPrice ?? Intent.Product.Price;
                if (discount.PercentageOff != null)
                {
                    // Percentage is applied to the shown price (custom price if set, else list
                    // price), e.g. 40.00 at 25 percent off gives 0.40 * 25 = 10.00 off.
                    MoneyOff = new Money
                    {
                        Amount = (basePrice.Amount / 100) * discount.PercentageOff ?? default,
                        CurrencyCode = basePrice.CurrencyCode
                    };
                }

                // This is checked after the percentage, so when a discount has both fields the
                // fixed amount wins. For example, 25 percent plus 5.00 off gives 5.00 off. The
                // fixed amount takes the base price's currency.
                if (discount.AmountOff != null)
                {
                    MoneyOff = new Money
                    {
                        Amount = discount.AmountOff ?? default,
                        CurrencyCode = basePrice.CurrencyCode,
                    };
                }

                if (MoneyOff != null)
                {
                    // The discounted price is computed from the same price the label first showed.
                    var priceAfterDiscount = basePrice - MoneyOff;
                    _priceLabel.Text = MoneyHelper.PrettyPrice1(priceAfterDiscount);
                }
            }
        }

        private void CodeEntryOnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Apply is enabled only while the box holds at least one character, and each edit
            // clears any previous status message.
            _applyButton.IsEnabled = e.NewTextValue.Length > 0;
            _statusLabel.Text = string.Empty;
        }
    }
}
