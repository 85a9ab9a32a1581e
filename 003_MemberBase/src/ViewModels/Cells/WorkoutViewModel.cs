/*
 * Cell view model for one workout, wrapping its model and adding commands to view or expand it,
 * plus an expanded flag.
 */
using System.Windows.Input;
using App.Platform.ViewModels;

namespace Member.Base.ViewModels.Cells
{
    public class WorkoutViewModel : ElementViewModel
    {
        public WorkoutViewModel(object model)
            : base(model)
        {
        }

        public ICommand SeeWorkoutCommand { get; set; }

        public ICommand ExpandCommand { get; set; }

        public bool IsExpand { get; set; }
    }
}
