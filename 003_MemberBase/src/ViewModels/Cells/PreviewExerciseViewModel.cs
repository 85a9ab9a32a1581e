/*
 * Cell view model for a previewed exercise section, adding a title, an expanded flag and an expand
 * command to the wrapped model.
 */
using System.Windows.Input;
using App.Platform.ViewModels;

namespace Member.Base.ViewModels.Cells
{
    public class PreviewExerciseViewModel : ElementViewModel
    {
        public string SectionTitle { get; set; }
        public bool IsExpand { get; set; }

        public ICommand ExpandCommand { get; set; }

        public PreviewExerciseViewModel(object model) 
            : base(model) { }
    }
}
