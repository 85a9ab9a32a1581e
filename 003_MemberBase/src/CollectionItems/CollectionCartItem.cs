/*
 * Renders one cart entry as a collection cell with a square logo, the item name and, below them,
 * one of two panels in the same grid row. One panel is a read-only summary of unit price, quantity
 * and total, and the other has minus, plus and remove buttons. Name, logo, quantity and total are
 * bound to the cell's model, while the unit price is written directly when a model arrives.
 * OnModelUpdated subscribes to the current model so that toggling edit mode swaps the panels and
 * quantity changes refresh both quantity labels and the total. The three command properties reach
 * the buttons through bindings whose source is the cell itself.
 */
using App.Platform;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform.ViewModels.Base;
using Member.Base.Api.Models.Serialize.ContentProviderProduct;
using Index = Member.Base.Api.Models.Serialize.ContentProviderProduct.Index;
using Member.Base.Views;
using System;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionCartItem))]
    public class CollectionCartItem : CollectionViewCell
    {
        #region Static Properties

        /// <summary>
        /// These attached bindable properties back the command properties below, and their default
        /// is null, so the buttons have no command until one is assigned.
        /// </summary>
        public static readonly BindableProperty PlusQuantityCommanddProperty = BindableProperty.CreateAttached(
            nameof(PlusQuantityCommand), typeof(ICommand), typeof(CartItemView), null, BindingMode.OneWayToSource);

        public static readonly BindableProperty MinusQuantityCommandProperty = BindableProperty.CreateAttached(
            nameof(MinusQuantityCommand), typeof(ICommand), typeof(CartItemView), null, BindingMode.OneWayToSource);

        public static readonly BindableProperty RemoveCommandProperty = BindableProperty.CreateAttached(
            nameof(RemoveCommand), typeof(ICommand), typeof(CartItemView), null, BindingMode.OneWayToSource);

        #endregion

        /// <summary>
        /// SetupUI creates this field and _editView through InitRegularView and InitEditView, and
        /// OnModelUpdated uses both without a null check, so SetupUI must run before any model
        /// arrives.
        /// </summary>
        private View _regularView;
        private View _editView;
        /// <summary>
        /// The labels are kept as fields so that the model's change handler can rewrite them
        /// directly.
        /// </summary>
        private Label _quantity;
        private Label _editQuantity;
        private Label _totalPrice;
        private Label _unitValue;
        /// <summary>
        /// The model currently subscribed to is stored with its handler so that the subscription
        /// can be removed when the cell receives another model.
        /// </summary>
        private Index _observedModel;
        private PropertyChangedEventHandler _modelChangedHandler;

        public ICommand PlusQuantityCommand
        {
            get => (ICommand)GetValue(PlusQuantityCommanddProperty);
            set => SetValue(PlusQuantityCommanddProperty, value);
        }

        public ICommand MinusQuantityCommand
        {
            get => (ICommand)GetValue(MinusQuantityCommandProperty);
            set => SetValue(MinusQuantityCommandProperty, value);
        }

        public ICommand RemoveCommand
        {
            get => (ICommand)GetValue(RemoveCommandProperty);
            set => SetValue(RemoveCommandProperty, value);
        }


        protected override void SetupUI()
        {
            // Screen width in pixels divided by density gives device-independent units; for 1080
            // px at density 3 this is 360, so the logo below requests 180 by 180.
            var deviceWidth = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;

            var logoImage = new Image()
            {
                HeightRequest = (int)(deviceWidth / 2),
                WidthRequest = (int)(deviceWidth / 2),
                Aspect = Aspect.AspectFill
            };
            logoImage.SetBinding(Image.SourceProperty, nameof(Index.LogoUrl));

            var logoView = new ContentView()
            {
                StyleClass = new[] { "BorderView" },
                Content = logoImage
            };

            var descriptionTitle = new Label()
            {
                StyleClass = new[] { "BoldLabel" },
            };
            descriptionTitle.SetBinding(Label.TextProperty, nameof(Index.Name));

            // The regular and edit panels are both placed in column 0, row 1, so they overlap, and
            // only the IsVisible values set in OnModelUpdated decide which one shows.
            var descriptionLayout = new Grid();
            descriptionLayout.SetStyleClass("DescriptionGrid");
            descriptionLayout.Children.Add(descriptionTitle, 0, 0);
            descriptionLayout.Children.Add(InitRegularView(), 0, 1);
            descriptionLayout.Children.Add(InitEditView(), 0, 1);

            var layout = new StackLayout()
            {
                StyleClass = new[] { "MainLayout" }
            };
            layout.Children.Add(logoView);
            layout.Children.Add(descriptionLayout);

            Content = layout;
        }

        protected View InitRegularView()
        {
            var unitPriceLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
            };
            // This label has no binding; OnModelUpdated sets its text from the model's Price,
            // formatted by MoneyHelper.PrettyPrice1.
            _unitValue = new Label()
            {
                StyleClass = new[] { "ValueLabel" }
            };
            unitPriceLayout.Children.Add(new Label()
            {
                Text = Localization.CartPage.ItemUnitPrice
            });
            unitPriceLayout.Children.Add(_unitValue);

            _quantity = new Label()
            {
                StyleClass = new[] { "ValueLabel" }
            };
            // This label is bound to Quantity and is also overwritten with Quantity.ToString() by
            // the change handler in OnModelUpdated.
            _quantity.SetBinding(Label.TextProperty, nameof(Index.Quantity));

            var quantityLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
            };
            quantityLayout.Children.Add(new Label()
            {
                Text = Localization.CartPage.ItemQuantity
            });
            quantityLayout.Children.Add(_quantity);

            _totalPrice = new Label()
            {
                StyleClass = new[] { "ValueLabel" }
            };
            _totalPrice.SetBinding(Label.TextProperty, nameof(Index.TotalPrice));

            var totalPriceLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End
            };
            totalPriceLayout.Children.Add(new Label()
            {
                Text = Localization.CartPage.ItemTotalPrice,
                StyleClass = new[] { "BoldLabel" }
            });
            totalPriceLayout.Children.Add(_totalPrice);

            // The unit price and quantity rows are centered in the free space, and the total row
            // sits below them with End alignment.
            _regularView = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    new StackLayout()
                    {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Children =
                        {
                            unitPriceLayout,
                            quantityLayout
                        }
                    },
                    totalPriceLayout
                }
            };

            return _regularView;
        }

        protected View InitEditView()
        {
            var plusButton = new Button()
            {
                Text = "+",
            };
            // The command comes from this cell's PlusQuantityCommand, and the "." path passes the
            // cell's current binding context as the parameter, so the command receives the item
            // being shown.
            plusButton.SetBinding(Button.CommandProperty, new Binding(nameof(PlusQuantityCommand), source: this));
            plusButton.SetBinding(Button.CommandParameterProperty, ".");
            plusButton.SetStyleClass("SmallCornerButton");

            var minusButton = new Button()
            {
                Text = "-",
            };
            // The binding follows the same pattern as the plus button, with MinusQuantityCommand
            // as its source.
            minusButton.SetBinding(Button.CommandProperty, new Binding(nameof(MinusQuantityCommand), source: this));
            minusButton.SetBinding(Button.CommandParameterProperty, ".");
            minusButton.SetStyleClass("SmallCornerButton");

            var removeButton = new Button();
            removeButton.SetStyleClass("TrashButton");
            // The binding follows the same pattern, with RemoveCommand as its source and the
            // binding context as the parameter.
            removeButton.SetBinding(Button.CommandProperty, new Binding(nameof(RemoveCommand), source: this));
            removeButton.SetBinding(Button.CommandParameterProperty, ".");

            // From left to right the buttons are minus, plus and remove, placed 10 units apart.
            var quantityButtonsLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 10.0,
                Children =
                {
                    minusButton,
                    plusButton,
                    removeButton,
                }
            };

            _editQuantity = new Label()
            {
                FontAttributes = FontAttributes.Bold,
            };
            // This uses the same binding as _quantity, so the quantity appears whichever panel is
            // visible.
            _editQuantity.SetBinding(Label.TextProperty, nameof(Index.Quantity));

            var quantityLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label()
                    {
                        Text = Localization.CartPage.ItemQuantity,
                        StyleClass = new[] { "BoldLabel" }
                    },
                    _editQuantity
                }
            };

            _editView = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    quantityButtonsLayout,
                    quantityLayout
                }
            };

            return _editView;
        }

        protected override void OnModelUpdated(object model)
        {
            base.OnModelUpdated(model);

            // The cell detaches from the previous model first; otherwise a reused cell would keep
            // reacting to an item it no longer shows.
            if (_observedModel != null)
            {
                _observedModel.PropertyChanged -= _modelChangedHandler;
                _observedModel = null;
                _modelChangedHandler = null;
            }

            // A model that is not Index leaves the cell unsubscribed and keeps its previous panel
            // visibility and unit price.
            if (model is Index updatedModel)
            {
                // The unit price and initial visibility are set on every model update, since the
                // cell may be reused for a different item.
                _regularView.IsVisible = !updatedModel.IsEditMode;
                _editView.IsVisible = updatedModel.IsEditMode;
                _unitValue.Text = MoneyHelper.PrettyPrice1(updatedModel.Price);

                // The handler of the previous model is removed above, so only the current model
                // updates this cell.
                _observedModel = updatedModel;
                // The handler is stored in _modelChangedHandler in the same statement, so the
                // unsubscribe step can later remove exactly this delegate.
                updatedModel.PropertyChanged += _modelChangedHandler = (sender, e) =>
                {
                    // For example, when IsEditMode becomes true, this hides the summary panel and
                    // shows the button panel.
                    if (e.PropertyName == nameof(Index.IsEditMode))
                    {
                        _regularView.IsVisible = !updatedModel.IsEditMode;
                        _editView.IsVisible = updatedModel.IsEditMode;
                    }
                    if (e.PropertyName == nameof(Index.Quantity))
                    {
                        // Both quantity labels get the new value, and the total text is read again
                        // from the model; changes to other properties are ignored.
                        _quantity.Text = _editQuantity.Text = updatedModel.Quantity.ToString();
                        _totalPrice.Text = updatedModel.TotalPrice;
                    }
                };
            }
        }

        /// <summary>
        /// The initializer resolves this once per cell, and the fixed captions built in
        /// InitRegularView and InitEditView read from it.
        /// </summary>
        protected Localization Localization { get; } = Resolver.Resolve<Localization>();
    }
}
