/*
 * Describes one roller button of a bottom toolbar: its choices, how they are named and labelled,
 * the current selection, and what to call when the selection changes. The generic subclass lets
 * callers supply typed delegates and lists and wraps them into the object-based members that the
 * toolbar reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace App.Platform.Controls.BottomToolbars
{
    public class RollerEntryItem
    {
        public string Title { get; set; }
        public List<object> ItemsSource { get; set; }
        public Func<object, string> NameSelector { get; set; }
        public Func<List<object>, string> NamesSelector { get; set; }
        public string NameSelectorBinding { get; set; }
        public Func<object, string> LabelSelector { get; set; }
        public Action<List<object>> UpdateAction { get; set; }
        /// <summary>
        /// Holds the selection: SelectedValue treats it as a single choice, while
        /// OnChangeSelectedValues treats it as a multi-choice set.
        /// </summary>
        public List<object> SelectedValues { get; private set; } = new List<object>();

        public object SelectedValue
        {
            get => SelectedValues.FirstOrDefault();
            // Assigning replaces the list with one element, or with an empty list for null, so
            // earlier selections are discarded.
            set => SelectedValues = value != null ? new List<object>() {value} : new List<object>();
        }
        public ICommand Command { get; set; }
        /// <summary>
        /// A value of -1 marks width and sort position as unset.
        /// </summary>
        public double Width { get; set; } = -1;
        public int SortPosition { get; set; } = -1;
        public LayoutOptions? LayoutOptions { get; set; } = null;
        public bool IsBoolValue { get; set; } = false;
        public bool IsMultiSelection { get; set; } = false;

        public Func<View> ItemHeaderLayout { get; set; }
        public Action HeaderLayoutUpdateRequested { get; set; }
        public Func<View, View> ItemLayout { get; set; }

        public void OnChangeSelectedValues(object obj)
        {
            if (SelectedValues.Contains(obj))
                SelectedValues.Remove(obj);
            else
                SelectedValues.Add(obj);
        }

        public void ForceUpdate(object currentValue)
        {
            SelectedValue = currentValue;
            // UpdateAction must be set or this throws; it receives the new single-element list.
            UpdateAction(SelectedValues);
        }
    }


    public sealed class RollerEntryItem<T> : RollerEntryItem where T : class
    {
        public Func<T, string> SetLabelSelector
        {
            // Objects that are not T reach the typed selector as null.
            set => LabelSelector = v => value(v as T);
        }

        public List<T> SetItemsSource
        {
            // The items are copied into a fresh list, so later changes to the caller's list are
            // not seen; null gives an empty list.
            set => ItemsSource = new List<object>(value ?? Enumerable.Empty<object>());
        }

        public Action<List<T>> SetUpadateAction
        {
            // Builds a typed copy of the selection before calling the typed action, and entries of
            // another type become null.
            set => UpdateAction = v =>
            {
                var vv = new List<T>();
                foreach (var o in v)
                    vv.Add(o as T);
                value(vv);
            };
        }

        public Func<T, string> SetNameSelector
        {
            set => NameSelector = v => value(v as T);
        }

        public Func<List<object>, string> SetNamesSelector
        {
            set => NamesSelector = value;
        }
    }
}
