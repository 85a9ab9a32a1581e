/*
 * Defines the intent shared by the payment pages and the base page they derive from. The base page
 * reports a back-out by invoking PurchaseComplete with no order and no errors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Pages;
using Brasalia.Core.Api.Fields;
using Brasalia.Core.Api.Models.Serialize.Error;
using Brasalia.Core.Api.Models.Serialize.Purchase;
using Member.Base.Api.Models;

namespace Member.Base.Pages.Payment
{
public class PaymentPageIntent : EmptyIntent
{
	public PaymentIntent PaymentIntent { get; set; }
	public PaymentLayout PaymentLayout { get; set; }
	public System.Action<object, Index[]> PurchaseComplete { get; set; }
	public List<Form> Purchases { get; set; }

	public PurchaseProduct Product { get; set; }
	public Money MoneyOff { get; set; }
	public string PayWithMandate { get; set; }
	public bool Subscribable { get; set; }

	/// <summary>
	/// Both Purchases and PaymentIntent must be non-null. With text null, products 5 and 7 and
	/// order 12, the result is "\nProductIds: 5,7\nOrderId: 12", because concatenating null adds
	/// nothing.
	/// </summary>
	public string GetAttachmentText(string text = null)
	{
		var productIdsText = "ProductIds: " + string.Join(',', Purchases.Select(x => x.ProductId));
		var orderIdText = $"OrderId: {PaymentIntent.OrderId}";
		return text + "\n" + productIdsText + "\n" + orderIdText;
	}
}

public class PurchaseProduct
{
	public string Name { get; set; }
	public Money Price { get; set; }
	public Money CustomPrice { get; set; }
	public bool IsFree { get; set; }
	public string[] TosList { get; set; }
}

public class PaymentPage : AsyncContentPageWithIntent<PaymentPageIntent>
{
	protected override Task OnBack(bool animation = true)
	{
		// Both back routes notify the callback before navigating, so a cancelled checkout still
		// produces a report.
		Intent.PurchaseComplete?.Invoke(null, null);
		return base.OnBack(animation);
	}

	protected override bool OnBackButtonPressed()
	{
		Intent.PurchaseComplete?.Invoke(null, null);
		return base.OnBackButtonPressed();
	}
}
}
