/*
 * Shows a cash payment screen for a product and checks out its order through CashController.
 * SetupControls builds the labels, image and buy button. SetupLayout places them in a four-row
 * grid. OnIntentSet fills in the price once the intent is known. Tapping the button runs
 * BuyProduct inside the button's loading layout, which reports success through the intent's
 * PurchaseComplete callback or shows a failure popup.
 */
using App.Platform;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Exceptions;
using App.Platform.Ioc;
using App.Platform.Providers;
using App.Platform.Utils;
using Member.Base.Api.Controllers.Shop.Payments;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Member.Base.Pages.Payment
{
    [Provides(typeof(CashPaymentPage))]
    public class CashPaymentPage : PaymentPage
    {
        public Label DescriptionLabel { get; set; }

        public Label PriceLabel { get; set; }

        public Image MoneyImage { get; set; }

        public Button BuyButton { get; set; }

        public LoadingStackLayout BuyButtonLayout { get; set; }

        public Grid PageLayout { get; set; }

        protected override void SetupControls()
        {
            DescriptionLabel = new Label { StyleClass = new[] { "DescriptionLabel" }, Text = Localization.CashPaymentPage.Description };

            PriceLabel = new Label();
            PriceLabel.SetStyleClass("PriceLabel");

            MoneyImage = new Image();
            MoneyImage.SetStyleClass("MoneyImage");

            BuyButton = new Button { StyleClass = new[] { "BuyButton" }, Text = Localization.CreditCardPage.BuyButtonText };
            // The lambda reads BuyButtonLayout only when the command runs, so it can be assigned
            // below. WaitFor wraps the BuyProduct task, whose checkout steps are guarded by its
            // own catch blocks.
            BuyButton.Command = new AsyncCommand(() =>
            {
                return BuyButtonLayout.WaitFor(BuyProduct());
            });

            BuyButtonLayout = new LoadingStackLayout();
            BuyButtonLayout.Children.Add(BuyButton);
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            PageLayout = new Grid();
            PageLayout.SetStyleClass("PageLayout");

            // DescriptionLabel takes the default cell, column 0 row 0, so the four controls stack
            // in rows 0 to 3.
            PageLayout.Children.Add(DescriptionLabel);
            PageLayout.Children.Add(PriceLabel, 0, 1);
            PageLayout.Children.Add(MoneyImage, 0, 2);
            PageLayout.Children.Add(BuyButtonLayout, 0, 3);

            Content = PageLayout;
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();
            // A free product shows only the free text and skips price formatting, so any MoneyOff
            // is left unshown.
            if (Intent.Product.IsFree)
            {
                PriceLabel.Text = Localization.ClientServicePackagesPage.Free;
                return;
            }

            // A custom price overrides the list price. With a price of 50 and a MoneyOff of 10,
            // the label shows the two pretty-printed amounts joined by " - ", with the discount
            // second.
            var price = Intent.Product.CustomPrice ?? Intent.Product.Price;

            var moneyText = MoneyHelper.PrettyPrice1(price);
            if (Intent.MoneyOff != null)
                moneyText = MoneyHelper.PrettyPrice1(price) + " - " + MoneyHelper.PrettyPrice1(Intent.MoneyOff);

            PriceLabel.Text = moneyText;
        }

        private async Task BuyProduct()
        {
            try
            {
                var checkoutResponse = await new CashController().CheckoutAsync(new Member.Base.Api.Models.Shop.Payments.Cash.Checkout.Request()
                {
                    Сash = new Member.Base.Api.Models.Shop.Payments.Cash.Checkout.Request.СashHash()
                    {
                        OrderId = Intent.PaymentIntent.OrderId
                    }
                });

                // On success the confirmation popup is awaited before PurchaseComplete fires, so
                // the callback runs only after that popup task completes. Any other status becomes
                // a PaymentException carrying the intent's attachment text and the response.
                if (checkoutResponse.IsSuccessStatusCode)
                {
                    await DialogService.PushConfirmationPopup(Localization.CreditCardPage.CheckoutSuccessfullAlertTitle, GlobalConfig.ToUpperPopUpIfConfigured(Localization.CreditCardPage.CheckoutSuccessfullAlertText), Localization.WalletPaymentPage.FailedToPurchaseAlert.ConfirmButton);

                    Intent.PurchaseComplete?.Invoke(checkoutResponse.Data.Order, null);
                }
                else
                    throw new PaymentException("Cash checkout failed.", Intent.GetAttachmentText(), checkoutResponse);
            }
            catch (PaymentException ex)
            {
                // Only PaymentException is logged. Other exceptions, including ones thrown by the
                // success popup or by PurchaseComplete, reach the next catch and show the same
                // failure popup without logging.
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
                await DialogService.PushConfirmationPopup(Localization.PaymentPage.FailedToPurchaseAlert.Title, GlobalConfig.ToUpperPopUpIfConfigured(Localization.PaymentPage.FailedToPurchaseAlert.Text), Localization.PaymentPage.FailedToPurchaseAlert.ConfirmButton);
            }
            catch (Exception)
            {
                await DialogService.PushConfirmationPopup(Localization.PaymentPage.FailedToPurchaseAlert.Title, GlobalConfig.ToUpperPopUpIfConfigured(Localization.PaymentPage.FailedToPurchaseAlert.Text), Localization.PaymentPage.FailedToPurchaseAlert.ConfirmButton);
            }
        }
    }
}
