/*
 * Expanded variant of the exercise preview cell. It reuses the base layout, sets the expand
 * indicator to its open state and adds a row with the exercise subtitle and description.
 */
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;

namespace Member.Base.CollectionItems.TS1 {
    [Provides(typeof(CollectionPreviewExerciseExpandedCell))]
    public class CollectionPreviewExerciseExpandedCell : CollectionPreviewExerciseCell {
        public CollectionPreviewExerciseExpandedCell(Localization localization) : base(localization) {
        }

        protected override void SetupUI() {
            base.SetupUI();
            this.ExpandIndicator.Update(true);
            this.ItemLayout.SetStyleClass("CollectionPreviewExerciseExpandedCellGrid");
            // Placed at column 0, row 3, below the base cell's rows; the labels bind to
            // Model.SubTitle and Model.Description on the cell's binding context.
            this.ItemLayout.Children.Add(this.CreateExpandView(), 0, 3);
            this.Content = this.ItemLayout;
        }

        private View CreateExpandView() {
            var title = new Label();
            title.SetStyleClass("CollectionPreviewExerciseCellSubtitleLabel");
            title.SetBinding(Label.TextProperty, "Model.SubTitle");

            var description = new Label();
            description.SetStyleClass("CollectionPreviewExerciseCellDescriptionLabel");
            description.SetBinding(Label.TextProperty, "Model.Description");

            return new StackLayout() {
                Padding = new Thickness(0, 10, 0, 0),
                Children = { title, description },
            };

        }
    }
}
