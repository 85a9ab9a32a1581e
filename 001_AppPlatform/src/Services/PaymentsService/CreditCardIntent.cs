/*
 * Plain holder for card details passed to the payment service's purchase and card-update calls.
 */
namespace App.Platform.Services.PaymentsService
{
    public class CreditCardIntent
    {
        public long? Id { get; set; }
        public string CardNumber { get; set; }
        public long ExpiresMonth { get; set; }
        public long ExpiresYear { get; set; }
        public string Cvc { get; set; }
    }
}
