/*
 * Shows announcement categories in a searchable grid and opens a category's page when one is
 * tapped. LoadPageAsync sends a request built by PrepareRequest to the categories API and stores
 * the result in AnnouncementCategories. SetItemSource then gives that list to the grid through
 * DoLocalFiltering, which returns it unchanged here. The request uses the search text, the club id
 * from the intent and the starred toggle. An optional footer is added only when one is registered
 * in the resolver.
 */
using System;
using Xamarin.Forms;
using Member.Base.Api.Models.AnnouncementCategories.Index;
using Brasalia.Core.Api.Models.Serialize.Club;
using System.Collections.Generic;
using Plugin.Calendars;
using Member.Base.CollectionItems;
using Plugin.Calendars.Abstractions;
using Brasalia.Core.Api.Models.Serialize.Announcement;
using Brasalia.Core.Extensions;
using Brasalia.Core.Api;
using App.Platform.Extensions;
using App.Platform;
using System.Threading.Tasks;
using App.Platform.Controls;
using App.Platform.Ioc;
using Brasalia.Core.Api.Models.Serialize.AnnouncementCategory;
using Member.Base.Api.Controllers.Media;
using Brasalia.Core.Api.Models.Serialize;
using App.Platform.Utils;

namespace Member.Base.Pages.Announcement
{
	[Provides(typeof(AnnouncementCategoriesPage))]
	public class AnnouncementCategoriesPage : AsyncBaseListViewPageWithIntent<Lookup, CollectionAnnouncementCategoryCell, Request>
	{
		#region Public Properties

		/// <summary>
		/// Null until a load succeeds. A failed response leaves whatever value it held before, and
		/// SetItemSource passes that value on as is.
		/// </summary>
		public List<Brasalia.Core.Api.Models.Serialize.AnnouncementCategory.Index> AnnouncementCategories { get; set; }

		#endregion

		#region Overrides

		protected override bool EnableStarButton => true;

		#endregion

		#region Protected

		protected override void SetupControls()
		{
			base.SetupControls();
  
			// Change to grid
			CollectionList.ItemsLayout = new GridItemsLayout(CellsInRow, ItemsLayoutOrientation.Vertical);

			NothingToShowView.Content = new StackLayout {
				StyleClass = new [] { "NoItemsLayout" },
				Children = { new Label {
						StyleClass = new [] { "NoItemsLayoutCenterItem" },
						Text = (Device.Idiom == TargetIdiom.Phone ? Localization.NoAnnouncementCategories : Localization.NoAnnouncementCategoriesTablet)
					}, new Image {
						StyleClass = new [] { "NoItemsLayoutImage" },
					}
				}
			};
		}

		protected override void SetupLayout()
		{
			base.SetupLayout();

			SearchBar.Placeholder = Localization.AnnouncementCategoriesPage.SearchPlaceholder;

			// Without a registered implementation there is no footer. With one, it is cast to View
			// and placed in column 0, row 2 of the list layout.
			if (Resolver.IsRegistered<IEscapeAnnouncementCategoriesPageFooter>())
			{
				ListPageLayout.Children.Add(Resolver.Resolve<IEscapeAnnouncementCategoriesPageFooter>() as View, 0, 2);
			}
		}

		protected override void OnIntentSet()
		{
			base.OnIntentSet();

			Title = Intent?.Title ?? Localization.AnnouncementCategoriesPage.Title;
		}

		protected override void SetItemSource()
		{
			// Filtering goes through the virtual hook, so a subclass can narrow the fetched list
			// without changing how it is loaded.
			ItemsSource = DoLocalFiltering();
		}

		protected override async Task OnItemTapped(object item)
		{
			// The as cast gives null for any item that is not a category index, so such taps do
			// nothing.
			var category = item as Brasalia.Core.Api.Models.Serialize.AnnouncementCategory.Index;

			if (category != null)
			{
				await NavigationService.NavigateToAsync<Brasalia.Core.Api.Models.Serialize.AnnouncementCategory.Index, AnnouncementCategoryPage>(category);
			}
		}

		protected override void SetupListViewHeader()
		{
			// The header is only the search bar, added without a row or column.
			ListPageLayout.Children.Add(SearchBar);
		}


		protected override async Task LoadPageAsync()
		{
			var request = PrepareRequest();
			var response = await (new AnnouncementCategoriesController()).IndexAsync(request);

			if (response.IsSuccessStatusCode)
			{
				AnnouncementCategories = response.Data.AnnouncementCategories;
			}
		}

		/// <summary>
		/// Returns the same list instance that LoadPageAsync stored.
		/// </summary>
		protected virtual List<Brasalia.Core.Api.Models.Serialize.AnnouncementCategory.Index> DoLocalFiltering()
		{
			return AnnouncementCategories;
		}

		protected override Request PrepareRequest()
		{
			var filters = new Request { UnifiedFilters = new Request.UnifiedFiltersHash { 
					Fulltext = SearchBar.Text,
					ClubId = (Intent != null && Intent.Id > -1) ? Intent.Id : (long?)null, // Pass club id if a club is currenly picked
					IsOverallCategory = false,
					Starred = ShowStarred,
					Disabled = false
				}
			};


			// Results are ordered by priority on the server side of the request.
			filters.UnifiedSorting = new Request.UnifiedSortingHash {
				Priority = true
			};

			return filters;
		}

		#endregion
	}
}
