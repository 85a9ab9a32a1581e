/*
 * Shows one cart product as a cell: a square logo, the product name, and either a read-only panel
 * with unit price, quantity and total, or an edit panel with minus, plus and trash buttons. Most
 * labels are bound by property name to the product in BindingContext. The unit price is instead
 * written by hand whenever the context changes. The three buttons run commands supplied from
 * outside through bindable properties, and each passes the item itself as its parameter. A handler
 * on the current product's PropertyChanged swaps the two panels when IsEditMode changes and
 * rewrites the quantity and total labels when Quantity changes.
 */
using Member.Base.Api.Models.Serialize.ContentProviderProduct;
using System.Windows.Input;
using System;
using System.ComponentModel;
using App.Platform.Utils;
using Xamarin.Forms;
using App.Platform.Ioc;
using Index = Member.Base.Api.Models.Serialize.ContentProviderProduct.Index;

namespace Member.Base.Views
{
	public class CartItemView : ContentView
	{
		private View _regularView;
		private View _editView;

		/// <summary>
		/// The registered names match the wrapper property names that the button bindings use as
		/// paths, so a command assigned after construction still reaches the buttons.
		/// </summary>
		public static readonly BindableProperty PlusQuantityCommanddProperty = BindableProperty.CreateAttached("PlusQuantityCommand", typeof(ICommand), typeof(CartItemView), null, BindingMode.OneWay);
		public static readonly BindableProperty MinusQuantityCommandProperty = BindableProperty.CreateAttached("MinusQuantityCommand", typeof(ICommand), typeof(CartItemView), null, BindingMode.OneWay);
		public static readonly BindableProperty RemoveCommandProperty = BindableProperty.CreateAttached("RemoveCommand", typeof(ICommand), typeof(CartItemView), null, BindingMode.OneWay);

		public ICommand PlusQuantityCommand
		{
			get { return (ICommand)GetValue(PlusQuantityCommanddProperty); }
			set { SetValue(PlusQuantityCommanddProperty, value); }
		}

		public ICommand MinusQuantityCommand
		{
			get { return (ICommand)GetValue(MinusQuantityCommandProperty); }
			set { SetValue(MinusQuantityCommandProperty, value); }
		}

		public ICommand RemoveCommand
		{
			get { return (ICommand)GetValue(RemoveCommandProperty); }
			set { SetValue(RemoveCommandProperty, value); }
		}

		/// <summary>
		/// Resolved once in the constructor; it supplies the caption texts for the labels.
		/// </summary>
		protected Localization Localization { get; }

		private Label _quantity;
		private Label _editQuantity;
		private Label _totalPrice;
		private Label _unitPrice;
		/// <summary>
		/// The product being listened to, kept with its handler so that exact delegate can be
		/// detached when the context changes.
		/// </summary>
		private Index _observedModel;
		private PropertyChangedEventHandler _modelChangedHandler;

