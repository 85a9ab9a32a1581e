/*
 * Declares a cell view model that adds no members to ElementViewModel.
 */
using App.Platform.ViewModels;

namespace Member.Base.ViewModels.Cells
{
    public class OccurrenceIndexViewModel : ElementViewModel
    {
    }
}
