/*
 * Holds what a promo-code step needs: the purchase forms, the paid-by text and the product being
 * bought.
 */
using System.Collections.Generic;
using Brasalia.Core.Api.Models.Serialize.Purchase;
using Member.Base.Pages.Payment;

namespace Member.Base.Popups
{
    public class PromoCodeIntent {
        public List<Form> Purchases { get; set; }
        public string PaidByText { get; set; }

        public PurchaseProduct Product { get; set; }
    }
}
