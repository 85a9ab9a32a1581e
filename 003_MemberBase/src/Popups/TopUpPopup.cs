/*
 * Lets the user top up their first wallet by a whole-number amount of at least 30. LoadPopupAsync
 * fetches the wallets and keeps the first one, then OnPopupLoaded shows its name, balance and
 * currency symbol. Typing an amount enables Confirm. OnConfirm checks the minimum, looks up a
 * top-up product, hands it and the amount to the purchase service, and closes with Finish when an
 * order comes back. Other problems are shown in the status label instead of closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Controls;
using App.Platform.Ioc;
using App.Platform.Popups;
using App.Platform.Utils;
using Brasalia.Core.Api.Fields;
using Member.Base.Api.Controllers.Products;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Serialize;
using Member.Base.Api.Models.Serialize.Products.Index;
using Member.Base.Api.Models.Serialize.Wallet;
using Member.Base.Services;
using Xamarin.Forms;
using Index = Member.Base.Api.Models.Serialize.Wallet.Index;

namespace Member.Base.Popups
{
    [Provides(typeof(TopUpPopup))]
    public class TopUpPopup : BasePopup
    {
        /// <summary>
        /// Null until a successful fetch returns at least one wallet; only the first is kept.
        /// </summary>
        private Index _wallet;

        private readonly Label _titleLabel, _subTitleLabel, _statusLabel, _notesLabel;
        private readonly ExtendedEntry _amountEntry;
        private readonly Button _confirmButton;
        private readonly LoadingStackLayout _busyLayout;
        private readonly Label _currencyLabel;

        public TopUpPopup()
            : base(true)
        {
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();
            var detailLayout = new Grid();
            detailLayout.SetStyleClass("DetailLayout");
            var topLine = new BoxView();
            topLine.SetStyleClass("TopLine");
            _titleLabel = new Label();
            _titleLabel.SetStyleClass("TitleLabel");
            _currencyLabel = new Label();
            _currencyLabel.SetStyleClass("CurrencyLabel");
            _subTitleLabel = new Label();
            _subTitleLabel.SetStyleClass("SubTitleLabel");
            _amountEntry = new ExtendedEntry { Placeholder = "Top up amount" };
            _amountEntry.SetStyleClass("AmountEntry");
            _amountEntry.TextChanged += AmountEntryOnTextChanged;
            _statusLabel = new Label();
            _statusLabel.SetStyleClass("StatusLabel");
            // The notes repeat the same minimum of 30 that OnConfirm enforces.
            _notesLabel = new Label()
            {
                Text = "- Minimum top up is £30\n- All credit expires 6 months after your last top up"
            };
            _notesLabel.SetStyleClass("NotesLabel");
            // Starts disabled and becomes usable only once the amount box holds non-blank text.
            _confirmButton = new Button
                {IsEnabled = false, Text = "CONFIRM"};
            _confirmButton.Clicked += OnConfirm;
            _confirmButton.SetStyleClass("ConfirmButton");
            _busyLayout = new LoadingStackLayout();
            _busyLayout.Children.Add(_confirmButton);

            // The title and subtitle fill rows 0 and 1, and the currency symbol and amount share
            // row 2. The status message sits under the amount in row 3, and the notes fill row 4.
            detailLayout.Children.Add(_titleLabel);
            detailLayout.Children.Add(_subTitleLabel, 0, 1);
            detailLayout.Children.Add(_currencyLabel, 0, 2);
            detailLayout.Children.Add(_amountEntry, 1, 2);
            detailLayout.Children.Add(_statusLabel, 1, 3);
            detailLayout.Children.Add(_notesLabel ,0, 4);

            Grid.SetColumnSpan(_titleLabel, 3);
            Grid.SetColumnSpan(_subTitleLabel, 3);
            Grid.SetColumnSpan(_statusLabel, 2);
            Grid.SetColumnSpan(_notesLabel, 3);

            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.White,
                Children = {topLine, detailLayout, _busyLayout }
            };
            
            // The base OverlayView and Content are detached, and OverlayView goes under the new
            // white stack in a single-cell grid inside a scroll view.
            Children.Remove(OverlayView);
            Children.Remove(Content);
            var detailContent = new Grid
            {
                Children = {OverlayView, content}
            };

            var detailsScroll = new ScrollView
            {
                Content = detailContent
            };
            Children.Add(detailsScroll);
        }

        protected override async Task LoadPopupAsync()
        {
            // The loading layout wraps the Confirm button, so its loading state covers the wallet
            // fetch.
            _busyLayout.IsLoading = true;

            var response = await new WalletsController().IndexAsync();

            if (response.IsSuccessStatusCode)
            {
                // A failed request or an empty list leaves _wallet null.
                _wallet = response.Data.Wallets.FirstOrDefault();
            }

            _busyLayout.IsLoading = false;
        }

        protected override void OnPopupLoaded()
        {
            // With no wallet the labels stay blank, but Confirm still works, because OnConfirm
            // never reads _wallet.
            if (_wallet != null)
            {
                _titleLabel.Text = "TOP UP YOUR " + _wallet.Name;
                _subTitleLabel.Text = "Your current balance is " + MoneyHelper.PrettyPrice1(_wallet.WalletBalance);
                _currencyLabel.Text = MoneyHelper.GetCurrencySymbol(_wallet.WalletBalance.CurrencyCode);
            }
        }

        private async void OnConfirm(object sender, EventArgs e)
        {
            // A failed parse leaves amount at 0, so text such as "30.50" or "abc" falls into the
            // below-minimum branch, just as "25" does.
            int.TryParse(_amountEntry.Text, out int amount);
            
            string statusText = String.Empty;

            if (amount >= 30)
            {
                _busyLayout.IsLoading = true;
                
                // Only one product is requested, and the first top-up product in the reply is the
                // one used.
                var request = new Request
                {
                    Limit = new Limit
                    {
                        Count = 1
                    },
                };

                var response = await new ProductsController().IndexAsync(request);

                var topUpProduct = response.IsSuccessStatusCode ? response.Data.TopupProducts.FirstOrDefault() : null;

                if (topUpProduct != null)
                {
                    // The amount is passed to the purchase service as the whole number parsed from
                    // the entry.
                    var result = await Resolver.Resolve<PurchaseService>().PurchaseTopupProduct(topUpProduct, amount);
                    // Closes with Finish only when the purchase result carries an order; a null
                    // result or one without an order closes with Default. The status and loading
                    // resets below still run after the close.
                    await Close(result?.Order != null ? PopupResult.Finish : PopupResult.Default);
                }
                else statusText = "Server Error";
            }
            else
            {
                statusText = "Amount below minimum";
            }

            // On a completed purchase statusText is still empty, so any earlier message is
            // cleared.
            _statusLabel.Text = statusText;
            _busyLayout.IsLoading = false;
        }

        private void AmountEntryOnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace-only text keeps Confirm disabled, and each edit also clears the status
            // message.
            _confirmButton.IsEnabled = !string.IsNullOrWhiteSpace(e.NewTextValue);
            _statusLabel.Text = string.Empty;
        }
    }
}
