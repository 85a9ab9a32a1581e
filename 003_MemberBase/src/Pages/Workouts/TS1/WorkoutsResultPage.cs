/*
 * Search result list that reuses the workout list with a fixed Search Result header. Loading
 * fetches nothing and only waits 500 ms, and the search button does nothing on this page.
 */
using System.Threading.Tasks;
using App.Platform.Utils;
using Member.Base.Pages.Workouts;
using Xamarin.Forms;

namespace Member.Base.Pages.Workouts.TS1
{
    public class WorkoutsResultPage : WorkoutsPage
    {
        protected override void SetupListViewHeader()
        {
            var headerText = new Label
            {
                Padding = new Thickness(15),
                Text = "Search Result"
            }.SetStyleClass("CategoryText");
            
            CollectionList.Header = headerText;
        }

        protected override Task LoadPageAsync()
        {
            return Task.Delay(500);
        }

        protected override void OnSearchButtonPressed()
        {
            // no need to search from this page
        }
    }
}
