/*
 * Builds the filter button of a bottom bar and the sections of the filter popup it opens. The
 * With* methods register creator functions that each build a fresh RollerEntryItem (a title, an
 * item list, selection handling and header and item layouts) whenever they are invoked. Build or
 * Update runs every creator and sorts the results by SortPosition. Tapping the bar resolves
 * FilterClassesPopup, hands it those entries plus the creators, and awaits the dialog. A Yes
 * result updates the applied-filter badge and raises Compleated. While the popup is open,
 * Update(object) forwards integer counts to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Controls.BottomToolbars;
using App.Platform.Effects;
using App.Platform.Ioc;
using App.Platform.Popups;
using App.Platform.Services.Navigation;
using App.Platform.Services.SettingsService;
using App.Platform.Utils;
using App.Platform.ViewModels.Base;
using Expandable;
using Member.Base.Popups;
using Member.Base.ViewModels.Views;
using Xamarin.Forms;

namespace Member.Base.Views.Filter
{
    /// <summary>
    /// Bar control that collects filter sections through chained With* calls and shows how many
    /// filters are applied. Build or Update must run before the first tap, because the popup is
    /// given the entries those methods produce.
    /// </summary>
    [Provides(typeof(FilterBottomToolbar))]
    public class FilterBottomToolbar : BaseBottomToolbar
    {
        #region Fields

        /// <summary>
        /// Shared by every trainer search bar this toolbar builds. Each text change disposes the
        /// previous timer before it creates a new one.
        /// </summary>
        protected MasterTimer SearchTimer;
        private ExtendedLabel _badge;
        private TintImage filterIcon;
        private Label filterName;

        /// <summary>
        /// Creators rather than built entries are kept so that each call to Build, Update or the
        /// popup gets new entries with the current selection state.
        /// </summary>
        protected readonly List<Func<RollerEntryItem>> EntryCreators = new List<Func<RollerEntryItem>>();
        private FilterClassesPopup _popup;
        /// <summary>
        /// Sorted snapshot of the entries produced by Build or Update; it is passed to the popup
        /// when the bar is tapped.
        /// </summary>
        private RollerEntryItem[] _defaultItems;

        protected readonly Localization Localization;

        public Action ChangedCallback { get; set; }

        public Action Compleated { get; set; }

        /// <summary>
        /// Cached location items shared by every location entry; they are created on the first
        /// WithLocations call only.
        /// </summary>
        private List<RollerEntryItemValueViewModel> _entryLocations;

        /// <summary>
        /// Set by the first Build so that later Build calls leave _defaultItems alone; Update
        /// rebuilds it regardless.
        /// </summary>
        private bool _init;

        #endregion

        public FilterBottomToolbar()
        {
            // Resolved before the labels are created, since the title text is read from it.
            Localization = Resolver.Resolve<Localization>();

            Effects.Add(new BorderEffect { HasShadow = true, BorderRadius = 20 });

            filterIcon = new TintImage();
            filterIcon.SetStyleClass("FilterBottomToolbarIcon");

            filterName = new Label { Text = Localization.FilterClassesPopup.ToolbarTitle };
            filterName.SetStyleClass("FilterBottomToolbarLabel");

            // Hidden until UpdateAppliedFilters gets a positive count.
            _badge = new ExtendedLabel
            {
                IsVisible = false
            };
            _badge.SetStyleClass("FilterBottomToolbarBadge");

            Children.Add(filterIcon);
            Children.Add(filterName);
            Children.Add(_badge);

            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new AsyncCommand(ClickedCommand),
            });
        }

        #region Adding filtration

        /// <summary>
        /// Each creator is invoked to build an entry just to read its SortPosition, and every
        /// creator whose entry matches is removed. The snapshot from ToArray lets the list be
        /// changed during the loop. Update then rebuilds the default entries without them.
        /// </summary>
        public void RemoveItemByPosition(int position)
        {
            foreach (var entryCreator in EntryCreators.Where(x => x().SortPosition == position).ToArray())
            {
                EntryCreators.Remove(entryCreator);
            }
            Update();
        }

        /// <summary>
        /// Returns the shared location list so the caller can keep working with the same view
        /// models the entry shows.
        /// </summary>
        public List<RollerEntryItemValueViewModel> WithLocations(Func<RollerEntryItem<RollerEntryItemValueViewModel>> entryItemGetter, bool isMultiSelection = false, Func<View> itemTemplate = null)
        {
            var bookingManager = Resolver.Resolve<IBookingManager>();

            if (_entryLocations == null)
            {
                // Names are upper-cased here and again by the name selector, so both the list and
                // the header show upper case.
                _entryLocations = bookingManager
                    .Locations
                    .Select(x => new RollerEntryItemValueViewModel(x)
                    {
                        Id = x.Id,
                        Name = x.Name.ToUpper()
                    }).ToList();
            }


            if (!isMultiSelection)
            {
                // In single selection, the null location goes first as a "no location" choice at
                // index 0.
                _entryLocations.Insert(0, new RollerEntryItemValueViewModel(bookingManager.NullLocation)
                {
                    Id = bookingManager.NullLocation.Id,
                    Name = bookingManager.NullLocation.Name.ToUpper()
                });

                WithSingleLocations(entryItemGetter);
            }
            else
            {
                // Multiple selection uses the generic multi-select section over the same list.
                WithValues(entryItemGetter, itemTemplate);
            }

            return _entryLocations;
        }

        /// <summary>
        /// Создает одинарные локации
        /// </summary>
        /// <param name="entryItemGetter"></param>
        /// <returns></returns>
        private FilterBottomToolbar WithSingleLocations(Func<RollerEntryItem<RollerEntryItemValueViewModel>> entryItemGetter)
        {
            EntryCreators.Add(() =>
            {
                var bookingManager = Resolver.Resolve<IBookingManager>();

                // A selection already on the entry is kept; only an entry without one takes the
                // current booking location.
                var entry = entryItemGetter.Invoke();
                if (entry.SelectedValue == null)
                {
                    // The predicate sets the flag as it scans, and FirstOrDefault stops at the
                    // first match, so items after the current location are not visited and keep
                    // their flags.
                    var selected = _entryLocations.FirstOrDefault(x =>
                    {
                        x.IsSelected = x.Model == bookingManager.Location;
                        return x.IsSelected;
                    });

                    entry.SelectedValue = selected;
                }

                entry.Title = Localization.FilterClassesPopup.Location;

                entry.SetItemsSource = _entryLocations;

                entry.SetNameSelector = v => v?.Name?.ToUpper();

                // An update action supplied by the getter is kept; otherwise choosing an item
                // writes its model back as the booking location.
                if (entry.UpdateAction == null)
                {
                    entry.SetUpadateAction = obj =>
                    {
                        bookingManager.Location = ViewModelHelper.GetModel<Brasalia.Core.Api.Models.Serialize.Location.Index>(obj.FirstOrDefault());
                    };
                }

                entry.ItemHeaderLayout = () => new FilterItemView(entry, ChangedCallback);

                // Single-choice items are stacked vertically and use the single-select tap
                // template, which collapses the expandable view after a choice.
                entry.ItemLayout = (itemView) =>
                {
                    var layout = new StackLayout();
                    BindableLayout.SetItemsSource(layout, entry.ItemsSource);
                    BindableLayout.SetItemTemplate(layout, GetTemplateForSingle(entry, itemView));
                    return layout;
                };

                return entry;

            });

            return this;
        }

        public FilterBottomToolbar WithLinkedClients(int position)
        {
            var bookingManager = Resolver.Resolve<IBookingManager>();

            // The client view models are built once per call and shared by every entry this
            // creator builds; each rebuild sets their selection flags again.
            List<RollerEntryItemValueViewModel> clientEntries = bookingManager.LinkedClients
                .Select(x => new RollerEntryItemValueViewModel(x)
                {
                    Id = x.Id,
                    Name = x.Name.ToUpper()
                }).ToList();

            EntryCreators.Add(() =>
            {
                // Every client's flag is set to whether it is the current linked client, so a
                // client selected before it is neither returned nor shown as selected.
                clientEntries.ForEach(x => x.IsSelected = x.Model == bookingManager.LinkedClient);
                var selected = clientEntries.FirstOrDefault(x => x.IsSelected);

                // SortPosition is the value RemoveItemByPosition later matches against.
                var entry = new RollerEntryItem<RollerEntryItemValueViewModel>
                {
                    Title = Localization.FilterClassesPopup.LinkedClients,
                    SortPosition = position,
                    SelectedValue = selected
                };

                entry.SetItemsSource = clientEntries;
                entry.SetNameSelector = v => v?.Name?.ToUpper();
                // The first selected object is mapped back to its client model and becomes the
                // booking manager's linked client.
                entry.SetUpadateAction = obj =>
                {
                    bookingManager.LinkedClient = ViewModelHelper.GetModel<Brasalia.Core.Api.Models.Serialize.Client.Index>(obj.FirstOrDefault());
                };

                entry.ItemHeaderLayout = () => new FilterItemView(entry, ChangedCallback);

                entry.ItemLayout = (itemView) =>
                {
                    var layout = new StackLayout();
                    BindableLayout.SetItemsSource(layout, entry.ItemsSource);
                    BindableLayout.SetItemTemplate(layout, GetTemplateForSingle(entry, itemView));
                    return layout;
                };

                return entry;
            });

            return this;
        }

        public virtual FilterBottomToolbar WithFavourite(Func<RollerEntryItem> entryItemGetter)
		{
            // Favourites is a yes/no section; IsBoolValue marks the entry that way and only the
            // header view is attached.
            EntryCreators.Add(() =>
			{
				var entry = entryItemGetter.Invoke();

				entry.ItemHeaderLayout = () => new FilterItemView(entry, ChangedCallback);
                entry.Title = Localization.FilterClassesPopup.Favourites;
                entry.IsBoolValue = true;
				return entry;
			});

			return this;
		}

		/// <summary>
		/// Generic multi-select section. Items wrap in a FlexLayout and each tap toggles the item's
		/// IsSelected flag.
		/// </summary>
		public virtual FilterBottomToolbar WithValues<T>(Func<RollerEntryItem<T>> entryItemGetter, Func<View> itemTemplate = null) where T : class
        {
            EntryCreators.Add(() =>
            {
                var entry = entryItemGetter.Invoke();

                // The default template is stored into the captured parameter, so later rebuilds
                // reuse it.
                if (itemTemplate == null)
                {
                    itemTemplate = () => GetMultipleFilterItemView();
                }

                // The header shows the selected names joined by OnNamesSelector.
                entry.SetNamesSelector = OnNamesSelector;
                entry.IsMultiSelection = true;


                entry.ItemHeaderLayout = () => new FilterItemView(entry, ChangedCallback);
                entry.ItemLayout = (rootView) =>
                {
                    FlexLayout flexLayout = new FlexLayout { Wrap = FlexWrap.Wrap, AlignItems = FlexAlignItems.Start };
                    // Centred layout options centre the wrapped items along each line.
                    if (entry.LayoutOptions?.Alignment == LayoutAlignment.Center)
                    {
                        flexLayout.JustifyContent = FlexJustify.Center;
                    }

                    BindableLayout.SetItemsSource(flexLayout, entry.ItemsSource);

                    BindableLayout.SetItemTemplate(flexLayout, new DataTemplate(() =>
                    {
                        var itemView = itemTemplate?.Invoke();

                        var gesture = new TapGestureRecognizer
                        {
                            Command = new Command<RollerEntryItemValueViewModel>(o =>
                                                                                {
                                                                                    o.IsSelected = !o.IsSelected;
                                                                                    if (rootView is ExpandableView)
                                                                                    {
                                                                                        entry.OnChangeSelectedValues(o);
                                                                                        entry.UpdateAction?.Invoke(entry.SelectedValues);
                                                                                        entry.HeaderLayoutUpdateRequested?.Invoke();
                                                                                    }
                                                                                    ChangedCallback?.Invoke();
                                                                                }),
                        };
                        // Binding the command parameter to "." passes the item's own view model to
                        // the tap command.
                        gesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                        itemView .GestureRecognizers.Add(gesture);
                        return itemView;
                    }));

                    return flexLayout;
                };

                return entry;
            });

            return this;
        }

		/// <summary>
		/// Trainer section with a search box. Matching trainers come from itemSource and are shown
		/// as multi-select items under the header.
		/// </summary>
		public virtual FilterBottomToolbar WithTrainers(Func<RollerEntryItem<RollerEntryItemValueViewModel>> entryItemGetter, Func<string, Task<List<RollerEntryItemValueViewModel>>> itemSource)
        {
            EntryCreators.Add(() =>
            {
                var entry = entryItemGetter.Invoke();

                // SortPosition 0 places this section ahead of entries with higher positions once
                // the entries are sorted.
                entry.SortPosition = 0;
                entry.Title = Localization.FilterClassesPopup.Trainer;
                entry.IsMultiSelection = true;
                entry.SetNamesSelector = OnNamesSelector;

                entry.ItemHeaderLayout = () =>
                {
                    Label rightText = new Label();
                    rightText.SetStyleClass("RightText");
                    rightText.AddStyleClass("RightTextWhite");

                    BoxView indicator = new BoxView();
                    indicator.SetStyleClass("Indicator");
                    indicator.AddStyleClass("IndicatorWhite");

                    Grid grid = new Grid();
                    grid.SetStyleClass("ItemHeaderLayoutTrainer");

                    Label leftText = new Label
                    {
                        Text = entry.Title,
                    };
                    leftText.SetStyleClass("LeftText");
                    leftText.AddStyleClass("ItemHeaderLayoutTrainerTitle");

                    var searchBar = new App.Platform.Controls.SearchBar
                    {
                        Placeholder = Localization.FilterClassesPopup.TrainerPlaceholder,
                    };

                    var flexLayout = new FlexLayout { Wrap = FlexWrap.Wrap, AlignItems = FlexAlignItems.Start };
                    if (entry.LayoutOptions?.Alignment == LayoutAlignment.Center)
                    {
                        flexLayout.JustifyContent = FlexJustify.Center;
                    }

                    // Text handling when the timer fires: blank or whitespace text empties the
                    // list, and text longer than two characters queries itemSource. One or two
                    // characters, such as "ab", leave the previous results in place, while "abc"
                    // starts a query.
                    searchBar.TextChanged += (sender, args) =>
                    {
                        SearchTimer?.Dispose();
                        SearchTimer = new MasterTimer(async (t) =>
                        {
                            if (string.IsNullOrWhiteSpace(args.NewTextValue))
                            {
                                entry.SetItemsSource = new List<RollerEntryItemValueViewModel>();
                            }
                            else if (args.NewTextValue.Length > 2)
                            {
                                entry.SetItemsSource = await itemSource.Invoke(args.NewTextValue);
                            }

                            // The layout is bound again on the main thread because the entry's
                            // items list was replaced after the layout was bound to the earlier
                            // one.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                BindableLayout.SetItemsSource(flexLayout, entry.ItemsSource);
                            });
                        }, 300, -1);
                    };

                    // Cancelling clears both the results and the chosen trainers, then pushes the
                    // empty selection to the update action, the header and ChangedCallback.
                    searchBar.CancelCommand = new Command(() =>
                    {
                        entry.SetItemsSource = new List<RollerEntryItemValueViewModel>();
                        entry.SelectedValues.Clear();

                        entry.UpdateAction?.Invoke(entry.SelectedValues);
                        entry.HeaderLayoutUpdateRequested?.Invoke();
                        ChangedCallback?.Invoke();
                    });

                    BindableLayout.SetItemsSource(flexLayout, entry.ItemsSource);

                    BindableLayout.SetItemTemplate(flexLayout, new DataTemplate(() =>
                    {
                        var itemView = GetMultipleFilterItemView();
                        var gesture = new TapGestureRecognizer
                        {
                            Command = new Command<RollerEntryItemValueViewModel>(o =>
                                                                                 {

                                                                                     o.IsSelected = !o.IsSelected;
                                                                                     entry.OnChangeSelectedValues(o);

                                                                                     entry.UpdateAction?.Invoke(entry.SelectedValues);
                                                                                     entry.HeaderLayoutUpdateRequested?.Invoke();
                                                                                     ChangedCallback?.Invoke();
                                                                                 }),
                        };
                        gesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                        itemView.GestureRecognizers.Add(gesture);

                        return itemView;
                    }));

                    // Row 0 holds the title on the left, with the selected names and the indicator
                    // sharing column 1. The search bar in row 1 and the results in row 2 each span
                    // both columns.
                    grid.Children.Add(leftText);
                    grid.Children.Add(rightText, 1, 0);
                    grid.Children.Add(indicator, 1, 0);
                    grid.Children.Add(searchBar, 0, 1);
                    grid.Children.Add(flexLayout, 0, 2);
                    Grid.SetColumnSpan(searchBar, 2);
                    Grid.SetColumnSpan(flexLayout, 2);
                    // A handler is added every time this header layout is built. The check passes
                    // whenever SelectedValues is not null, and the indicator shows only when at
                    // least one name is selected.
                    entry.HeaderLayoutUpdateRequested += () =>
                    {
                        string nameSelected = string.Empty;

                        if (entry.SelectedValues?.Count >= 0)
                        {
                            nameSelected = entry.NamesSelector?.Invoke(entry.SelectedValues);
                        }

                        rightText.Text = nameSelected;

                        indicator.IsVisible = !string.IsNullOrEmpty(nameSelected);
                    };
                    // Invoked at once so a new header reflects a selection that already exists.
                    entry.HeaderLayoutUpdateRequested?.Invoke();

                    return grid;
                };
                return entry;
            });

            return this;
		}

        /// <summary>
        /// Single-choice item template: a label bound to Name that, inside an ExpandableView, swaps
        /// the selection and collapses the view.
        /// </summary>
        protected DataTemplate GetTemplateForSingle(RollerEntryItem entry, View itemView)
        {
            return new DataTemplate(() =>
            {
                var gesture = new TapGestureRecognizer
                {
                    Command = new Command((o) =>
                    {
                        if (itemView is ExpandableView view)
                        {
                            // The previous selection's flag is toggled off and the tapped item's
                            // flag is toggled on. For example, with A selected, tapping B leaves A
                            // false and B true; tapping A again toggles it twice, so it stays
                            // true.
                            if (entry.SelectedValue is RollerEntryItemValueViewModel entryItem)
                            {
                                entryItem.IsSelected = !entryItem.IsSelected;
                            }

                            if (o is RollerEntryItemValueViewModel selectedValue)
                            {
                                selectedValue.IsSelected = !selectedValue.IsSelected;
                            }

                            view.IsExpanded = false;


                            entry.SelectedValue = o;
                            // The update action always receives a one-element list, matching the
                            // multi-select signature.
                            entry.UpdateAction?.Invoke(new List<object> { entry.SelectedValue });
                            entry.HeaderLayoutUpdateRequested?.Invoke();
                        }

                        ChangedCallback?.Invoke();
                    }),

                };
                gesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                ExtendedLabel lab = new ExtendedLabel();
                lab.SetStyleClass("WithValuesItemView");
                lab.SetBinding(ExtendedLabel.TextProperty, "Name");
                lab.GestureRecognizers.Add(gesture);

                return lab;
            });
        }

        /// <summary>
        /// Every object must be a RollerEntryItemValueViewModel, otherwise Cast throws when the
        /// sequence is read. Names ["YOGA", "SPIN"] give "YOGA, SPIN", and an empty list gives an
        /// empty string.
        /// </summary>
        protected string OnNamesSelector(List<object> objects)
        {
            IEnumerable<string> selectedNames = objects.Cast<RollerEntryItemValueViewModel>().Select(x => x.Name);

            if (!selectedNames.Any())
            {
                return string.Empty;
            }
            return string.Join(", ", selectedNames);
        }

        /// <summary>
        /// Label and arrow are added without a row or column, so they share one grid cell.
        /// </summary>
        private View GetMultipleFilterItemView(string styleClass = "WithValuesItemView")
        {
            var grid = new Grid();

            ExtendedLabel lab = new ExtendedLabel();
            lab.SetStyleClass(styleClass);
            lab.SetBinding(ExtendedLabel.TextProperty, "Name");

            Image arrow = new Image();
            arrow.SetStyleClass("WithValuesItemViewArrow");

            grid.Children.Add(lab);
            grid.Children.Add(arrow);

            // A relative basis of 0.9 makes each item take 90% of the flex line's width.
            FlexLayout.SetBasis(grid, new FlexBasis(0.9f, true));

            return grid;
        }
        #endregion

        #region BaseBottomToolbar

        /// <summary>
        /// Entries are built only on the first call; later changes need Update.
        /// </summary>
        public void Build()
        {
            if (!_init)
            {
                _init = true;
                _defaultItems = EntryCreators.Select(i => i()).OrderBy(i => i.SortPosition).ToArray();
            }
        }

        /// <summary>
        /// Runs every creator again, so each entry picks up the current selections and the current
        /// list of creators.
        /// </summary>
        public override void Update()
        {
            _defaultItems = EntryCreators.Select(i => i()).OrderBy(i => i.SortPosition).ToArray();
        }

        private async Task ClickedCommand()
        {
            // A popup is resolved on each tap, and _popup stays set only while the dialog is
            // awaited.
            _popup = Resolver.Resolve<FilterClassesPopup>();

            // Routes section changes to the popup's FilterChanged while it is open: subscribed once, ahead of the
            // page's reload, so the popup is loading before the new count can arrive.
            ChangedCallback = OnPopupFilterChanged + (ChangedCallback - OnPopupFilterChanged);

            // The popup gets the sorted default entries for its layout and the creators so it can
            // rebuild sections itself.
            _popup.SetupLayout(ChangedCallback, _defaultItems);
            _popup.Update(EntryCreators);

            PopupResult popupResult = await Resolver.Resolve<IDialogService>().PushPopup(_popup);
            if (popupResult == PopupResult.Yes)
            {
                // Only a Yes result applies the popup's filter count and raises Compleated; any
                // other result just closes.
                UpdateAppliedFilters(_popup.AppliedFilters);
                Compleated?.Invoke();
            }
            // Cleared after closing so Update(object) and OnPopupFilterChanged stop reaching this
            // popup.
            _popup = null;
        }

        private void OnPopupFilterChanged() => _popup?.FilterChanged?.Invoke();

        /// <summary>
        /// Only integer payloads that arrive while a popup is open are forwarded, as the result
        /// count; anything else is ignored.
        /// </summary>
        public override void Update(object obj)
        {
            if (_popup != null && obj is int count)
            {
                _popup.Update(count);
            }
        }

        /// <summary>
        /// A count of 3 sets the badge to "3", shows it and adds the black style classes. A count
        /// of 0 or less still sets the text but hides the badge and removes those classes.
        /// </summary>
        private void UpdateAppliedFilters(int count)
        {
            _badge.Text = count.ToString();

            if (count > 0)
            {
                _badge.IsVisible = true;
                filterIcon.AddStyleClass("FilterBottomToolbarIconBlack");
                filterName.AddStyleClass("FilterBottomToolbarLabelBlack");
            }
            else
            {
                _badge.IsVisible = false;
                filterIcon.DeleteStyleClass("FilterBottomToolbarIconBlack");
                filterName.DeleteStyleClass("FilterBottomToolbarLabelBlack");
            }
        }

        #endregion
    }
}
