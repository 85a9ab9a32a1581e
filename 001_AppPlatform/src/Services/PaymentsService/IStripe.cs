/*
 * Declares card payment calls. Card details become a payment-method token string, an order is
 * purchased by numeric id, and a stored card is updated. Purchase and update report back through
 * an Action taking an object and an array of error Index entries.
 */
using System;
using System.Threading.Tasks;
using Brasalia.Core.Api.Models.Serialize.Error;
using Index = Brasalia.Core.Api.Models.Serialize.Error.Index;

namespace App.Platform.Services.PaymentsService
{
    public interface IStripe
    {
        Task<string> CreatePaymentMethodToken(string cardNumber, long expiresMonth, long expiresYear, string cvc);

        Task PurchaseAsync(long orderId, CreditCardIntent card, Action<object, Index[]> callback);

        Task UpdateCardAsync(CreditCardIntent card, Action<object, Index[]> callback);
    }
}
