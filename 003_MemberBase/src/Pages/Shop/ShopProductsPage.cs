/*
 * Lists the products of ShopIntent.SelectedCategory. The first load fetches them from the server
 * into _products; later loads reuse that list and only reapply the search text and starred filter.
 * Tapping a product stores it in ShopIntent.SelectedItem and navigates to ShopProductDetailPage.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.CollectionItems;
using App.Platform.Ioc;
using App.Platform.Utils;
using Brasalia.Core.Api;
using Member.Base.Api.Controllers.Shop.Products;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize.ContentProviderProduct;
using Member.Base.CollectionItems;
using Xamarin.Forms;

namespace Member.Base.Pages.Shop
{
	[Provides(typeof(ShopProductsPage))]
	public class ShopProductsPage : BaseShopPage
	{
		/// <summary>
		/// Stays null until a fetch succeeds, so a failed request is retried on the next load.
		/// </summary>
		System.Collections.Generic.List<Api.Models.Serialize.ContentProviderProduct.Index> _products;

		protected override void SetupControls()
		{
			base.SetupControls();

			CollectionList.ItemTemplate = new DataTemplate(Resolver.Resolve<CollectionShopProductItem>);
		}

		protected override void SetupListViewHeader()
		{
			SearchBar.Placeholder = Localization.ShopProductsPage.SearhPlaceholder;
			ListPageLayout.Children.Add(SearchBar);
		}

		protected override async Task LoadPageAsync()
		{
			if (_products == null)
			{
				Title = ShopIntent.SelectedCategory.Name;

				var controller = new ContentProviderProductsController();
				// Asks only for active products, filtered to the single selected category id sent
				// as a string.
				var model = new Api.Models.ContentProviderProducts.Index.Request
				{
					UnifiedFilters = new Api.Models.ContentProviderProducts.Index.Request.UnifiedFiltersHash
					{
						Inactive = false,
						CategoryIds = new string[] { ShopIntent.SelectedCategory.Id.ToString() }
					}
				};
				var response = await controller.IndexAsync(model);
				if (response.IsSuccessStatusCode)
				{
					_products = response.Data.ContentProviderProducts;
					SetItemsSource();
				}
			}
			else
			{
				SetItemsSource();
			}
		}

		protected override async Task OnItemTapped(object item)
		{
			ShopIntent.SelectedItem = item as Api.Models.Serialize.ContentProviderProduct.Index;
			await NavigationService.NavigateToAsync<ShopIntent, ShopProductDetailPage>(Intent, true);
		}

		void SetItemsSource()
		{
			// Matching is by word prefix, ignoring case. Pattern "wi" matches "Red Wine" through
			// "Wine", but "ine" matches nothing there.
			var pattern = SearchBar.Text?.Trim();
			var products = string.IsNullOrWhiteSpace(pattern)
				? _products
				: _products.Where(x => x.Name.Split(' ').Any(y => y.StartsWith(pattern, StringComparison.OrdinalIgnoreCase)))
					.ToList();

			// A null ShowStarred counts as not filtering, so all matching products are shown.
			if (ShowStarred ?? false)
				products = products.Where(x => x.Starred).ToList();

			ItemsSource = products;
		}
	}
}
