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
    /// <summary>
    /// Row for one payment transaction showing product name, quantity and total, each prefixed with
    /// a localized caption.
    /// </summary>
    [Provides(typeof(CollectionTransactionItem))]
    public class CollectionTransactionItem : CollectionViewCell
    {
        private Localization _localization;

        /// <summary>
        /// Resolved on first use and kept for the life of the cell.
        /// </summary>
        public Localization Localization => _localization ?? (_localization = Resolver.Resolve<Localization>());
        public Label Name { get; }
        public Label Quantity { get; }
        public Label Total { get; }

        /// <summary>
        /// Labels are built in the constructor, not in SetupUI, so they are never null when a model
        /// arrives.
        /// </summary>
        public CollectionTransactionItem()
        {
            Name = new Label().WithStyleClass(BaseLayoutSpecs.TransactionCellStackLayoutLabel);
            Quantity = new Label().WithStyleClass(BaseLayoutSpecs.TransactionCellStackLayoutLabel);
            Total = new Label().WithStyleClass(BaseLayoutSpecs.TransactionCellStackLayoutLabel);
        }

        protected override void SetupUI()
        {
            var separator = new ContentView().WithStyleClass(BaseLayoutSpecs.Separator);
            Content = new StackLayout().WithStyleClass(BaseLayoutSpecs.TransactionCellStackLayout)
                .AsChildren(Name)
                .AsChildren(Quantity)
                .AsChildren(Total)
                .AsChildren(separator);
        }

        protected override void OnModelUpdated(object model)
        {
            base.OnModelUpdated(model);
            var transaction = ViewModelHelper.GetModelFromObject<Money>(model);
            if (transaction != null)
            {
                Name.Text = BaseConfig.ToUpperIfConfigured(transaction.ProductName);

                Quantity.Text = $"{Localization.TransactionsHistoryPage.Quantity} {transaction.Quantity}";

                // The sign of the amount is dropped in place on the model, so the total always
                // shows as positive and the model itself keeps the changed value.
                if (transaction.Total != null)
                    transaction.Total.Amount = Math.Abs(transaction.Total.Amount);

                // With no total, only the caption is shown, followed by a space.
                Total.Text = $"{Localization.TransactionsHistoryPage.Total} {transaction.Total?.PrettyPrice1()}";
            }
        }
    }
}
