/*
 * Shows workout categories in a grid with a search bar and a starred-only toggle, optionally
 * limited to the club passed as the intent. Tapping a category navigates to WorkoutsPage.
 * PrepareRequest builds the filters from the search text, the club id and the starred toggle.
 * LoadPageAsync sends that request and keeps the returned list in WorkoutCategories, which
 * SetItemSource hands to the list. A failed request leaves the previous list in place.
 */
using App.Platform.Api.Controllers.Users;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Utils;
using App.Platform.ViewModels.Base;
using Brasalia.Core.Api;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Serialize.Trainer;
using Member.Base.Api.Models.Serialize.WorkoutCategory;
using Member.Base.Api.Models.WorkoutCategories.Index;
using Member.Base.Api.Models.Workouts.Index;
using Member.Base.CollectionItems;
using static Member.Base.Localization;
using Newtonsoft.Json;
using Plugin.Calendars.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Member.Base.Pages.Workouts
{
    [Provides(typeof(WorkoutCategoriesPage))]
    public class WorkoutCategoriesPage : AsyncBaseListViewPageWithIntent<Brasalia.Core.Api.Models.Serialize.Club.Lookup, CollectionWorkoutCategoryCell, Api.Models.WorkoutCategories.Index.Request>
    {
        #region Properties

        /// <summary>
        /// Turns on the base page's star toggle, whose ShowStarred value feeds the Starred filter
        /// in PrepareRequest.
        /// </summary>
        protected override bool EnableStarButton
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Data

        /// <summary>
        /// Holds the categories from the last successful load; it is null until one succeeds.
        /// </summary>
        public List<Api.Models.Serialize.WorkoutCategory.Index> WorkoutCategories { get; set; }

        #endregion

        #region Setup


        protected override void SetupControls()
        {
            base.SetupControls();

            // Lays cells out in a vertical grid with CellsInRow columns.
            this.CollectionList.ItemsLayout = new GridItemsLayout(this.CellsInRow, ItemsLayoutOrientation.Vertical);
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            // The footer is optional and is added only when an implementation is registered. It is
            // placed at column 0, row 2 of the page layout.
            if (Resolver.IsRegistered<IEscapeWorkoutCategoriesPageFooter>())
            {
                this.ListPageLayout.Children.Add(Resolver.Resolve<IEscapeWorkoutCategoriesPageFooter>() as View, 0, 2);
            }
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();

            // With no club intent, the title falls back to the generic localized title.
            this.Title = this.Intent != null ? this.Intent.Title : this.Localization.WorkoutCategoriesPage.Title;
            this.SearchBar.Placeholder = this.Localization.WorkoutCategoriesPage.SearchPlaceholder;

        }

        protected override async Task OnItemTapped(object item)
        {
            // The tapped item is cast straight to a category and passed along to WorkoutsPage.
            await NavigationService.NavigateToAsync<Api.Models.Serialize.WorkoutCategory.Index, WorkoutsPage>((Api.Models.Serialize.WorkoutCategory.Index)item, true);
        }

        protected override void SetupListViewHeader()
        {
            // Overrides the base header so only the search bar is added above the list.
            this.ListPageLayout.Children.Add(this.SearchBar);
        }

        #endregion

        #region Actions

        protected override async Task LoadPageAsync()
        {
            var request = this.PrepareRequest();

            var data = await new WorkoutCategoriesController().IndexAsync(request, this.GenerateCts());

            // On failure WorkoutCategories is not touched, so the previous results stay visible.
            if (data.IsSuccessStatusCode)
            {
                this.WorkoutCategories = data.Data.Data;
            }
        }

        protected override void SetItemSource()
        {
            this.ItemsSource = this.WorkoutCategories;
        }

        protected override Api.Models.WorkoutCategories.Index.Request PrepareRequest()
        {
            var request = new Api.Models.WorkoutCategories.Index.Request();

            // Hidden is always false here, so hidden categories are never requested. ClubId is
            // null when the page has no club intent.
            request.UnifiedFilters = new Api.Models.WorkoutCategories.Index.Request.UnifiedFiltersHash()
            {
                Fulltext = this.SearchBar.Text,
                ClubId = this.Intent?.Id,
                Starred = this.ShowStarred,
                Hidden = false,
            };

            return request;
        }
        #endregion

    }
}
