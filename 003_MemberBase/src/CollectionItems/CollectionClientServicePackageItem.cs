/*
 * Shows one client service package as a two-column grid cell, with name and price on the left,
 * credits and expiry on the right, and a separator spanning both columns underneath. SetupUI
 * builds the labels and resolves localization. OnModelUpdated then fills the labels from the
 * model, computing the net price and credit counts, and chooses the grid style by paused state.
 */
using App.Platform;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform.ViewModels.Base;
using Brasalia.Core.Api.Fields;
using Member.Base.Api.Models.Serialize.ClientServicePackage;
using Index = Member.Base.Api.Models.Serialize.ClientServicePackage.Index;
using Member.Base.Models;
using System;
using Xamarin.Forms;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionClientServicePackageItem))]
    public class CollectionClientServicePackageItem : CollectionViewCell
    {
        #region Properties

        public Label NameLabel { get; set; }
        public Label PriceLabel { get; set; }
        public Label CreditsLabel { get; set; }
        public Label ExpiresLabel { get; set; }

        protected Localization Localization { get; private set; }

        protected Grid ItemLayout { get; set; }

        #endregion

        protected override void SetupUI()
        {
            // Localization is resolved here rather than at construction, so OnModelUpdated depends
            // on SetupUI having run before it.
            Localization = Resolver.Resolve<Localization>();

            ItemLayout = new Grid();
            ItemLayout.SetStyleClass("CollectionClientServicePackageItemLayout");

            NameLabel = new Label();
            NameLabel.SetStyleClass("CollectionClientSPItemLeftLabel");

            PriceLabel = new Label();
            PriceLabel.SetStyleClass("CollectionClientSPItemLeftLabel");

            CreditsLabel = new Label();
            CreditsLabel.SetStyleClass("CollectionClientServicePackageItemCreditsLabel");

            ExpiresLabel = new Label();
            ExpiresLabel.SetStyleClass("CollectionClientServicePackageItemExpiresLabel");

            var separatorView = new ContentView();
            separatorView.SetStyleClass("ItemSeparator");

            ItemLayout.Children.Add(NameLabel, 0, 0);
            ItemLayout.Children.Add(CreditsLabel, 1, 0);
            ItemLayout.Children.Add(PriceLabel, 0, 1);
            ItemLayout.Children.Add(ExpiresLabel, 1, 1);
            // Row 2 holds the separator, and the column span below stretches it across both
            // columns.
            ItemLayout.Children.Add(separatorView, 0, 2);

            Grid.SetColumnSpan(separatorView, 2);

            Content = ItemLayout;
        }

        protected override void OnModelUpdated(object model)
        {
            // When no Index is obtained from the model, the cell keeps its previous texts and
            // style.
            var sp = model.GetModelFromObject<Index>();
            if (sp != null)
            {
                NameLabel.Text = BaseConfig.ToUpperIfConfigured(sp.ServicePackage.Name);

                // The net price is the custom price minus the discount, with a missing value
                // counted as 0; for a price of 50 and a discount of 10 the amount is 40. The
                // currency comes only from the custom price.
                var price = new Money()
                {
                    Amount = (sp.ServicePackage.CustomPrice?.Amount ?? 0) - (sp.CostDiscount?.Amount ?? 0),
                    CurrencyCode = sp.ServicePackage.CustomPrice?.CurrencyCode
                };
                // Only a positive amount is formatted as money; 0 or a negative result, such as a
                // discount of 10 on a price of 10, shows the Free text.
                PriceLabel.Text = price.Amount > 0 ?
                                    MoneyHelper.PrettyPrice1(price) :
                                    Localization.ClientServicePackagesPage.Free;

                // The pattern arguments are used, remaining and total credits; with 3 used of 10
                // they are 3, 7 and 10.
                CreditsLabel.Text = BaseConfig.ToUpperIfConfigured(
                        string.Format(Localization.ClientServicePackagesPage.RemainingPattern,
                        sp.UsedCredits,
                        sp.TotalCredits - sp.UsedCredits,
                        sp.TotalCredits)
                    );

                // Visibility is set in both branches because a reused cell may still show the
                // previous package's expiry.
                if (sp.ExpiresAt.HasValue)
                {
                    ExpiresLabel.IsVisible = true;
                    ExpiresLabel.Text = string.Format(Localization.ClientServicePackagesPage.ExpiresAtPattern, sp.ExpiresAt.Value.ToClubTimeString(Localization.TimeFormats.ClientServicePackageItemExpiresAt));
                }
                else
                {
                    ExpiresLabel.IsVisible = false;
                }

                // The paused style is applied for a paused model and the default layout style
                // otherwise.
                if (sp.Paused)
                {
                    ItemLayout.SetStyleClass("ClientServicePackageCellGridFull");
                }
                else
                {
                    ItemLayout.SetStyleClass("CollectionClientServicePackageItemLayout");
                }
            }
        }
    }
}
