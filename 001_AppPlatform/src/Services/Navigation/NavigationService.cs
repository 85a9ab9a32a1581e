/*
 * Wraps Xamarin.Forms navigation for the app. It finds the active NavigationPage, which is either
 * a FlyoutPage root's Detail or the root itself, resolves pages from the container, and pushes,
 * pops, replaces or re-roots them. Page creation in CreatePage resolves the type, runs SetupPage,
 * applies an optional configuring lambda and hands an intent to IAsyncPage pages, in that order.
 * Pages removed by a pop, a switch or a detail replacement get Destroy called if they implement
 * IAsyncPage. Without a NavigationPage, NavigateTo sets a new NavigationPage as the main page,
 * while InternalPopToAsync returns false.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Providers;
using App.Platform.Models;
using App.Platform.Utils;
using App.Platform.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Application = Xamarin.Forms.Application;
using Color = Xamarin.Forms.Color;
using ContentPage = App.Platform.Pages.ContentPage;
using NavigationPage = App.Platform.Pages.NavigationPage;
using Page = Xamarin.Forms.Page;

namespace App.Platform.Services.Navigation
{
	public class NavigationService : INavigationService
	{
		public Color BarColor { get; set; }

		/// <summary>
		/// Falls back to the main page itself when there is no NavigationPage or it has no current
		/// page.
		/// </summary>
		public Page TopPage => NavigationPage?.CurrentPage ?? Application.Current.MainPage;

		public INavigation MainNavigation => NavigationPage?.Navigation;
		/// <summary>
		/// A FlyoutPage root's Detail is cast directly to this app's NavigationPage; any other root
		/// yields null unless it is a NavigationPage itself.
		/// </summary>
		private NavigationPage NavigationPage
		{
			get
			{
				switch (Application.Current.MainPage)
				{
					case FlyoutPage flyoutPage:
						return (NavigationPage) flyoutPage.Detail;

					default:
						return Application.Current.MainPage as NavigationPage;
				}
			}
		}

		public virtual Task InitializeAsync()
			=> Task.FromResult(false);

		public virtual void InitializeBottomTabs()
		{
		}

		/// <summary>
		/// Lets an open dialog consume the back press first. Otherwise it starts a pop of one page,
		/// or of the top modal, without awaiting it, and reports the press as handled either way.
		/// </summary>
		public virtual bool OnBackButtonPressed()
		{
			if (Resolver.Resolve<IDialogService>().OnBackButtonPressed())
				return true;

			PopAsync();

			return true;
		}

		public Task<bool> PopToRootAsync(
			bool forceReload = false,
			bool animated = true)
			=> InternalPopToAsync(toRoot: true, forceReload: forceReload, animated: animated);

		public Task<bool> PopAsync(
			bool forceReload = false,
			bool animated = true)
			=> InternalPopToAsync(forceReload: forceReload, animated: animated);

		public Task<bool> PopToAsync(
			Func<Page, bool> callback,
			bool forceReload = false,
			bool animated = true)
			=> InternalPopToAsync(callback, forceReload: forceReload, animated: animated);

		public async Task PushModalAsync<TPage>(TPage page, bool animated = true) where TPage : Page
		{
			// A caller-supplied page gets the tab bar hidden and a null intent, but SetupPage is
			// not called here.
			if (page is ContentPage contentPage)
				contentPage.HideTabsBar();

			if (page is IAsyncPage iAsyncPage)
				iAsyncPage.SetIntent(null);
		
			await MainNavigation.PushModalAsync(page, animated);
		}

		/// <summary>
		/// Resolves TPage directly rather than a pageType, hides the tab bar and sets the intent;
		/// no configuring lambda is involved.
		/// </summary>
		public async Task<TPage> PushModalAsync<TIntent, TPage>(TIntent parameter = default, bool animated = true) where TPage : ContentPage
		{
			var page = Resolver.Resolve<TPage>();
			page.SetupPage();
			page.HideTabsBar();

			if (page is IAsyncPage iAsyncPage)
				iAsyncPage.SetIntent(parameter);

			await MainNavigation.PushModalAsync(page, animated);

			return page;
		}

		public async Task PopModalAsync(bool animated = true)
		{
			// An empty modal stack returns quietly. The top modal is captured before popping so it
			// can be destroyed after it leaves the stack.
			if (MainNavigation.ModalStack.Count <= 0)
				return;

			var poppedPage = MainNavigation.ModalStack.LastOrDefault();

			await MainNavigation.PopModalAsync(animated);

			if (poppedPage is IAsyncPage asyncPage)
				asyncPage.Destroy();
		}

		public Task<TPage> NavigateToAsync<TPage>(bool animated = true) where TPage : ContentPage
			=> InternalNavigateToAsync<EmptyIntent, TPage>(typeof(TPage), null, null, animated);

		public Task<TPage> NavigateToAsync<TPage>(Action<TPage> lambda, bool animated = true) where TPage : ContentPage
			=> InternalNavigateToAsync<EmptyIntent, TPage>(typeof(TPage), lambda, null, animated);

		public Task<TPage> NavigateToAsync<TIntent, TPage>(Action<TPage> lambda = null, TIntent parameter = default, bool animated = true) where TPage : ContentPage
			=> InternalNavigateToAsync<TIntent, TPage>(typeof(TPage), lambda, parameter, animated);

		public Task<TPage> NavigateToAsync<TIntent, TPage>(TIntent parameter = default, bool animated = true) where TPage : ContentPage
			=> InternalNavigateToAsync<TIntent, TPage>(typeof(TPage), null, parameter, animated);

		public Task<TPage> SetRootAsync<TPage>(
			Action<TPage> lambda = null,
			object parameter = null,
			RootNavigationType type = RootNavigationType.None) where TPage : ContentPage
			=> SetRootAsync(typeof(TPage), lambda, parameter, type);

		/// <summary>
		/// Replaces the whole main page. None uses the page itself, NavigationPage wraps it with no
		/// left button, and FlyoutPage puts it in a menu-button NavigationPage beside GetMenuPage's
		/// flyout and listens for IsPresented changes to restyle the bar. The parameter is passed
		/// as an object intent, and pages of the previous root are not destroyed.
		/// </summary>
		public Task<TPage> SetRootAsync<TPage>(
			Type pageType,
			Action<TPage> lambda = null,
			object parameter = null,
			RootNavigationType type = RootNavigationType.None) where TPage : ContentPage
		{
			var page = CreatePage<object, TPage>(pageType, lambda, parameter);

			Page newMainPage;

			switch (type)
			{
				case RootNavigationType.NavigationPage:
					newMainPage = new NavigationPage(page, NavigationBarLeftButton.None);
					break;
				case RootNavigationType.FlyoutPage:
					newMainPage = new FlyoutPage
					{
						Flyout = GetMenuPage(),
						Detail = new NavigationPage(page, NavigationBarLeftButton.Menu)
					};

					((FlyoutPage) newMainPage).PropertyChanged += MasterPageOnPropertyChanged;
					break;
				default:
					newMainPage = page;
					break;
			}

			InternalSetMainPage(newMainPage);

			return Task.FromResult(page);
		}

		public Task<TPage> SwitchToAsync<TPage>(Action<TPage> lambda) where TPage : ContentPage
			=> SwitchToAsync<EmptyIntent, TPage>(lambda, null);

		public Task<TPage> SwitchToAsync<TIntent, TPage>(TIntent parameter) where TPage : ContentPage
			=> SwitchToAsync<TIntent, TPage>(null, parameter);

		public async Task<TPage> SwitchToAsync<TIntent, TPage>(Action<TPage> lambda, TIntent parameter) where TPage : ContentPage
		{
			var page = CreatePage<TIntent, TPage>(typeof(TPage), lambda, parameter);

			// The top page is swapped in place by inserting the new page beneath it and then
			// removing it, so no push or pop animation plays. The replaced page is destroyed
			// afterwards. With no navigation stack, the page is created but never shown.
			if (MainNavigation != null)
			{
				var lastPage = MainNavigation?.NavigationStack.Last();

				if (lastPage != null)
				{
					MainNavigation.InsertPageBefore(page, lastPage);

					MainNavigation.RemovePage(lastPage);
				}
				else
					// ReSharper disable once PossibleNullReferenceException
					await MainNavigation?.PushWithActionAsync(page, false);

				if (lastPage is IAsyncPage asyncPage)
					asyncPage.Destroy();
			}

			return page;
		}

		public void SetDetailPage<TIntent, TPage>() where TPage : ContentPage
			=> SetDetailPage<TIntent, TPage>(typeof(TPage), null, default);

		public void SetDetailPage<TIntent, TPage>(TIntent parameter) where TPage : ContentPage
			=> SetDetailPage<TIntent, TPage>(typeof(TPage), null, parameter);

		public void SetDetailPage<TPage>() where TPage : ContentPage
			=> SetDetailPage<EmptyIntent, TPage>(typeof(TPage), null, null);

		public void SetDetailPage<TPage>(Action<TPage> callback) where TPage : ContentPage
			=> SetDetailPage<EmptyIntent, TPage>(typeof(TPage), callback, null);

		public void SetDetailPage<TPage>(Type pageType, Action<TPage> callback) where TPage : ContentPage
			=> SetDetailPage<EmptyIntent, TPage>(pageType, callback, null);

		public void SetDetailPage<TIntent, TPage>(Action<TPage> callback, TIntent parameter) where TPage : ContentPage
		{
			SetDetailPage(typeof(TPage), callback, parameter);
		}

		public void SetDetailPage<TIntent, TPage>(Type pageType, Action<TPage> callback, TIntent parameter) where TPage : ContentPage
		{
			// Resets BarColor to its default before the new detail page is built.
			BarColor = default;
			var page = CreatePage(pageType, callback, parameter);

			// Only a FlyoutPage root gets its detail replaced. Every page in the old detail stack
			// is destroyed, the menu closes, and the page's type name goes to analytics and debug
			// logging. On any other root the created page is never shown.
			if (Application.Current.MainPage is FlyoutPage masterPage)
			{
				foreach (var innerPage in masterPage.Detail.Navigation.NavigationStack)
					if (innerPage is IAsyncPage asyncPage)
						asyncPage.Destroy();

				masterPage.Detail = new NavigationPage(page, NavigationBarLeftButton.Menu);
				masterPage.IsPresented = false;

				Resolver.Resolve<IAnalyticsServiceProvider>().TrackEvent(page.GetType().Name);
				Resolver.Resolve<ILoggingServiceProvider>().Debug(page.GetType().Name);
			}
		}

		private void InternalSetMainPage(Page page)
		{
			// MainPage is assigned first, then the menu left button is forced onto the detail's
			// visible page, whether the detail is a NavigationPage or a bare ContentPage.
			Application.Current.MainPage = page;

			if (page is FlyoutPage flyoutPage)
			{
				switch (flyoutPage.Detail)
				{
					case NavigationPage navigationPage when navigationPage.CurrentPage is ContentPage currentContentPage:

						currentContentPage.UpdateNavigationBar(NavigationBarLeftButton.Menu);

						break;

					case ContentPage detailContentPage:

						detailContentPage.UpdateNavigationBar(NavigationBarLeftButton.Menu);

						break;
				}
			}
		}

		private async Task<TPage> InternalNavigateToAsync<TIntent, TPage>(
			Type pageType,
			Action<TPage> lambda = null,
			TIntent parameter = default,
			bool animated = true)
			where TPage : ContentPage
		{
			// Pushes when a navigation stack exists. Otherwise the page becomes the root of a new
			// NavigationPage with no left button, which is set synchronously without animation.
			var page = CreatePage(pageType, lambda, parameter);

			if (MainNavigation != null)
				await MainNavigation.PushWithActionAsync(page, animated);
			else
				InternalSetMainPage(new NavigationPage(page, NavigationBarLeftButton.None));

			return page;
		}

		private async Task<bool> InternalPopToAsync(
			Func<Page, bool> callback = null,
			bool toRoot = false,
			bool forceReload = false,
			bool animated = true)
		{
			if (MainNavigation == null)
				return false;

			var navigationStack = MainNavigation.NavigationStack;

			// An open modal takes priority: any pop request, including to root or to a callback
			// match, only closes the top modal and reports success.
			if (MainNavigation.ModalStack.Count > 0)
			{
				await PopModalAsync(animated);

				return true;
			}

			// A stack holding only its root cannot be popped, so false is returned.
			if (navigationStack.Count <= 1)
				return false;

			Page targetPage = null;

			int targetPageIndex = 0;

			if (toRoot)
			{
				targetPage = navigationStack.First();
				targetPageIndex = 0;
			}
			else if (callback != null)
			{
				// Finds the topmost page matching the callback; no match, like no callback, falls
				// through to the default of the page just below the top.
				targetPage = navigationStack.LastOrDefault(callback);
				targetPageIndex = navigationStack.IndexOf(targetPage);
			}

			if (targetPage == null)
			{
				targetPageIndex = navigationStack.Count - 2; // need to pop last && that's why -2
				targetPage = navigationStack[targetPageIndex];
			}

			// Takes the pages above the target. With 5 pages and target index 1, TakeLast(5 - 1 -
			// 1) yields the top 3. If the callback matched the top page itself, nothing is removed
			// but true is still returned.
			var poppedPages = navigationStack
				.TakeLast(navigationStack.Count - 1 - targetPageIndex)
				.ToArray();

			// Root pops use PopToRootAsync and honour the animated flag; other targets are removed
			// page by page through RemovePage, which takes no animation flag.
			if (toRoot)
				await MainNavigation.PopToRootAsync(animated);
			else
				foreach (var page in poppedPages)
					MainNavigation.RemovePage(page);

			foreach (var page in poppedPages)
			{
				if (page is IAsyncPage asyncPage)
					asyncPage.Destroy();
			}

			// The target is asked to reload only after the pages above it are gone and destroyed.
			if (forceReload)
			{
				if (targetPage is IAsyncPage asyncPage)
					asyncPage.ForceReload();
			}

			return true;
		}

		/// <summary>
		/// Supplies the flyout for SetRootAsync's FlyoutPage case; this base version returns null.
		/// </summary>
		protected virtual Page GetMenuPage()
		{
			return null;
		}

		private void MasterPageOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Restyles the top content page's bar whenever the flyout menu opens or closes.
			if (e.PropertyName == FlyoutPage.IsPresentedProperty.PropertyName)
			{
				if (TopPage is ContentPage topContentPage)
					topContentPage.UpdateNavigationBarStyle(((FlyoutPage)sender).IsPresented);
			}
		}

		private TPage CreatePage<TIntent, TPage>(Type pageType, Action<TPage> lambda = null, TIntent parameter = default) where TPage : ContentPage
		{
			// The resolved instance is cast to TPage, so pageType must be TPage or derive from it.
			// The lambda runs after SetupPage and before the intent is set.
			var page = (TPage) Resolver.Resolve(pageType);

			page.SetupPage();

			lambda?.Invoke(page);

			if (page is IAsyncPage iAsyncPage)
				iAsyncPage.SetIntent(parameter);

			return page;
		}


		#region Tabs

		/// <summary>
		/// Tabs start as an empty array and CurrentTabIndex at -1, which is outside any valid
		/// index.
		/// </summary>
		public TabItemModel[] Tabs { get; set; } = Array.Empty<TabItemModel>();

		public int CurrentTabIndex { get; set; } = -1;

		#endregion

	}
}
