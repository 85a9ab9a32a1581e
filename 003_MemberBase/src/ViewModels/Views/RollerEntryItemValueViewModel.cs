/*
 * Wraps a model as a selectable roller value with an id, a name, a selection flag and a background
 * color.
 */
using App.Platform.ViewModels;
using Xamarin.Forms;

namespace Member.Base.ViewModels.Views
{
    public class RollerEntryItemValueViewModel : ElementViewModel<object>
    {
        private bool _isSelected;
        private Color _background;

        public long Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// IsSelected and Background go through SetField, while Id and Name are plain
        /// auto-properties.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set => SetField(ref _isSelected, value);
        }

        public Color Background
        {
            get => _background;
            set => SetField(ref _background, value);
        }

        public RollerEntryItemValueViewModel(object model)
            :base(model)
        {
        }
    }
}
