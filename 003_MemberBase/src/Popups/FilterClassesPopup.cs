/*
 * Builds a right-side pane listing class filters, each shown as an ExpandableView. Calls must
 * follow a fixed order. SetupLayout first builds the pane and stores the default items and a
 * change callback. Update(entryCreators) then creates the current items and their views.
 * Update(count) refreshes the show button's text and the count of filters that differ from their
 * defaults. Current and default items are matched by index, so both arrays must hold the same
 * filters in the same order. FilterChanged turns the button's loading state on and Update(count)
 * turns it off.
 */
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Controls.BottomToolbars;
using App.Platform.Effects;
using App.Platform.Ioc;
using App.Platform.Popups;
using App.Platform.Utils;
using Member.Base.ViewModels.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using Expandable;
using Xamarin.Forms;

namespace Member.Base.Popups
{
    [Provides(typeof(FilterClassesPopup))]
    public class FilterClassesPopup : BasePopup
    {
        #region Protected Properties

        protected Button ShowAllButton;
        protected Button ClearButton;
        protected StackLayout FiltersView;
        protected LoadingStackLayout ShowButtonWithLoading;

        /// <summary>
        /// Resolved from the container on every access.
        /// </summary>
        protected Localization.FilterClassesPopupLocalization FilterLocal => Resolver.Resolve<Localization>().FilterClassesPopup;

        #endregion

        #region Private Properties

        /// <summary>
        /// One view per entry of _items, in the same order; ClearHandler uses its Count to decide
        /// how many indexes to reset.
        /// </summary>
        private List<ExpandableView> _filterItemViews;

        private RollerEntryItem[] _items;

        private RollerEntryItem[] _defaultItems;

        private Action _changedCallback;

        #endregion

        /// <summary>
        /// Number of filters whose current selection differs from the default; recomputed by
        /// CheckFilters.
        /// </summary>
        public int AppliedFilters { get; private set; } = 0;
        public Action FilterChanged { get; set; }
        

        #region Constructors

        public FilterClassesPopup() : base(false)
        {
            // ShowButtonWithLoading is created in SetupLayout, so FilterChanged must not fire
            // before SetupLayout has run.
            FilterChanged += () =>
            {
                ShowButtonWithLoading.IsLoading = true;
            };
        }

        #endregion

        #region Public Methods

        public virtual void SetupLayout(Action changedCallback, RollerEntryItem[] defaultItems)
        {
            _changedCallback = changedCallback;
            _defaultItems = defaultItems;

            PositionStyle = PopupStyle.RightPane;

            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            // Clearing rows, columns and children first lets a repeated call rebuild the pane from
            // scratch.
            Children.Clear();

            // Row 0 is a fixed 100-unit header; row 1 takes the rest.
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = 100 },
                new RowDefinition { Height = GridLength.Star },
            };

            FiltersView = new StackLayout();
            FiltersView.SetStyleClass(null, "FiltersView");

            var filterLabel = new Label { Text = FilterLocal.Header };
            filterLabel.SetStyleClass(null, "FilterLabel");

            ClearButton = new Button
            {
                IsVisible = false,
                Text = FilterLocal.ClearAll,
                Command = new Command(ClearHandler)
            };
            ClearButton.SetStyleClass(null, "ClearButton");

            ShowAllButton = new Button
            {
                Command = new Command(OnCompleated),
            };

            ShowAllButton.SetStyleClass(null, "ShowAllButton");

            ShowButtonWithLoading = new LoadingStackLayout
            {
                Children = { ShowAllButton }
            };
            ShowButtonWithLoading.Effects.Add(new BorderEffect { BorderRadius = 20f });
            ShowButtonWithLoading.SetStyleClass(null, "ShowAllButtonWithLoading");

