/*
 * Shows workout categories as vertical sections, each previewing up to five workouts, followed by
 * a Favourites section of starred workouts. LoadPageAsync loads the categories through the base
 * page, then fetches workouts for all category ids in one request and caches them in _workouts.
 * SetItemSource groups that cached list by category name. Searching filters the same cached list
 * locally and opens a results page, without making a new request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Models.Serialize.Workout;
using Member.Base.Api.Models.Serialize.WorkoutCategory;
using Member.Base.Api.Models.Workouts.Index;
using Member.Base.ViewModels.Cells;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Serialize = Member.Base.Api.Models.Serialize;

namespace Member.Base.Pages.Workouts.TS1
{
    public class WorkoutCategoriesPage : Workouts.WorkoutCategoriesPage
    {
        /// <summary>
        /// Null until LoadPageAsync finishes. SetItemSource shows nothing but the search bar while
        /// it is null.
        /// </summary>
        private List<Serialize.Workout.Index> _workouts;
        
        protected override void SetupControls()
        {
            base.SetupControls();
            SearchBar.Placeholder = Localization.WorkoutsPage.SearchPlaceholder;
            CollectionList.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                ItemSpacing = 30
            };
        }

        protected override void SetupListViewHeader()
        {
            
        }

        protected override async Task LoadPageAsync()
        {
            await base.LoadPageAsync();
            var ids = WorkoutCategories.Select(x => x.Id).ToList();
            var request = new Request
            {
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    CategoryIds = RequestHelper.NullOrArray(ids)
                },
                UnifiedSorting = new Request.UnifiedSortingHash()
            };
            
            var response = await new WorkoutsController().IndexAsync(request, GenerateCts(), true);
            _workouts = response.Data.Workouts;
        }

        protected override void SetItemSource()
        {
            // The guard stops the search bar from being added again each time the items are set.
            if (!ListPageLayout.Children.Contains(SearchBar))
            {
                ListPageLayout.Children.Add(SearchBar);
            }
            if (_workouts == null)
            {
                return;
            }
            
            var categoryViewModels = new List<WorkoutCategoryViewModel>();
            var categoryNames = WorkoutCategories.Select(x => x.Name).ToList();
            // Workouts without a category name are dropped. Groups follow the order of the
            // category list. A name missing from that list gets index -1 and sorts first, but
            // FirstOrDefault below then finds no category for it and skips it.
            var groupedWorkouts = _workouts
                .Where(x => !string.IsNullOrEmpty(x.CategoryName ))
                .GroupToDictionary(key => key.CategoryName)
                .OrderBy(x => categoryNames.IndexOf(x.Key));
            foreach (var category in groupedWorkouts)
            {
                var fmtCategory = WorkoutCategories.FirstOrDefault(x => x.Name == category.Key);
                if (fmtCategory != null)
                {
                    // At most five workouts per category are shown as cards.
                    var workoutVms = category.Value.Take(5).Select(x => new WorkoutViewModel(x)
                    {
                        SeeWorkoutCommand = new Command(OnItemWorkoutTapped)
                    }).ToList();
                    if (workoutVms.Count > 0)
                    {
                        var categoryVm = new WorkoutCategoryViewModel
                        {
                            Model = fmtCategory,
                            WorkoutsItems = workoutVms
                        };
                        // See-all is enabled only when a category has more than five workouts.
                        // Seven workouts show five cards plus see-all, while exactly five show no
                        // see-all.
                        if (category.Value.Count > 5)
                        {
                            categoryVm.SeeAll = true;
                            // Routes through OnItemTapped, which navigates only when the view
                            // model's IsAll is true.
                            categoryVm.OpenCategoryCommand = new Command(obj =>
                            {
                                OnItemTapped(categoryVm);
                            });
                        }
                        categoryViewModels.Add(categoryVm);
                    }
                }
            }
            // Always added last, even when no workout is starred. IsAll is false, so tapping the
            // section itself does not navigate.
            var favouritesCategory = new WorkoutCategoryViewModel
            {
                IsAll = false,
                Model = new Serialize.WorkoutCategory.Index
                {
                    Name = "Favourites"
                },
                WorkoutsItems = _workouts.Where(x => x.Starred).Select(x => new WorkoutViewModel(x)
                {
                    SeeWorkoutCommand = new Command(OnItemWorkoutTapped)
                }).ToList()
            };
            categoryViewModels.Add(favouritesCategory);
            ItemsSource = categoryViewModels;
        }

        protected override void SetupToolbar()
        {
            
        }

        /// <summary>
        /// Opens the full WorkoutsPage for the category only when IsAll is set.
        /// </summary>
        protected override async Task OnItemTapped(object item)
        {
            if (item is WorkoutCategoryViewModel model && model.IsAll)
            {
                await NavigationService.NavigateToAsync<Serialize.WorkoutCategory.Index, Workouts.WorkoutsPage>((Serialize.WorkoutCategory.Index)model.Model);
            }
        }

        /// <summary>
        /// Declared async void because it is used directly as a Command action. Only workout index
        /// models navigate to the landing page.
        /// </summary>
        private async void OnItemWorkoutTapped(object item)
        {
            if (item is WorkoutViewModel viewModel)
            {
                var model = viewModel.Model;
                if (model is Serialize.Workout.Index workoutIndex)
                {
                    await NavigationService.NavigateToAsync<Workouts.WorkoutLandingPage>(page =>
                    {
                        page.Model = workoutIndex;
                    });
                }
            }
        }

        
        /// <summary>
        /// Left empty so that nothing is triggered here, and searching runs only from
        /// OnSearchButtonPressed.
        /// </summary>
        protected override void SearchTriggered() {}
        
        protected override async void OnSearchButtonPressed()
        {
            var text = SearchBar.Text;
            if (!string.IsNullOrWhiteSpace(text))
            {
                // Case-insensitive substring match on Title; "run" matches "Morning Run". Blank
                // text does nothing. If _workouts is null, the results page receives an empty
                // list.
                var workoutsResult = _workouts
                    ?.Where(x => x.Title.Contains(text, StringComparison.InvariantCultureIgnoreCase))
                    .ToList();
                await NavigationService.NavigateToAsync<Serialize.WorkoutCategory.Index, WorkoutsResultPage>(page =>
                {
                    page.Workouts = workoutsResult ?? new List<Serialize.Workout.Index>();
                });
            }
        }
        
    }
}
