/*
 * Rebuilds the video workout page as a grid, with the video in row 1 and the scrolling bottom
 * content in row 2, leaving row 0 empty. It also attaches the layout-changed handler to the new
 * root.
 */
using App.Platform.Utils;
using Xamarin.Forms;

namespace Member.Base.Pages.Workouts.TS1
{
    public class VideoWorkoutPage : Workouts.VideoWorkoutPage
    {
        protected override void SetupLayout()
        {
            base.SetupLayout();
            var layout = new Grid();
            layout.SetStyleClass("PageLayout");
            layout.Children.Add(VideoView, 0,1);
            layout.Children.Add(BottomScrollView, 0,2);
            Content = layout;
            layout.LayoutChanged += OnRootStackLayoutChanged;
        }
    }
}
