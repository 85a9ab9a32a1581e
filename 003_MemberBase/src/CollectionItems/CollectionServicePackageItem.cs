/*
 * Displays a purchasable item (a service package, top-up product or bundle) as a row with its
 * title and a tappable price block. SetupUI builds the grid and wires a tap on the price block to
 * BuyCommand, passing the current model. The bindable IsLoading property forwards to that block's
 * loading state. OnModelUpdated reduces the three model types to a name, price, currency and
 * subscription flags before writing the labels.
 */
using App.Platform.Controls;
using App.Platform.Ioc;
using App.Platform;
using App.Platform.Utils;
using App.Platform.ViewModels.Base;
using Member.Base.Api.Models.Serialize.ServicePackage;
using Member.Base.Api.Models.Serialize.TopupProduct;
using Member.Base.Utils;
using System.Windows.Input;
using Xamarin.Forms;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionServicePackageItem))]
    public class CollectionServicePackageItem : App.Platform.CollectionViewCell
    {
        public ICommand BuyCommand
        {
            get { return (ICommand)GetValue(BuyCommandProperty); }
            set { SetValue(BuyCommandProperty, value); }
        }

        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        public Label ItemTitle { get; set; }

        public Label PriceType { get; set; }

        public Label PriceValue { get; set; }

        public LoadingStackLayout PriceStackLayout { get; set; }

        /// <summary>
        /// Attached bindable property, so the owning list can bind one command for every row; a tap
        /// on the price block passes it that row's model.
        /// </summary>
        public static readonly BindableProperty BuyCommandProperty =
         BindableProperty.CreateAttached(
             "BuyCommand",
             typeof(ICommand),
             typeof(CollectionServicePackageItem),
             null);

        /// <summary>
        /// The change callback writes to PriceStackLayout, which exists only once SetupUI has built
        /// it.
        /// </summary>
        public static readonly BindableProperty IsLoadingProperty =
            BindableProperty.CreateAttached("IsLoading",
            typeof(bool),
            typeof(CollectionServicePackageItem),
            false,
            propertyChanged: IsLoadingPropertyChanged);

      
        protected override void SetupUI()
        {
            ItemTitle = new Label().SetClass("ItemTitleStyle");
            PriceValue = new Label().SetClass("PriceValueLabelStyle");
            PriceType = new Label().SetClass("PriceTypeLabelStyle");

            PriceStackLayout = new LoadingStackLayout()
            {

                Children = {
                            PriceValue,
                            PriceType,
                }
            }.SetClass("BuyStackLayout");

            // BuyCommand and Model are read when the tap happens, not when the recognizer is
            // added, so later bindings are picked up.
            PriceStackLayout.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    BuyCommand.Execute(Model);
                })
            });



            var mainLayout = new Grid()
                .SetClass("CollectionServicePackageItemLayout");

            mainLayout.Children.Add(ItemTitle, 0, 0);

            // The arrow image and the price block both go into column 1 of row 0, so they share
            // that cell.
            mainLayout.Children.Add(GetArrowImage(), 1, 0);
            mainLayout.Children.Add(PriceStackLayout, 1, 0);
            Content = mainLayout;

        }

        private static void IsLoadingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CollectionServicePackageItem)bindable).PriceStackLayout.IsLoading = (bool)newValue;
        }

        protected override void OnModelUpdated(object model)
        {
            // Models of none of the three types keep these defaults: empty name and currency,
            // price 0 and not subscribable, which gives the buy caption.
            long price = 0;
            bool isSubscribed = false;
            bool isSubscribable = false;
            string name = string.Empty, currency = string.Empty;

            switch (model)
            {
                case Api.Models.Serialize.ServicePackage.Index servicePackage:
                    // Comparing with true means only an explicit true counts as subscribed.
                    isSubscribed = servicePackage.Subscribed == true;
                    isSubscribable = servicePackage.Subscribable;
                    name = servicePackage.Name;
                    // Currency and amount both come from GetCorrectPrice, so they share one source.
                    currency = servicePackage.GetCorrectPrice().CurrencyCode;
                    price = servicePackage.GetCorrectPrice().Amount;
                    break;

                case Api.Models.Serialize.TopupProduct.Index topupProduct:
                    price = topupProduct.Price.Amount;
                    name = topupProduct.Name;
                    currency = topupProduct.Price.CurrencyCode;
                    break;

                case Api.Models.Serialize.Bundle.Index bundle:
                    price = bundle.Cost.Amount;
                    name = bundle.Name;
                    currency = bundle.Cost.CurrencyCode;
                    break;
            }

            ItemTitle.Text = BaseConfig.ToUpperIfConfigured(name);
            PriceValue.Text = price.GetPrettyPrice(currency);
            // Only service packages can set the subscribable flag; top-ups and bundles always get
            // the buy caption.
            PriceType.Text = isSubscribable ? Resolver.Resolve<Localization>().ServicePackagePage.SubscribeButtonTitle : Resolver.Resolve<Localization>().ServicePackagePage.BuyButtonTitle;
            // Hiding the price block for subscribed packages also removes the tap target that runs
            // BuyCommand.
            PriceStackLayout.IsVisible = !isSubscribed;
        }
    }
}
