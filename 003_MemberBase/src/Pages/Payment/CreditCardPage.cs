/*
 * Builds a card checkout screen from a description label, a card entry view and a buy button
 * wrapped in a loading layout. When the intent's layout carries a saved card id, LoadPageAsync
 * fetches the profile so the view can show the stored card. BuyProduct sends either that saved
 * card id or the raw card fields, together with the order id, to the resolved IStripe service and
 * passes OnPurchaseComplete as the result callback. The loading state is set when the button is
 * pressed. It is cleared in BuyProduct only when an exception is caught there; otherwise it is
 * cleared in the callback's finally block.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform;
using App.Platform.Api.Controllers.Users;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Exceptions;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Providers;
using App.Platform.Services.PaymentsService;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.Error;
using Member.Base.Api.Models.Serialize.Order;
using Member.Base.Pages.Payment;
using Member.Base.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Stripe;
using Xamarin.Essentials;
using Xamarin.Forms;
using Index = Brasalia.Core.Api.Models.Serialize.Error.Index;

namespace Member.Base.Pages.Payment
{
[Provides(typeof(CreditCardPage))]
public class CreditCardPage : PaymentPage
{
	public Label DescriptionLabel { get; set; }
	public Button BuyButton { get; set; }
	public LoadingStackLayout BuyButtonLayout { get; set; }
	public CreditCardView CreditCardView { get; set; }
	public StackLayout StackContent { get; set; }
	public Brasalia.Core.Api.Models.Serialize.CreditCard.Index CreditCard { get; set; }

	protected override void SetupControls()
	{
		base.SetupControls();
		IsSwipeBackAllowed = false;

		DescriptionLabel = new Label
		{
			StyleClass = new[] { "ScrollViewStackLayoutLabelDescription" },
			Text = Localization.CreditCardPage.Description
		};

		BuyButton = new Button
		{
			StyleClass = new[] { "ScrollViewButtonBuy" },
			Text = Localization.CreditCardPage.BuyButtonText,
			Command = new AsyncCommand(BuyProduct)
		};

		BuyButtonLayout = new LoadingStackLayout();
		BuyButtonLayout.Children.Add(BuyButton);

		CreditCardView = new CreditCardView();
	}

	protected override void SetupLayout()
	{
		StackContent = new StackLayout
		{
			StyleClass = new[] { "ScrollViewStackLayout" },
			Children =
			{
				DescriptionLabel,
				new StackLayout
				{
					StyleClass = new[] { "ScrollViewStackLayoutStackLayout" },
					Children = { CreditCardView }
				},
				BuyButtonLayout
			}
		};

		Content = new ScrollView
		{
			Content = StackContent
		};
	}

	protected override async Task LoadPageAsync()
	{
		// The profile is fetched only when the layout names a saved card, so CreditCard stays null
		// on pages opened without one.
		if (Intent.PaymentLayout.CreditCardId is not null)
		{
			BuyButtonLayout.IsLoading = true;
			var response = await new ProfileController().ShowAsync();

			if (response.IsSuccessStatusCode)
			{
				// A null User yields a null card, and then no saved card is shown.
				CreditCard = response.Data.User?.CreditCard;

				// Only the last space-separated word of the title is shown, so a title "Card
				// ending 1234" passes "1234". A null title passes an empty string.
				if (CreditCard is not null)
					CreditCardView.ShowSavedCreditCard(CreditCard.Title?.Split(' ').LastOrDefault() ?? string.Empty, true);
			}

			BuyButtonLayout.IsLoading = false;
		}

		// Runs whether or not a saved card was found, so billing entries are always wired up.
		CreditCardView.InitBillingEntriesSubscriptions();
	}

	private async Task BuyProduct()
	{
		IOSHideKeyboard.Invoke();
		BuyButtonLayout.IsLoading = true;
		Exception errorException = null;

		try
		{
			// The layout's card id takes precedence over the profile card's id. Only when both are
			// null are the typed card fields used.
			var paymentRequest = new CreditCardIntent()
			{
				Id = Intent.PaymentLayout.CreditCardId ?? CreditCard?.Id
			};

			if (paymentRequest.Id is null)
			{
				// The four entry texts are joined with no separator, so "4242" four times becomes
				// a 16-character number.
				var cardNumber = CreditCardView.CardNumberEntry1.Text + CreditCardView.CardNumberEntry2.Text +
				                 CreditCardView.CardNumberEntry3.Text + CreditCardView.CardNumberEntry4.Text;
				// A failed parse leaves 0, so a blank or non-numeric month or year is sent as 0.
				long.TryParse(CreditCardView.CardExpirationDateMonth.Text, out var cardMonth);
				long.TryParse(CreditCardView.CardExpirationDateYear.Text, out var cardYear);
				var cardCvc = CreditCardView.CardCVC.Text;

				paymentRequest.CardNumber = cardNumber;
				paymentRequest.ExpiresMonth = cardMonth;
				paymentRequest.ExpiresYear = cardYear;
				paymentRequest.Cvc = cardCvc;
			}

			// On a normal return the button keeps loading; OnPurchaseComplete is responsible for
			// clearing it.
			await Resolver.Resolve<IStripe>().PurchaseAsync(Intent.PaymentIntent.OrderId, paymentRequest, OnPurchaseComplete);
		}
		catch (PaymentException paymentE)
		{
			await DialogService.PushConfirmationPopup(
				Localization.SettingsEditBillingAddressPage.Error,
				GlobalConfig.ToUpperPopUpIfConfigured(Localization.CreditCardPage.ErrorDuringServicePackageCheckout),
				Localization.SettingsEditBillingAddressPage.Ok);

			errorException = paymentE;
		}
		catch (StripeException stripeE)
		{
			await DialogService.PushConfirmationPopup(
				Localization.SettingsEditBillingAddressPage.Error,
				GlobalConfig.ToUpperPopUpIfConfigured(Localization.CreditCardPage.ErrorFailedToCreateStripeToken),
				"OK");

			errorException = stripeE;
		}
		catch (Exception e)
		{
			await DialogService.PushConfirmationPopup(
				Localization.SettingsEditBillingAddressPage.Error,
				GlobalConfig.ToUpperPopUpIfConfigured(Localization.CreditCardPage.ErrorDuringServicePackageCheckout),
				Localization.SettingsEditBillingAddressPage.Ok);

			errorException = e;
		}

		// Logging and the loading reset happen only for caught errors, after the popup has been
		// dismissed.
		if (errorException is not null)
		{
			Resolver.Resolve<ILoggingServiceProvider>().Error(errorException);
			BuyButtonLayout.IsLoading = false;
		}
	}

	/// <summary>
	/// Declared async void so it fits the callback delegate. Only PaymentException is caught, and
	/// finally clears the loading state on every path.
	/// </summary>
	private async void OnPurchaseComplete(object obj, Index[] errors)
	{
		try
		{
			// Success needs both a Purchased object and Completed set to true. Anything else,
			// including a null obj, becomes a PaymentException that carries errors, or obj when
			// errors is null.
			if (obj is Purchased purchased && purchased.Completed)
			{
				await DialogService.PushConfirmationPopup(
					Localization.CreditCardPage.CheckoutSuccessfullAlertTitle,
					GlobalConfig.ToUpperPopUpIfConfigured(Localization.CreditCardPage.CheckoutSuccessfullAlertText),
					Localization.SettingsEditBillingAddressPage.Ok);

				// Only successful purchases reach the intent's callback from here; failures are
				// logged and shown instead.
				Intent.PurchaseComplete?.Invoke(obj, errors);
			}
			else
			{
				throw new PaymentException("Stripe checkout failed.", Intent.GetAttachmentText(), errors ?? obj);
			}
		}
		catch (PaymentException paymentE)
		{
			Resolver.Resolve<ILoggingServiceProvider>().Error(paymentE);

			await DialogService.PushConfirmationPopup(
				Localization.SettingsEditBillingAddressPage.Error,
				GlobalConfig.ToUpperPopUpIfConfigured(Localization.CreditCardPage.ErrorDuringServicePackageCheckout),
				Localization.SettingsEditBillingAddressPage.Ok);
		}
		finally
		{
			BuyButtonLayout.IsLoading = false;
		}
	}
}
}
