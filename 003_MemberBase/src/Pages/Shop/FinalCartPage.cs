/*
 * Shows the checkout summary for the goods in the shop intent: a carousel of cart items, the
 * subtotal, shipping and total prices, the user's billing and shipping addresses, and a buy
 * button. SetupControls creates the labels and carousel that SetupLayout places, and LoadPageAsync
 * later fills them, so loading only changes text on controls that already exist. Prices come from
 * the goods list alone, while addresses come from the profile request, with country names matched
 * by id against the countries list. Tapping an address box opens the billing-address editor for
 * that address type, and the page reloads when it reappears so that edits show. A purchase that
 * returns an order empties the goods and goes back to the root page.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using App.Platform.Api.Controllers.Users;
using App.Platform.Commands;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform.Views;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Fields;
using Brasalia.Core.Api.Models.Serialize.Profile;
using Member.Base.Api.Controllers.Lookups;
using Member.Base.Api.Models.Serialize.ContentProviderProduct;
using Member.Base.Pages.Settings;
using Member.Base.Services;
using Member.Base.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Member.Base.Pages.Shop
{
    [Provides(typeof(FinalCartPage))]
    public class FinalCartPage : BaseShopPage
    {
        public Form Model { get; set; }

        public CarouselView Carousel { get; set; }
        public IndicatorView CarouselIndicatorView { get; set; }
        public Label BillingName { get; set; }
        public Label BillingStreet { get; set; }
        public Label BillingCity { get; set; }
        public Label BillingCode { get; set; }
        public Label BillingCountry { get; set; }
        public Label ShippingName { get; set; }
        public Label ShippingStreet { get; set; }
        public Label ShippingCity { get; set; }
        public Label ShippingCode { get; set; }
        public Label ShippingCountry { get; set; }
        public Label SubTotalValue { get; set; }
        public Label ShippingValue { get; set; }
        public Label TotalValue { get; set; }

        #region Implementation of BasePage

        protected override void SetupControls()
        {
            base.SetupControls();

            // The labels are created once and kept in properties, so every run of LoadPageAsync,
            // including the one on reappearing, updates the same controls in place.
            BillingName = new Label(); BillingStreet = new Label(); BillingCity = new Label(); BillingCode = new Label(); BillingCountry = new Label();
            ShippingName = new Label(); ShippingStreet = new Label(); ShippingCity = new Label(); ShippingCode = new Label(); ShippingCountry = new Label();
            SubTotalValue = new Label(); ShippingValue = new Label(); TotalValue = new Label();
            CarouselIndicatorView = new IndicatorView();
            NavigableElementHelper.SetStyleClass(CarouselIndicatorView, "IndicatorView");
            // The height is half the screen width in device-independent units: for example, 1080
            // pixels at density 3 gives 360 units, so 180.
            Carousel = new CarouselView
            {
                ItemTemplate = new DataTemplate(typeof(CartItemView)),
                HeightRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density / 2,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                IndicatorView = CarouselIndicatorView,
                Loop = false
            };
        }

        protected override async Task LoadPageAsync()
        {
            Title = Localization.FinalCartPage.Title;

            // The carousel is bound to the same Goods list that the purchase later sends and
            // clears.
            var goods = ShopIntent.Goods;
            Carousel.ItemsSource = goods;

            // The subtotal adds up price times quantity for each good, for example 5.00×2 + 3.00×1
            // = 13.00. The currency is taken from the first good, so an empty list gives amount 0
            // and a null currency.
            var subTotalPrice = new Money
            {
                Amount = ShopIntent.Goods.Sum(x => x.Price.Amount * x.Quantity),
                CurrencyCode = ShopIntent.Goods.FirstOrDefault()?.Price.CurrencyCode
            };

            SubTotalValue.Text = MoneyHelper.PrettyPrice1(subTotalPrice);

            // Shipping is charged per unit: each good's fee is multiplied by its quantity, and the
            // subtotal's currency is reused.
            var shippingFee = new Money
            {
                CurrencyCode = subTotalPrice.CurrencyCode,
                Amount = ShopIntent.Goods.Sum(g => g.ShippingFee.Amount * g.Quantity)
            };

            ShippingValue.Text = MoneyHelper.PrettyPrice1(shippingFee);
            // The total is the two amounts above added together, for example 13.00 + 2.00 = 15.00,
            // in the subtotal's currency.
            TotalValue.Text = MoneyHelper.PrettyPrice1(new Money
            {
                Amount = shippingFee.Amount + subTotalPrice.Amount,
                CurrencyCode = subTotalPrice.CurrencyCode
            });

            // If the profile request does not succeed, the address labels keep their previous
            // text, which is empty on the first load.
            var r = await new ProfileController().ShowAsync();
            if (r.IsSuccessStatusCode)
            {
                Model = r.Data.User;
                // If the countries response has no data, countries is null and both country labels
                // are set to null through the null-conditional chain.
                var countries = (await new CountriesController().IndexAsync()).Data?.Countries;

                BillingName.Text = $"{Model.Title} {Model.Name}";
                // Trimming removes the spaces left at the ends by empty address lines, but an
                // empty middle line still leaves two spaces together.
                BillingStreet.Text = $"{Model.Address1} {Model.Address2} {Model.Address3}".Trim();
                BillingCity.Text = Model.Town;
                BillingCode.Text = Model.Postcode;
                BillingCountry.Text = countries?.FirstOrDefault(c => c.Id == Model.CountryId)?.Name;

                // ShippingAddress is read only after PopulateShippingAddress has been called on
                // the loaded profile.
                Model.PopulateShippingAddress();
                var shAddress = Model.ShippingAddress;

                ShippingName.Text = $"{shAddress.Title} {shAddress.Name}";
                ShippingStreet.Text = $"{shAddress.Address1} {shAddress.Address2} {shAddress.Address3}".Trim();
                ShippingCity.Text = shAddress.Town;
                ShippingCode.Text = shAddress.Postcode;
                ShippingCountry.Text = countries?.FirstOrDefault(c => c.Id == shAddress.CountryId)?.Name;
            }
        }

        /// <summary>
        /// Reloads the totals and addresses each time the page comes back, for example after
        /// returning from the address editor.
        /// </summary>
        protected override async void OnPageReappearing()
        {
            base.OnPageReappearing();
            await LoadPageAsync().ConfigureAwait(false);
        }
        #endregion

        #region Implementation of BaseLayoutPage

        protected override void SetupLayout()
        {
            base.SetupLayout();

            // Both children share the grid's single cell, so the indicator is drawn over the
            // carousel.
            var carouselLayout = new Grid
            {
                Children =
                {
                    Carousel,
                    CarouselIndicatorView
                }
            };

            var layout = new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Padding = 10,
                        Children =
                        {
                            carouselLayout,
                            new StackLayout
                            {
                                StyleClass = new[] { "InfoStack" },
                                Children =
                                {
                                    new StackLayout
                                    {
                                        StyleClass = new[] { "InfoStackStackLayout" },
                                        Children =
                                        {
                                            new Label { Text = Localization.FinalCartPage.SubTotal},
                                            SubTotalValue
                                        }
                                    },
                                    new StackLayout
                                    {
                                        StyleClass = new[] { "InfoStackStackLayout" },
                                        Children =
                                        {
                                            new Label { Text = Localization.FinalCartPage.Shipping},
                                            ShippingValue
                                        }
                                    },
                                    new StackLayout
                                    {
                                        StyleClass = new[] { "InfoStackStackLayout" },
                                        Children =
                                        {
                                            new Label { Text = Localization.FinalCartPage.Total, FontAttributes = FontAttributes.Bold },
                                            TotalValue
                                        }
                                    }
                                }
                            },
                            GetAddressItemsScroll()
                        }
                    }
                }
            };
       
            // The button is added to the outer stack after the padded inner stack, so the 10-unit
            // padding does not apply to it.
            layout.Children.Add(new Button
            {
                StyleClass = new[] { "BuyButton" },
                Text = Localization.FinalCartPage.BuyButton, 
                Command = new Command(OnBuyClicked)
            });

            Content = layout;
        }

        /// <summary>
        /// Puts both address boxes in one scroll view, billing first. Each box gets its own editor
        /// command carrying its intent type.
        /// </summary>
        protected virtual View GetAddressItemsScroll()
        {
            return new ScrollView()
            {
                Content = new StackLayout
                {
                    Children =
                    {
                        GetAddressView(Localization.SettingsBillingPage.BillingAddress,
                            GetGoToEditAddressPageCommand(EditBillingAddressIntentType.Billing),
                            BillingName,
                            BillingStreet,
                            BillingCity,
                            BillingCode,
                            BillingCountry),
                        GetAddressView(Localization.SettingsBillingPage.ShippingAddress,
                            GetGoToEditAddressPageCommand(EditBillingAddressIntentType.Shipping),
                            ShippingName,
                            ShippingStreet,
                            ShippingCity,
                            ShippingCode,
                            ShippingCountry)
                    }
                }
            };
        }

        /// <summary>
        /// Sends the goods as an array. Only a result that carries an order clears the cart and
        /// navigates away; otherwise the page stays with the goods unchanged.
        /// </summary>
        private async void OnBuyClicked()
        {
                var paymentResult = await Resolver.Resolve<PurchaseService>().PurchaseContentProviderProduct(ShopIntent.Goods.ToArray());

                if (paymentResult?.Order != null)
                {
                    ShopIntent.Goods.Clear();
                    await NavigationService.PopToRootAsync();
                }
        }

        /// <summary>
        /// An empty override: it adds no toolbar items and does not call the base setup.
        /// </summary>
        protected override void SetupToolbar()
        {
        }

        /// <summary>
        /// Builds one tappable bordered box that holds a bold title, then the given labels in
        /// order, next to an image.
        /// </summary>
        protected View GetAddressView(string title, ICommand command, params Label[] labels)
        {
            var labelsStack = new StackLayout
            {
                StyleClass = new[] { "ContentLayoutBorderViewStackLayoutStackLayout" },
                Children =
                {
                    new Label { StyleClass = new[] { "BorderViewLabel" }, Text = title, FontAttributes = FontAttributes.Bold}
                }
            };

            labels.ForEach(x =>
            {
                // Any style class the label already has is replaced. Each label becomes a child
                // here, so a label can sit in only one box.
                x.StyleClass = new[] { "BorderViewLabel" };
                labelsStack.Children.Add(x);
            });

            var content = new ContentView
            {
                StyleClass = new[] { "ContentLayoutBorderView" },
                Content = new StackLayout
                {
                    StyleClass = new[] { "ContentLayoutBorderViewStackLayout" },
                    Children =
                    {
                        labelsStack,
                        new Image
                        {
                            StyleClass = new[] { "ContentLayoutBorderViewImage" }
                        }
                    }
                },
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        // The whole box carries the tap command, not just the image.
                        Command = command
                    }
                }
            };

            return content;
        }

        /// <summary>
        /// Each call creates a new command, and the intent type tells the editor which address to
        /// edit.
        /// </summary>
        protected ICommand GetGoToEditAddressPageCommand(EditBillingAddressIntentType type)
        {
            return new AsyncCommand(async () =>
                await NavigationService.NavigateToAsync<EditBillingAddressIntent, SettingsEditBillingAddressPage>(new EditBillingAddressIntent
                {
                    Type = type
                }));
        }

        #endregion
    }
}
