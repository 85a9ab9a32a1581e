/*
 * Lists a workout's exercises, and each row can switch between a compact cell and an expanded
 * cell. SetItemSource wraps each exercise in a view model whose expand command calls
 * UpdateItemSource. That method flips the model's IsExpand flag and replaces the item, so the
 * collection asks ExerciseTemplateSelector again, which picks the template from the flag.
 */
using System.Linq;
using App.Platform.Ioc;
using App.Platform.Utils;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Models.Serialize.Excercise;
using Member.Base.CollectionItems;
using Member.Base.CollectionItems.TS1;
using CollectionPreviewExerciseCell = Member.Base.CollectionItems.CollectionPreviewExerciseCell;
using Member.Base.ViewModels.Cells;
using Xamarin.Forms;

namespace Member.Base.Pages.Workouts.TS1
{
    public class PreviewExercisesPage : Workouts.PreviewExercisesPage
    {
        protected override void SetupControls()
        {
            base.SetupControls();
            CollectionList.ItemTemplate = new ExerciseTemplateSelector();
        }

        /// <summary>
        /// Left empty so that no list header is added.
        /// </summary>
        protected override void SetupListViewHeader()
        {
            
        }

        protected override void SetItemSource()
        {
            
            // With no intent or no workout, ItemsSource is left unchanged. With a null exercise
            // list, ItemsSource is set to null.
            if (Intent?.Workout != null)
            {
                var vms = Intent.Workout.Excercises?.Select(exercise => new PreviewExerciseViewModel(exercise)
                {
                    SectionTitle = exercise.SectionTitle,
                    ExpandCommand = new Command(UpdateItemSource)
                }).ToList();
                ItemsSource = vms;
            }
        }

        void UpdateItemSource(object obj)
        {
            if (obj is PreviewExerciseViewModel model)
            {
                model.IsExpand = !model.IsExpand;
            }
            // Replacing the item makes the collection re-render it and pick a new template. This
            // runs even when obj is not a view model.
            ItemsCollection.ReplaceItem(obj);
        }
        
        
        
        public class ExerciseTemplateSelector : DataTemplateSelector
        {
            DataTemplate ExerciseTemplate { get; }
            DataTemplate ExerciseExpandTemplate { get; }
            public ExerciseTemplateSelector()
            {
                ExerciseTemplate = new DataTemplate(Resolver.Resolve<CollectionPreviewExerciseCell>);
                ExerciseExpandTemplate = new DataTemplate(Resolver.Resolve<CollectionPreviewExerciseExpandedCell>);
            }

            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                // Items that are not preview view models get a null template.
                return item is PreviewExerciseViewModel model
                    ? !model.IsExpand
                        ? ExerciseTemplate
                        : ExerciseExpandTemplate
                    : null;
            }
        }
    }
}
