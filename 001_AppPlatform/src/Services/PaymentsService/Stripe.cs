/*
 * Turns card details into a Stripe payment method ID through the Stripe.net library. The
 * constructor picks the test key when the configured base host starts with "staging" and the live
 * key otherwise. It stores that key in the process-wide StripeConfiguration, so the last instance
 * built decides the key for every later call.
 */
using System;
using Brasalia.Core.Api.Models.Serialize.Error;
using Index = Brasalia.Core.Api.Models.Serialize.Error.Index;

namespace App.Platform.Services.PaymentsService
{
    using global::Stripe;
    using System.Threading.Tasks;
    using App.Platform.Services.AppLinkService;
    
    public class Stripe : IStripe, IOpenUrlService
    {
        protected IConfiguration Configuration { get; }
        
        // Constructors

        public Stripe(IConfiguration configuration)
        {
            Configuration = configuration;

            var secretKey = "<STRIPE_TEST_PUBLISHABLE_KEY>";
            if (!Configuration.BaseUri.Host.StartsWith("staging"))
                secretKey = "<STRIPE_LIVE_PUBLISHABLE_KEY>";
            StripeConfiguration.ApiKey = secretKey;
            // The card service's address is a setting (Configuration.json StripeApiBase); unset is Stripe's own.
            StripeConfiguration.StripeClient = new StripeClient(secretKey, apiBase: Configuration.StripeApiBase);
        }
        
        // Actions

        public async Task<string> CreatePaymentMethodToken(
            string cardNumber,
            long expiresMonth,
            long expiresYear,
            string cvc)
        {
            // Type "card" tells the API to read the Card block.
            var options = new PaymentMethodCreateOptions
            {
                Type = "card",
                Card = new PaymentMethodCardOptions
                {
                    Number = cardNumber,
                    ExpMonth = expiresMonth,
                    ExpYear = expiresYear,
                    Cvc = cvc
                }
            };
            // A PaymentMethodService made without a client uses the global
            // StripeConfiguration.StripeClient, so a Stripe instance must have been constructed
            // first.
            var service = new PaymentMethodService();
            var result = await service.CreateAsync(options);
            // Only the new payment method's ID is returned. API errors surface as exceptions from
            // CreateAsync.
            return result.Id;
        }

        public virtual Task PurchaseAsync(long orderId, CreditCardIntent card, Action<object, Index[]> callback)
        {
            throw new NotImplementedException();
        }

        public virtual Task UpdateCardAsync(CreditCardIntent card, Action<object, Index[]> callback)
        {
            throw new NotImplementedException();
        }

        public virtual Task HandleUrl(Uri url)
        {
            throw new NotImplementedException();
        }
    }
}
