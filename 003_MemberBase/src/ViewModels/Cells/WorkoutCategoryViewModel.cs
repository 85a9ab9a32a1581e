/*
 * Cell view model for a workout category that lists its workout cells, with show-all flags and a
 * command to open the category.
 */
using System.Collections.Generic;
using System.Windows.Input;
using App.Platform.ViewModels;

namespace Member.Base.ViewModels.Cells
{
    public class WorkoutCategoryViewModel : ElementViewModel
    {

        public bool IsAll { get; set; } = true;
        public bool SeeAll { get; set; }

        public ICommand OpenCategoryCommand { get; set; }

        public List<WorkoutViewModel> WorkoutsItems { get; set; }
    }
}
