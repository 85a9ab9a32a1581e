/*
 * Base page that lays out its own three-row grid: a custom navigation bar in row 0, the page
 * content in row 1, and a tab bar or safe-area box in row 2. SetupPage must run before Content,
 * Title, ToolbarElements or AddView are used, because they use the grid and bar it creates; it
 * ends by calling the SetupUi hook. OnParentSet recomputes the bar icon and the bottom row each
 * time the page gets a parent. Callers await WaitForResult, and SetForResult, OnBack or the
 * hardware back button complete it, with a status of Done or None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Popups;
using App.Platform.Services.Navigation;
using App.Platform.Services.PreferenceService;
using App.Platform.Services.SettingsService;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Pages
{
  public class ContentPage : Xamarin.Forms.ContentPage
  {
    #region Public Fields

    /// <summary>
    /// Is swipe back allowed for this page
    /// </summary>
    public static readonly BindableProperty IsSwipeBackAllowedProperty = BindableProperty.Create("IsSwipeBackAllowed", typeof(bool),
      typeof(ContentPage), defaultValue: true, defaultBindingMode: BindingMode.OneWay, propertyChanged: null);

    #endregion

    #region Private Fields

    /// <summary>
    /// Holds the view the caller set, apart from base.Content, which holds the whole grid.
    /// </summary>
    private Xamarin.Forms.View _content;

    /// <summary>
    /// Animation of page
    /// </summary>
    public Action<Action> IOSAnimate = x => { };

    public Action IOSHideKeyboard = () => { };

    public float KeyboardHeight { get; set; }

    protected readonly INavigationService NavigationService;
    protected readonly IDialogService DialogService;
    protected readonly IBasePreferences BasePreferences;
    protected readonly IBookingManager RuntimeSettings;

    private Grid _mainGrid;
    private BrasaliaNavigationBar _navigationBar;
    private BrasaliaNavigationTabBar _navigationTabBar;

    /// <summary>
    /// Static, so one value is shared by every page instance.
    /// </summary>
    public static bool ShouldKeepScreenActive { get; set; }

    /// <summary>
    /// Page title
    /// </summary>
    public new string Title
    {
      get
      {
        // Read back from the navigation bar rather than from base.Title.
        return _navigationBar.Title;
      }

      set
      {
        // Setting base.Title first keeps the platform title in step, and the bar then shows the
        // same text.
        base.Title = value;
        _navigationBar.Title = base.Title;
      }
    }

    /// <summary>
    /// Is swipe back allowed for this page
    /// </summary>
    public bool IsSwipeBackAllowed
    {
      get { return (bool)GetValue(IsSwipeBackAllowedProperty); }
      set { SetValue(IsSwipeBackAllowedProperty, value); }
    }

    /// <summary>
    /// Set up tool bar
    /// </summary>
    public IList<View> ToolbarElements => _navigationBar.ToolbarElements;

    /// <summary>
    /// Contents
    /// </summary>
    public Xamarin.Forms.View Content
    {
      get
      {
        return _content;
      }

      set
      {
        _content = value;

        // Children are collected first and removed afterwards, because removing while enumerating
        // would invalidate the enumeration; popups added by AddView and any safe-area box are
        // removed too.
        var toRemove = new List<Xamarin.Forms.View>();
        foreach (var child in _mainGrid.Children)
        {
          if (child != _navigationBar && child != _navigationTabBar)
          {
            toRemove.Add(child);
          }
        }

        foreach (var child in toRemove)
        {
          _mainGrid.Children.Remove(child);
        }

        // RefreshView exists only if UsePullToRefresh was already true during SetupPage; content
        // that is not a ScrollView is wrapped in a new ScrollView styled RefreshScrollView.
        if (UsePullToRefresh)
        {
          if (_content is Xamarin.Forms.ScrollView)
          {
            RefreshView.Content = _content;
          }
          else
          {
            var scrollView = new Xamarin.Forms.ScrollView
            {
              Content = _content
            };
            scrollView.SetStyleClass("RefreshScrollView");
            RefreshView.Content = scrollView;
          }

          _mainGrid.Children.Add(RefreshView, 0, 1);
        }
        else
        {
          _mainGrid.Children.Add(_content, 0, 1);
        }

        // The grid is the same object on every set, so only its row-1 child changes.
        base.Content = _mainGrid;
      }
    }

    /// <summary>
    /// Base content
    /// </summary>
    public Xamarin.Forms.View BaseContent => base.Content;

    /// <summary>
    /// RefreshView for pull-to-refresh
    /// </summary>
    protected Xamarin.Forms.RefreshView RefreshView { get; set; }

    /// <summary>
    /// TaskCompletionSource returns result of that page
    /// </summary>
    protected TaskCompletionSource<object> ResultTcs { get; set; }

    /// <summary>
    /// Defaults come from GlobalConfig; subclasses override them, as StubPage does for the first
    /// two.
    /// </summary>
    protected virtual bool IsBottomTabBarEnabled => GlobalConfig.EnableTabsBar;
    protected virtual bool UseSafeAreaOnPage => GlobalConfig.UseSafeArea;
    protected virtual bool UsePullToRefresh => false;

    /// <summary>
    /// The icon OnParentSet passes to UpdateNavigationBar each time the page is re-parented.
    /// </summary>
    protected virtual NavigationBarLeftButton LeftButton => NavigationBarLeftButton.Back;

    /// <summary>
    /// Status reported by WaitForResult; it stays Done unless a back path sets None before the
    /// result is completed.
    /// </summary>
    PageStatusResult _pageStatusResult = PageStatusResult.Done;
    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public ContentPage()
    {
      // The page is its own binding context, so bindings resolve against its properties.
      BindingContext = this;

      NavigationService = Resolver.Resolve<INavigationService>();
      DialogService = Resolver.Resolve<IDialogService>();
      BasePreferences = Resolver.Resolve<IBasePreferences>();
      RuntimeSettings = Resolver.Resolve<IBookingManager>();

      // set empty back button title
      NavigationPage.SetBackButtonTitle(this, "");
      // The platform bar is hidden because the page draws its own bar in row 0.
      NavigationPage.SetHasNavigationBar(this, false);

      // Passes GetType(), so styles are loaded for the runtime subclass type.
      AddStyleDictionary();
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// Set up default pages elements
    /// </summary>
    public void SetupPage()
    {
      // Row 0 is 50 plus the top inset, e.g. a 44 inset gives 94; row 2 starts at 0 and
      // UpdateSafeArea sizes it later.
      var safeArea = Resolver.Resolve<App.Platform.Utils.IDevice>().SafeArea;

      _mainGrid = new Grid
      {
        RowSpacing = 0,
        RowDefinitions = new RowDefinitionCollection {
          new RowDefinition {Height = 50 + safeArea.Top },
          new RowDefinition {Height = GridLength.Star},
          new RowDefinition {Height = 0},
        },
      };

      // Bar taps route into the virtual OnBack, and the top padding keeps the bar's content below
      // the inset.
      _navigationBar = new BrasaliaNavigationBar(anim => OnBack(anim)) { Padding = new Thickness(0, safeArea.Top, 0, 0) };

      // A default BarColor leaves the bar's styled background unchanged.
      if (!NavigationService.BarColor.IsDefault)
      {
        _navigationBar.BackgroundColor = NavigationService.BarColor;
      }

      _mainGrid.Children.Add(_navigationBar);


      // The tab bar is only built here; UpdateSafeArea adds it to row 2 once the page has a
      // parent.
      if (IsBottomTabBarEnabled)
      {
        _navigationTabBar = new BrasaliaNavigationTabBar() { Padding = new Thickness(0, 0, 0, safeArea.Bottom) };
        _navigationTabBar.SetButtons();
      }

      if (UsePullToRefresh)
      {
        RefreshView = new Xamarin.Forms.RefreshView();
      }

      // Runs last, so overrides can assign Content and use both bars.
      SetupUi();
    }

    /// <summary>
    /// Occurs on Opening keyboard
    /// </summary>
    public virtual void OnKeyboardShown()
    {

    }

    /// <summary>
    /// Called from OnParentSet with LeftButton and from NavigationPage with an explicit button; it
    /// also applies the current BarColor again.
    /// </summary>
    public void UpdateNavigationBar(NavigationBarLeftButton leftButton)
    {
      _navigationBar.UpdateIcon(leftButton);

      if (!NavigationService.BarColor.IsDefault)
      {
        _navigationBar.BackgroundColor = NavigationService.BarColor;
      }
    }

    /// <summary>
    /// Called from SetupPage, used to setup UI
    /// </summary>
    protected virtual void SetupUi()
    {

    }
   
    /// <summary>
    /// Hides navigation bar of the page
    /// </summary>
    protected void HideNavigationBar()
    {
      // Row 0 and the bar's HeightRequest collapse together; OnBackButtonPressed checks
      // HeightRequest == 0 to treat the page as having no bar.
      _mainGrid.RowDefinitions.FirstOrDefault().Height = 0;
      _navigationBar.HeightRequest = 0;
    }

    public void HideTabsBar()
    {
      if (IsBottomTabBarEnabled)
      {
        // Only the row collapses; a later OnParentSet runs UpdateSafeArea, which sets row 2's
        // height again.
        _mainGrid.RowDefinitions.LastOrDefault().Height = 0;
      }
    }

    /// <summary>
    /// Updates NavigationBar Style to default or active styles
    /// </summary>
    /// <param name="isActive">true if navigation bar is active</param>
    public void UpdateNavigationBarStyle(bool isActive = false)
    {
      _navigationBar.UpdateStyle(isActive);
    }

    /// <summary>
    /// Updates state of the tab bar
    /// </summary>
    public void UpdateTabBar()
    {
      // Null-conditional because the tab bar exists only if IsBottomTabBarEnabled was true in
      // SetupPage.
      _navigationTabBar?.SelectTabIndex();
    }

    public void UpdateSafeArea()
    {
      var safeArea = Resolver.Resolve<App.Platform.Utils.IDevice>().SafeArea;
      if (IsBottomTabBarEnabled)
      {
        // E.g. a 34 bottom inset makes row 2 84 high: 50 for the tab bar plus the inset, which the
        // tab bar's bottom padding fills.
        _mainGrid.RowDefinitions[2].Height = 50 + safeArea.Bottom;
        // This runs from OnParentSet on every parent change, so the view is added to row 2 only
        // once.
        if (!_mainGrid.Children.Contains(_navigationTabBar))
        {
          _mainGrid.Children.Add(_navigationTabBar, 0, 2);
        }
      }
      else if (!IsBottomTabBarEnabled && UseSafeAreaOnPage)
      {
        // Without a tab bar, a styled box fills the bottom inset; if neither flag is set, row 2
        // stays at height 0.
        var boxView = new BoxView();
        boxView.SetStyleClass("SafeAreaBox");
        _mainGrid.RowDefinitions[2].Height = safeArea.Bottom;
        _mainGrid.Children.Add(boxView, 0, 2);
      }
        
    }

    /// <summary>
    /// Creates task and waits for result
    /// </summary>
    /// <typeparam name="TResult">Type of the result</typeparam>
    /// <returns>Result of the page</returns>
    public virtual async Task<PageResult<TResult>> WaitForResult<TResult>()
    {
      // A new source on each call, so SetForResult completes only the latest waiter.
      ResultTcs = new TaskCompletionSource<object>();
      var result = await ResultTcs.Task;

      var pageResult = new PageResult<TResult>
      {
        Status = _pageStatusResult
      };

      // A null result or one of another type leaves Value at default(TResult); after a back press,
      // for example, Status is None and Value is default.
      if (result is TResult typedResult)
      {
        pageResult.Value = typedResult;
      }
      
      return pageResult;
    }

    /// <summary>
    /// On back action
    /// </summary>
    protected virtual System.Threading.Tasks.Task OnBack(bool animation = true)
    {
      // None marks a cancelled page; SetForResult(null) with the default isPopBack pops the page,
      // then completes the waiter.
      _pageStatusResult = PageStatusResult.None;
      SetForResult(null);
      return Task.FromResult(false);
    }

    /// <summary>
    /// OnBack override
    /// </summary>
    /// <returns></returns>
    protected override bool OnBackButtonPressed()
    {
      // With the bar hidden, the press is reported as handled and nothing else happens.
      if (_navigationBar.HeightRequest == 0)
      {
        return true;
      }

      _pageStatusResult = PageStatusResult.None;
      // isPopBack is false, so this call does not pop; the rest is left to
      // NavigationService.OnBackButtonPressed, whose return value is passed back.
      SetForResult(null, false);
      return NavigationService.OnBackButtonPressed();
    }

    /// <summary>
    /// Sets task result if task has not been completed.
    /// If isPopBack is true page will be removed from the navigation stack/
    /// </summary>
    /// <param name="result"></param>
    /// <param name="isPopBack"></param>
    protected virtual void SetForResult(object result = null, bool isPopBack = true, bool forceReload = false)
    {
      // Once completed, the method returns before popping, so a second tap neither pops again nor
      // changes the result; with no waiter, the null check gives false and the page is still
      // popped.
      if (ResultTcs?.Task.IsCompleted ?? false)
      {
        return;
      }

      if (isPopBack)
      {
        // PopAsync is not awaited; the waiter is completed as soon as the pop starts.
        NavigationService.PopAsync(forceReload);
      }

      ResultTcs?.TrySetResult(result);
    }

    /// <summary>
    /// Adds view from ViewService as child to page
    /// </summary>
    /// <param name="view">View which shold be shown</param>
    /// <param name="style">Style, used to show popup</param>
    public void AddView(View view, PopupStyle style)
    {
      if (_mainGrid.RowDefinitions != null && _mainGrid.RowDefinitions.Count > 1)
      {
        var index = _mainGrid.RowDefinitions.Count;


        // Row spans: Center covers row 1 only; OverTabBar covers two rows; UnderNavigationBar
        // covers two with a tab bar and one without; any other style spans all 3 rows and is added
        // here.
        switch (style)
        {
          case PopupStyle.Center:
            index = 1;
            break;
          case PopupStyle.OverTabBar:
            index = 2;
            break;
          case PopupStyle.UnderNavigationBar:
            index = _navigationTabBar != null ? 2 : 1;
            break;
          default:
            _mainGrid.Children.Add(view);
            break;
        }

        Grid.SetRowSpan(view, index);
      }

      // SetupPage defines no columns, so this applies only if columns are added later.
      if (_mainGrid.ColumnDefinitions != null && _mainGrid.ColumnDefinitions.Count > 1)
      {
        Grid.SetColumnSpan(view, _mainGrid.ColumnDefinitions.Count);
      }

      // Negative margins cancel the grid's and the page's padding; e.g. a page padding of 10 gives
      // -10 on each side.
      view.Margin = new Thickness(
        left: -_mainGrid.Padding.Left - Padding.Left,
        top: -_mainGrid.Padding.Top - Padding.Top,
        right: -_mainGrid.Padding.Right - Padding.Right,
        bottom: -_mainGrid.Padding.Bottom - Padding.Bottom);

      // Center and UnderNavigationBar start at row 1, below the bar; OverTabBar is added without a
      // row, so it starts at the view's Grid.Row, which is 0 unless set.
      switch (style)
      {
        case PopupStyle.Center:
          _mainGrid.Children.Add(view, 0, 1);
          break;
        case PopupStyle.OverTabBar:
          _mainGrid.Children.Add(view);
          break;
        case PopupStyle.UnderNavigationBar:
          _mainGrid.Children.Add(view, 0, 1);
          break;
        default:
          // The first switch already added the default-style view, so the Contains check keeps it
          // from being added twice.
          if (!_mainGrid.Children.Contains(view))
          {
            _mainGrid.Children.Add(view);
          }
          break;
      }
    }
    #endregion

    #region Private Methods
    private void AddStyleDictionary()
    {
      Resolver.Resolve<Services.ResourceService.IStyleManager>().ApplyStylesFromEmbedded(Resources, GetType());
    }

    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
      // Equal values return false and raise no change notification.
      if (EqualityComparer<T>.Default.Equals(field, value))
        return false;

      field = value;
      OnPropertyChanged(propertyName);
      return true;
    }
    #endregion

    protected override void OnParentSet()
    {
      base.OnParentSet();

      // Runs on each parent change, recomputing the icon from LeftButton and the bottom row from
      // the current safe area.
      UpdateNavigationBar(LeftButton);
      UpdateSafeArea();
    }
  }
}
