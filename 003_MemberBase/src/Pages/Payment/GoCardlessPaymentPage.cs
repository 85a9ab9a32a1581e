/*
 * Runs a GoCardless checkout inside a web view. Without a mandate on the intent, the page loads
 * the server's redirect-flow start URL and waits for a bridge navigation ending in "#success",
 * which carries a JSON payload holding the mandate id. With a mandate already on the intent, it
 * subscribes straight away. Either way, BuyProduct subscribes the order and always reports to
 * PurchaseComplete.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using App.Platform;
using App.Platform.Exceptions;
using App.Platform.Ioc;
using App.Platform.Providers;
using App.Platform.Services;
using Brasalia.Core.Api.Models.Serialize.Error;
using Member.Base.Api.Controllers.Shop.Payments;
using Member.Base.Api.Models.Gocardless.Subscribe;
using Member.Base.Api.Models.Serialize.Order;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace Member.Base.Pages.Payment
{
[Provides(typeof(GoCardlessPaymentPage))]
public class GoCardlessPaymentPage : WebViewPaymentPage
{
	protected override async Task LoadPageAsync()
	{
		await base.LoadPageAsync();

		if (string.IsNullOrEmpty(Intent.PayWithMandate))
		{
			WebView.Source = Resolver.Resolve<IConfiguration>().BaseUrl + "/api/external/gocardless/init_redirect_flow";
		}
		else
		{
			await BuyProduct(Intent.PayWithMandate);
		}
	}

	protected override async void WebViewOnNavigating(object sender, WebNavigatingEventArgs args)
	{
		// Both checks must hold; every other navigation is ignored.
		if (args.Url.Contains("/home/bridge?bridge_payload=") && args.Url.EndsWith("#success", StringComparison.OrdinalIgnoreCase))
		{
			// The URL is unescaped first so the JSON can be parsed. The payload is everything
			// between "bridge_payload=" and "#success".
			var json = JObject.Parse(Regex.Match(Uri.UnescapeDataString(args.Url), "bridge_payload=(.+)#success").Groups[1].Value);
			// A payload without mandate_id passes a null mandate on to the subscribe request.
			var mandateId = json.GetValue("mandate_id")?.Value<string>();
			await BuyProduct(mandateId);
		}
	}

	private async Task BuyProduct(string mandateId)
	{
		Purchased order = null;

		try
		{
			var response = await new GocardlessController().SubscribeAsync(new Request()
			{
				Gocardless = new Request.GocardlessHash()
				{
					MandateId = mandateId,
					OrderId = Intent.PaymentIntent.OrderId
				}
			});

			if (response.IsSuccessStatusCode)
			{
				order = response.Data.Order;
				HidePaymentForm();

				await DialogService.PushConfirmationPopup(
					Localization.CreditCardPage.CheckoutSuccessfullAlertTitle,
					GlobalConfig.ToUpperPopUpIfConfigured(Localization.CreditCardPage.CheckoutSuccessfullAlertText),
					Localization.CreditCardPage.OkAnswer);
			}
			else
			{
				// A non-success response is wrapped with the product and order ids. The catch
				// below logs it and pops the page.
				throw new PaymentException("GoCardless checkout failed.", Intent.GetAttachmentText(), response);
			}
		}
		catch (PaymentException paymentE)
		{
			Resolver.Resolve<ILoggingServiceProvider>().Error(paymentE);
			await NavigationService.PopAsync();
		}
		finally
		{
			// Runs on success and failure alike; order stays null unless the response succeeded.
			Intent.PurchaseComplete?.Invoke(order, null);
		}
	}
}
}
