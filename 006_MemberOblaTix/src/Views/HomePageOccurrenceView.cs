/*
 * Rebuilds the home page card for the member's next booking with a fixed label order, plus a
 * simpler message when nothing is booked. The optional title is placed at the top of both layouts,
 * and after the base loads the next occurrence the waiting-list label is rewritten.
 */
using System.Threading.Tasks;
using App.Platform.Ioc;
using Member.Base.Views;
using Xamarin.Forms;

namespace Member.OblaTix.Views
{
    [Provides(typeof(Base.Views.HomePageOccurrenceView))]
    public class HomePageOccurrenceView : Base.Views.HomePageOccurrenceView
    {
        public override void SetupView(string title = null)
        {
            base.SetupView(title);

            // The children are cleared before adding, so calling SetupView again does not add the
            // labels twice.
            NextOccurrenceContent.Children.Clear();
            NextOccurrenceContent.Children.Add(WaitListPositionLabel);
            NextOccurrenceContent.Children.Add(ServiceLabel);
            NextOccurrenceContent.Children.Add(DateLabel);
            NextOccurrenceContent.Children.Add(LocationLabel);
            if (!string.IsNullOrEmpty(title))
            {
                // The title goes in at index 0, above the waiting-list label, and only when it is
                // not null or empty.
                NextOccurrenceContent.Children.Insert(0, new Label()
                {
                    StyleClass = new[] { "HomePageOccurrenceViewSwipeToViewLabelTitle" },
                    Text = title
                });
            }

            NoNextOccurrenceLayout.Children.Clear();
            NoNextOccurrenceLayout.Children.Add(new Label()
            {
                StyleClass = new[] { "HomePageNothingBookedLabel" },
                Text = Localization.OccurrencePage.NoFutureBooking
            });
            NoNextOccurrenceLayout.Children.Add(new Label()
            {
                StyleClass = new[] { "HomePageMakeBookingLabel" },
                Text = Localization.OccurrencePage.ClickToBook
            });
            if (!string.IsNullOrEmpty(title))
            {
                // The same title is added again as a separate label, because a view can only sit
                // in one layout.
                NoNextOccurrenceLayout.Children.Insert(0, new Label()
                {
                    StyleClass = new[] { "HomePageOccurrenceViewSwipeToViewLabelTitle" },
                    Text = title
                });
            }
        }

        public async override Task LoadNextOccurrence()
        {
            await base.LoadNextOccurrence();

            // NextOccurrence is filled in by the base load and may be null, so the text is only
            // rewritten when a booking exists.
            if (NextOccurrence != null)
            {
                // Positions of 10 or less are shown exactly: a position of 3 gives "3 on Wait
                // List". Anything above 10 is capped, so 11 gives ">10 on Wait List".
                WaitListPositionLabel.Text = NextOccurrence.PositionOnWaitingList <= 10 ? string.Format("{0} on Wait List", NextOccurrence.PositionOnWaitingList) : ">10 on Wait List";
            }
        }
    }
}
