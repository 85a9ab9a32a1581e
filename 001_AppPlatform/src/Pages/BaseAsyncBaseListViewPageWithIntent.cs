/*
 * Builds a list page on the async content page: a CollectionView in a three-row grid, bound to
 * ItemsCollection, with an empty-state view, single or multiple selection, debounced search and an
 * optional star filter. SetupControls creates the controls, SetupUi adds the header and empty
 * view, and SetupLayout places them. OnIntentSet attaches the search handlers and Destroy detaches
 * them. After a load, OnPageLoaded calls SetItemSource, where a subclass assigns ItemsSource. That
 * assignment, and any later change to the collection, updates _nothingToShow and then
 * CheckEmptyState.
 */
using Brasalia.Core.Api;
using Xamarin.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Controls;
using App.Platform.CollectionItems;
using App.Platform.Controls.BottomToolbars;
using App.Platform.Effects;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform.Views;
using SelectionMode = Xamarin.Forms.SelectionMode;
using SearchBar = App.Platform.Controls.SearchBar;

namespace App.Platform.Pages
{
    /// <summary>
    /// Uses the plain RequestMessage as the request type.
    /// </summary>
    public class BaseAsyncBaseListViewPageWithIntent<TIntent, TViewItem> : BaseAsyncBaseListViewPageWithIntent<TIntent, TViewItem, RequestMessage> where TViewItem : CollectionViewCell
    {
    }

    public class BaseAsyncBaseListViewPageWithIntent<TIntent, TViewItem, TRequest>
        : BaseAsyncContentPageWithIntent<TIntent, TRequest>
        where TViewItem : CollectionViewCell
        where TRequest : Brasalia.Core.Api.RequestMessage
    {
        private ReorderedObservableCollection<object> _itemsCollection;
        private MasterTimer _searchTimer;
        /// <summary>
        /// This is written by the ItemsSource setter and the CollectionChanged handler, and read
        /// only by CheckEmptyState.
        /// </summary>
        private bool _nothingToShow;

        protected virtual bool IsGroupedCollection => false;
        public SearchBar SearchBar { get; private set; }
        protected virtual bool EnableStarButton => false;
        protected string[] ListCellBindings { get; set; }
        protected bool? ShowStarred { get; set; }

        /// <summary>
        /// Returns 3 on tablets and 2 on any other idiom.
        /// </summary>
        protected int CellsInRow
        {
            get
            {
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    return 3;
                }

                return 2;
            }
        }

        protected CollectionView CollectionList { get; private set; }
        protected Grid ListPageLayout { get; set; }
        protected BaseBottomToolbar BottomToolbar { get; set; }
        protected NothingToShowView NothingToShowView { get; set; }
        protected View EmptyView { get; set; }

        public ReorderedObservableCollection<object> ItemsCollection
        {
            get => _itemsCollection;
            // SetField raises the change notification that the ItemsSource binding in
            // SetupControls listens to.
            set => SetField(ref _itemsCollection, value);
        }

        protected IEnumerable ItemsSource
        {
            get => ItemsCollection;
            set
            {
                // The input is copied into a list once; null becomes an empty list.
                var items = value?.OfType<object>().ToList() ?? new List<object>();
                // A new collection is built when none exists yet or when the input has items.
                // Empty input with an existing collection clears it in place instead. Example: 5
                // items then an empty set clears the same instance, while 5 items then [a, b]
                // replaces the instance.
                if (ItemsSource == null || items.Any())
                {
                    ItemsCollection = new ReorderedObservableCollection<object>(items);
                    ItemsCollection.CollectionChanged += ItemsCollectionOnCollectionChanged;
                }
                else if (ItemsCollection.Count > 0)
                {
                    // Clear raises CollectionChanged, so the handler also recomputes the flag.
                    ItemsCollection.Clear();
                }
                
                _nothingToShow = !items.Any();
                
                CheckEmptyState();
            }
        }

