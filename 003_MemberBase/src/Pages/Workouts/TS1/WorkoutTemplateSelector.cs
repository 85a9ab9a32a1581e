/*
 * Chooses between the compact and expanded workout cell for each item by its IsExpand flag. Both
 * templates are built once, and each resolves a new cell through the resolver whenever one is
 * needed.
 */
using App.Platform.Ioc;
using Member.Base.CollectionItems;
using Member.Base.CollectionItems.TS1;
using CollectionWorkoutCell = Member.Base.CollectionItems.CollectionWorkoutCell;
using Member.Base.ViewModels.Cells;
using Xamarin.Forms;

namespace Member.Base.Pages.Workouts.TS1
{
    public class WorkoutTemplateSelector : DataTemplateSelector
    {
        private DataTemplate WorkoutTemplate { get; }
        private DataTemplate WorkoutExpandTemplate { get; }
        public WorkoutTemplateSelector() => 
            (WorkoutTemplate, WorkoutExpandTemplate) = 
            (
                new DataTemplate(Resolver.Resolve<CollectionWorkoutCell>),
                new DataTemplate(Resolver.Resolve<CollectionWorkoutExpandedCell>)
            );

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is WorkoutViewModel viewModel)
            {
                return viewModel.IsExpand ? WorkoutExpandTemplate : WorkoutTemplate;
            }

            // Items that are not a WorkoutViewModel get no template.
            return null;
        }
    }
}
