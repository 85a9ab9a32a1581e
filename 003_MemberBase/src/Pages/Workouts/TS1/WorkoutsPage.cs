/*
 * Workout list page that wraps each workout in a WorkoutViewModel shown through
 * WorkoutTemplateSelector, with a category header taken from the intent name. Tapping an item
 * opens the landing page for its workout. Each item's expand command flips IsExpand and replaces
 * the item in the collection, so its template is picked again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Commands;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Utils;
using Member.Base.Api.Models.Serialize.Workout;
using Member.Base.CollectionItems;
using Member.Base.CollectionItems.TS1;
using Member.Base.Pages.Workouts;
using Member.Base.Utils;
using Member.Base.ViewModels.Cells;
using Xamarin.Forms;

namespace Member.Base.Pages.Workouts.TS1
{
    public class WorkoutsPage : Base.Pages.Workouts.WorkoutsPage
    {
        protected List<WorkoutViewModel> WorkoutViewModels { get; set; }
        Label _categoryLabel;

        protected override void SetupControls()
        {
            base.SetupControls();
            _categoryLabel = new Label();
            
            CollectionList.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                ItemSpacing = 15,
            };
            
            CollectionList.ItemTemplate = new WorkoutTemplateSelector();
        }

        /// <summary>
        /// The empty override builds no toolbar here and does not run the base version.
        /// </summary>
        protected override void SetupToolbar()
        {
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            if (BottomToolbar != null)
            {
                ListPageLayout.Children.Add(BottomToolbar, 0, 1);
            }
        }

        protected override void SetupListViewHeader()
        {
            // _categoryLabel comes from SetupControls, which has to run before this.
            var grid = new Grid().SetStyleClass("HeaderLayout");
            _categoryLabel.SetStyleClass("CategoryText");
            grid.Children.Add(_categoryLabel);
            CollectionList.Header = grid;
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();
            _categoryLabel.Text = Intent?.Name;
        }

        protected override void SetItemSource()
        {
            // With no workouts the method returns early, leaving the previous items source in
            // place.
            if (Workouts == null || !Workouts.Any())
            {
                return;
            }
            
            // Every item's ExpandCommand calls UpdateItemSource with the command parameter.
            WorkoutViewModels = Workouts.Select(x => new WorkoutViewModel(x){ExpandCommand = new Command(UpdateItemSource)}).ToList();
            ItemsSource =  WorkoutViewModels;
        }

        protected async override Task OnItemTapped(object item)
        {
            if (item is WorkoutViewModel viewModel)
            {
                var workout = viewModel.Model;

                // Only Index models navigate; the base handler runs afterwards for every tapped
                // item.
                if (workout is Api.Models.Serialize.Workout.Index model)
                    if (model != null)
                    {
                        await NavigationService.NavigateToAsync<Base.Pages.Workouts.WorkoutLandingPage>(page =>
                        {
                            page.Model = model;
                        });
                    }
            }

            await base.OnItemTapped(item);
        }

        protected void UpdateItemSource(object obj)
        {
            // The cast assumes ItemsCollection is a ReorderedObservableCollection<object>, and
            // ReplaceItem runs even when obj is not a view model.
            if (obj is WorkoutViewModel viewModel)
            {
                viewModel.IsExpand = !viewModel.IsExpand;
            }
            ((ReorderedObservableCollection<object>)ItemsCollection).ReplaceItem(obj);
        }
    }
}
