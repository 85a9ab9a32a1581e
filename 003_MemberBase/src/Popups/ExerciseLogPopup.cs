/*
 * Shows a small form with entries for sets, reps and weight, plus a title, a close button and a
 * submit button. Each entry binds its Text by path to Sets, Reps and Weight. Those paths resolve
 * against whatever BindingContext the entries inherit. Submit reads the popup's own three
 * properties and closes with Ok only when at least one is not blank. Otherwise the popup stays
 * open.
 */
using Member.Base.Pages;
using Member.Base.Utils;
using App.Platform.Controls;
using App.Platform.Commands;
using App.Platform.Popups;
using App.Platform.Effects;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;

namespace Member.Base.Popups
{
    [Provides(typeof(ExerciseLogPopup))]
    public class ExerciseLogPopup : BasePopup
    {
        #region Property

        /// <summary>
        /// Plain auto properties with no change notification; the entries below bind by these
        /// names.
        /// </summary>
        public string Sets { get; set; }
        public string Reps { get; set; }
        public string Weight { get; set; }

        #endregion
        #region Constructor

        public ExerciseLogPopup() : base(true)
        {
            // Sets the first and third columns of the base grid to 50 units each, leaving the
            // middle column for content.
            ColumnDefinitions[0].Width = 50;
            ColumnDefinitions[2].Width = 50;
                

            Grid loginPageLayout = new Grid();
            loginPageLayout.SetStyleClass("ExerciseLogPopupLayout");

            Label setsLabel = new Label { Text = "Sets:" };
            setsLabel.SetStyleClass("ExerciseLogPopupText");

            Label repsLabel = new Label { Text = "Reps:" };
            repsLabel.SetStyleClass("ExerciseLogPopupText");

            Label weightLabel = new Label { Text = "Weight:" };
            weightLabel.SetStyleClass("ExerciseLogPopupText");

            Label kgLabel = new Label { Text = "kg" };
            kgLabel.SetStyleClass("ExerciseLogPopupKg");

            var setsEntry = new ExtendedEntry();
            setsEntry.SetStyleClass("ExerciseLogPopupEntry");
            setsEntry.SetBinding(Entry.TextProperty, nameof(Sets));

            var repsEntry = new ExtendedEntry();
            repsEntry.SetStyleClass("ExerciseLogPopupEntry");
            repsEntry.SetBinding(Entry.TextProperty, nameof(Reps));

            var weightEntry = new ExtendedEntry();
            weightEntry.SetStyleClass("ExerciseLogPopupEntry");
            weightEntry.SetBinding(Entry.TextProperty, nameof(Weight));

            var exerciseLogPopupTitleLabel = new Label { Text = "New Exercise Log" };
            exerciseLogPopupTitleLabel.SetStyleClass("ExerciseLogPopupTitle");
            
            Button closeButton = new Button();
            closeButton.SetStyleClass("CloseButton");            
            // Close is passed as a method group and called with no result argument.
            closeButton.Command = new Command(Close);

            Button submitButton = new Button
            {
                CornerRadius = 20,
                Command = new Command(OnSubmit),
                Text = "Submit"
            };
            submitButton.SetStyleClass("SubmitButton");

            loginPageLayout.Children.Add(setsLabel);
            // Grid Add takes (view, column, row): labels sit in column 0 and entries in column 1,
            // one row per field.
            loginPageLayout.Children.Add(setsEntry, 1, 0);
            loginPageLayout.Children.Add(repsLabel, 0, 1);
            loginPageLayout.Children.Add(repsEntry, 1, 1);
            loginPageLayout.Children.Add(weightLabel, 0, 2);
            loginPageLayout.Children.Add(weightEntry, 1, 2);
            // The kg label shares cell (1, 2) with the weight entry and is drawn over it; its
            // style class decides where it lands inside the cell.
            loginPageLayout.Children.Add(kgLabel, 1, 2);

            ContentLayout.Add(closeButton);
            ContentLayout.Add(exerciseLogPopupTitleLabel);
            ContentLayout.Add(loginPageLayout);
            ContentLayout.Add(submitButton);
            // Rounds the content's corners with a radius of 5.
            Content.Effects.Add(new BorderEffect { BorderRadius = 5f });
        }

        #endregion
        #region Event handler

        private void OnSubmit()
        {
            // The test uses OR, so one filled field is enough. For example, Sets "3" with Reps and
            // Weight empty closes with Ok. All three blank or whitespace keeps the popup open.
            if (!string.IsNullOrWhiteSpace(this.Sets) || !string.IsNullOrWhiteSpace(this.Reps) || !string.IsNullOrWhiteSpace(this.Weight))
                Close(PopupResult.Ok);
        }

        #endregion
    }
}
