/*
 * Shows one shop product taken from the shared ShopIntent state. SetupControls creates the labels,
 * button and image carousel. SetupLayout arranges them and LoadPageAsync fills them from
 * ShopIntent.SelectedItem, so both depend on SetupControls having run first. The add-to-cart
 * command appends the selected item to ShopIntent.Goods. The toolbar star asks the server to flip
 * the item's Starred flag and restyles itself only after the server accepts.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.CollectionItems;
using App.Platform.Ioc;
using App.Platform.Utils;
using Brasalia.Core.Api;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Serialize.ContentProviderProduct;
using Xamarin.Forms;

namespace Member.Base.Pages.Shop
{
	[Provides(typeof(ShopProductDetailPage))]
	public class ShopProductDetailPage : BaseShopPage
	{
		/// <summary>
		/// Fixed caption above the description text. Its text comes only from localization, so it
		/// is kept as a private field rather than a property.
		/// </summary>
		Label _descriptionLabel;

		protected Label NameLabel { get; set; }

		protected Label PriceLabel { get; set; }

		protected Label DescriptionValueLabel { get; set; }

		protected Button AddToCartButton { get; set;  }

		protected IndicatorView CarouselIndicatorView { get; set; }

		protected CarouselView Carousel { get; set; }

		protected override void SetupControls()
		{
			base.SetupControls();

			NameLabel = new Label { StyleClass = new[] { "MainContentCenterLabelNameLabel", "MainContentCenterLabel" } };
			PriceLabel = new Label { StyleClass = new[] { "MainContentCenterLabelPriceLabel", "MainContentCenterLabel" } };

			_descriptionLabel = new Label();
			_descriptionLabel.SetStyleClass("MainContentDescriptionLabel");
			DescriptionValueLabel = new Label();
			DescriptionValueLabel.SetStyleClass("MainContentDescriptionValueLabel");

			AddToCartButton = new Button();
			AddToCartButton.SetStyleClass("ButtonLayoutExtendedButton");
			_descriptionLabel.Text = Localization.ShopProductDetailPage.DescriptionLabel;
			AddToCartButton.Text = Localization.ShopProductDetailPage.AddToCartButton;
			AddToCartButton.Command = new Command(OnAddToCartClicked);

			CarouselIndicatorView = new IndicatorView();
			CarouselIndicatorView.SetStyleClass("IndicatorView");

			// Each image URL is rendered by an ImageViewItem taken from the container. Linking the
			// IndicatorView makes its dots follow the carousel position.
			Carousel = new CarouselView
							{
								ItemTemplate = new DataTemplate(Resolver.Resolve<ImageViewItem>),
								HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
								IndicatorView = CarouselIndicatorView
							};
		}

		protected override void SetupLayout()
		{
			var layout = new Grid();
			layout.SetStyleClass("PageLayout");

			// Carousel and indicator have no row or column set, so both sit in cell 0,0. The
			// indicator, added second, is drawn on top of the images.
			var carouselLayout = new Grid();
			carouselLayout.Children.Add(Carousel);
			carouselLayout.Children.Add(CarouselIndicatorView);

			// The description scrolls inside its own row, so long text cannot push the add-to-cart
			// button in row 1 of the outer grid off screen.
			var descrptionScrollView = new ScrollView { Content = DescriptionValueLabel };
			var contentLayout = new Grid();
			contentLayout.SetStyleClass("MainContent");
			contentLayout.Children.Add(NameLabel, 0, 0);
			contentLayout.Children.Add(PriceLabel, 0, 1);
			contentLayout.Children.Add(carouselLayout, 0, 2);
			contentLayout.Children.Add(_descriptionLabel, 0, 3);
			contentLayout.Children.Add(descrptionScrollView, 0, 4);

			layout.Children.Add(contentLayout, 0, 0);
			layout.Children.Add(AddToCartButton, 0, 1);

			Content = layout;
		}

		protected override void SetupToolbar()
		{
			base.SetupToolbar();

			ToolbarStarButton.Command = new Command(OnStarClicked);
		}

		protected override Task LoadPageAsync()
		{
			Title = ShopIntent.SelectedCategory.Name;
			NameLabel.Text = ShopIntent.SelectedItem.Name;
			PriceLabel.Text = MoneyHelper.PrettyPrice1(ShopIntent.SelectedItem.Price);
			DescriptionValueLabel.Text = ShopIntent.SelectedItem.Description;

			var items = ShopIntent.SelectedItem.LogoUrls;
			Carousel.ItemsSource = items;
			// Looping only makes sense with several images: Count 1 gives Loop false, Count 3
			// gives true.
			Carousel.Loop = (items.Count > 1);
			// If an item with the same Id is already in the cart, show the added text.
			// InputTransparent blocks further taps without changing the button's style.
			if (ShopIntent.Goods.Any(x => x.Id == ShopIntent.SelectedItem.Id))
			{
				AddToCartButton.Text = Localization.ShopProductDetailPage.AddedToCart;
				AddToCartButton.InputTransparent = true;
			}

			return base.LoadPageAsync();
		}

		protected override void OnPageLoaded()
		{
			base.OnPageLoaded();

			// The star style is chosen after loading, from the item's current Starred value.
			ToolbarStarButton.SetStyleClass(
				ShopIntent.SelectedItem.Starred
					? "ToolbarStarFilledButton"
					: "ToolbarStarButton");
		}

		void OnAddToCartClicked()
		{
			// Matches on Id rather than reference, so the same product is never added twice even
			// if the command fires again.
			if (ShopIntent.Goods.Any(x => x.Id == ShopIntent.SelectedItem.Id))
				return;
			ShopIntent.Goods.Add(ShopIntent.SelectedItem);

			UpdateCartLabel();
			AddToCartButton.Text = Localization.ShopProductDetailPage.AddedToCart;
			AddToCartButton.InputTransparent = true;
		}

		/// <summary>
		/// Sends the inverted Starred value. The local flag and icon flip only on a successful
		/// response, so a failed call leaves both unchanged.
		/// </summary>
		async void OnStarClicked()
		{
			var model = ShopIntent.SelectedItem;
			var response = await new StarsController().StarContentProviderProduct(model.Id, !model.Starred);
			if (response.IsSuccessStatusCode)
			{
				model.Starred = !model.Starred;
				ToolbarStarButton.SetStyleClass(
					model.Starred
						? "ToolbarStarFilledButton"
						: "ToolbarStarButton");	
			}			
		}
	}
}
