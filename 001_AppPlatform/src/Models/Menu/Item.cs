/*
 * Abstract base for menu entries: title, position, command, image and style class.
 */
using System.Windows.Input;
using App.Platform.ViewModels.Base;

namespace App.Platform.Models.Menu
{
    public abstract class Item : ExtendedBindableObject
    {
        public string Title { get; set; }
        public int Position { get; set; }
        public ICommand Command { get; set; }
        public string Image { get; set; }
        bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            // Only IsSelected goes through the base class's SetField. The other properties are
            // plain auto-properties.
            set { SetField(ref _isSelected, value); }
        }

        public string StyleClass { get; set; }

        /// <summary>
        /// Returning Title makes the entry show as its title wherever it is turned into text.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }
    }
}
