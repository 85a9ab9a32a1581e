/*
 * Declares navigation over Xamarin.Forms pages. It covers tab state, bar colour, the top page and
 * the main INavigation, pops that report success as a bool, and modal push and pop. Generic push,
 * set-root, switch and detail-page calls are keyed by a page type. ContentPage here is the
 * platform's own page type through the alias, not the Xamarin.Forms one. TIntent overloads pass a
 * typed parameter, and Action<TPage> overloads take the page as their argument.
 */
using System;
using System.Threading.Tasks;
using App.Platform.Models;
using Xamarin.Forms;
using ContentPage = App.Platform.Pages.ContentPage;

namespace App.Platform.Services.Navigation
{
    /// <summary>
    /// Aliases share values: None is 0, NavigationPage and PushOnReplace are both 1, and FlyoutPage
    /// and MasterDetail are both 2. A switch therefore cannot list an alias and its target as
    /// separate cases.
    /// </summary>
    public enum RootNavigationType
    {
        None,
        NavigationPage,
        FlyoutPage,
        MasterDetail = FlyoutPage,
        PushOnReplace = NavigationPage
    }

    public interface INavigationService
    {
        TabItemModel[] Tabs { get; set; }

        /// <summary>
        /// A plain int; the declaration puts no range on it.
        /// </summary>
        int CurrentTabIndex { get; set; }

        Color BarColor { get; set; }

        Page TopPage { get; }

        INavigation MainNavigation { get; }

        Task InitializeAsync();

        void InitializeBottomTabs();

        bool OnBackButtonPressed();

        /// <summary>
        /// forceReload defaults to false and animated to true, and the same defaults apply to every
        /// pop overload.
        /// </summary>
        Task<bool> PopToRootAsync(bool forceReload = false, bool animated = true);

        Task<bool> PopAsync(bool forceReload = false, bool animated = true);

        /// <summary>
        /// Picks the target with a Func&lt;Page, bool&gt; predicate rather than a page type.
        /// </summary>
        Task<bool> PopToAsync(Func<Page, bool> callback, bool forceReload = false, bool animated = true);

        Task PopModalAsync(bool animated = true);

        /// <summary>
        /// Takes an existing page of any Xamarin.Forms Page type. The next overload builds one of
        /// the platform ContentPage type and returns it.
        /// </summary>
        Task PushModalAsync<TPage>(TPage page, bool animated = true) where TPage : Page;

        Task<TPage> PushModalAsync<TIntent, TPage>(TIntent parameter = default, bool animated = true) where TPage : ContentPage;

        Task<TPage> NavigateToAsync<TPage>(bool animated = true) where TPage : ContentPage;

        Task<TPage> NavigateToAsync<TPage>(Action<TPage> lambda, bool animated = true) where TPage : ContentPage;

        Task<TPage> NavigateToAsync<TIntent, TPage>(Action<TPage> lambda = null, TIntent parameter = default, bool animated = true) where TPage : ContentPage;

        /// <summary>
        /// A lone parameter argument binds here, not to the overload above, unless TIntent is
        /// itself an Action&lt;TPage&gt;.
        /// </summary>
        Task<TPage> NavigateToAsync<TIntent, TPage>(TIntent parameter = default, bool animated = true) where TPage : ContentPage;

        Task<TPage> SetRootAsync<TPage>(Action<TPage> lambda = null, object parameter = null, RootNavigationType type = RootNavigationType.None) where TPage : ContentPage;

        /// <summary>
        /// Takes a runtime Type beside the TPage type argument. type defaults to
        /// RootNavigationType.None.
        /// </summary>
        Task<TPage> SetRootAsync<TPage>(Type pageType, Action<TPage> lambda = null, object parameter = null, RootNavigationType type = RootNavigationType.None) where TPage : ContentPage;

        Task<TPage> SwitchToAsync<TPage>(Action<TPage> lambda = null) where TPage : ContentPage;

        Task<TPage> SwitchToAsync<TIntent, TPage>(TIntent parameter) where TPage : ContentPage;

        Task<TPage> SwitchToAsync<TIntent, TPage>(Action<TPage> lambda, TIntent parameter) where TPage : ContentPage;

        /// <summary>
        /// The SetDetailPage overloads return void, so unlike the navigation calls above there is
        /// no Task for callers to await.
        /// </summary>
        void SetDetailPage<TPage>() where TPage : ContentPage;

        void SetDetailPage<TPage>(Action<TPage> callback) where TPage : ContentPage;

        void SetDetailPage<TPage>(Type pageType, Action<TPage> callback) where TPage : ContentPage;

        void SetDetailPage<TIntent, TPage>() where TPage : ContentPage;

        void SetDetailPage<TIntent, TPage>(TIntent parameter) where TPage : ContentPage;

        void SetDetailPage<TIntent, TPage>(Action<TPage> callback, TIntent parameter) where TPage : ContentPage;

        void SetDetailPage<TIntent, TPage>(Type pageType, Action<TPage> callback, TIntent parameter) where TPage : ContentPage;
    }
}
