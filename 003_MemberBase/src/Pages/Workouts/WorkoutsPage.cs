/*
 * Lists workouts in a grid, optionally limited to the category passed as the intent. LoadPageAsync
 * sends a request built from the starred flag, the search text and the category id. On success it
 * optionally keeps only private workouts, and SetItemSource then exposes the list. A toolbar
 * button toggles the private filter and reloads. Tapping a workout opens the video page or the
 * landing page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.Ioc;
using Brasalia.Core.Extensions;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Models.Serialize.Workout;
using Member.Base.Api.Models.Serialize.WorkoutCategory;
using Member.Base.Api.Models.Workouts.Index;
using Member.Base.CollectionItems;
using Xamarin.Forms;
using Serialize = Member.Base.Api.Models.Serialize;

namespace Member.Base.Pages.Workouts
{
    [XamlRef("WorkoutsPage")]
    [Provides(typeof(WorkoutsPage))]
    public class WorkoutsPage : AsyncBaseListViewPageWithIntent<Serialize.WorkoutCategory.Index, CollectionWorkoutCell>
    {
        /// <summary>
        /// Static, so the setting applies to every instance, and it only matters if set before
        /// SetupToolbar runs.
        /// </summary>
        public static bool ShouldShowPrivateFilterInToolbar { get; set; } = true;
        public bool ShowPrivateWorkoutsOnly { get; set; }
        public Button ToolbarPrivateWorkoutsButton { get; set; }

        protected override bool EnableStarButton => true;

        /// <summary>
        /// Static switch read on each tap to decide whether video workouts skip the landing page.
        /// </summary>
        public static bool ShouldShowVideoPageImmediately { get; set; } = true;
        public List<Serialize.Workout.Index> Workouts { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();
            // The grid has CellsInRow columns.
            CollectionList.ItemsLayout = new GridItemsLayout(CellsInRow, ItemsLayoutOrientation.Vertical);
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            // The footer is added only when an implementation is registered, and it goes in row 2,
            // column 0.
            if(Resolver.IsRegistered<IWorkoutsPageFooter>())
            {
                ListPageLayout.Children.Add(Resolver.Resolve<IWorkoutsPageFooter>() as View,0, 2);
            }
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();
            // Falls back to the localized page title when there is no category intent.
            Title = Intent != null ? Intent.Name : Localization.WorkoutsPage.Title;
            SearchBar.Placeholder = Localization.WorkoutsPage.SearchPlaceholder;
           
        }

        protected override async Task OnItemTapped(object item)
        {
            if (item is Serialize.Workout.Index model)
            {
                // The video page receives only the workout id, not the model.
                if (ShouldShowVideoPageImmediately && model.ItemType == Serialize.Workout.Index.ItemTypeEnum.Video)
                {
                    await NavigationService.NavigateToAsync<PreviewExercisesPage.IntentType, VideoWorkoutPage>(new PreviewExercisesPage.IntentType(){WorkoutId = model.Id});
                }
                else
                {
                    await NavigationService.NavigateToAsync<WorkoutLandingPage>(page =>
                    {
                        page.Model = model;
                    });
                }
            }
        }

        protected override void SetupListViewHeader()
        {
            // The search bar is placed in the list header area.
            ListPageLayout.Children.Add(SearchBar);
        }
        
        protected override async Task LoadPageAsync()
        {
           
            {
                // A new list is created on each load so that reloads do not append to old results.
                // After a failed response the list stays empty.
                Workouts = new List<Serialize.Workout.Index>();
                var request = new Request
                {
                    UnifiedFilters = new Request.UnifiedFiltersHash
                    {
                        Starred = ShowStarred,
                        Fulltext = SearchBar.Text,
                        CategoryIds = RequestHelper.NullOrArray(Intent?.Id)
                    },
                    UnifiedSorting = new Request.UnifiedSortingHash
                    {
                        Title = true,
                        CreatedAt = false
                    }
                };
                
                var response = await new WorkoutsController().IndexAsync(request, GenerateCts(), false);
                if (response.IsSuccessStatusCode)
                {
                    // The private filter runs on the client after the response arrives. With three
                    // workouts of which one is private, only that one is kept.
                    if (ShowPrivateWorkoutsOnly)
                    {
                        response.Data.Workouts = response.Data.Workouts
                            .Where(x => x.Visibility == Serialize.Workout.Index.VisibilityEnum.Private).ToList();
                    }
                    Workouts.AddRange(response.Data.Workouts);
                }
            }
        }

        protected override void SetItemSource()
        {
            ItemsSource = Workouts;
        }

        protected override void SetupToolbar()
        {
            base.SetupToolbar();
            // The static flag is checked each time the toolbar is built.
            if (ShouldShowPrivateFilterInToolbar)
            {
                ToolbarPrivateWorkoutsButton = new Button()
                {
                    StyleClass = new List<string>() { "ToolbarCircleButton" },
                    Text = Localization.AllText,
                    Command = new Command(x =>
                    {
                        ShowPrivateWorkoutsOnly = !ShowPrivateWorkoutsOnly;
                        ToolbarPrivateWorkoutsButton.Text = ShowPrivateWorkoutsOnly ? Localization.MyText : Localization.AllText;
                        // The flag is flipped before ReloadContent is called, so the reload sees
                        // the new value.
                        ReloadContent();
                    })
                };
                // The initial label reflects the current state, which may already be private-only
                // when the toolbar is rebuilt.
                ToolbarPrivateWorkoutsButton.Text = ShowPrivateWorkoutsOnly ? Localization.MyText : Localization.AllText;
                ToolbarElements.Add(ToolbarPrivateWorkoutsButton);
            }
        }
    }
}
