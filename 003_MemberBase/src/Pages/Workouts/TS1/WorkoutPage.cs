/*
 * Workout player page that replaces the inherited label row with an uppercase title and the
 * subtitle. It fills them first from the intent and then from the loaded model, and adds a star
 * toggle to the toolbar.
 */
using System;
using Member.Base.Api.Controllers.Tags;
using Xamarin.Forms;
using Member.Base.Utils;
using App.Platform.Utils;

namespace Member.Base.Pages.Workouts.TS1
{
    public class WorkoutPage : EscapeWorkoutPage
    {
        Label WorkoutTitle { get; set; }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            WorkoutTitle = new Label().SetStyleClass("WorkoutTitle");
            // Clearing first drops whatever labels the base layout put there, so only the title
            // and subtitle remain.
            LabelsLayout.Children.Clear();
            LabelsLayout.Children.Add(WorkoutTitle);
            LabelsLayout.Children.Add(SubtitleLabel);
            VideoViewStackLayout.Margin = new Thickness(0, 1, 0, 0);
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();
            if (Intent != null)
            {
                // Gives a heading made of the localized finished-in text in upper case followed by
                // TotalTimeInMins.
                Title = $"{Localization.WorkoutPage.FinishedIn.ToUpper()} {Intent?.TotalTimeInMins}";
            }
            WorkoutTitle.Text = Intent?.Title?.ToUpper();
            SubtitleLabel.Text = Intent?.TotalTimeInMinsTimeString;
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();
            WorkoutTitle.Text = Model.Title?.ToUpper();
            SubtitleLabel.Text = Model.TotalTimeInMinsTimeString;

            UpdateToolbar();
        }

        protected override void SetupToolbar()
        {
            base.SetupToolbar();
            ToolbarStarButton = new Button { VerticalOptions = LayoutOptions.CenterAndExpand, Command = new Command(async (x) =>
                {
                    // The flag is flipped before the request and that new value is sent; the
                    // response is not checked, and the icon is restyled after the call returns.
                    Model.Starred = !Model.Starred;
                    await new StarsController().StarWorkout(Model.Id, Model.Starred);
                    UpdateToolbar();
                })};
           
           ToolbarElements.Add(ToolbarStarButton);
        }

        protected void UpdateToolbar()
        {
            if (ToolbarStarButton != null)
            {
                ToolbarStarButton.StyleClass = new[] {Model.Starred ? "ToolbarStarFilledButton" : "ToolbarStarButton"};
            }
        }
    }
}
