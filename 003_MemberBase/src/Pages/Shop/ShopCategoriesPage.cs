/*
 * Lists the shop categories of the chosen Type that have at least one product, narrowed by the
 * search text and optionally to starred ones, and opens the products page for a tapped category.
 * The list is fetched once and kept in _categories, and later loads only reapply the filters. A
 * tap stores the category in the shop intent before navigating.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Utils;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.ContentProviderCategory;
using Member.Base.Api.Controllers.Shop.Products;
using Member.Base.Api.Models.ContentProviderCategories.Index;

namespace Member.Base.Pages.Shop
{
    [Provides(typeof(ShopCategoriesPage))]
    public class ShopCategoriesPage : BaseShopPage
    {
        #region Public Members

        public TypeEnum Type { get; set; }

        #endregion

        #region Private Fields

        private List<Index> _categories;
        #endregion
        #region Implementation of BaseListPage
        protected override void SetupListViewHeader()
        {
            SearchBar.Placeholder = Localization.ShopCategoriesPage.SearhPlaceholder;
            ListPageLayout.Children.Add(SearchBar);
        }

        protected override async Task LoadPageAsync()
        {
            if (_categories != null)
            {
                SetItemsSource();
                return;
            }

            var r = await new ContentProviderCategoriesController().IndexAsync(new Request
            {
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    Type = Type
                }
            });

            if (r.IsSuccessStatusCode)
            {
                // Categories with no products are dropped. A null response body leaves _categories
                // null, so the next load sends the request again.
                _categories = r.Data?.Data.Where(x => x.ProductsCount > 0).ToList();
                SetItemsSource();
            }
        }

        protected override async Task OnItemTapped(object item)
        {
            // An item that is not an Index is stored as null.
            ShopIntent.SelectedCategory = item as Index;
            await NavigationService.NavigateToAsync<ShopIntent, ShopProductsPage>(ShopIntent);
        }
        #endregion

        private void SetItemsSource()
        {
            var pattern = SearchBar.Text?.Trim();
            // A category matches when any space-separated word starts with the pattern, ignoring
            // case. For example, "Health Food" matches "foo" but not "ood".
            var items = string.IsNullOrWhiteSpace(pattern) ? _categories :
                _categories.Where(x => x.Name.Split(' ')
                .Any(y => y.StartsWith(pattern, System.StringComparison.OrdinalIgnoreCase))).ToList();

            // The starred filter runs after the text filter.
            if (ShowStarred == true) items = items.Where(x => x.Starred).ToList();
            ItemsSource = items;
        }
    }
}