            // The label and the clear button both go into cell (0, 0) and overlap; their style
            // classes position them.
            Children.Add(filterLabel);
            Children.Add(ClearButton);
            Children.Add(new ScrollView
            {
                Content = FiltersView,
                // Do not remove this. To avoid covering the items of the last expandable view.
                Padding = new Thickness(0, 0, 0, 40)
            }, 0, 1);
            // Shares row 1 with the scroll view and is drawn on top of it.
            Children.Add(ShowButtonWithLoading, 0, 1);
        }

        public virtual void Update(List<Func<RollerEntryItem>> entryCreators)
        {
            // Each creator is called once and the results are sorted ascending by SortPosition;
            // positions 2, 0, 1 become 0, 1, 2. The defaults are indexed against this sorted
            // order.
            _items = entryCreators.Select(i => i()).OrderBy(i => i.SortPosition).ToArray();

            _filterItemViews = new List<ExpandableView>();
            FiltersView.Children.Clear();

            foreach (var item in _items)
            {
                var headerLayout = item.ItemHeaderLayout?.Invoke();
                var expandable = new ExpandableView
                {
                    PrimaryView = headerLayout,
                };

                // Bool filters are toggled from the header alone, so expanding is switched off and
                // no secondary template is set.
                if (item.IsBoolValue)
                {
                    expandable.IsTouchToExpandEnabled = false;
                }
                else
                {
                    expandable.SecondaryViewTemplate = new DataTemplate(() =>
                    {
                        // The template passes the expandable itself to ItemLayout.
                        return item.ItemLayout?.Invoke(expandable);
                    });
                }

                _filterItemViews.Add(expandable);
                FiltersView.Children.Add(expandable);
            }

            Update();
        }

        public void Update(int count = -1)
        {
            // A count of -1 or less shows the localized All. Update(12) formats ShowClasses with
            // "12".
            string result = count > -1 ? count.ToString() : FilterLocal.All;
            ShowAllButton.Text = string.Format(FilterLocal.ShowClasses, result);
            CheckFilters();
            // Clear all appears only while at least one filter differs from its default.
            ClearButton.IsVisible = AppliedFilters > 0;
            // Ends the loading state that FilterChanged switched on.
            ShowButtonWithLoading.IsLoading = false;
        }

        #endregion

        #region Private Methods

        private void ClearHandler()
        {
            for (int i = 0; i < _filterItemViews.Count; i++)
            {

                // Marks each default value view model as selected exactly when the default item's
                // SelectedValues contains it.
                _defaultItems[i].ItemsSource?.ForEach(element =>
                {
                    if (element is RollerEntryItemValueViewModel entity)
                    {
                        entity.IsSelected = _defaultItems[i].SelectedValues.Contains(entity);
                    }
                });
                // Gives the item the default's ItemsSource and SelectedValue, then refreshes the
                // header and runs the item's update action with the reset selection.
                _items[i].ItemsSource = _defaultItems[i].ItemsSource;
                _items[i].SelectedValue = _defaultItems[i].SelectedValue;

                _items[i].HeaderLayoutUpdateRequested?.Invoke();
                _items[i].UpdateAction?.Invoke(_items[i].SelectedValues);
            }

            // The change callback fires once, after every item has been reset.
            _changedCallback?.Invoke();
        }

        private async void OnCompleated()
        {
            // Recounting before Close means AppliedFilters is current when the popup result is
            // handled.
            CheckFilters();
            await Close(PopupResult.Ok);
        }

        private void CheckFilters()
        {
            // The count is reset first, so it reads 0 when either array has not been set yet.
            AppliedFilters = 0;
            if (_defaultItems is null || _items is null)
            {
                return;
            }

            for (int i = 0; i < _defaultItems.Length; i++)
            {
                var defaultValue = _defaultItems[i];
                var item = _items[i];

                if (defaultValue.IsBoolValue)
                {
                    // Both SelectedValue objects are unboxed to bool, so bool filters must hold a
                    // bool on both sides.
                    if ((bool)defaultValue.SelectedValue != (bool)item.SelectedValue)
                    {
                        AppliedFilters++;
                    }
                }
                else if (defaultValue.IsMultiSelection)
                {
                    string defaultValueResult = string.Empty;
                    string itemResult = string.Empty;

                    // Count >= 0 holds for any non-null list, so names are taken whenever
                    // SelectedValues exists. Filters count as changed when the NamesSelector
                    // strings differ. For example, default "Yoga" against current "Yoga, Pilates"
                    // adds 1.
                    if (defaultValue.SelectedValues?.Count >= 0)
                        defaultValueResult = defaultValue.NamesSelector?.Invoke(defaultValue.SelectedValues);
                    if (item.SelectedValues?.Count >= 0)
                        itemResult = item.NamesSelector?.Invoke(item.SelectedValues);

                    if (defaultValueResult != itemResult)
                    {
                        AppliedFilters++;
                    }
                }
                else
                {
                    string defaultValueResult = string.Empty;
                    string itemResult = string.Empty;

                    // Single-choice filters compare NameSelector strings, and a null selection
                    // stays the empty string.
                    if (defaultValue.SelectedValue is not null)
                        defaultValueResult = defaultValue.NameSelector?.Invoke(defaultValue.SelectedValue);
                    if (item.SelectedValue is not null)
                        itemResult = item.NameSelector?.Invoke(item.SelectedValue);

                    if (defaultValueResult != itemResult)
                    {
                        AppliedFilters++;
                    }
                }
            }
        }


        #endregion
    }
}
