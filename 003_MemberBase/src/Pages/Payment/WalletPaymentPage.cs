/*
 * Shows the member's first wallet next to the product being bought, works out the balance left
 * after paying, and runs a wallet checkout for the order held in the page's Intent. SetupControls
 * builds the labels and the buy button, SetupLayout places them in a two-column grid of six rows,
 * and LoadPageAsync fills in the values from the wallets endpoint. LoadPageAsync writes to
 * controls that SetupControls creates, so it must run after it. The buy button's command runs
 * BuyProduct, which sends the order id to checkout, shows a loading state during the call, and
 * reports success through Intent.PurchaseComplete or failure through a popup.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform;
using App.Platform.Api.Network;
using App.Platform.Controls;
using App.Platform.Exceptions;
using App.Platform.Extensions;
using App.Platform.Utils;
using Xamarin.Forms;
using App.Platform.Ioc;
using App.Platform.Providers;
using Brasalia.Core.Api.Fields;

using Xamarin.Forms.Xaml;
using Member.Base.Api.Controllers.Shop.Payments;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Shop.Payments.Wallet.Checkout;

namespace Member.Base.Pages.Payment
{
    [Provides(typeof(WalletPaymentPage))]
    public class WalletPaymentPage : PaymentPage
    {
        private Grid _pageLayout;
        /// <summary>
        /// Value labels start empty and are filled by LoadPageAsync; the other labels carry fixed
        /// localized text.
        /// </summary>
        private Label _walletBalanceLabel;
        private Label _walletBalanceValueLabel;
        private Label _validUntilLabel;
        private Label _validUntilValueLabel;
        private Label _packageNameLabel;
        private Label _packageNameValueLabel;
        private Label _balanceRemainingLabel;
        private Label _balanceRemainingValueLabel;
        private Label _hintLabel;
        private Button _buyButton;
        private LoadingStackLayout _buyButtonLayout;

        protected override void SetupControls()
        {
            base.SetupControls();

            _walletBalanceLabel = new Label
            {
                Text = Localization.WalletPaymentPage.WalletBalance
            }.SetStyleClass("WalletBalanceLabel");
            _walletBalanceValueLabel = new Label().SetStyleClass("WalletBalanceValueLabel").AddStyleClass("RightLabel");

            _validUntilLabel = new Label
            {
                Text = Localization.WalletPaymentPage.ValidUntil
            }.SetStyleClass("ValidUntilLabel").AddStyleClass("LeftLabel");
            _validUntilValueLabel = new Label().SetStyleClass("ValidUntilValueLabel").AddStyleClass("RightLabel");

            // This label gets no text here; LoadPageAsync sets it to the product name.
            _packageNameLabel = new Label().SetStyleClass("PackageNameLabel").AddStyleClass("LeftLabel");
            _packageNameValueLabel = new Label().SetStyleClass("PackageNameValueLabel").AddStyleClass("RightLabel");
            
            _balanceRemainingLabel = new Label
            {
                Text = Localization.WalletPaymentPage.BalanceRemaining
            }.SetStyleClass("BalanceRemainingLabel").AddStyleClass("LeftLabel");
            _balanceRemainingValueLabel = new Label().SetStyleClass("BalanceRemainingValueLabel").AddStyleClass("RightLabel");

            _hintLabel = new Label
            {
                Text = Localization.WalletPaymentPage.Description
            }.SetStyleClass("HintLabel");

            // The command invokes BuyProduct, which is async void, so the command returns at once
            // and BuyProduct must handle all of its own errors.
            _buyButton = new Button
            {
                Text = Localization.CreditCardPage.BuyButtonText,
                Command = new Command(BuyProduct)
            }.SetStyleClass("BuyButton");

            // The wrapper lets BuyProduct switch IsLoading on the button's area while checkout
            // runs.
            _buyButtonLayout = new LoadingStackLayout
            {
                Children =
                {
                    _buyButton
                }
            };
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            _pageLayout = new Grid().SetStyleClass("PageLayout");

            var priceBackground = new BoxView().SetStyleClass("PriceBox");
            var bottomBackground = new BoxView().SetStyleClass("GrayBox");
            var summaryBackground = new BoxView().SetStyleClass("GrayBox");

            // Each background is added before the labels in its cells, so the labels are drawn on
            // top of it.
            _pageLayout.Children.Add(bottomBackground, 0, 0);
            _pageLayout.Children.Add(priceBackground, 1, 0);
            _pageLayout.Children.Add(_walletBalanceLabel, 0, 0);
            _pageLayout.Children.Add(_walletBalanceValueLabel, 1, 0);

            _pageLayout.Children.Add(_validUntilLabel, 0, 1);
            _pageLayout.Children.Add(_validUntilValueLabel, 1, 1);

            _pageLayout.Children.Add(summaryBackground, 0, 2);

            _pageLayout.Children.Add(_packageNameLabel, 0, 2);
            _pageLayout.Children.Add(_packageNameValueLabel, 1, 2);

            _pageLayout.Children.Add(_balanceRemainingLabel, 0, 3);
            _pageLayout.Children.Add(_balanceRemainingValueLabel, 1, 3);

            _pageLayout.Children.Add(_hintLabel, 0, 4);

            _pageLayout.Children.Add(_buyButtonLayout, 0, 5);

            // The gray box covers both columns of rows 0 and 1, behind the balance and validity
            // rows; the price box added after it sits over column 1 of row 0.
            Grid.SetColumnSpan(bottomBackground, 2);
            Grid.SetRowSpan(bottomBackground, 2);

            // This box has no row span, so only the package row gets it and the balance-remaining
            // row has none.
            Grid.SetColumnSpan(summaryBackground, 2);

            Grid.SetColumnSpan(_hintLabel, 2);
            Grid.SetColumnSpan(_buyButtonLayout, 2);

            Content = _pageLayout;
        }

        protected override void OnPageLoading()
        {
            DefaultLoadingLayout();
        }

        protected override async Task LoadPageAsync()
        {
            var accountApi = new WalletsController();

            var response = await accountApi.IndexAsync();

            // Only the first wallet is used and any others are ignored.
            var wallet = response.Data.Wallets.FirstOrDefault();
            // Without a wallet there is no balance to show or pay from.
            _buyButton.IsEnabled = wallet != null;
            if (wallet == null)
            {
                return;
            }
            _walletBalanceValueLabel.Text = wallet.WalletBalance.PrettyPrice1();
            // A null ExpiresAt leaves the label text null, so the row shows no date.
            _validUntilValueLabel.Text = wallet.ExpiresAt?.ToClubTimeString(Localization.TimeFormats.SettingsWalletExpiresAt);

            _packageNameLabel.Text = Intent.Product.Name;
            // A free product keeps this Money, which sets only the wallet's currency code, so the
            // subtraction below stays in the wallet's currency.
            var packagePrice = new Money() {CurrencyCode = wallet.WalletBalance.CurrencyCode};
            if (!Intent.Product.IsFree)
            {
                // A custom price, when set, takes the place of the list price.
                packagePrice = (Intent.Product.CustomPrice ?? Intent.Product.Price);
            }

            // Example: a balance of 50.00 and a price of 30.00 give 20.00 remaining.
            var balanceRemaining = wallet.WalletBalance - packagePrice;
            var packageNameText = packagePrice.PrettyPrice1();

            if (Intent.MoneyOff != null)
            {
                packageNameText = packagePrice.PrettyPrice1() + " - " + Intent.MoneyOff.PrettyPrice1();
                // The discount comes off the price before the price comes off the balance: 50.00 -
                // (30.00 - 5.00) leaves 25.00, and the label shows the price and the discount
                // joined by " - ".
                balanceRemaining = wallet.WalletBalance - (packagePrice - Intent.MoneyOff);
            }

            _packageNameValueLabel.Text = packageNameText;
            _balanceRemainingValueLabel.Text = balanceRemaining.PrettyPrice1();
        }

        async void BuyProduct()
        {
            try
            {
                // The loading state stays on until the finally block clears it, whatever the
                // outcome.
                _buyButtonLayout.IsLoading = true;
                var checkoutApi = new WalletController();
                // The request carries only the order id taken from the payment intent.
                var request = new Request
                {
                    Wallet = new Wallet
                    {
                        OrderId = Intent.PaymentIntent.OrderId
                    }
                };
                var response = await checkoutApi.CheckoutAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    // The success popup is awaited before PurchaseComplete is invoked.
                    await DialogService.PushConfirmationPopup(
                        Localization.CreditCardPage.CheckoutSuccessfullAlertTitle,
                        GlobalConfig.ToUpperPopUpIfConfigured(
                            Localization.CreditCardPage.CheckoutSuccessfullAlertText),
                        Localization.WalletPaymentPage.FailedToPurchaseAlert.ConfirmButton);

                    // The return keeps a successful checkout away from the throw below.
                    Intent.PurchaseComplete?.Invoke(response.Data.Order, null);
                    return;
                }

                // A non-success status becomes a PaymentException so that it takes the logging
                // path below.
                throw new PaymentException(
                    "Wallet checkout failed.",
                    Intent.GetAttachmentText(null),
                    response
                );
            }
            catch (PaymentException e)
            {
                // Only PaymentException is logged; any other exception shows the same popup
                // without being logged.
                Resolver
                    .Resolve<ILoggingServiceProvider>()
                    .Error(e);
                await DialogService.PushConfirmationPopup(
                    Localization.WalletPaymentPage.FailedToPurchaseAlert.Title,
                    GlobalConfig.ToUpperPopUpIfConfigured(Localization.WalletPaymentPage.FailedToPurchaseAlert.Text),
                    Localization.WalletPaymentPage.FailedToPurchaseAlert.ConfirmButton
                );
            }
            catch (Exception)
            {
                await DialogService.PushConfirmationPopup(
                    Localization.WalletPaymentPage.FailedToPurchaseAlert.Title,
                    GlobalConfig.ToUpperPopUpIfConfigured(Localization.WalletPaymentPage.FailedToPurchaseAlert.Text),
                    Localization.WalletPaymentPage.FailedToPurchaseAlert.ConfirmButton
                );
            }
            finally
            {
                // Runs on success, on failure and after either popup, so the button always leaves
                // its loading state.
                _buyButtonLayout.IsLoading = false;
            }
        }
    }
}
