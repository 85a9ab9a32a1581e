/*
 * Helpers that work out the price to show for a service package and convert packages and bundles
 * into the PurchaseProduct model from the payment pages.
 */
using Brasalia.Core.Api.Fields;
using System;
using Member.Base.Api.Models.Serialize.ServicePackage;
using System.Linq;
using Member.Base.Pages.Payment;
using Member.Base.Api.Models.Serialize.Bundle;
using Member.Base.Api.Models.Serialize.BundleItem;

namespace Member.Base.Utils
{
    public static class ServicePackageHelper
    {
        /// <summary>
        /// Starts from the custom price, or amount 0 with a null currency when there is none. A
        /// subscribable package paid in installments instead gets the sum of its services' prices,
        /// still in the custom price's currency. Example: custom 30, services 10 and 15,
        /// installment subscription gives 25.
        /// </summary>
        public static Money GetCorrectPrice(this Api.Models.Serialize.ServicePackage.Index servicePackage)
        {
            var subscribePrice = new Money
            {
                Amount = servicePackage.CustomPrice?.Amount ?? 0,
                CurrencyCode = servicePackage.CustomPrice?.CurrencyCode
            };

            if (servicePackage.Subscribable && servicePackage.SubscriptionPaymentType == PaymentType.Installment)
                subscribePrice.Amount =
                    servicePackage.ServicePackageServices.Sum(x => x.Price);

            return subscribePrice;
        }

        /// <summary>
        /// Same rule as the Index overload, applied to the Show model.
        /// </summary>
        public static Money GetCorrectPrice(this Api.Models.Serialize.ServicePackage.Show servicePackage)
        {
            var subscribePrice = new Money
            {
                Amount = servicePackage.CustomPrice?.Amount ?? 0,
                CurrencyCode = servicePackage.CustomPrice?.CurrencyCode
            };

            if (servicePackage.Subscribable && servicePackage.SubscriptionPaymentType == PaymentType.Installment)
                subscribePrice.Amount =
                    servicePackage.ServicePackageServices.Sum(x => x.Price);

            return subscribePrice;
        }

        public static PurchaseProduct ToPurchaseProduct(this Api.Models.Serialize.ServicePackage.Show servicePackage)
        {
            var purchaseProduct = new PurchaseProduct
            {
                Name = servicePackage.Name,
                CustomPrice = servicePackage.CustomPrice,
                Price = servicePackage.Price,
                IsFree = servicePackage.IsFree,
            };

            // A null or empty terms text leaves TosList unset instead of adding an empty entry.
            if (!string.IsNullOrEmpty(servicePackage.Tos))
            {
                purchaseProduct.TosList = new []{ servicePackage.Tos };
            }

            return purchaseProduct;
        }

        /// <summary>
        /// A bundle with no cost counts as free. TosList collects the non-empty terms of its items
        /// in order, and stays null when Items is null.
        /// </summary>
        public static PurchaseProduct ToPurchaseProduct(this Api.Models.Serialize.Bundle.Index bundle)
        {
            return new PurchaseProduct
            {
                Name = bundle.Name,
                Price = bundle.Cost,
                IsFree = bundle.Cost is null,
                TosList = bundle.Items?.Where(x => !string.IsNullOrEmpty(x.Tos)).Select(x => x.Tos).ToArray()
            };
        }
    }
}