        protected override void SetupUi()
        {
            base.SetupUi();
            
            SetupListViewHeader();
            SetupEmptyView();
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            NothingToShowView = Resolver.Resolve<NothingToShowView>();

            // Row 1 is the star row that stretches. The list, failure view and indicator share it.
            // Row 2 holds the optional bottom toolbar, and row 0 is not filled by this class.
            ListPageLayout = new Grid
            {
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = GridLength.Star},
                    new RowDefinition {Height = GridLength.Auto}
                }
            };
            ListPageLayout.SetStyleClass("ListPageLayout");

            SearchBar = new SearchBar {AutomationId = "search_bar"};

            CollectionList = new CollectionView
            {
                IsGrouped = false,
                SelectionMode = SelectionMode.Single,
                RemainingItemsThreshold = 0,
                ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems
            };

            // The template is set before the binding, so cells are created from it once items
            // arrive.
            SetupCollectionViewTemplate();
            
            CollectionList.SetBinding(ItemsView.ItemsSourceProperty, nameof(ItemsCollection));
            CollectionList.SelectionChanged += CollectionListOnSelectionChanged;
        }

        private void ItemsCollectionOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _nothingToShow = !ItemsCollection.Any();

            CheckEmptyState();
        }

        protected override void SetupLayout()
        {
            // These three views overlap in row 1, and the one added later draws on top.
            ListPageLayout.Children.Add(CollectionList, 0, 1);
            ListPageLayout.Children.Add(PageLoadFailedView, 0, 1);
            ListPageLayout.Children.Add(ActivityIndicator, 0, 1);
            
            if (BottomToolbar != null)
            {
                ListPageLayout.Children.Add(BottomToolbar, 0, 2);
            }

            Content = ListPageLayout;
        }

        protected override void SetupToolbar()
        {
            base.SetupToolbar();

            if (EnableStarButton)
            {
                // The button only exists when EnableStarButton is true.
                ToolbarStarButton = new Button {StyleClass = new[] {"ToolbarStarButton"}, VerticalOptions = LayoutOptions.CenterAndExpand};
                ToolbarStarButton.Command = new Command(x =>
                {
                    // This toggles between null and true and never yields false. Example: null
                    // becomes true (filled style), and tapping again gives null (plain style).
                    // Each toggle reloads the page.
                    ShowStarred = ShowStarred.HasValue ? (bool?)null : true;
                    
                    string style = ShowStarred.HasValue ? "ToolbarStarFilledButton" : "ToolbarStarButton";
                    ToolbarStarButton.SetStyleClass(style);
                    
                    ReloadContent();
                });
                ToolbarElements.Add(ToolbarStarButton);
            }
        }

        protected override void SetupBottomBar()
        {
        }

        protected virtual void SetupListViewHeader()
        {
        }

        /// <summary>
        /// viewItemType, when given, replaces TViewItem as the type resolved for each cell.
        /// </summary>
        protected virtual void SetupCollectionViewTemplate(System.Type viewItemType = null)
        {
            if (IsGroupedCollection)
            {
                // ListCellBindings is read each time a cell is created, not when the template is
                // built. A value set later therefore still reaches new cells.
                CollectionList.ItemTemplate = new TextHeaderTemplateSelector(
                    () => viewItemType != null
                        ? Resolver.Resolve(viewItemType)
                        : Resolver.Resolve<TViewItem>(),
                    () => ListCellBindings);
            }
            else
            {
                // Only resolved views that are CollectionViewCell get SetBindings; other views are
                // returned unbound. Selected cells get a grey background.
                CollectionList.ItemTemplate = new DataTemplate(() =>
                    {
                        var viewItem = viewItemType != null
                            ? Resolver.Resolve(viewItemType)
                            : Resolver.Resolve<TViewItem>();

                        if (viewItem is CollectionViewCell collectionViewCell)
                        {
                            collectionViewCell.SetBindings(ListCellBindings);
                        }

                        return viewItem;
                    }).WithSelectedBackgroundColor(Color.FromHex("#C0C0C0"));
            }
        }

        protected virtual void SetupEmptyView()
        {
            // The CollectionView shows this grid whenever its items source is empty.
            EmptyView = new Grid {Children = {NothingToShowView}};
            EmptyView.SetStyleClass("CollectionListEmptyView");
            CollectionList.EmptyView = EmptyView;
        }

        protected override void OnIntentSet()
        {
            BottomToolbar?.Update();

            // The handlers are attached here on each SetIntent and removed in Destroy.
            SearchBar.SearchButtonPressed += SearchBarOnSearchButtonPressed;
            SearchBar.Focused += SearchBarOnFocused;
            SearchBar.Unfocused += SearchBarOnUnfocused;
            SearchBar.TextChanged += SearchBarOnTextChanged;
        }

        protected override void OnPageLoading()
        {
            base.OnPageLoading();

            if (NothingToShowView != null)
            {
                // The empty message stays hidden while loading, until CheckEmptyState runs again.
                NothingToShowView.IsVisible = false;
            }
        }

        protected override void SetupFailedLayout()
        {
            // Null goes through the setter's empty path, so an existing collection is cleared and
            // the empty message is shown.
            ItemsSource = null;
        }

        protected virtual Task OnItemTapped(object item)
        {
            return Task.FromResult(false);
        }

        protected virtual void SearchTriggered()
        {
            ReloadContent();
        }

        protected virtual void OnSearchButtonPressed()
        {
            ReloadContent();
        }

        /// <summary>
        /// In Single mode the item is passed on and the selection is then reset to null. That lets
        /// the same item be tapped again; the reset's own event has no selection and is skipped by
        /// the Count check. In Multiple mode the one item whose state changed is passed on.
        /// Example: previous [A] and current [A, B] gives B; previous [A, B] and current [B] gives
        /// A.
        /// </summary>
        private async void CollectionListOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (((CollectionView)sender).SelectionMode)
            {
                case SelectionMode.Single:
                    if (e.CurrentSelection?.Count > 0)
                    {
                        await OnItemTapped(e.CurrentSelection?.FirstOrDefault());
                        
                        CollectionList.SelectedItem = null;
                    }
                    break;
                case SelectionMode.Multiple:
                    var previousSelection = e.PreviousSelection.ToList();
                    var currentSelection = e.CurrentSelection.ToList();

                    var deselected = previousSelection.Except(currentSelection);
                    var newlySelected = currentSelection.Except(previousSelection);
                    var itemToProceed = deselected.Concat(newlySelected).ToList().FirstOrDefault();
                    
                    await OnItemTapped(itemToProceed);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The activity indicator is always hidden here, whatever the flag. The empty message
        /// follows _nothingToShow.
        /// </summary>
        private void CheckEmptyState()
        {
            var nothingToShow = _nothingToShow;

            if (ActivityIndicator != null)
            {
                ActivityIndicator.IsVisible = false;
            }

            if (NothingToShowView != null)
            {
                NothingToShowView.IsVisible = nothingToShow;
            }
        }

        private void SearchBarOnSearchButtonPressed(object sender, System.EventArgs e)
        {
            OnSearchButtonPressed();
        }

        private void SearchBarOnFocused(object sender, FocusEventArgs e)
        {
            // Scrolling is disabled while the search box has focus. Unfocusing clears every effect
            // on the list, not only this one.
            CollectionList?.Effects.Add(new DisableScrollEffect());
        }

        private void SearchBarOnUnfocused(object sender, FocusEventArgs e)
        {
            CollectionList?.Effects.Clear();
        }

        private void SearchBarOnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Each text change disposes the pending timer before creating a new one, so timers do
            // not pile up during typing. The callback runs SearchTriggered on the main thread.
            _searchTimer?.Dispose();
            _searchTimer = new MasterTimer(t => Device.BeginInvokeOnMainThread(SearchTriggered), 800, -1);
        }
        
        public override void Destroy()
        {
            // These detach the handlers attached in OnIntentSet before the base cancels the token
            // sources.
            SearchBar.SearchButtonPressed -= SearchBarOnSearchButtonPressed;
            SearchBar.Focused -= SearchBarOnFocused;
            SearchBar.Unfocused -= SearchBarOnUnfocused;
            SearchBar.TextChanged -= SearchBarOnTextChanged;
            
            base.Destroy();
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            // This runs on the main thread through CoverPageException, so SetItemSource may touch
            // the UI.
            SetItemSource();
        }

        protected virtual void SetItemSource()
        {
        }
    }
}
