/*
 * Backs a selection cell and holds the option list, the title, the display value and the selected
 * item. Changes to the selection are reported through an optional callback.
 */
using App.Platform.ViewModels.Base;
using System;
using System.Collections.Generic;

namespace Member.Base.ViewModels.Cells
{
    public class SelectOptionCellViewModel : ExtendedBindableObject
    {
        private object _selectedItem;
        private string _value;

        private Action<Object> _callback;

        public List<Object> OptionItems { get; set; }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                // The callback runs only when SetField returns true.
                if (SetField(ref _selectedItem, value))
                    _callback?.Invoke(_selectedItem);
            }

        }
        public string Title { get; set; }

        public string Value
        {
            get => _value;
            set => SetField(ref _value, value);
        }

        public SelectOptionCellViewModel(object seledtedItem = null, Action<Object> callback = null)
        {
            _callback = callback;
            // Assigning the field instead of SelectedItem keeps the callback from firing for the
            // initial selection.
            _selectedItem = seledtedItem;
        }
    }
}
