/*
 * Keeps a shopping cart in a static intent that every shop page reads, shows the number of
 * products in a toolbar badge, and opens the cart page when the badge is tapped. OnIntentSet
 * replaces the static intent with the page's own intent. Each page subscribes to the cart's
 * collection changes when it appears and unsubscribes when it disappears, and each newly added
 * product gets a quantity of one. The cart page binds to the same collection in a single column,
 * offers quantity, remove and edit-mode controls, leads on to billing address selection, and pops
 * itself when the cart becomes empty.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Utils;
using Member.Base.Api.Models.Serialize.ContentProviderProduct;
using Member.Base.CollectionItems;
using Member.Base.Pages.Settings;
using Xamarin.Essentials;
using Xamarin.Forms;
using CategoryIndex = Brasalia.Core.Api.Models.Serialize.ContentProviderCategory.Index;
using Index = Member.Base.Api.Models.Serialize.ContentProviderProduct.Index;

namespace Member.Base.Pages.Shop
{
    /// <summary>
    /// Carries the chosen category, the cart contents and the selected product between shop pages;
    /// Goods is created with the intent and cannot be replaced, so a binding or handler on it
    /// follows every add and remove.
    /// </summary>
    public class ShopIntent : EmptyIntent
    {
        public CategoryIndex SelectedCategory { get; set; }

        public ReorderedObservableCollection<Index> Goods { get; } = new();

        public Index SelectedItem { get; set; }
    }

    public class BaseShopPage : AsyncBaseListViewPageWithIntent<ShopIntent, CollectionShopCategoryItem>
    {
        /// <summary>
        /// Static so that every shop page, including the cart page, reads the same cart; it starts
        /// as an empty intent until OnIntentSet assigns a page's intent.
        /// </summary>
        public static ShopIntent ShopIntent { get; private set; } = new();

        Label _cartLabel;
        TintImage _cartImage;

        protected override bool EnableStarButton => true;

        /// <summary>
        /// Three columns on tablets and two otherwise; the cart page replaces this layout with a
        /// single column.
        /// </summary>
        int ItemsInRow => Device.Idiom == TargetIdiom.Tablet ? 3 : 2;

        protected override void SetupControls()
        {
            base.SetupControls();
            _cartLabel = new Label();
            _cartImage = new TintImage();
            CollectionList.ItemsLayout = new GridItemsLayout(ItemsInRow, ItemsLayoutOrientation.Vertical);
        }

        protected override void SetupToolbar()
        {
            base.SetupToolbar();
            var cartLayout = new Grid
            {
                StyleClass = new[] { "ToolbarLayoutCartButton" },
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        Command = new AsyncCommand(OnCartClicked)
                    }
                }
            };

            _cartLabel.StyleClass = new[] { "ToolbarLayoutCartButtonLabel" };
            cartLayout.Children.Add(_cartImage);
            cartLayout.Children.Add(_cartLabel);
            _cartLabel.TranslationY = 2;

            ToolbarElements.Add(cartLayout);
            // Switches the cart icon style whenever the badge text changes: empty or whitespace
            // text, which UpdateCartLabel writes for an empty cart, selects the plain style, and
            // any count selects the active style.
            _cartLabel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Label.Text))
                {
                    _cartImage.StyleClass = new[]
                    {
                        string.IsNullOrWhiteSpace(_cartLabel.Text)
                            ? "ToolbarLayoutCartButtonTintImage"
                            : "ToolbarLayoutCartButtonTintImageActive"
                    };
                }
            };
        }

        protected override void OnIntentSet()
        {
            // Makes this page's intent the shared cart, then refreshes the badge so it shows the
            // count of the newly shared Goods.
            ShopIntent = Intent;

            UpdateCartLabel();
        }

        async Task OnCartClicked()
        {
            // With an empty cart a tap does nothing; otherwise the shared intent is handed over,
            // so the cart page lists the same Goods collection.
            if (ShopIntent.Goods.Any())
                await NavigationService.NavigateToAsync<ShopIntent, CartPage>(ShopIntent, true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            UpdateCartLabel();
            // Subscribing here and unsubscribing in OnDisappearing limits reactions to the visible
            // page and keeps the static collection from holding handlers for pages that are no
            // longer shown.
            ShopIntent.Goods.CollectionChanged += OnGoodsChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ShopIntent.Goods.CollectionChanged -= OnGoodsChanged;
        }

        /// <summary>
        /// Every product added to the cart starts at quantity one, whatever quantity it carried
        /// before, so a removed product that is added again is reset; events without new items,
        /// such as removals, change nothing here.
        /// </summary>
        protected virtual void OnGoodsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (Index item in e.NewItems)
                    item.Quantity = 1;
        }

        protected void UpdateCartLabel()
        {
            // An empty cart gives empty text rather than "0", which the text-change handler maps
            // to the plain icon style; three products show "3".
            _cartLabel.Text = ShopIntent.Goods.Count > 0 ? ShopIntent.Goods.Count.ToString() : string.Empty;
        }
    }

    /// <summary>
    /// Shows the shared cart one product per row, lets the user change quantities, remove products
    /// and toggle edit mode, and hands off to billing address selection.
    /// </summary>
    [Provides(typeof(CartPage))]
    public class CartPage : BaseShopPage
    {
        protected Button EditModeButton;

        protected Button ProceedToPurchaseButton;

        protected override void SetupControls()
        {
            base.SetupControls();
            Title = Localization.CartPage.Title;
            EditModeButton = new Button
            {
                StyleClass = new[] { "FooterLayoutButton" },
                Text = Localization.CartPage.EditMode
            };

            ProceedToPurchaseButton = new Button
            {
                StyleClass = new[] { "FooterLayoutButton" },
                Text = Localization.CartPage.ProceedAndPurchase,
                Command = new AsyncCommand(async () =>
                {
                    // Only the billing intent is passed on; the cart stays reachable through the
                    // static ShopIntent.
                    await NavigationService.NavigateToAsync<EditBillingAddressIntent, ShopSelectBillingAddressPage>(new EditBillingAddressIntent { Type = EditBillingAddressIntentType.Billing }, true);
                })
            };

            CollectionList.SelectionMode = SelectionMode.None;

            // Comes after base.SetupControls, which sets the multi-column grid, so this
            // single-column layout is the one that stays.
            CollectionList.ItemsLayout = new GridItemsLayout(1, ItemsLayoutOrientation.Vertical);
            CollectionList.ItemTemplate = new DataTemplate(() =>
                {
                    CollectionCartItem view = Resolver.Resolve<CollectionCartItem>();
                    // Each row is half the screen width in device-independent units: a display
                    // 1080 pixels wide at density 3 is 360 units wide, giving rows 180 units tall.
                    view.HeightRequest = (int)(DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density / 2);
                    // Each row's buttons pass their product as the command parameter; the handlers
                    // below ignore any parameter that is not a product.
                    view.MinusQuantityCommand = new Command<object>(OnMinusQuantity);
                    view.PlusQuantityCommand = new Command<object>(OnPlusQuantity);
                    view.RemoveCommand = new Command<object>(OnRemove);
                    return view;
                }).WithSelectedBackgroundColor(Color.FromHex("#C0C0C0"));

            // The binding source is the ShopIntent object current at this point, so the list shows
            // that intent's Goods and follows additions and removals.
            CollectionList.SetBinding(ItemsView.ItemsSourceProperty, new Binding(nameof(ShopIntent.Goods), source: ShopIntent));
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            EditModeButton.Command = new Command(OnEditClicked);
            // The footer with both buttons is placed in column 0, row 2 of the list layout.
            ListPageLayout.Children.Add(new StackLayout
            {
                StyleClass = new[] { "FooterLayout" },
                Children =
                {
                    EditModeButton,
                    ProceedToPurchaseButton
                }
            }, 0, 2);
        }

        protected override void SetupToolbar()
        {
            base.SetupToolbar();

            // Clears every toolbar element, including the cart badge the base call just added, so
            // the cart page shows no cart button.
            ToolbarElements.Clear();
        }

        protected virtual void OnMinusQuantity(object obj)
        {
            // A quantity never goes below one; at one the minus button does nothing and removing
            // the product is the only way to drop it.
            if (obj is Index product && product.Quantity > 1)
                product.Quantity--;
        }

        protected virtual void OnPlusQuantity(object obj)
        {
            // Quantity has no upper limit here.
            if (obj is Index product)
                product.Quantity++;
        }

        void OnRemove(object obj)
        {
            // Removing from the shared collection raises OnGoodsChanged, which refreshes the badge
            // or, when this was the last product, pops the page.
            if (obj is Index product)
                ShopIntent.Goods.Remove(product);
        }

        /// <summary>
        /// async void because it is an event handler; the base call runs first so new products get
        /// quantity one, and an empty cart pops this page without animation.
        /// </summary>
        protected override async void OnGoodsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.OnGoodsChanged(sender, e);

            if (ShopIntent.Goods.Any())
                UpdateCartLabel();
            else
                await NavigationService.PopAsync(false);
        }

        void OnEditClicked()
        {
            // The button text doubles as the mode flag: when it shows the overview caption, edit
            // mode is on and this tap turns it off; any other text turns it on.
            bool setEdit = EditModeButton.Text != Localization.CartPage.OverviewMode;

            // ItemsSource is the bound Goods collection, so every product in the cart gets the
            // same flag.
            foreach (Index item in CollectionList.ItemsSource.Cast<Index>())
                item.IsEditMode = setEdit;

            EditModeButton.Text = setEdit ? Localization.CartPage.OverviewMode : Localization.CartPage.EditMode;
        }
    }
}
