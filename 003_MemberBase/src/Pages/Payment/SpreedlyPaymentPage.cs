/*
 * Loads the server's Spreedly Express flow for the order in a web view, passing the payment
 * provider, the app's URL scheme and, when present, a saved card id. Navigations using the app's
 * own scheme are treated as the flow's result. A status of "ok" builds a completed order locally,
 * "closed" pops the page, and any other status on that path is logged, shown as a failure and pops
 * the page. PurchaseComplete is invoked for each app-scheme navigation, with an order only after
 * "ok".
 */
using System;
using System.Threading.Tasks;
using System.Web;
using App.Platform;
using App.Platform.Exceptions;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Providers;
using App.Platform.Services;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize.Order;
using Xamarin.Forms;

namespace Member.Base.Pages.Payment
{
[Provides(typeof(SpreedlyPaymentPage))]
public class SpreedlyPaymentPage : WebViewPaymentPage
{
	protected override async Task LoadPageAsync()
	{
		await base.LoadPageAsync();

		var configuration = Resolver.Resolve<IConfiguration>();
		var paymentProviderString = Intent.PaymentLayout.PaymentProvider.ToEnumString();
		var url = $"{configuration.BaseUrl}/api/mobile/spreedly_express/init_flow/{Intent.PaymentIntent.OrderId}?payment_provider={paymentProviderString}&url_schema={configuration.UrlScheme}";

		if (Intent.PaymentLayout.CreditCardId is not null)
		{
			// Joined with "&" because the URL already has a query string.
			url += $"&credit_card_id={Intent.PaymentLayout.CreditCardId}";
		}

		WebView.Source = url;
	}

	protected override async void WebViewOnNavigating(object sender, WebNavigatingEventArgs args)
	{
		var configuration = Resolver.Resolve<IConfiguration>();
		var uri = new Uri(args.Url);

		// Only URLs in the app's scheme are handled; ordinary page navigations pass through
		// untouched.
		if (uri.Scheme == configuration.UrlScheme)
		{
			Purchased order = null;

			try
			{
				if (uri.LocalPath == "/spreedly_express")
				{
					var status = HttpUtility.ParseQueryString(uri.Query).Get("status");

					if (status == "ok")
					{
						HidePaymentForm();
						// The order is built from the intent's order id rather than from a server
						// response.
						order = new Purchased { Id = Intent.PaymentIntent.OrderId, Completed = true };

						await DialogService.PushConfirmationPopup(
							Localization.CreditCardPage.CheckoutSuccessfullAlertTitle,
							GlobalConfig.ToUpperPopUpIfConfigured(Localization.CreditCardPage.CheckoutSuccessfullAlertText),
							"OK");
					}
					else if (status == "closed")
					{
						await NavigationService.PopAsync();
					}
					else
					{
						throw new PaymentException("Spreedly checkout failed.", Intent.GetAttachmentText(args.Url));
					}
				}
			}
			catch (PaymentException paymentE)
			{
				Resolver.Resolve<ILoggingServiceProvider>().Error(paymentE);
				HidePaymentForm();

				await DialogService.PushConfirmationPopup(
					Localization.PaymentPage.FailedToPurchaseAlert.Title,
					GlobalConfig.ToUpperPopUpIfConfigured(Localization.PaymentPage.FailedToPurchaseAlert.Text),
					Localization.PaymentPage.FailedToPurchaseAlert.ConfirmButton);

				await NavigationService.PopAsync();
			}
			finally
			{
				// Also runs for app-scheme paths other than "/spreedly_express", reporting a null
				// order.
				Intent.PurchaseComplete?.Invoke(order, null);
			}
		}
	}
}
}
