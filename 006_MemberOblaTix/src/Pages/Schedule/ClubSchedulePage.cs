/*
 * Builds a club schedule page that adds a bottom filter toolbar for trainers, activity categories,
 * starred classes and locations. When linked clients exist, it also adds a header button that
 * opens an invisible picker for switching the linked client. SetupToolbar and SetupBottomBar
 * create these controls, and SetupLayout places them, so the picker appears only if SetupToolbar
 * created it first. LoadPageAsync fetches activity categories once before the base load. Trainer
 * search cancels the previous request and keeps already selected trainers at the front. Filter
 * changes, completed filtering and client switches all call ReloadContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.Client;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Controllers.Users;
using Member.Base.Pages.Schedule;
using Member.Base.ViewModels.Views;
using Xamarin.Forms;
using App.Platform.Api;
using App.Platform.Controls.BottomToolbars;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Utils;

namespace Member.OblaTix.Pages.Schedule
{
	[Provides(typeof(Base.Pages.Schedule.ClubSchedulePage))]
	public class ClubSchedulePage : Base.Pages.Schedule.ClubSchedulePage
	{
		#region Initialization
		protected override void SetupLayout()
		{
			base.SetupLayout();

			TimetableToolbar.Restrict2Weeks = true;

			CollectionList.Footer = new BoxView { HeightRequest = 80 };

			ListPageLayout.Children.Add(BottomToolbar, 0, 1);

			// _picker is still null when SetupToolbar returned early because there are no linked
			// clients.
			if (_picker != null)
			{
				ListPageLayout.Children.Add(_picker);
			}
		}

		private Picker _picker;

		protected override void SetupBottomBar()
		{
			var toolbar = Resolver.Resolve<Base.Views.Filter.FilterBottomToolbar>();
			// The trainer roller gets both an entry factory and a search callback, so typed text
			// triggers FindTrainers.
			toolbar.WithTrainers(GetTrainerRollerEntryItem, OnSearchAsync);
			toolbar.WithValues(GetClassTypeRollerEntryItem);
			toolbar.WithFavourite(GetShowStarredRollerEntryItem);
			toolbar.WithLocations(GetLocationsRollerEntryItem);
			// Both an individual change and completion of the filter reload the schedule.
			toolbar.ChangedCallback = ReloadContent;
			toolbar.Compleated = ReloadContent;
			toolbar.Build();
			BottomToolbar = toolbar;
		}

		protected override void SetupToolbar()
		{
			var clients = RuntimeSettings.LinkedClients;
			// If the linked client is not in the list, currentClient is null, the picker starts at
			// index -1 and the button has no text.
			var currentClient = clients?.FirstOrDefault(x => x.Id == RuntimeSettings.LinkedClient.Id);

			// Returning here leaves _picker unset, so no button or picker is added.
			if (!(clients?.Any() ?? false))
			{
				return;
			}

			var namesArray = clients.Select(x => x.Name).ToArray();
			var selectedIndex = Array.IndexOf(namesArray, currentClient?.Name);

			// The picker is 1x1, fully transparent and offset by a negative margin, so only the
			// selection UI it opens on Focus is seen.
			_picker = new Picker
			{
				VerticalOptions = LayoutOptions.End,
				WidthRequest = 1,
				HeightRequest = 1,
				Margin = -1,
				Opacity = 0,

				ItemsSource = namesArray,
				SelectedIndex = selectedIndex
			};

			var linkedClientsButton = new Button
			{
				Text = currentClient?.GetInitials(),
				Command = new Command(() =>
				{
					// Focus is posted to the main thread because it drives a native UI control.
					Device.BeginInvokeOnMainThread(() =>
					{
						_picker.Focus();
					});
				})
			};
			linkedClientsButton.SetStyleClass("LinkedClientsButton");
			ToolbarElements.Add(linkedClientsButton);

			// Fires on every close of the picker, even with no change. Selecting the current
			// client returns early, so content reloads only on a real switch. Closing with no
			// selection also returns early.
			_picker.Unfocused += (sender, e) =>
			{
				if (_picker.SelectedIndex < 0)
				{
					return;
				}

				// The picker index maps straight into clients because namesArray was built from
				// clients in the same order.
				var client = clients[_picker.SelectedIndex];

				if (client.Id == RuntimeSettings.LinkedClient.Id)
				{
					return;
				}

				linkedClientsButton.Text = client.GetInitials();

				// The new client is stored before ReloadContent so the reload uses it.
				RuntimeSettings.LinkedClient = client;

				ReloadContent();
			};
		}

		protected override async Task LoadPageAsync()
		{
			if (!IsFiltersLoaded)
			{
				var activityCategoriesResponse = await new ActivityCategoriesController().IndexAsync(new Base.Api.Models.ActivityCategories.Index.Request
				{
					UnifiedFilters = new Base.Api.Models.ActivityCategories.Index.Request.UnifiedFiltersHash
					{
						ServiceCategoryId = RuntimeSettings.CurrentServiceCategory?.Id
					}
				});

				// If Data is null, ActivityCategories stays null, IsFiltersLoaded stays false, and
				// the next load tries again.
				ActivityCategories = activityCategoriesResponse.Data?.ActivityCategories.Select(x => new RollerEntryItemValueViewModel(x)
				{
#pragma warning disable CS0618
					Id = x.Id,
#pragma warning restore CS0618
					Name = x.Name.ToUpper()
				}).ToList();
				
				IsFiltersLoaded = ActivityCategories != null;
				// The toolbar is refreshed so the category roller picks up the newly loaded list.
				BottomToolbar?.Update();
			}

			await base.LoadPageAsync();
		}
		#endregion

		#region Search
		private async Task<List<RollerEntryItemValueViewModel>> FindTrainers(string searchText)
		{
			// abort any existing search
			_ctsTrainer?.Cancel();
			// Each call gets a fresh token source, so only the latest search can complete
			// uncancelled.
			_ctsTrainer = new CancellationTokenSource();

			// request
			var request = new Base.Api.Models.Trainers.Index.Request
			{
				UnifiedFilters = new Base.Api.Models.Trainers.Index.Request.UnifiedFiltersHash
				{
					Fulltext = searchText,
					LocationIds = RequestHelper.NullOrValue(RuntimeSettings.Location.Id),
					Disabled = false,
					ServiceCategoryId = RequestHelper.NullOrArray(RuntimeSettings.CurrentServiceCategory?.Id)
				}
			};

			var response = await new TrainersController().IndexAsync(request, _ctsTrainer);

			if (response.IsSuccessStatusCode)
			{
				// Selected trainers lead the list. Results already selected are dropped, so with A
				// selected and results A, B, C the list becomes A, B, C with the original selected
				// A. The ToList on the results runs the lazy selectedIds query before AddRange
				// grows selectedValues.
				var selectedValues = FoundTrainers.Where(x => x.IsSelected).ToList();
				var selectedIds = selectedValues.Select(x => x.Id);
				var searchResultItems = response.Data.Trainers.Where(x => !selectedIds.Contains(x.Id)).Select(x => new RollerEntryItemValueViewModel(x)
				{
					Name = x.Name.ToUpper(),
#pragma warning disable CS0618
					Id = x.Id
#pragma warning restore CS0618
				}).ToList();
								
				selectedValues.AddRange(searchResultItems);
				FoundTrainers = selectedValues;
			}

			// On a failed response the previous FoundTrainers is returned unchanged.
			return FoundTrainers;
		}

		private string OnNameSelector(List<object> objects)
		{
			// Every object must be a RollerEntryItemValueViewModel, or Cast throws while the array
			// is built.
			var names = objects.Cast<RollerEntryItemValueViewModel>().Select(x => x.Name).ToArray();
			
			if (!names.Any())
			{
				return string.Empty;
			}

			return string.Join(", ", names);
		}
		#endregion

		public ClubSchedulePage()
		{
		}

		#region Toolbar based
		RollerEntryItem<RollerEntryItemValueViewModel> GetTrainerRollerEntryItem()
		{
			// The trainer roller lists FoundTrainers and starts with the current SelectedTrainers
			// checked.
			var entryItem = new RollerEntryItem<RollerEntryItemValueViewModel>
			{
				LayoutOptions = LayoutOptions.Center,
				SetItemsSource = FoundTrainers,
				SetUpadateAction = (obj) => SelectedTrainers = obj
			};

			entryItem.SelectedValues.AddRange(SelectedTrainers);

			return entryItem;
		}

		private async Task<List<RollerEntryItemValueViewModel>> OnSearchAsync(string search)
		{
			return await FindTrainers(search);
		}

		RollerEntryItem<RollerEntryItemValueViewModel> GetClassTypeRollerEntryItem()
		{
			var entryItem = new RollerEntryItem<RollerEntryItemValueViewModel>
			{
				Title = Localization.FilterClassesPopup.ActivityCategory,
				SortPosition = 3,
				LayoutOptions = LayoutOptions.Center,
				SetItemsSource = ActivityCategories,
				SetNamesSelector = OnNameSelector,
				SetUpadateAction = (obj) => SelectedAc = obj
			};

			entryItem.SelectedValues.AddRange(SelectedAc);

			return entryItem;
		}

		RollerEntryItem GetShowStarredRollerEntryItem()
		{
			return new RollerEntryItem<object>
			{
				SelectedValue = ShowStarred ?? false,
				SetUpadateAction = v =>
				{
					// Only an explicit false clears the filter to null. An empty selection leaves
					// FirstOrDefault null, so the filter becomes true.
					bool? value = true;
					var isStarred = (bool?)v.FirstOrDefault();

					if (isStarred == false)
					{
						value = null;
					}
					ShowStarred = value;
				}
			};
		}

		RollerEntryItem<RollerEntryItemValueViewModel> GetLocationsRollerEntryItem()
		{
			// No items source is set here, so only the stored SelectedLocations are preloaded.
			var entryItem = new RollerEntryItem<RollerEntryItemValueViewModel>
			{
				SortPosition = 5,
				SetUpadateAction = (obj) => SelectedLocations = obj
			};

			entryItem.SelectedValues.AddRange(SelectedLocations);

			return entryItem;
		}
		#endregion
		
		#region Trainers
		private CancellationTokenSource _ctsTrainer;
		#endregion

		protected override void FilteringCompleted()
		{
			// After filtering, the trainer list shrinks back to the selected trainers, so old
			// search results do not persist.
			FoundTrainers = SelectedTrainers;
		}
	}
}
