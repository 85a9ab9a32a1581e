/*
 * A searchable trainer picker. It loads trainers from the API, filtered by the search text, the
 * current location and the current service category, and sorts them by name. A tapped trainer, or
 * null from the Clear button, is handed back through SetForResult.
 */
using System;
using App.Platform.Api;
using App.Platform.Ioc;
using App.Platform.Pages;
using System.Linq;
using System.Threading.Tasks;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Trainers.Index;
using Member.Base.CollectionItems;
using Member.Base.Views.BottomToolbars;
using Xamarin.Forms;

namespace Member.Base.Pages.Trainers
{
	[Provides(typeof(TrainerFilterPage))]
	public class TrainerFilterPage : AsyncBaseListViewPageWithIntent<EmptyIntent, TrainerFilterItem, Request>
	{
		protected override void SetupControls()
		{
			base.SetupControls();
			// Falls back to the localized trainers title when there is no current service category
			// or it has no member-app name.
			Title = RuntimeSettings.CurrentServiceCategory?.NameInMemberApp ?? Localization.TrainersPage.Title;

			SearchBar.Placeholder = Localization.TrainersPage.SearchPlaceholder;
		}

		protected override void SetupListViewHeader()
		{
			ListPageLayout.Children.Add(SearchBar);
		}

		protected override Task OnItemTapped(object item)
		{
			// The item is the tapped trainer, or null when reached from the Clear button.
			SetForResult(item, true);
			return Task.FromResult(false);
		}

		protected override void SetupToolbar()
		{
			// Clear reuses the tap path with null, so the result handed back holds no trainer.
			ToolbarElements.Add(new Button()
			{
				StyleClass = new[] { "ToolbarTextButton" },
				Text = Localization.FeedbackPage.Clear,
				Command = new Command(() => OnItemTapped(null))
			});
		}

		protected override async Task LoadPageAsync()
		{
			var request = PrepareRequest();
			var response = await new TrainersController().IndexAsync(request);

			// If Data or Trainers is null, ItemsSource becomes null rather than an empty list.
			ItemsSource = response.Data?.Trainers?.OrderBy(x => x.Name).ToList();
		}

		protected override void SetupBottomBar()
		{
			BottomToolbar = new RollersBottomToolbar().WithLocations();
		}

		protected override Request PrepareRequest()
		{
			// The category id is wrapped by NullOrArray, while the location id only goes through
			// NullOrValue.
			return new Request
			{
				UnifiedFilters = new Request.UnifiedFiltersHash
				{
					Fulltext = SearchBar.Text,
					LocationIds = RequestHelper.NullOrValue(RuntimeSettings.Location.Id),
					Disabled = false,
					ServiceCategoryId = RequestHelper.NullOrArray(RuntimeSettings.CurrentServiceCategory?.Id),
				}
			};
		}
	}
}