		public CartItemView()
		{
			Localization = Resolver.Resolve<Localization>();

			var border = new ContentView
			{
				StyleClass = new[] { "CartItemCellStackLayoutBorder" },
				Content = Bind(new Image { Aspect = Aspect.AspectFill }, nameof(Index.LogoUrl), Image.SourceProperty)
			};

			// Sizing waits until the border has a real height, because before layout the height is
			// zero or less. The logo is made square by copying height into width, and both panels
			// get the remaining width less a 30 unit margin. For example, a view 360 wide with an
			// 80 high border gives an 80 wide logo and panels 360 - 80 - 30 = 250 wide.
			border.SizeChanged += (sender, e) => {
				if (border.Height > 0)
				{
					border.WidthRequest = border.Height;
					_editView.WidthRequest = _regularView.WidthRequest = Width - border.WidthRequest - 30;
				}
			};

			var plus = new Button
			{
				Text = "+",
			};

			plus.SetBinding(Button.CommandProperty, new Binding(nameof(PlusQuantityCommand), source: this));
			// The "." path binds the parameter to the cell's own BindingContext, so the command
			// receives the product this cell shows.
			plus.SetBinding(Button.CommandParameterProperty, ".");

			var minus = new Button
			{
				Text = "-",
			};

			minus.SetBinding(Button.CommandProperty, new Binding(nameof(MinusQuantityCommand), source: this));
			minus.SetBinding(Button.CommandParameterProperty, ".");

			var delete= new Button();
			delete.SetStyleClass("CartItemCellExtendedButtonTrash");
			delete.SetBinding(Button.CommandProperty, new Binding(nameof(RemoveCommand), source: this));
			delete.SetBinding(Button.CommandParameterProperty, ".");

			Content = new StackLayout
			{
				StyleClass = new[] { "CartItemCellStackLayout" },
				Children =
				{
					border,
					new StackLayout
					{
						StyleClass = new[] { "CartItemCellStackLayoutStackLayout" },
						Children =
						{
							Bind(new Label { FontAttributes = FontAttributes.Bold }, nameof(Index.Name), Label.TextProperty),
							(_regularView = new StackLayout
							{
								StyleClass = new[] { "CartItemCellStackLayoutStackLayoutStackLayout" },
								Children =
								{
									new StackLayout
									{
										StyleClass = new[] { "CartItemCellCenter" },
										Children =
										{
											new StackLayout
											{
												StyleClass = new[] { "CartItemCellHorizontal" },
												Children =
												{
													new Label { Text = Localization.CartPage.ItemUnitPrice },
													(_unitPrice = new Label { StyleClass = new[] { "CartItemCellLabelValue" } })
												}
											},

											new StackLayout
											{
												StyleClass = new[] { "CartItemCellHorizontal" },
												Children =
												{
													new Label { Text = Localization.CartPage.ItemQuantity },
													Bind(_quantity = new Label { StyleClass = new[] { "CartItemCellLabelValue" } }, nameof(Index.Quantity), Label.TextProperty)
												}
											}
										}
									},

									new StackLayout
									{
										StyleClass = new[] { "CartItemCellHorizontal" },
										Children =
										{
											new Label { Text = Localization.CartPage.ItemTotalPrice, FontAttributes = FontAttributes.Bold },
											Bind(_totalPrice = new Label { StyleClass = new[] { "CartItemCellLabelValue" }, FontAttributes = FontAttributes.Bold }, nameof(Index.TotalPrice), Label.TextProperty)
										}
									}
								}
							}),
							(_editView = new StackLayout
							{
								StyleClass = new[] { "CartItemCellStackLayoutStackLayoutStackLayout" },
								IsVisible = false,
								Children =
								{
									new StackLayout
									{
										StyleClass = new[] {
											"CartItemCellEditButtons",
											"CartItemCellHorizontal",
											"CartItemCellCenter"
										},
										Children = { minus, plus, delete }
									},
									new StackLayout
									{
										StyleClass = new[] { "CartItemCellHorizontal", },
										Children =
										{
											new Label { Text = Localization.CartPage.ItemQuantity, FontAttributes = FontAttributes.Bold },
											Bind(_editQuantity = new Label { FontAttributes = FontAttributes.Bold }, nameof(Index.Quantity), Label.TextProperty)
										}
									}
								}
							})
						}
					}
				}
			};
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// The previous item's handler is removed, so only the current item updates this view.
			if (_observedModel != null)
			{
				// Without this step, a recycled cell would keep reacting to the old product and
				// overwrite its labels with the wrong item's values.
				_observedModel.PropertyChanged -= _modelChangedHandler;
				_observedModel = null;
				_modelChangedHandler = null;
			}

			// Any other context type, including null, leaves the view with no listener.
			if (BindingContext is Index product)
			{
				// The price is formatted here rather than bound, so the label reflects the price
				// at the moment the item is assigned.
				_unitPrice.Text = MoneyHelper.PrettyPrice1(product.Price);
				_observedModel = product;
				// The lambda is stored in _modelChangedHandler so that the same instance can be
				// unsubscribed above.
				product.PropertyChanged += _modelChangedHandler = (sender, e) => {
					if (e.PropertyName == nameof(Index.IsEditMode))
					{
						// The two panels are always shown as opposites, so exactly one is visible
						// after an IsEditMode change.
						_regularView.IsVisible = !product.IsEditMode;
						_editView.IsVisible = product.IsEditMode;
					}
					if (e.PropertyName == nameof(Index.Quantity))
					{
						 // Both quantity labels and the total are refreshed together, because the
						 // total follows from the quantity.
						 _quantity.Text = _editQuantity.Text = product.Quantity.ToString();
						_totalPrice.Text = product.TotalPrice;
					}
				};
			}
		}

		/// <summary>
		/// Sets a binding whose path is resolved against the BindingContext and returns the same
		/// view, so the call can sit inline in the layout initializers.
		/// </summary>
		private View Bind(View view, string propName, BindableProperty prop)
		{
			view.SetBinding(prop, propName);
			return view;
		}
	}
}
