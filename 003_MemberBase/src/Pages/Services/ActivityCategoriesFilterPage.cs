/*
 * A picker page that lists activity categories matching the search bar text and returns the chosen
 * one as its result. LoadPageAsync fetches the list using the search text. Tapping a row, or the
 * Clear toolbar button, passes the selection to SetForResult.
 */
using System;
using System.Threading.Tasks;
using App.Platform.Commands;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.ViewModels;
using App.Platform.ViewModels.Base;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Models.ActivityCategories.Index;
using Member.Base.Api.Models.Serialize.Service;
using Member.Base.CollectionItems;
using Xamarin.Forms;

namespace Member.Base.Pages.Services
{
    [Provides(typeof(ActivityCategoriesFilterPage))]
    public class ActivityCategoriesFilterPage : AsyncBaseListViewPageWithIntent<EmptyIntent, ActivityCategoryItem>
    {
        protected override void SetupToolbar()
        {
            Title = Localization.ActivityCategoriesPage.Title;

            SearchBar.Placeholder = Localization.ActivityCategoriesPage.SearchPlaceholder;
            // The Clear button sends null through the same path as a row tap, so a caller receives
            // a null result rather than a category.
            ToolbarElements.Add(new Button
            {
                StyleClass = new[] { "ToolbarTextButton" },
                Text = Localization.FeedbackPage.Clear,
                Command = new AsyncCommand(() => OnItemTapped(null))
            });
        }

        protected override Task OnItemTapped(object item)
        {
            // The tapped object, or null from Clear, is passed to SetForResult, and a completed
            // task is returned because there is nothing to await.
            SetForResult(item, true, false);
            return Task.FromResult(false);
        }

        protected override async Task LoadPageAsync()
        {
            // Only the full-text filter is sent, so the list is narrowed by the search bar alone.
            var request = new Request
            {
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    Fulltext = SearchBar.Text
                }
            };
            var response = await new ActivityCategoriesController().IndexAsync(request);

            // If the response carries no Data, ItemsSource becomes null instead of an exception
            // being thrown.
            ItemsSource = response.Data?.ActivityCategories;
        }
    }
}
