/*
 * Renders one payment transaction as a vertical stack: product name, quantity and total, then a
 * separator. When the model is set, a Money transaction is read through ViewModelHelper. The
 * quantity and total are prefixed with localized captions, and the total is always shown as a
 * positive amount.
 */
using System;
using App.Platform;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform.ViewModels.Base;
using Brasalia.Core.Extensions;
using Member.Base.Api.Models.Serialize.PaymentTransaction;
using Xamarin.Forms;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionTransactionItem))]
    public class CollectionTransactionItem : CollectionViewCell
    {
        private Localization _localization;

        /// <summary>
        /// Resolved through the IoC Resolver on first access only, then cached in the backing field
        /// for later rows.
        /// </summary>
        public Localization Localization => _localization ?? (_localization = Resolver.Resolve<Localization>());
        /// <summary>
        /// Built by initialisers, which run before the base constructor calls SetupUI.
        /// </summary>
        public Label Name { get; } = new Label().WithStyleClass(BaseLayoutSpecs.TransactionCellStackLayoutLabel);
        public Label Quantity { get; } = new Label().WithStyleClass(BaseLayoutSpecs.TransactionCellStackLayoutLabel);
        public Label Total { get; } = new Label().WithStyleClass(BaseLayoutSpecs.TransactionCellStackLayoutLabel);

        protected override void SetupUI()
        {
            var separator = new ContentView().WithStyleClass(BaseLayoutSpecs.Separator);
            Content = new StackLayout { Children = { Name, Quantity, Total, separator } }
                .WithStyleClass(BaseLayoutSpecs.TransactionCellStackLayout);
        }

        protected override void OnModelUpdated(object model)
        {
            base.OnModelUpdated(model);
            var transaction = ViewModelHelper.GetModelFromObject<Money>(model);
            // If no transaction can be read from the model, all three labels keep their previous
            // text.
            if (transaction != null)
            {
                Name.Text = BaseConfig.ToUpperIfConfigured(transaction.ProductName);

                Quantity.Text = $"{Localization.TransactionsHistoryPage.Quantity} {transaction.Quantity}";

                // This overwrites the amount on the model object itself, so any other code holding
                // the same transaction also sees it without its sign. For example, an Amount of
                // -12.50 becomes 12.50.
                if (transaction.Total != null)
                    transaction.Total.Amount = Math.Abs(transaction.Total.Amount);

                // When Total is null, the ?. yields null and the interpolation prints nothing,
                // leaving only the caption and a trailing space.
                Total.Text = $"{Localization.TransactionsHistoryPage.Total} {transaction.Total?.PrettyPrice1()}";
            }
        }
    }
}
